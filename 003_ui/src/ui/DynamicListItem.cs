/*
 * A list item that remembers the index it last refreshed for. notifyScroll calls update only when
 * the assigned index differs from that one, and update records the new index whenever updateItem
 * returns true.
 */
using UnityEngine;

namespace ui
{
	namespace common
	{
		// リストアイテム
		public class DynamicListItem : CtrlClipItem
		{
			protected int m_index;
			protected int m_old_index = -1;

			// インデックス
			public int index
			{
				get { return (m_index); }
				set { m_index = value; }
			}

			// 更新
			public override void update()
			{
                if(updateItem())
                {
                    m_old_index = m_index;
                }
			}

			// スクロール通知
			public override void notifyScroll()
			{
				if(m_index == m_old_index)
				{
					return;
				}
				update();
			}
		}
	}
}
