/*
 * Shows the player's level, experience bar, action points as three icons, body points as a bar
 * with numbers, recovery timers and crystal total in the menu status area. Awake subscribes to the
 * AP and BP timer callbacks and to GameMgr's user-info callbacks, and OnDestroy removes the same
 * handlers. As a result, changes arrive without polling. SetParam pushes a full UserInfo snapshot.
 * Each AP or BP refresh also updates the detail popup through Menu_StatusInfoPopup.
 */
using UnityEngine;
using ui.common;

namespace menu {
	public class Menu_Status
		: UI_InOutObject {
		[SerializeField]
		private BoxCollider m_box_col;
		[SerializeField]
		private NumberTipSpriteLong m_lv_num;
		[SerializeField]
		private SpriteBar m_exp_bar;
		[SerializeField]
		private UISprite[] m_ap_icon;
		[SerializeField]
		private UILabel m_ap_time_label;
		[SerializeField]
		private SpriteBar m_bp_bar;
		[SerializeField]
		private UILabel m_bp_time_label;
		[SerializeField]
		private UILabel m_bp_now_label;
		[SerializeField]
		private UILabel m_bp_max_label;
		[SerializeField]
		private UILabel m_crystal_label;

		[SerializeField]
		private Menu_StatusInfoPopup m_info_popup;
		
		protected override void Awake() {
			var ap_timer = ServiceLocator<APTimer>.Instance;
			ap_timer.me_update_callback += SetAP;
			ap_timer.me_time_update_callback += SetAPTime;

			var bp_timer = ServiceLocator<BPTimer>.Instance;
			bp_timer.me_update_callback += SetBP;
			bp_timer.me_time_update_callback += SetBPTime;

			GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
			if (game_mgr != null) {
				// Both user-info callbacks go to the same handler, which only refreshes the
				// crystal total.
				game_mgr.onUserInfoReceiveCallback += OnUserInfoCoinReceive;
				game_mgr.onUserInfoCoinReceiveCallback += OnUserInfoCoinReceive;
			}

			//最初は表示しない
			m_exp_bar.gameObject.SetActive (false);
			m_bp_bar.gameObject.SetActive (false);

			base.Awake();
		}
		protected override void OnDestroy() {
			var ap_timer = ServiceLocator<APTimer>.getInstance;
			if (ap_timer != null) {
				ap_timer.me_update_callback -= SetAP;
				ap_timer.me_time_update_callback -= SetAPTime;
			}
			var bp_timer = ServiceLocator<BPTimer>.getInstance;
			if (bp_timer != null) {
				bp_timer.me_update_callback -= SetBP;
				bp_timer.me_time_update_callback -= SetBPTime;
			}
			GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
			if (game_mgr != null) {
				game_mgr.onUserInfoReceiveCallback -= OnUserInfoCoinReceive;
				game_mgr.onUserInfoCoinReceiveCallback -= OnUserInfoCoinReceive;
			}
			base.OnDestroy ();
		}

		public void SetParam(proto.UserInfo user_info) {
			//レベル
			m_lv_num.updateNumber( user_info.lv );
			//次のレベル表示
			SetEXP( user_info.now_lv_exp, user_info.now_lv_exp + user_info.next_lv_exp );

			//行動力
			SetAP ();

			//体力
			SetBP ();

			//クリスタル
			OnUserInfoCoinReceive( user_info );

			//詳細
			m_info_popup.SetParam( user_info );
		}

		/// <summary>
		/// 現在経験値と、指定レベルの経験値
		/// </summary>
		private void SetEXP(int now, int max) {
			// Clamping keeps the fill at 1 or below, and a max of 0 or less gives 0 instead of
			// dividing by zero.
			if (max < now) {
				now = max;
			}
			//経験値表示
			m_exp_bar.gameObject.SetActive (true);
			// The bar is initialized on first use, and setValue runs only if initialization
			// succeeded.
			if( m_exp_bar.initialized == false ) {
				m_exp_bar.initialize();
			}
			if( m_exp_bar.initialized ){
				float fValue = 0 >= max ? 0 : ((float)now / (float)max);
				m_exp_bar.setValue(fValue);
			}
		}

		/// <summary>
		/// 行動力を更新
		/// </summary>
		private void SetAP() {
			var ap_timer = ServiceLocator<APTimer>.getInstance;
			SetAP (ap_timer.mp_now, ap_timer.mp_max);
			SetAPTime (ap_timer.mp_min, ap_timer.mp_sec);
		}

		/// <summary>
		/// 行動力を更新
		/// </summary>
		private void SetAP(int now, int max) {
			if (max < now) {
				now = max;
			}

			// The sprite name's last two characters are replaced by "01" (lit) or "00" (unlit). At
			// least three icons are expected; for example, now = 2 lights icons 0 and 1.
			string prefix = m_ap_icon[0].spriteName.Substring( 0, m_ap_icon[0].spriteName.Length - 2 );
			for (int i=0; i<3; ++i) {
				m_ap_icon[i].spriteName = string.Format("{0}{1:D2}", prefix, (i < now) ? 1 : 0);
			}

			m_info_popup.UpdateAP();
		}

		/// <summary>
		/// 行動力タイマーの残りを更新
		/// </summary>
		private void SetAPTime(int min, int sec) {
			m_ap_time_label.text = string.Format("{0:D}:{1:D2}", min, sec);
			var ap_timer = ServiceLocator<APTimer>.getInstance;
			// The timer text hides once AP is full.
			m_ap_time_label.enabled = ( ap_timer.mp_now != ap_timer.mp_max );
		}

		/// <summary>
		/// 体力を更新
		/// </summary>
		private void SetBP() {
			var bp_timer = ServiceLocator<BPTimer>.getInstance;
			SetBP (bp_timer.mp_now, bp_timer.mp_max);
			SetBPTime (bp_timer.mp_min, bp_timer.mp_sec);
		}

		private void SetBP(int now, int max) {
			// BP above its maximum uses a formatted menu string instead of the plain number, and
			// the bar below is clamped to full.
			if (now > max) {
				m_bp_now_label.text = StrTable.convTag( StrTable.format( StrTable.MAIN_ID.MENU, 100, 20, new object[]{now}) );
			}else {
				m_bp_now_label.text = now.ToString();
			}
			m_bp_max_label.text = max.ToString();

			m_bp_bar.gameObject.SetActive (true);
			if (m_bp_bar.initialized == false) {
				m_bp_bar.initialize ();
			}
			if( m_bp_bar.initialized ){
				float fValue = 0 >= max ? 0 : ((float)now / (float)max);
				if (fValue >= 1.0f) {
					fValue = 1.0f;
				}
				m_bp_bar.setValue( fValue );
			}

			m_info_popup.UpdateBP ();
		}

		/// <summary>
		/// 体力タイマーの残りを更新
		/// </summary>
		private void SetBPTime(int min, int sec) {
			m_bp_time_label.text = string.Format("{0:D}:{1:D2}", min, sec);
			var bp_timer = ServiceLocator<BPTimer>.getInstance;
			// Using < means BP at or above its maximum hides the timer.
			m_bp_time_label.enabled = ( bp_timer.mp_now < bp_timer.mp_max );
		}

		/// <summary>
		/// コインの更新通知
		/// </summary>
		private void OnUserInfoCoinReceive(proto.UserInfo info) {
			if (info != null) {
				// The crystal total is paid coin plus free coin.
				m_crystal_label.text = (info.coin + info.coin_free).ToString();
			}
		}

		/// <summary>
		/// 詳細を開く
		/// </summary>
		private void OnPressPopupOpen() {
			// The detail popup opens only if it is not already open.
			if (m_info_popup.popup.is_open == false) {
				m_info_popup.popup.Open(null);
			}
		}
	}

}
