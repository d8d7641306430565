/*
 * Shows the user's paid and free crystal counts separately, formatted with one shop string. It
 * subscribes to both user info events on initialization and fills the labels at once from the
 * current user info. It removes the subscriptions on destroy, only if initialization ran. Closing
 * or going back reopens the buy crystal window.
 */
using UnityEngine;
using System;

namespace ui {
	namespace cmn {
		public class CmnCrystalDetailWindow : CmnWindowBase { 
			[SerializeField] private UILabel m_coin_text;
			[SerializeField] private UILabel m_coin_free_text;

			#region mono
			protected override void DoDestroy() {
				if(this.isInitialized) {
					GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
					if(game_mgr != null) {
						game_mgr.onUserInfoReceiveCallback -= OnUserInfoCoinReceive;
						game_mgr.onUserInfoCoinReceiveCallback -= OnUserInfoCoinReceive;
					}
				}
			}

			protected override bool DoInitialize() {
				GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
				game_mgr.onUserInfoReceiveCallback += OnUserInfoCoinReceive;
				game_mgr.onUserInfoCoinReceiveCallback += OnUserInfoCoinReceive;
				OnUserInfoCoinReceive(game_mgr.user_info);
				return true;
			}

			void OnUserInfoCoinReceive(proto.UserInfo info) {
				if(info != null) {
					string text = StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 1);
					// The same format string is applied to the paid count and to the free count.
					m_coin_text.text = String.Format(text, info.coin);
					m_coin_free_text.text = String.Format(text, info.coin_free);
				}
			}
			#endregion // mono
			#region event funcion
			void OnCloseButton() {
				Close();
				TSingleton<ShortageCrystalExecutor>.Instance.OpenBuyCrystalWindow();
			}

			protected override void DoNotifyBack() {
				// Unlike the close button, this path calls no Close here before reopening the buy
				// window.
				TSingleton<ShortageCrystalExecutor>.Instance.OpenBuyCrystalWindow();
			}
			#endregion // event funcion
		} // CmnCrystalDetailWindow
	} // namespace cmn
} // namespace ui
