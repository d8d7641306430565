/*
 * Shows a toggle's state by recoloring a set of UI widgets, by default every UIWidget under this
 * object. It also points any child TweenColor at the same color, and it starts Selected without
 * firing events.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 指定された色で状態を表すトグルボタン
	/// </summary>
	public class ToggleColor : ToggleBase
	{
		void Awake ()
		{
			// targetWidgetsが空ならこのスクリプトがアタッチされたオブジェクト以下のすべてのUIWidgetが対象になる
			if (targetWidgets == null || targetWidgets.Length == 0) {
				targetWidgets = GetComponentsInChildren<UIWidget> ();
			}
			//初期状態
			SetSelectedFlagNotEvents (ToggleState.Selected);
		}


		[SerializeField]
		UIWidget[] targetWidgets;
		[SerializeField]
		Color selectedColor;
		[SerializeField]
		Color unselectedColor;


		TweenColor tweenColor;
		protected override void ChangeDisplay (ToggleState state)
		{
			// 色を変える。
			foreach (var target in targetWidgets) {
				// Disable matches no case, so the widgets keep the color they last had.
				switch (toggleState) {
				case ToggleState.Selected:
					{
						target.color = selectedColor;
					}
					break;
				case ToggleState.Unselected:
					{
						target.color = unselectedColor;
					}
					break;
				}
			}
			// Once a TweenColor is found it is cached; while none exists, the search runs again on
			// every call.
			if (tweenColor == null) {
				tweenColor = GetComponentInChildren<TweenColor> ();
			}
			if (tweenColor != null) {
				switch (toggleState) {
				case ToggleState.Selected:
					{
						tweenColor.to = selectedColor;
					}
					break;
				case ToggleState.Unselected:
					{
						tweenColor.to = unselectedColor;
					}
					break;
				}
			}
		}
	}
}
