/*
 * Handles the explore entry of the menu. Two bits of unlock_feature_flag lock or unlock the
 * explore and profile buttons, and the click handlers either show a lock dialog or act. Exploring
 * starts only with AP above zero, after first sending any deck edit through Deck when one exists.
 * With no AP it opens an item-use window for AP healing, loaded once and kept in m_item_use_window
 * until OnDestroy.
 */
using UnityEngine;

namespace menu
{
	public class Menu_ExploreItem : Menu_Item
	{
		// Ref
		[SerializeField]
		private Menu_Pop		m_pop_lock;

		// Self
		enum LOCK
		{
			EXPLORE = 0,
			PROFILE,
		}

		/// <summary>
		/// Created on the first click with zero AP and reused afterwards.
		/// </summary>
		ui.cmn.CmnWindowItemUse		m_item_use_window;

		/// <summary>
		/// The window is loaded as its own object, so it is destroyed here together with this item.
		/// </summary>
		protected override void OnDestroy() {
			if(m_item_use_window != null) {
				UnityEngine.Object.Destroy(m_item_use_window.gameObject);
				m_item_use_window = null;
			}

			base.OnDestroy();
		}

		// ------------------------------------------------
		// GameObject's
		// ------------------------------------------------
		public override void	SetNotification(proto.HomeNotificationInfo info)
		{
			// A set bit hides the lock and a clear bit shows it, so each call fully refreshes both
			// locks.
			if((info.unlock_feature_flag & 2048		) != 0)	m_pop_lock.Hide((int)LOCK.EXPLORE);
			else											m_pop_lock.Show((int)LOCK.EXPLORE,	0);

			if((info.unlock_feature_flag & 2097152	) != 0)	m_pop_lock.Hide((int)LOCK.PROFILE);
			else											m_pop_lock.Show((int)LOCK.PROFILE,	0);
		}

		public		override	void	HideNotification()
		{
			m_pop_lock.AllHide();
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
			base.onClickMain();
		}

		// Sub
		private			void	onClickExplore()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.EXPLORE)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				if(0 < GameMgr.getInstance.user_info.ap) {
					// When a Deck instance exists, the deck is sent first and exploring starts
					// only if that send reports success; the retention event is sent only on the
					// path without a Deck.
					if(TSceneBaseBehaviourSingleton<Deck>.Instance)
						TSceneBaseBehaviourSingleton<Deck>.Instance.OnEditDeckDataSend( (ret) => 
							{
								if( ret )
									ServiceLocator<ExploreMgr>.Instance.ExploreStartSend();
							}
						);
					else
					{
						ServiceLocator<ExploreMgr>.Instance.ExploreStartSend();
			            //==================================
			            //ADBRIX :: 유저가 탐색 메뉴를 클릭 완료 시
			            Debug.Log("MINT :: ADBRIX :: 유저가 탐색 메뉴를 클릭 완료 시");
			            if ( TSingleton<GlobalData>.Instance.isPermission )
			            	IgaworksUnityPluginAOS.Adbrix.retention("search");
			            //==================================
			            
					}
				}
				else {

					if( m_item_use_window == null ) {

						// The wall is created before the async load and cleared in the callback,
						// even when the load returns null.
						TSingleton<ScreenEffectMgr>.getInstance.createWall();

						UIMgr.create2DAsync(
							"Cmn_WindowItemUse"
							, Global.ANCHOR.C
							, Global.LAYER.N
							, (obj) => { 

								TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();

								if( obj == null )
									return;

								m_item_use_window = obj.GetComponent<ui.cmn.CmnWindowItemUse>();
								if( m_item_use_window != null ) {
									m_item_use_window.Open( ITEM_TYPE.AP_HEAL );
								}
							}
							,this
						);	
					}
					else {
						// Later clicks reopen the existing window without loading it again.
						m_item_use_window.Open( ITEM_TYPE.AP_HEAL );
					}


				}
				onClickPlaySE();
			}
		}

		private			void	onClickProfile()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.PROFILE)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {

				scene.SimpleSceneMgr ms = TSingleton<scene.SimpleSceneMgr>.Instance;

				// Outside the profile scene this changes to it. Inside it, with a Profile instance
				// present, the profile is closed and reopened on the player's own userid instead
				// of changing scene again.
				if( ms.now_scene_id != (int)scene.SCENE_ID.SCENE_PROFILE_BG )
					ms.pushNowAndChange((int)scene.SCENE_ID.SCENE_PROFILE_BG, 0);
				else if(TSceneBaseBehaviourSingleton<profile.Profile>.Instance)
				{
					TSceneBaseBehaviourSingleton<profile.Profile>.Instance.Close();
					TSceneBaseBehaviourSingleton<profile.Profile>.Instance.Open(profile.Profile.USER.Player, TSingleton<GameMgr>.getInstance.user_info.userid );
				}
				else
					ms.pushNowAndChange((int)scene.SCENE_ID.SCENE_PROFILE_BG, 0);


				onClickPlaySE();
			}
		}
	}
}
