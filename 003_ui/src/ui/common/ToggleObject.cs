/*
 * Shows a toggle's state by activating one of two GameObjects and deactivating the other, starting
 * Selected without firing events.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// オブジェクトのアクティブをフラグに合わせて切り替え
	/// </summary>
	public class ToggleObject : ToggleBase
	{
		void Awake ()
		{
			SetSelectedFlagNotEvents (ToggleState.Selected);
		}

		/// <summary>
		/// Object変更
		/// </summary>
		/// <param name="state">State.</param>
		protected override void ChangeDisplay (ToggleState state)
		{
			// Disable matches no case here, so both objects keep their current active state.
			switch (state) {
			case ToggleState.Selected:
				{
					unselectedObject.SetActive (false);
					selectedObject.SetActive (true);
				}
				break;
			case ToggleState.Unselected:
				{
					selectedObject.SetActive (false);
					unselectedObject.SetActive (true);
				}
				break;
			}
		}

		[SerializeField]
		GameObject	selectedObject;

		[SerializeField]
		GameObject	unselectedObject;

		[SerializeField]
		GameObject disableObject;
	}
}
