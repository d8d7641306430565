/*
 * Shows a toggle's state by swapping the sprite name on one UISprite, with a separate sprite for
 * Disable. It starts Selected without firing events.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 画像が状態で変わるトグルボタン
	/// </summary>
	public class ToggleSprite : ToggleBase
	{
		void Awake ()
		{
			// An empty disable sprite name falls back to the unselected sprite, so Disable still
			// sets a name.
			if(string.IsNullOrEmpty(disableSpriteName)) {
				disableSpriteName = unselectedSpriteName;
			}

			SetSelectedFlagNotEvents (ToggleState.Selected);
		}


		[SerializeField]
		UISprite targetSprite;

		[SerializeField]
		string selectedSpriteName;

		[SerializeField]
		string unselectedSpriteName;

		[SerializeField]
		string disableSpriteName;


		protected override void ChangeDisplay (ToggleState state)
		{
			switch (state) {
			case ToggleState.Selected: {
					targetSprite.spriteName = selectedSpriteName;
				}
				break;

			case ToggleState.Unselected: {
					targetSprite.spriteName = unselectedSpriteName;
				}
				break;

			case ToggleState.Disable: {
					targetSprite.spriteName = disableSpriteName;
				}
				break;
			}
		}
	}
}
