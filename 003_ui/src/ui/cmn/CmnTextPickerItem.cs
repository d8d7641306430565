/*
 * Picker row whose label comes from a static event shared by all rows; with several subscribers
 * only the last one's return value is used, and with none the label is left unchanged.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< テキスト選択フォルダアイテム.
	public class CmnTextPickerItem : ui.common.DynamicPickerItem
	{
	#region プライベート変数.
		[SerializeField]
		private UILabel itemLabel = null;//!< ラベル本体.
		#endregion

	#region デリゲート変数.
		/// アイテムアップデート.
		public static event System.Func<int, string> OnItemUpdateFunc;
		#endregion
					
	#region Function.
		/// アイテム更新.
		protected override bool updateItem()
		{
			if(OnItemUpdateFunc == null)
				return true;

			itemLabel.text = OnItemUpdateFunc(index);

			return true;
		}
		#endregion
	}
}
