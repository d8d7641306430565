/*
 * Base class for main-menu entries. Clicks reach Menu_ItemMgr through onClickMain, and Select
 * calls SelectItem only when the selection state changes; SelectItem swaps the main button sprite
 * and opens or hides the sub-menus. Open and Close wrap the overridable OpenMenu and CloseMenu and
 * record m_open. The notification, banner and page hooks are empty here for subclasses to fill.
 */
using UnityEngine;

namespace menu {
	public class Menu_Item : INSMonoBehaviour {

		//------------------------------------------------------------------------------ ▼
		#region 変数
		[SerializeField] protected UISprite	m_main_menu;	// メインメニュー兼表示/非表示判定
		[SerializeField] protected UI_InOut[] m_sub_menu;	// メインメニュー+プルダウンメニュー

		/// <summary>
		/// Set through the mgr property. While it is null, onClickMain skips the manager call.
		/// </summary>
		protected Menu_ItemMgr	m_mgr;
		protected bool		  m_open;		// 展開してるかどうか
		protected bool		  m_selected;	// 選択されているかどうか
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region Get/Set

		public Menu_ItemMgr mgr { set { m_mgr = value; } }

		public bool			is_open { get { return m_open; } }
		public bool			selected { get { return m_selected; } }
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region パブリックメソッド

		/**
		 * 初回起動時のみ呼ばれる関数
		 */
		virtual public void FirstStart() {
		}

		/**
		 * 表示
		 */
		virtual public void Show() {
			foreach(UI_InOut mo in m_sub_menu) {
				mo.gameObject.SetActive(true);
			}
		}
		/**
		 * 非表示
		 */
		virtual public void Hide() {
			foreach(UI_InOut mo in m_sub_menu) {
				mo.gameObject.SetActive(false);
			}
		}
		/**
		 * ページ情報をセットする
		 */
		virtual public void SetPage( int page ) {
		}
		/**
		 * メニュー選択
		 */
		public void Select(bool sel, Menu_Item next) {
			// A repeated call with the same state returns early, so SelectItem runs only on a
			// change, and m_selected is updated after it.
			if(m_selected == sel) {
				return;
			}
			SelectItem(sel, next);
			m_selected = sel;
		}
		/**
		* アイテム選択
		*/
		protected virtual void SelectItem(bool sel, Menu_Item next) {
			// メインボタンのテクスチャを変更
			SetMainMenuTex(sel);

			// 非表示/表示
			if(sel) {
				Open();
			}
			else {
				Hide();
			}
		}
		/**
		 * テクスチャをセット
		 */
		protected void SetMainMenuTex(bool sel) {

			string sn = m_main_menu.spriteName;
			// Replaces the last two characters of the sprite name with 01 when selected or 00
			// otherwise; for example, btn_home00 becomes btn_home01. The name needs at least two
			// characters, or Substring throws.
			string sn_new = string.Format("{0}{1:D2}", sn.Substring(0, sn.Length - 2), (sel)?1:0);
			m_main_menu.spriteName = sn_new;
		}
		/**
		* お知らせ/ロックをセットする
		*/
		virtual public void SetNotification( proto.HomeNotificationInfo info ) {
		}
		/**
		* お知らせ/ロックを隠す
		*/
		virtual public void HideNotification() {
		}
		/**
		* クリスタルボーナス表示終了時間をセットする
		*/
		virtual public void SetCrystalBonusEndTime(System.DateTime end_time) {
		}
		/**
		 * バナーをセットする
		 */
		virtual public void SetBanner() {
		}
		/**
		 * 展開
		 */
		public void Open() {
			// m_open is set only after OpenMenu returns, so an override that reads is_open inside
			// OpenMenu still sees the old state.
			OpenMenu();
			/**
			 * 展開してるかどうか
			 */
			m_open = true;
		}
		/**
		 * OpenMenuの中身
		 */
		virtual protected void OpenMenu() {
			foreach(UI_InOut mo in m_sub_menu) {
				mo.ChangeInOut( UI_InOut.ANIMATION.In );
			}
		}
		/**
		 * 閉じる
		 */
		public void Close() {
			CloseMenu();
			/**
			 * 展開してるかどうか
			 */
			m_open = false;
		}
		/**
		 * CloseMenuの中身
		 */
		virtual protected void CloseMenu() {
			foreach(UI_InOut mo in m_sub_menu) {
				mo.ChangeInOut( UI_InOut.ANIMATION.Out );
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region イベント

		/**
		 * 選択クリック
		 */
		virtual protected void onClickPlaySE() {
			Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00 );
		}

		/**
		 * ロック中選択クリック
		 */
		virtual protected void onClickPlayLockSE() {
			Sound.onShotSE( Sound.SE_ID.BUTTON_ERROR );
		}

		/**
		 * メインボタンクリック
		 */
		virtual protected void onClickMain() {

			// メインを選択し
			if(m_mgr != null) {
				m_mgr.SelectItem(this);
			}
			// The decide sound plays even when no manager is set.
			onClickPlaySE();
		}
		#endregion
		//------------------------------------------------------------------------------ ▲
	}
}
