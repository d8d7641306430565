/*
 * Holds the last selected menu item and battle page; item defaults to ITEM.sizeof_ITEM.
 */
using UnityEngine;

namespace menu {
	// 前回選択していたアイテムを保存しておくリスト
	public class Menu_LastSelectedItem {

		public ITEM item = ITEM.sizeof_ITEM;						// 前回選択していたアイテム
		public Menu_BattleItem.PAGE battle_page; // 前回選択していたアイテムページ(バトル)
	}
}
