/*
 * Cycles one UISprite through a list of sprite names on each click and raises OnChangeImageFunc
 * with the new index. stateNum is read from the list in Awake, and SetSelectedIndexNotEvents
 * changes the image without raising the event.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 画像が状態で変わるトグルボタン
	/// </summary>
	public class MultiImageChangeButton : INSMonoBehaviour
	{
		/// <summary>
		/// 状態が変わったとき
		/// </summary>
		public event System.Action <int> OnChangeImageFunc;

		/// <summary>
		/// どっちのボタンが押されているかのフラグ
		/// </summary>
		public int selectedIndex {
			get {
				return selectedIndex_;
			}
			// Only values at or above the count wrap to 0: with three names, clicks go 0, 1, 2, 0.
			// The image changes before the event fires.
			set {
				selectedIndex_ = value;
				if (selectedIndex_ >= stateNum) {
					selectedIndex_ = 0;
				}
				ChangeDisplay ();
				if (OnChangeImageFunc != null) {
					OnChangeImageFunc (selectedIndex);
				}
			}
		}
		int selectedIndex_;


		[SerializeField]
		UISprite targetSprite;

		[SerializeField]
		string[] spriteNames;

		int stateNum;


		void Awake ()
		{
			stateNum = spriteNames.Length;
		}


		void OnClick ()
		{
			selectedIndex += 1;
		}


		/// <summary>
		/// イベントを発生させずにフラグだけを切り替えます
		/// </summary>
		public void SetSelectedIndexNotEvents(int index)
		{
			if(selectedIndex_ == index)
				return;

			selectedIndex_ = index;
			ChangeDisplay();
		}

		void ChangeDisplay ()
		{
			targetSprite.spriteName = spriteNames [selectedIndex];
		}
	}
}
