/*
 * A wrap-around form of DynamicList. The scroll position is kept within one content range by
 * adding or subtracting that range, and cells past the last column or row show items from the
 * start again. setTarget stores the target without clamping, runScroll eases toward it and shifts
 * both the position and the target by whole ranges when it wraps, and applyScroll maps each pool
 * item to a wrapped index. createShowItem rebuilds the pool from scratch every time.
 */
using UnityEngine;

namespace ui
{
	namespace common
	{
		// ダイナミックループリスト
		public class DynamicLoopList : DynamicList
		{
			// ターゲットセット
			public override void setTarget( Vector3 target, bool is_clamp, bool is_scroll )
			{
                if(!m_initialized)
                {
                    initialize();
                }
				Vector3 _target = target;
				// The axis that does not scroll is zeroed. is_clamp is not used, because
				// setScrollPos wraps instead of clamping.
				switch( scroll )
				{
				case SCROLL.H:
					_target.Set( _target.x, 0.0f, 0.0f );
					break;
				case SCROLL.V:
					_target.Set( 0.0f, _target.y, 0.0f );
					break;
				case SCROLL.HV:
					_target.Set( _target.x, _target.y, 0.0f );
					break;
				}
				m_target = _target;
                if(!is_scroll)
				{
					m_is_skip = true;
					updateScroll();
					m_is_skip = false;
				}
				m_is_snaped = false;
			}

			// アイテムインデックスのセット
			public override void setItemIndex( int index, bool is_scroll = true )
			{
				// x is the column within the row; y is the row.
				int x = index % item_count_x;
                int y = index / item_count_x;
				setItemIndex( x, y, is_scroll );
			}

			// アイテムインデックスのセット
			public override void setItemIndex( int x, int y, bool is_scroll )
			{
                if(!m_initialized)
                {
                    initialize();
                }
                // Indices are clamped only for an immediate jump. A scrolled target may lie beyond
                // the last cell and wraps later.
                if(!is_scroll)
                {
                    if(x >= item_count_x)
                    {
                        x = item_count_x - 1;
                    }
                    if(y >= item_count_y)
                    {
                        y = item_count_y - 1;
                    }
                }
				setTarget( new Vector3( -( m_im_w * (float)x ), ( m_im_h * (float)y ) ), true );
				if(!is_scroll)
				{
					m_item_index_x = x;
					m_item_index_y = y;
					m_is_skip = true;
					updateScroll();
					m_is_skip = false;
				}
			}

			// スクロール値の設定
			protected override void setScrollPos( Vector3 pos )
			{
				// Wraps -pos.x into [0, range.x) and pos.y into [0, range.y), and pins an axis at
				// 0 when its range is zero. With range.y 500, a y of 620 becomes 120.
				var range = this.range;
				if(range.x != 0.0f)
				{
					while(-pos.x < 0.0f)
					{
						pos.x += -( this.range.x );
					}
					while(-pos.x >= this.range.x)
					{
						pos.x -= -( this.range.x );
					}
				}else
				{
					pos.x = 0.0f;
				}
				range = this.range;
				if(range.y != 0.0f)
				{
					while(pos.y < 0.0f)
					{
						pos.y += this.range.y;
					}
					while(pos.y >= this.range.y)
					{
						pos.y -= this.range.y;
					}
				}else
				{
					pos.y = 0.0f;
				}
				m_pos = pos;
			}

			// スクロール更新
			protected override void runScroll()
			{
				// While the list is pressed or skipping, the position jumps straight to the
				// target, and the wrapped position becomes the new target.
				if(m_is_press || m_is_skip)
				{
					setScrollPos( m_target );
					m_target = getScrollPos();
				} else
				{
					// Otherwise the step is the remaining distance scaled by MOVE_SCALE, capped at
					// m_speed_limit when that is non-zero.
					Vector3 v = m_target - getScrollPos();
					v *= MOVE_SCALE;
					if(m_speed_limit != 0.0f)
					{
						if(v.sqrMagnitude > ( m_speed_limit * m_speed_limit ))
						{
							v.Normalize();
							v *= m_speed_limit;
						}
					}
					// A step of length 1 or less finishes by landing exactly on the target.
					if(v.sqrMagnitude > 1.0f)
					{
						Vector3 pos = getScrollPos() + v;
						var range = this.range;
						// When the position wraps, the target shifts by the same range. This keeps
						// the remaining distance so the motion does not reverse across the seam.
						if(range.x != 0.0f)
						{
							while(-pos.x < 0.0f)
							{
								pos.x += -( this.range.x );
								m_target.x += -( this.range.x );
							}
							while(-pos.x >= this.range.x)
							{
								pos.x -= -( this.range.x );
								m_target.x -= -( this.range.x );
							}
						}else
						{
							pos.x = 0.0f;
							m_target.x = 0.0f;
						}
						range = this.range;
						if(range.y != 0.0f)
						{
							while(pos.y < 0.0f)
							{
								pos.y += this.range.y;
								m_target.y += this.range.y;
							}
							while(pos.y >= this.range.y)
							{
								pos.y -= this.range.y;
								m_target.y -= this.range.y;
							}
						}else
						{
							pos.y = 0.0f;
							m_target.y = 0.0f;
						}
						setScrollPos( pos );
					}else{
						setScrollPos( m_target );
						m_target = getScrollPos();
					}
				}
			}

			// スクロール値の調整
			protected override void applyScroll()
			{
				if(m_items == null)
				{
					return;
				}
				updateScrollBar();
				int x = m_item_index_x;
				int y = m_item_index_y;
				int i = 0;
				// i walks the grid cells, while k advances only when an item is placed. Cells
				// whose wrapped index is past item_count, the gap in a partial last row, are
				// skipped.
				for(int k = 0; k < m_items.Length; ++i)
				{
					int idx_x = x + (i % m_item_show_count_x);
					int idx_y = y + (i / m_item_show_count_x);
					// The wrapped cell is used only to test whether the index exists; the position
					// below uses the unwrapped cell.
					int idx_x_roop = idx_x % item_count_x;
					int idx_y_roop = idx_y % item_count_y;
					int _index = ( item_count_x * idx_y_roop + idx_x_roop );
					if(_index < item_count)
					{
						DynamicListItem item = (DynamicListItem)m_items[k];
						Vector2 pos = (Vector2)Vector3.zero;
						// Each wrap adds one content range to the position, so cells past the end
						// sit after the last item. With 5 columns, column 6 becomes column 1
						// shifted one range right.
						while(idx_x >= item_count_x)
						{
							idx_x -= item_count_x;
							pos.x += range.x;
						}
						while(idx_y >= item_count_y)
						{
							idx_y -= item_count_y;
							pos.y -= range.y;
						}
						pos.x += ( m_im_w * idx_x );
						pos.y += -( m_im_h * idx_y );
						// The loops above have reduced idx_x and idx_y, so the stored index is the
						// wrapped one and the item shows existing data.
						item.index = item_count_x * idx_y + idx_x;
						item.pos = pos + m_patting + m_base_pos;
						item.pos += getScrollPos();
						item.notifyScroll();
						++k;
					}
				}
			}

			// 表示アイテムの作成
			protected override void createShowItem()
			{
				// GetComponentsInChildren without includeInactive skips the inactive template, so
				// only the active clones are destroyed.
				m_items = GetComponentsInChildren<DynamicListItem>();
				if(m_items != null)
				{
					for(int i = 0; i < m_items.Length; ++i)
					{
						GameObject obj = m_items[i].gameObject;
						// Deactivating before Destroy keeps the object out of the
						// GetComponentsInChildren call at the end, since Destroy takes effect only
						// later in the frame.
						obj.SetActive( false );
						Destroy( obj );
					}
					m_items = null;
				}
				if(m_im_w != 0.0f)
				{
					m_item_show_count_x = (int)(size.x / m_im_w);
					if(size.x > (m_im_w * m_item_show_count_x))
					{
						++m_item_show_count_x;
					}
					if(isScrollH())
					{
						++m_item_show_count_x;
					}
				}
				if(m_item_show_count_x < 1)
				{
					m_item_show_count_x = 1;
				}
				if(m_im_h != 0.0f)
				{
					m_item_show_count_y = (int)(size.y / m_im_h);
					if(size.y > (m_im_h * m_item_show_count_y))
					{
						++m_item_show_count_y;
					}
					if(isScrollV())
					{
						++m_item_show_count_y;
					}
				}
				if(m_item_show_count_y < 1)
				{
					m_item_show_count_y = 1;
				}
				// Unlike DynamicList, the pool is not capped at item_count; an empty list gets no
				// items.
				m_item_show_count = m_item_show_count_x * m_item_show_count_y;
                if(m_item_count == 0)
                {
					m_item_show_count = 0;
				}
				for(int i = 0; i < item_show_count; ++i)
				{
					GameObject obj = (UnityEngine.Object.Instantiate( m_org_item.gameObject ) as GameObject);
					GameObjectMgr.setTransform( ref obj, m_connect_obj.transform, true, true );
				    obj.gameObject.SetActive( true );
				}
				m_items = GetComponentsInChildren<DynamicListItem>();
			}

			/// <summary>
			/// This rounds the target the same way as DynamicList.snapItem, but without the
			/// end-of-range case.
			/// </summary>
			protected override void snapItem()
			{
				if(!is_snap)
				{
					return;
				}
				if(m_is_snaped)
				{
					return;
				}
				if(m_item_w == 0.0f || m_item_h == 0.0f)
				{
					return;
				}
				int sx,sy;
				Vector3 scroll_pos = getScrollPos();
				{
					var targetX = -m_target.x;
					sx = (int)(targetX / m_im_w);
					if(targetX > ( -scroll_pos.x ))
					{
						if(targetX > ( m_im_w * sx ))
						{
							++sx;
						}
					} else if(targetX == -scroll_pos.x)
					{
						if(targetX > ( m_im_w * sx ) + ( m_im_w * 0.5f ))
						{
							++sx;
						}
					}
				}
				{
					var targetY = m_target.y;
					sy = (int)(targetY / m_im_h);
					if(targetY > scroll_pos.y)
					{
						if(targetY > ( m_im_h * sy ))
						{
							++sy;
						}
					}else if(targetY == scroll_pos.y)
					{
						if(targetY > ( m_im_h * sy ) + ( m_im_h * 0.5f ))
						{
							++sy;
						}
					}
				}
				setTarget( new Vector3( -( m_im_w * sx ), m_im_h * sy, 0.0f ), true );
				m_is_snaped = true;
			}
		}
	}
}
