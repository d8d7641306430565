/// @file	ToggleBase.cs
/// @brief	クリックボタン用ベースクラス
/// @date	2014/12/19
/// 

using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// クリックボタン用ベースクラス
	/// </summary>
	public abstract class ToggleBase
		: INSMonoBehaviour
	{
		/// <summary>
		/// フラグを切り替えた時用イベント.<br/>
		/// ボタンの切り替え処理で連動して動きたい処理がある場合イベント発生させてください
		/// </summary>
		public event System.Action<ToggleBase> OnStateChangedFunc;

		/// <summary>
		/// フラグの切り替え方法.<br/>
		/// フラグを切り替えると状態を更新し、ChangeDisplayを呼び出します
		/// </summary>
		public ToggleState toggleState {
			get {
				return toggleState_;
			}
			// Order matters. OnStateChangedFunc runs first, and then ChangeDisplay reads
			// toggleState_ again, so a handler that silently changes the state, as ToggleGroup
			// does, decides what is shown. The sound plays last, and an ID of -1 means silent.
			set {
				toggleState_ = value;
				if (OnStateChangedFunc != null) {
					OnStateChangedFunc.Invoke (this);
				}
				ChangeDisplay (toggleState_);
				if (stateChangeSEID != -1) {
					Sound.onShotSE (stateChangeSEID, seVolume);
				}
			}
		}
		protected ToggleState toggleState_ = ToggleState.Unselected;
		
		[SerializeField]
		int stateChangeSEID = -1;
		[SerializeField]
		float seVolume = 1;
		
		
		
		/// <summary>
		/// クリックで状態を切り替える
		/// </summary>
		virtual protected void OnClick ()
		{
			// A click flips between Selected and Unselected. A Disable toggle ignores clicks and
			// leaves that state only through toggleState or SetSelectedFlagNotEvents.
			switch (toggleState) {
			case ToggleState.Selected:
				{
					toggleState = ToggleState.Unselected;
				}
				break;
				
			case ToggleState.Unselected:
				{
					toggleState = ToggleState.Selected;
				}
				break;
				
			case ToggleState.Disable:
				{
				}
				break;
			}
		}
		
		/// <summary>
		/// 表示を変更する
		/// </summary>
		/// <param name="state">トグルの状態</param>
		abstract protected void ChangeDisplay (ToggleState state);
		
		/// <summary>
		/// イベントを発生させずにフラグだけを切り替えます
		/// </summary>
		/// <param name="state">トグルの状態</param>
		public void SetSelectedFlagNotEvents (ToggleState state)
		{
			// Asking for the current state again does nothing. Because toggleState_ starts as
			// Unselected, a derived Awake that forces Selected does redraw.
			if (toggleState == state)
				return;
			toggleState_ = state;
			ChangeDisplay (state);
		}

	}
}
