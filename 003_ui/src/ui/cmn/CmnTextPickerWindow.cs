/*
 * Shows a string array in a picker and reports the chosen index. DoInitialize subscribes GetString
 * to the rows' static text event and DoDestroy removes it, so rows read this window's viewTexts
 * while it exists. The decision button passes the picker's current index to OnDecisionButtonFunc,
 * then closes. DoClose raises OnCloseFunc, and back is routed to the close button.
 */
using UnityEngine;

namespace ui.cmn
{
	public class CmnTextPickerWindow : CmnWindowBase
	{
		#region プライベート変数.
		[SerializeField]
		private ui.common.DynamicPicker	picker			= null;	// Picker.
		[SerializeField]
		private UnityEngine.GameObject	anm_scale_obj	= null;	// ボタンスケールアニメオブジェクト.
		private string[]				viewTexts		= null;	// 表示文字列配列.
		#endregion

		#region イベント.
		// 決定.
		public event System.Action<int> OnDecisionButtonFunc;
		// 閉じる.
		public event System.Action OnCloseFunc;
		#endregion

		// 選択中のインデックス.
		public int nowSelectedIndex
		{
			get { return picker.item_select_index; }
		}
		
		// 初期化.
		protected override bool DoInitialize()
		{
			ui.cmn.CmnTextPickerItem.OnItemUpdateFunc += GetString;
			return true;
		}

		// 文字列リストとインデックスを指定してOpen.
		public void OpenWithTextsAndIndex(string[] view_texts, int index)
		{
			viewTexts = view_texts;
			Open();
			anm_scale_obj.SetActive(true);
			// The count is set and rows refreshed before the index, so the index lands on rows
			// that already hold the new texts.
			picker.setItemCount(viewTexts.Length);
			picker.updateItems();
			picker.setItemIndex(index);
		}

		// インデックスを指定してOpen.
		public void OpenWithIndex(int index)
		{
			// Reuses the texts from an earlier OpenWithTextsAndIndex call.
			Open();
			picker.setItemIndex(index);
		}
		
		// 文字列を呼び出すための関数.
		private string GetString(int index)
		{
			if(viewTexts == null)
				return string.Empty;

			// Indices past the end of the array get an empty string.
			if(index >= viewTexts.Length)
				return string.Empty;

			return viewTexts[index];
		}

		// 閉じるボタン.
		private void OnCloseButton(UnityEngine.GameObject button)
		{
			Close();
		}

		// 決定ボタン.
		private void OnDecisionButton(UnityEngine.GameObject button)
		{
			if(OnDecisionButtonFunc != null){
				OnDecisionButtonFunc(nowSelectedIndex);
			}
			Close();
		}

		//! 破棄処理.
		protected override void DoDestroy()
		{
			ui.cmn.CmnTextPickerItem.OnItemUpdateFunc -= GetString;
		}

		//! 閉じ処理.
		protected override void DoClose()
		{
			if(OnCloseFunc != null){
				OnCloseFunc();
			}
		}
		
		//! 戻るボタン通知.
		override protected void DoNotifyBack()
		{
			OnCloseButton(null);
		}
	}
}
