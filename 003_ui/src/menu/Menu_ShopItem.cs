/*
 * Handles the shop entry of the main menu. SetNotification sets lock markers from two unlock bits,
 * SetCrystalBonusEndTime sets the crystal bonus marker, and each sub-button handler checks its
 * lock slot before acting. When locked, the crystal shop, item shop and card expansion clicks only
 * play the lock sound, while item inventory also shows an error dialog. Unlocked clicks run a
 * purchase flow or change scene, and some send an analytics retention event when
 * GlobalData.isPermission is set.
 */
using UnityEngine;

// item : Shop
namespace menu {
	public class Menu_ShopItem : Menu_Item {

		/// <summary>
		/// Slot indices into m_pop_lock, one per sub-button.
		/// </summary>
		private enum LOCK {
			CRYSTAL_SHOP,
			ITEM_SHOP,
			CARD_EXPANSION,
			ITEM_INVENTORY,
		}
		/// <summary>
		/// Slot index into m_pop_bonus for the crystal bonus marker.
		/// </summary>
		private enum BONUS {
			CRYSTAL_SHOP,
		}

		[SerializeField] private Menu_Pop	m_pop_lock;
		[SerializeField] private Menu_Pop	m_pop_bonus;

		//------------------------------------------------------------------------------ ▼
		#region 뱃지/잠금 설정

		/**
		 * 뱃지/잠금
		 */
        public override void SetNotification(proto.HomeNotificationInfo info)
        {
			// update unlock
			// ショップ/クリスタル
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.ITEM_SHOP ) ) != 0 ) {
				// The ITEM_SHOP bit unlocks three entries together: crystal shop, item shop and
				// card expansion.
				m_pop_lock.Hide( (int)LOCK.CRYSTAL_SHOP );
				m_pop_lock.Hide( (int)LOCK.ITEM_SHOP );
				m_pop_lock.Hide( (int)LOCK.CARD_EXPANSION );
			}
			else {
				m_pop_lock.Show( (int)LOCK.CRYSTAL_SHOP, 0 );
				m_pop_lock.Show( (int)LOCK.ITEM_SHOP, 0 );
				m_pop_lock.Show( (int)LOCK.CARD_EXPANSION, 0 );
			}
			// アイテムボックス
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.ITEM_INV ) ) != 0 ) {
				// Item inventory has its own ITEM_INV bit.
				m_pop_lock.Hide( (int)LOCK.ITEM_INVENTORY );
			}
			else {
				m_pop_lock.Show( (int)LOCK.ITEM_INVENTORY, 0 );
			}
		}
		/**
		* clear
		*/
        public override void HideNotification()
        {
			m_pop_lock.AllHide();
		}

		/**
		* クリスタルボーナス表示をセット
		*/
        public override void SetCrystalBonusEndTime(System.DateTime end_time)
        {
            // The marker is decided from the notification info stored on GameMgr and its
            // is_bonus_time flag.
            proto.HomeNotificationInfo info = TSingleton<GameMgr>.getInstance.notification_info;

			// The bonus marker shows only when the item shop is unlocked and bonus time is active;
			// every other combination hides it.
			if( ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.ITEM_SHOP ) ) != 0 ) {
				if(TSingleton<GameMgr>.getInstance.is_bonus_time) {
					m_pop_bonus.Show((int)BONUS.CRYSTAL_SHOP, 0);
				}
				else {
					m_pop_bonus.Hide((int)BONUS.CRYSTAL_SHOP);
				}
			}
			else {
				m_pop_bonus.Hide( (int)BONUS.CRYSTAL_SHOP );
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
        #region 入力受付

        protected override void onClickMain() {
            // While the main lock is shown, the click is refused with menu string 11; otherwise
            // the base selection runs.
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
        * クリスタルショップに行く
        */
        private void onClickCrystalShop(){
            if (m_pop_lock.IsShowSub((int)LOCK.CRYSTAL_SHOP))
            {
                onClickPlayLockSE();
            }
            else
            {
                // An unlocked crystal shop runs the crystal shortage flow instead of changing
                // scene.
                TSingleton<ui.cmn.ShortageCrystalExecutor>.Instance.ExecShortageProcess();
                onClickPlaySE();
            }
        }
        /**
        * アイテムショップに行く
        */

        private void onClickItemShop(){
            if(m_pop_lock.IsShowSub((int)LOCK.ITEM_SHOP)) {
                onClickPlayLockSE();
            }
            else {
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_SHOP);
                onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 결제-아이템구입 메뉴를 클릭 완료 시");
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("pay_item");
                }
            }
        }
        /**
        * アイテムボックスに行く
        */

        private void onClickItemInventory(){
            // Among this item's sub-buttons, only this one shows an error dialog (menu string 10)
            // when locked.
            if(m_pop_lock.IsShowSub((int)LOCK.ITEM_INVENTORY)) {
                string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_ITEMINVENTORY);
                onClickPlaySE();
            }
        }

		/**
		 * カード所持数拡張
		 */
		private void onClickCardExpansion() {

			if( m_pop_lock.IsShowSub((int)LOCK.CARD_EXPANSION))
			{
				onClickPlayLockSE();
			}
			else {

				// Card expansion opens the extended purchase flow for the Card extension, then
				// sends the pay_card event when permitted.
				TSingleton<ui.cmn.ExtendedPurchaseExecutor>.Instance.Open(
				ui.cmn.ExtendedPurchaseExecutor.Extension.Card);
				onClickPlaySE();
                UnityEngine.Debug.Log("CANDY :: ADBRIX :: 유저가 결제-카드수확장 메뉴를 클릭 완료 시");
                if (TSingleton<GlobalData>.Instance.isPermission)
                {
                    IgaworksUnityPluginAOS.Adbrix.retention("pay_card");
                }
			}
		}
        #endregion
        //------------------------------------------------------------------------------ ▲
    }
}
