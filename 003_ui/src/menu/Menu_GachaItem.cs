/*
 * Handles the gacha entry of the menu. A lock shows unless some bit of the mask is set in
 * unlock_feature_flag, and an unlocked main click changes to the gacha scene before the base
 * handler runs.
 */
using UnityEngine;

namespace menu
{
	public class Menu_GachaItem : Menu_Item
	{
		// Ref
		[SerializeField]
		private Menu_Pop		m_pop_sale;
		[SerializeField]
		private Menu_Pop		m_pop_lock;

		// Self
		private Gacha			m_gacha_instance;

		// ------------------------------------------------
		// GameObject's
		// ------------------------------------------------
		public override void	SetNotification(proto.HomeNotificationInfo info)
		{
			// Any one set bit of this mask hides the lock; the lock shows only when none is set.
			long gacha_mask = 1572864;

			if((info.unlock_feature_flag & gacha_mask) != 0)
				m_pop_lock.HideMain();
			else
				m_pop_lock.Show(-1,	0);
		}

		public override void HideNotification()
		{
			m_pop_sale .AllHide();
			m_pop_lock .AllHide();
		}

		// Cmn
		protected		override	void	onClickMain() {
			if(m_pop_lock.IsShowMain()) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
				return;
			}
			TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_GACHA, 0);

			base.onClickMain();
		}
	}
}
