/*
 * Shows a toggle's state by recoloring UILabels, by default every label under this object, and
 * optionally their effect color too. It starts Selected without firing events.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 指定された色でUILabelの見た目を変更するトグルボタン
	/// </summary>
	public class ToggleLabelColor : ToggleBase
	{
		void Awake ()
		{
			// targetLabelsが空ならこのスクリプトがアタッチされたオブジェクト以下のすべてのUILabelが対象になる
			if (targetLabels == null || targetLabels.Length == 0) {
				targetLabels = GetComponentsInChildren<UILabel> ();
			}
			//初期状態
			SetSelectedFlagNotEvents (ToggleState.Selected);
		}


		[SerializeField]
		UILabel[] targetLabels;
		[SerializeField]
		Color selectedColor;
		[SerializeField]
		Color unselectedColor;
		[SerializeField]
		// ラベルのエフェクト色を変えます
		bool enableLabelEffect;
		[SerializeField]
		Color selectedEffectColor;
		[SerializeField]
	    Color unselectedEffectColor;

		TweenColor tweenColor;
		protected override void ChangeDisplay (ToggleState state)
		{
			// 色を変える。
			foreach (var target in targetLabels) {
				// Disable matches no case, so the labels keep their last colors.
				switch (toggleState) {
				case ToggleState.Selected:
					{
						target.color = selectedColor;
						// Effect colors are written only when enableLabelEffect is set; otherwise
						// the labels keep their own effect color.
						if (enableLabelEffect) {
							target.effectColor = selectedEffectColor;
						}
					}
					break;
				case ToggleState.Unselected:
					{
						target.color = unselectedColor;
						if (enableLabelEffect) {
							target.effectColor = unselectedEffectColor;
						}
					}
					break;
				}
			}
			if (tweenColor == null) {
				tweenColor = GetComponentInChildren<TweenColor> ();
			}
			// A found TweenColor gets the main text color as its target, never the effect color;
			// the search repeats on each call until one exists.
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
