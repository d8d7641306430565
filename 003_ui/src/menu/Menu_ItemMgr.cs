/*
 * Manages a fixed array of item menu entries indexed by the ITEM enum, and tracks which entry is
 * selected and whether the menu is open. Awake links each entry back to this manager and makes
 * sure a UI_InOut component exists. Open and Close play its in or out animation and pass the call
 * on to the selected entry. SelectItem deselects the previous entry, selects the new one and saves
 * its index in GameMgr's last-selected slot, which a later Open reads to restore the selection.
 * The remaining methods pass notification, bonus-time and banner updates to every entry.
 */
using UnityEngine;
using System;
using proto;


namespace menu {
	/// <summary>
	/// アイテムメニュー管理
	/// </summary>
	public class Menu_ItemMgr
		: INSMonoBehaviour {

		/// <summary>
		/// アイテムメニューの種類
		/// </summary>
		[SerializeField]
		private Menu_Item[] m_items;

		private Menu_Item m_select_item;

		private UI_InOut m_inout;

		private bool m_open;

		/// <summary>
		/// sizeof_ITEM means nothing is selected; the field keeps that value until SelectItem finds
		/// the chosen entry in m_items.
		/// </summary>
		private		ITEM					m_select_item_idx = ITEM.sizeof_ITEM;

		//----------------------------------------------------------

		public bool is_open {
			get { return m_open; }
		}

		public		ITEM					select_item_idx
		{
			get { return m_select_item_idx; }
		}

		private void Awake(){
			m_inout = base.gameObject.GetComponent<UI_InOut>();
			if (m_inout == null) {
				m_inout = base.gameObject.AddComponent<UI_InOut>();
			}

			foreach (Menu_Item item in m_items) {
				item.mgr = this;
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide() {
			base.gameObject.SetActive( false );
			foreach( Menu_Item item in m_items ) {
				item.Hide();
			}
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Open(ITEM open_sub_menu) {
			// A repeated Open returns here, so the In animation and the entry's Open run only once
			// per opening.
			if( m_open ) {
				return;
			}

			m_open = true;

			m_inout.ChangeInOut( UI_InOut.ANIMATION.In );

			// An explicit sub menu takes priority; otherwise the selection saved in GameMgr is
			// restored, but only while this manager has not selected anything yet.
			if (open_sub_menu != ITEM.sizeof_ITEM) {
				Menu_Item select_item = m_items[(int)open_sub_menu];
				SelectItem(select_item);
			} else {
				if (m_select_item_idx == ITEM.sizeof_ITEM && GameMgr.getInstance.last_sel_item.item != ITEM.sizeof_ITEM) {
					Menu_Item select_item = m_items[(int)GameMgr.getInstance.last_sel_item.item];
					select_item.FirstStart ();
					SelectItem(select_item);
				}
			}

			if (m_select_item != null) {
				m_select_item.Open ();
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Close() {
			if( ! m_open ) {
				return;
			}

			m_open = false;

			m_inout.ChangeInOut( UI_InOut.ANIMATION.Out );

			if (m_select_item != null) {
				m_select_item.Close();
			}
		}

		/// <summary>
		/// 選択したメニューを反映
		/// </summary>
		public void SelectItem(ITEM open_sub_menu, int page) {
			SelectItem (m_items[(int)open_sub_menu], page);
		}
		/// <summary>
		/// The default page of -1, or any other negative value, leaves the entry's current page
		/// unchanged.
		/// </summary>
		public void SelectItem(Menu_Item item, int page = -1) {
			if( m_select_item != null ) {
				m_select_item.Select( false, item );
			}

			if (item != null) {
				if (0 <= page) {
					item.SetPage (page);
				}
				item.Select(true, item);
				
				m_select_item = item;

				// The index is found by searching the first sizeof_ITEM entries for this exact
				// object, so m_items must hold at least that many entries; if the item is not
				// found, the previous index stays.
				for (int i=0; i<(int)ITEM.sizeof_ITEM; ++i) {
					if (m_items[i] == item) {
						m_select_item_idx = (ITEM)i;
						break;
					}
				}
			}
			else {
				m_select_item_idx = ITEM.sizeof_ITEM;
			}

			// Home is saved as sizeof_ITEM, so the next Open with no explicit sub menu restores no
			// entry.
			if (m_select_item_idx == ITEM.Home) {
				GameMgr.getInstance.last_sel_item.item = ITEM.sizeof_ITEM;
			}else {
				GameMgr.getInstance.last_sel_item.item = m_select_item_idx;
			}
		}

		public void SetNotification(HomeNotificationInfo info) {
			if (info == null) {
				return;
			}

			foreach (Menu_Item item in m_items) {
				item.SetNotification(info);
			}
        }
        public void HideNotification() {
			foreach (Menu_Item item in m_items) {
				item.HideNotification();
			}
        }

		public void SetCrystalBonusEndTime(DateTime end_time) {
			foreach (Menu_Item item in m_items) {
				item.SetCrystalBonusEndTime(end_time);
        	}
		}

		public void SetBanner() {
			foreach (Menu_Item item in m_items) {
				item.SetBanner();
        	}
		}
	}
}
