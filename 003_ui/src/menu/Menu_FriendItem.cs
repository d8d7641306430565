/*
 * Handles the friend entry of the menu. Two bits of unlock_feature_flag lock the friend list and
 * friend search buttons, and an unlocked list also shows a badge with the pending friend request
 * count. Clicking a locked button shows a lock dialog and plays the lock sound. Otherwise the list
 * changes scene and search opens a window on the Menu singleton.
 */
using UnityEngine;

namespace menu
{
	public class Menu_FriendItem : Menu_Item
	{
		// Ref
		[SerializeField]
		private Menu_Pop	m_pop_batch;
		[SerializeField]
		private Menu_Pop	m_pop_lock;

		// Self
		enum BATCH
		{
			FRIEND_LIST = 0,
		}

		enum LOCK
		{
			FRIEND_LIST = 0,
			FRIEND_SEARCH,
		}


		// ------------------------------------------------
		// GameObject's
		// ------------------------------------------------
		public override void	SetNotification(proto.HomeNotificationInfo info)
		{
			// バッチ
			// 友達リスト
			if((info.unlock_feature_flag & 4194304) != 0) {
				m_pop_lock.Hide((int)LOCK.FRIEND_LIST);

				// The badge shows info.friend_request_num; when the list is locked the badge is
				// left as it was.
				m_pop_batch.Show((int)BATCH.FRIEND_LIST,	info.friend_request_num);
			}
			else {
				m_pop_lock .Show((int)LOCK .FRIEND_LIST,	0);
			}

			// 友達検索
			if((info.unlock_feature_flag & 8388608) != 0) {
				m_pop_lock .Hide((int)LOCK.FRIEND_SEARCH);
			}
			else {
				m_pop_lock .Show((int)LOCK.FRIEND_SEARCH,	0);
			}
		}

		public		override	void	HideNotification()
		{
			// Clears both badge sets, including any request count shown earlier.
			m_pop_batch.AllHide();
			m_pop_lock .AllHide();
		}


		// ------------------------------------------------
		// Button Call-back's
		// ------------------------------------------------
		// Cmn
		protected		override	void	onClickMain() {
			if(m_pop_lock.IsShowMain()) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
				return;
			}
			base.onClickMain();
		}

		// Sub
		private			void	onClickFriend()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.FRIEND_LIST)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_FRIEND, 0);

				onClickPlaySE();
			}
		}

		private			void	onClickFriendSearch()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.FRIEND_SEARCH)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				// Search opens a window in place rather than changing scene; the retention event
				// is sent only when GlobalData.isPermission is set.
				TSceneBaseBehaviourSingleton<Menu>.Instance.OpenFriendSearchWindow();

				//==================================
				//ADBRIX :: 유저가 친구-검색 (자신의 코드) 메뉴를 클릭 완료 시
				Debug.Log("MINT :: ADBRIX :: 유저가 친구-검색 (자신의 코드) 메뉴를 클릭 완료 시");
				if ( TSingleton<GlobalData>.Instance.isPermission )
					IgaworksUnityPluginAOS.Adbrix.retention("friend_search");
				//==================================

				onClickPlaySE();
			}
		}
	}
}
