/*
 * Keeps a set of toggles mutually exclusive, like radio buttons. Awake subscribes to each toggle's
 * state-change event. When one becomes Selected, the others that are not Disable are unselected
 * without events. When the last selected toggle is unselected, it is silently reselected.
 * SetToggleState drives a toggle from outside, with the group event optionally off, and LateUpdate
 * keeps several ToggleBase components on one GameObject in step.
 */
using UnityEngine;
using System.Linq;

namespace ui.common
{
	/// <summary> 
	/// クリックボタンのグループ
	/// どっか一個のボタンを押すと、他のボタンのフラグが解除されます。
	/// </summary>
	public class ToggleGroup : INSMonoBehaviour
	{
		[SerializeField]
		ToggleBase[] toggles;
		bool isUpdateState = false;

		void Awake ()
		{
			// An empty array only logs a warning and leaves the group with nothing to manage.
			if (toggles.Length == 0) {
				Dbg.LogWarning ("Toggle objects length is 0.");
			}
			foreach (var tgl in toggles) {
				tgl.OnStateChangedFunc += OnToggleStateChanged;
			}
		}

		/// <summary>
		/// どこかのトグルが押された時の挙動。
		/// ボタンが押されれば他のボタンが解除される。
		/// すべてのボタンが解除されそうになるとき、一つのオブジェクトが押されるようにする処理が一つ
		/// </summary>
		void OnToggleStateChanged (ToggleBase toggle)
		{
			// This runs inside the toggle's setter, before the toggle redraws, and marks that
			// LateUpdate must resync objects with several components.
			isUpdateState = true;
			switch (toggle.toggleState) {
			case ToggleState.Unselected:
				{
					//ひとつのオブジェクトが押されている状態から押されていない状態に
					//いずれかのトグルが表示されているかを探す
					if (toggles.Where (v => {
				                              return (v.toggleState == ToggleState.Selected);
			                              
					}).Count () == 0) {
						// Because the reselection is silent, the toggle's setter then draws
						// Selected, since it reads the state after this handler. With toggles A
						// and B and only A selected, clicking A leaves A selected.
						ChangeObjectToggleStateNotEvents (toggle, ToggleState.Selected);
					}
				}
				break;
				
			// The toggle is already Disable, so its own silent call returns early; in effect this
			// carries Disable to the other ToggleBase components on the same GameObject.
			case ToggleState.Disable:
				{
					//イベントを出さずに無効状態にする
					ChangeObjectToggleStateNotEvents (toggle, ToggleState.Disable);
				}
				break;
				
			default:
				{
					//トグルボタンが表示にされたとき
					//toggleが押されたとき
					//指定されたトグル以外のすべてのトグルが対象
					System.Func<ToggleBase, bool> filter = v => v != toggle && v.toggleState != ToggleState.Disable;
					//trueなものはすべて解除する
					foreach (var tgl in toggles.Where(filter)) {
						// Silent changes fire no events, so unselecting the others cannot re-enter
						// this handler.
						ChangeObjectToggleStateNotEvents (tgl, ToggleState.Unselected);
					}
					
					//返す物
					if (isPostEvents && OnGroupStateChangeFunc != null) {
						// The group event reports the newly selected toggle and its array index,
						// unless SetToggleState turned events off.
						OnGroupStateChangeFunc (toggle, GetToggleIndex (toggle));
					}
				}
				break;
			}
		}


		/// <summary>
		/// 指定のトグルボタンを何かにする
		/// </summary>
		/// <param name="index">変更するボタンのインデックス</param>
		/// <param name="state">変更するステータス</param>
		/// <param name="is_post_events">イベントを発生させるか</param>
		public void SetToggleState (int index, ToggleState state, bool is_post_events)
		{
			// isPostEvents is set back to true afterwards, not to its earlier value; an index
			// outside the array throws.
			isPostEvents = is_post_events;
			ChangeObjectToggleState (toggles [index], state);
			isPostEvents = true;
		}


		/// <summary>
		/// 今選択されているトグルボタンのインデックスを返す
		/// </summary>
		/// <returns>選択されているトグルボタンのインデックス</returns>
		public int GetSelectedToggleIndex ()
		{
			foreach (var p in toggles.Select ((tgl, i) => new {
				tgl,
				i
			})) {
				if (p.tgl.toggleState == ToggleState.Selected) {
					return p.i;
				}
			}
			// Throws when no toggle is Selected, for example when every toggle is Disable.
			throw new System.ArgumentException ();
		}


		/// <summary>
		/// 指定のトグルボタンのインデックスを返す
		/// </summary>
		/// <param name="toggle">要求するトグルボタン</param>
		/// <returns>指定のトグルボタンのインデックス</returns>
		int GetToggleIndex (ToggleBase toggle)
		{
			foreach (var p in toggles.Select((tgl, i) => new { tgl, i })) {
				if (p.tgl == toggle)
					return p.i;
			}
			throw new System.ArgumentException ();
		}
		
		
		/// <summary>
		/// ボタンの状態をセットする
		/// </summary>
		/// <param name="target_toggle">ボタン</param>
		/// <param name="state">ステータス</param>
		void ChangeObjectToggleState (ToggleBase target_toggle, ToggleState state)
		{
			// When one GameObject carries several ToggleBase components, each of them gets the
			// state through its own setter, with its events and sound.
			if (target_toggle.gameObject.GetComponents<ToggleBase> ().Length == 1) {
				target_toggle.toggleState = state;
			} else {
				var tgls = target_toggle.gameObject.GetComponents<ToggleBase> ();
				foreach (var tgl in tgls) {
					tgl.toggleState = state;
				}
			}
		}
		
		
		/// <summary>
		/// すべてのボタンのイベントを消してトグルの状態を変更する
		/// </summary>
		/// <param name="target_toggle">ボタン</param>
		/// <param name="state">ステータス</param>
		void ChangeObjectToggleStateNotEvents (ToggleBase target_toggle, ToggleState state)
		{
			if (target_toggle.gameObject.GetComponents<ToggleBase> ().Length == 1) {
				target_toggle.SetSelectedFlagNotEvents (state);
			} else {
				var tgls = target_toggle.gameObject.GetComponents<ToggleBase> ();
				foreach (var tgl in tgls) {
					tgl.SetSelectedFlagNotEvents (state);
				}
			}
		}


		/// <summary>
		/// Runs only in frames where some toggle changed; objects with a single ToggleBase are
		/// skipped.
		/// </summary>
		void LateUpdate ()
		{
			//見栄えがよくないので一つでも変わったら更新する
			if (isUpdateState == false)
				return;
			foreach (var tgl_set in toggles) {
				var tgls = tgl_set.GetComponents<ToggleBase> ();
				if (tgls.Length == 1)
					continue;
				// The first component's state wins; it is copied without firing events or sounds
				// again.
				var state = tgls [0].toggleState;
				foreach (var tgl in tgls) {
					tgl.SetSelectedFlagNotEvents (state);
				}
			}
			isUpdateState = false;
		}

			
		
		
		
		
		public void DebugPrint ()
		{
			foreach (var t in toggles) {
				Dbg.LogWarning ("state = " + t.toggleState);
			}
		}

	
	/// <summary>
	/// 状態を切り替えた時用delegate.<br/>
	/// ボタンの切り替え処理で連動して動きたい処理がある場合イベント発生させてください
	/// </summary>
	public event System.Action<ToggleBase,int> OnGroupStateChangeFunc;
	
		/// <summary>
		/// イベントを出すか
		/// </summary>
		bool isPostEvents = true;
	}
}
