/*
 * One row of the costume-change list. Each refresh asks the owning CmnModelChangeWindow for the
 * costume at this row's index, draws its dress image, and shows the selection icon when the index
 * equals the window's select_idx. A click forwards the index to the window, which then refreshes
 * every row.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< 衣装変更アイテムクラス.
	public class CmnModelChangeItem : ui.common.DynamicListItem
	{
	#region プライベート変数.
		[SerializeField]
		private CmnModelChangeWindow		m_master				= null;		//!< 衣装変更ウィンドウ.
		[SerializeField]
		private ui.common.ModelChangeImage	m_change_model_image	= null;		//!< モデル変更画像.
		[SerializeField]
		private UITexture					m_select_icon			= null;		//!< 選択中アイコン.
		#endregion

	#region Function.
		//! 初期化.
		protected override void Awake()
		{
			m_change_model_image.initialize();
			// 選択中アイコンは事前に読み込んでおく.
			TextureMgr.loadCmnAsync(
				"select",
				(UnityEngine.Texture2D tex) => {
					m_select_icon.mainTexture = tex;
				},
				this
			);

			base.Awake();
		}

		//! クリック通知.
		override public void notifyClick(bool b)
		{
			if (b == true) {
				Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
				m_master.notifySelectModel(index);
			}

			base.notifyClick(b);
		}

		//! アイテム更新.
		override protected bool updateItem()
		{
			// Row 0 and rows past the offered list get null and are drawn with picture id 0.
			CostumeCsvData costume_data = m_master.geCostumeData(index);

			m_change_model_image.setImage(
				(costume_data == null) ? 0 : costume_data.pict_id,
				m_master.arthur_type,
				1	//ドレス.
			);
			
			m_select_icon.gameObject.SetActive(index == m_master.select_idx);

			return base.updateItem();
		}
		#endregion
	}
}
