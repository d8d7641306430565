/*
 * Switches between a hyphen icon and a MAX icon. Each call first activates this object, so the
 * chosen icon becomes visible even if the object was hidden.
 */
using UnityEngine;

namespace ui.fusion
{
	/// <summary>
	/// ハイフン表示かMAX文字表示を切り替えるクラス
	/// </summary>
	public class SwitchHyphenOrMax : INSMonoBehaviour
	{
		[SerializeField] GameObject	hyphenIcon;
		[SerializeField] GameObject	maxIcon;

		
		/// <summary>
		/// ハイフンアイコンの表示にします
		/// </summary>
		public void ActiveHyphenIcon()
		{
			gameObject.SetActive(true);
			
			hyphenIcon.SetActive(true);
			maxIcon.SetActive(false);
		}

		/// <summary>
		/// MAXアイコンの表示にします
		/// </summary>
		public void ActiveMaxIcon()
		{
			gameObject.SetActive(true);

			hyphenIcon.SetActive(false);
			maxIcon.SetActive(true);
		}
	}
}
