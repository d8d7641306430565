/*
 * Lays out a grid picker's reusable item objects for the current scroll position. Items that
 * already show a wanted index keep it and only move; the remaining items receive the indices left
 * over.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.common{
	/**
	 * プレゼント キャラクター アイテムのリスト操作処理.
	 */
	public class Present_DynamicList : DynamicPicker
	{
	#region ItemInfo.
		/** クラスアイテム情報.	*/
		private class ItemInfo
		{
			// アイテム番号.
			public int		index;
			// 位置.
			public Vector3	pos;

			/** コンストラクタ.	*/
			public ItemInfo( int idx, Vector3 p )
			{
				index = idx;
				pos = p;
			}
		}
	#endregion

		/**
		 * スクロール適用.
		 * 座標変更処理.
		 */
		protected override void applyScroll()
		{
			// バー更新.
			updateScrollBar();

			int start_idx_x = m_item_index_x;
			int start_idx_y = m_item_index_y;

			// 最大を見てｘとｙの範囲を超えていないかを判断.
			if( (start_idx_x + m_item_show_count_x) > item_count_x )
			{
				// Clamps the start so the visible window ends at the last column, never going
				// below 0. If even that overruns the total count, the start goes back to 0; rows
				// are handled the same way.
				start_idx_x = Mathf.Max( 0, item_count_x - m_item_show_count_x );
			}
			if( (start_idx_x + m_item_show_count_x) > item_count )
			{
				start_idx_x = 0;
			}

			if( (start_idx_y + m_item_show_count_y) > item_count_y )
			{
				start_idx_y = Mathf.Max( 0, item_count_y - m_item_show_count_y );
			}
			if( (start_idx_y + m_item_show_count_y) > item_count )
			{
				start_idx_y = 0;
			}

			// 格納アドレスに応じた位置を求める.
			if (this.m_items.Length > 0) {

				List<ItemInfo> item_array = new List<ItemInfo> ();
				for (int i = 0; i < this.m_items.Length; i++) {

					// ｘ、ｙ番号を求めます.
					int x_idx = start_idx_x + (i % m_item_show_count_x);
					// Slot i maps to a grid cell. With 2 columns shown, start (0,1) and
					// item_count_x 2, slot 3 becomes x 1, y 2, and item 2*2+1 = 5.
					int y_idx = start_idx_y + (i / m_item_show_count_x);
					// アイテム番号を求める.
					int item_idx = (item_count_x * y_idx) + x_idx;

					// 座標を求める.
					Vector2 item_pos = new Vector2 (m_im_w * x_idx, -(m_im_h * y_idx));
					// Columns step right by m_im_w and rows step down by m_im_h; padding, base
					// position and scroll offset are then added.
					Vector3 pos3 = item_pos + m_patting + m_base_pos;

					// スクロール量を加味する.
					pos3 += getScrollPos ();

					// アイテム情報を作成.
					item_array.Add( new ItemInfo( item_idx, pos3) );
				}

				List<DynamicPickerItem> update_item_array = new List<DynamicPickerItem>(); 
				// 設定しなおしてよいアイテム抽出.
				for( int i = 0; i < this.m_items.Length;i++){
					DynamicPickerItem dpitem = (DynamicPickerItem)this.m_items[i];
					// 名前と場所を書き込む.
					ItemInfo info = null;
					foreach( ItemInfo info_wk in item_array )
					{
						// A match only moves the item, and its index is removed from the list so
						// it is not handed out twice.
						if( dpitem.index == info_wk.index )
						{
							info = info_wk;
							dpitem.pos = info.pos;
							// 更新通知.
							dpitem.notifyScroll();
							break;
						}
					}
					if( info == null )
					{	// 未登録.
						update_item_array.Add( dpitem );
					}
					else
					{	// 登録済み.
						item_array.Remove( info );
					}
				}

				// 新規に作成したアイテムに情報を設定.
				foreach( DynamicPickerItem dpitem in update_item_array )
				{
					// Free items beyond the remaining indices keep their old index and position.
					if( item_array.Count <= 0 )
					{
						break;
					}

					// 名前と場所を書き込む.
					ItemInfo info0 = item_array [0];
					// Leftover indices are handed out in slot order.
					dpitem.index = info0.index;
					dpitem.pos = info0.pos;
					// 更新通知.
					dpitem.notifyScroll();

					item_array.Remove( info0 );
				}
			}
		}
	}
}
