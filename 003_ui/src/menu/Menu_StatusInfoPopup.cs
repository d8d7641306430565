/*
 * Fills the detail popup text for AP, BP and experience, and moves the popup to follow the touch
 * position while it is open. Each update shows the popup, writes the labels, then hides it again
 * unless it is open, so the text can be refreshed while the popup is closed. Update closes the
 * popup as soon as input stops.
 */
using UnityEngine;
using proto;

namespace menu {
	/// <summary>
	/// 行動力(AP)、体力(BP)ステータスのポップアップ
	/// </summary>
	public class Menu_StatusInfoPopup
		: INSMonoBehaviour {
		[SerializeField]
		private UI_InOutObject m_popup;

		[SerializeField]
		private UILabel m_ap_label;
		[SerializeField]
		private UILabel m_bp_label;
		[SerializeField]
		private UILabel m_exp_label;


		//--------------------------------------

		/// <summary>
		/// ポップアップ取得
		/// </summary>
		public UI_InOutObject popup {
			get { return m_popup; }
		}

		[SerializeField]
		private UnityEngine.Transform	m_base_trans = null;

		//--------------------------------------

		protected void Update() {
			// The popup's x follows the last touch x minus the base transform's x scale, and falls
			// back to the raw x when that is negative. For example, x 300 with scale 200 gives
			// 100, and x 150 gives 150.
			if (m_popup.is_open) {
				InputMgr input = InputMgr.getInstance;
				if (input.isNotInput()) {
					m_popup.Close(null);
				}else {
					Vector3 pos = input.getLastPos(0);
                    Vector3 pos_ = transform.localPosition;
                    float fX = (pos.x - m_base_trans.localScale.x);
                    if (fX < 0.0f) fX = pos.x;
                    pos_.x = fX;
                    transform.localPosition = pos_;
				}
			}
		}

		//--------------------------------------

		public void SetParam(UserInfo user_info) {
			// The popup is shown only around the label writes and hidden afterwards unless it is
			// open.
			m_popup.Show ();

			//次のレベルまでの経験値
			m_exp_label.text = StrTable.convTag( string.Format( StrTable.getString( StrTable.MAIN_ID.MENU, 100, 0 ), user_info.next_lv_exp) );


			SetAP ();
			SetBP ();

			if (m_popup.is_open == false) {
				m_popup.Hide ();
			}
		}

		public void UpdateAP() {
			m_popup.Show ();
			SetAP ();
			if (m_popup.is_open == false) {
				m_popup.Hide ();
			}
		}
		public void UpdateBP() {
			m_popup.Show ();
			SetBP ();
			if (m_popup.is_open == false) {
				m_popup.Hide ();
			}
		}

		private void SetAP() {
			var ap_timer = ServiceLocator<APTimer>.getInstance;
			if (ap_timer != null) {
				// Full AP shows a fixed string; otherwise the format receives max_time's month,
				// day, hour, minute and second.
				if (ap_timer.mp_now == ap_timer.mp_max) {
					m_ap_label.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.MENU, 100, 10));
				}else {
					m_ap_label.text = StrTable.convTag( string.Format( StrTable.getString(StrTable.MAIN_ID.MENU, 100, 11), ap_timer.max_time.Month, ap_timer.max_time.Day, ap_timer.max_time.Hour, ap_timer.max_time.Minute, ap_timer.max_time.Second) );
				}
			}
		}

		private void SetBP() {
			var bp_timer = ServiceLocator<BPTimer>.getInstance;
			if (bp_timer != null) {
				// The >= check treats BP above its maximum as full, matching the status bar's
				// clamp.
				if (bp_timer.mp_now >= bp_timer.mp_max) {
					m_bp_label.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.MENU, 100, 10) );
				}else {
					m_bp_label.text = StrTable.convTag( string.Format( StrTable.getString(StrTable.MAIN_ID.MENU, 100, 11), bp_timer.max_time.Month, bp_timer.max_time.Day, bp_timer.max_time.Hour, bp_timer.max_time.Minute, bp_timer.max_time.Second) );
				}
			}
		}
	}
}
