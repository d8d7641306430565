/*
 * Handles the deck entry of the main menu. SetNotification shows or hides one lock marker per
 * sub-button from four unlock bits. Each sub-button handler tests its own lock slot and either
 * shows an error dialog with the lock sound or changes scene. After a scene change, the handlers
 * also write a debug log and, only when GlobalData.isPermission is set, send a named analytics
 * retention event.
 */
using UnityEngine;

// item : myDeck
namespace menu {
	public class Menu_KnightItem : Menu_Item {

		/// <summary>
		/// Slot indices into m_pop_lock, one per sub-button.
		/// </summary>
		private enum LOCK {
			DECK,
			FUSION,
			SELL,
			EVOLUTION,
		}

		[SerializeField] private Menu_Pop	m_pop_lock;

		//------------------------------------------------------------------------------ ▼
		#region 뱃지/잠금 설정

        public override void SetNotification(proto.HomeNotificationInfo info) {
			// update unlock
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.DECK ) ) != 0 ) {
				// A set bit hides the lock and a clear bit shows it. For example, a flag with DECK
				// and SELL set leaves FUSION and EVOLUTION locked.
				m_pop_lock.Hide( (int)LOCK.DECK );
			}
			else {
				m_pop_lock.Show( (int)LOCK.DECK, 0 );
			}
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.FUSION ) ) != 0 ) {
				m_pop_lock.Hide( (int)LOCK.FUSION );
			}
			else {
				m_pop_lock.Show( (int)LOCK.FUSION, 0 );
			}
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.SELL ) ) != 0 ) {
				m_pop_lock.Hide( (int)LOCK.SELL );
			}
			else {
				m_pop_lock.Show( (int)LOCK.SELL, 0 );
			}
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.CHANGE ) ) != 0 ) {
				// The EVOLUTION slot is driven by the CHANGE bit.
				m_pop_lock.Hide( (int)LOCK.EVOLUTION );
			}
			else {
				m_pop_lock.Show( (int)LOCK.EVOLUTION, 0 );
			}
		}
		/**
		 * clear
		 */
        public override void HideNotification()
        {
			// Clears every lock slot at once.
			m_pop_lock.AllHide();
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

        //------------------------------------------------------------------------------ ▼
        #region 入力受付

        protected override void onClickMain() {
            // While the main lock marker is shown, the whole item refuses selection with menu
            // string 11. Otherwise selection goes through the manager as in the base class.
            if(m_pop_lock.IsShowMain()) {
                string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 11);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
                base.onClickMain();
            }
        }
        /**
         * マイデッキをクリック
         */
        private void onClickDeck(){
			// Each sub handler uses the same gate with menu string 10: when locked, it shows the
			// dialog, plays the lock sound and stops there.
			if( m_pop_lock.IsShowSub( (int)LOCK.DECK ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_DECK );
				onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-덱셋팅 메뉴를 클릭 완료 시");
                // The retention event is sent only when isPermission is true; the scene change and
                // sound happen regardless.
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("deck_setting");
                }
			}
        }
		private void onClickExp(){
			// The FUSION slot gates the experience fusion scene, which sends the deck_strong
			// event.
			if( m_pop_lock.IsShowSub( (int)LOCK.FUSION ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_CARDEXPFUSION );
				onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-강화 메뉴를 클릭 완료 시");
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("deck_strong");
                }
			}
        }
        /**
        * 売却しに行く
        */
        private void onClickSell(){
			if( m_pop_lock.IsShowSub( (int)LOCK.SELL ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_CARDSELL );
				onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-매각 메뉴를 클릭 완료 시");
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("deck_sale");
                }
			}
        }

		/**
		 * 에볼루션 하러 간다
		 */
		private void onClickEvo(){
			// The EVOLUTION slot gates the evolution fusion scene, which sends the deck_develop
			// event.
			if ( m_pop_lock.IsShowSub( (int)LOCK.EVOLUTION ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDEVOFUSION);
                onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-진화 메뉴를 클릭 완료 시");
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("deck_develop");
                }
            }
		}
		#endregion
		//------------------------------------------------------------------------------ ▲
	}
}
