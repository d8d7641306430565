/*
 * A virtualised scrolling grid that creates only enough copies of a template DynamicListItem child
 * to cover the view, then gives each copy a logical index and a position as the scroll moves.
 * Items are laid out row by row, m_item_count_x per row, and each cell is m_im_w by m_im_h
 * including margins. Changing the count runs four steps in order: calcLength recomputes the
 * extents, createShowItem grows the pool, calcItemIndex finds the top-left visible cell and
 * applyScroll places the items. Every scroll update repeats the last two steps. None of this runs
 * until the atlas callback sets m_is_load_atlas, or until initialisation finds no AtlasSettings
 * parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ui
{
	namespace common
	{
		// ダイナミックリスト
		public class DynamicList : CtrlClip
		{
			[SerializeField]
			protected Vector2 m_base_pos;               // ベース座標
			[SerializeField]
			protected Vector2 m_margin;                 // マージン
			[SerializeField]
			protected int	m_item_count;               // アイテム数
            [SerializeField]
            protected int m_item_count_x = 1;           // X個数
			[SerializeField]
			protected bool m_is_snap;                   // スナップ、スクロール後自動でピッタリに収まるように調整(※位置によって自動調整するか変わります). 

			/// <summary>
			/// This is the template child found during initialisation. It is kept inactive and
			/// cloned for each pooled item.
			/// </summary>
			protected DynamicListItem m_org_item;
			/// <summary>
			/// Holds the template's offset from m_base_pos. It is added to every item position and
			/// counted on both sides in the range sums.
			/// </summary>
			protected Vector2 m_patting;
			/// <summary>
			/// Holds the current scroll offset. x goes negative when scrolling right and y goes
			/// positive when scrolling down, matching the targets built in setItemIndex.
			/// </summary>
			protected Vector3 m_pos;
			/// <summary>
			/// The top-left visible column and row, set by calcItemIndex or directly by
			/// setItemIndex.
			/// </summary>
			protected int m_item_index_x;
			protected int m_item_index_y;
			/// <summary>
			/// The pool dimensions computed by createShowItem. In this class the pool holds at
			/// least m_item_show_count items.
			/// </summary>
			protected int m_item_show_count;
			protected int m_item_show_count_x;
			protected int m_item_show_count_y;
			protected float m_item_w;
			protected float m_item_h;
			/// <summary>
			/// The cell pitch, which is the item size plus the margin.
			/// </summary>
			protected float m_im_w;
			protected float m_im_h;
			/// <summary>
			/// Set once a snap has been applied, so snapItem acts only once until setTarget clears
			/// the flag.
			/// </summary>
			protected bool m_is_snaped;
			protected bool m_is_load_atlas;
            /// <summary>
            /// Scratch lists filled inside applyScroll and emptied at its end.
            /// </summary>
            protected List<DynamicListItem> m_exec_list = new List<DynamicListItem>();
            protected List<CSharpExtension.Tuple<int, Vector2>> m_not_find_index_list = new List<CSharpExtension.Tuple<int, Vector2>>();

            // インデックス
            public int item_index
            {
                // The index is row-major. With 3 columns, column 1 of row 2 is index 7.
                get { return ( ( item_count_x * m_item_index_y ) + ( m_item_index_x ) ); }
            }

            // インデックスX
            public int item_index_x
            {
                get { return ( m_item_index_x ); }
            }

            // インデックスY
            public int item_index_y
            {
                get { return ( m_item_index_y ); }
            }

            // Ｘの数
            public int item_count_x
            {
                get
                {
                    return ( m_item_count_x );
                }
            }
            
            // Ｙの数
            public int item_count_y
            {
                get
                {
                    // Counts the rows needed, rounding up: 7 items in 3 columns give 3 rows. The
                    // result is then clamped to at least 1.
                    int y = item_count / item_count_x;
                    if(0 != ( item_count % item_count_x ))
                    {
                        ++y;
                    }
                    return ( Mathf.Clamp( y, 1, item_count ) );
                }
            }

            // 個数
            public int item_count
            {
                get { return (m_item_count); }
            }

            // 表示できる最大表示数Ｘ
            public int item_show_count_x
            {
                get { return (m_item_show_count_x); }
            }

            // 表示できる最大表示数Ｙ
            public int item_show_count_y
            {
                get { return (m_item_show_count_y); }
            }

            // 表示できる最大表示数
            public int item_show_count
            {
                get { return (m_item_show_count); }
            }

			// スナップ
			public bool is_snap
			{
                get { return ( m_is_snap ? true : false ); }
				set { m_is_snap = value; }
			}

            // 更新
            public void updateItems()
            {
                if(!m_initialized)
                {
                    initialize();
                }
                // The pooled items are refreshed only after the atlas is ready.
                if(!m_is_load_atlas)
                {
                    return;
                }
                for(int i = 0; i < m_items.Length; ++i)
                {
                    m_items[i].update();
                }
			}

            // ターゲットセット
            public override void setTarget( Vector3 target, bool is_clamp, bool is_scroll )
            {
                base.setTarget( target, is_clamp, is_scroll );
                // Clearing the flag lets snapItem adjust the new target once.
                m_is_snaped = false;
            }

			// 個数の設定
			public void setItemCount( int count )
			{
                setItemCount( count, false );
			}

			// 個数の設定
			public void setItemCount( int count_x, int count )
			{
                setItemCount( count_x, count, false );
			}

            // 個数の設定
            public void setItemCount(int count,bool is_force)
            {
                if(!m_initialized)
                {
                    initialize();
                }
                if(!is_force && count == item_count)
                {
                    return;
                }
                m_item_count = count;
                if(m_item_count < 0)
                {
                    m_item_count = 0;
                }
                // Before the atlas is ready only the count is stored. The atlas callback later
                // applies it through the forced three-argument overload.
                if(!m_is_load_atlas)
                {
                    return;
                }
                // The order matters. createShowItem needs the pitch from calcLength, and
                // applyScroll needs both the pool and the visible index.
                calcLength();
                createShowItem();
                calcItemIndex();
                applyScroll();
            }

            // 個数のセット
            public void setItemCount(int count_x, int count, bool is_force)
            {
                if(!m_initialized)
                {
                    initialize();
                }
                if(!is_force && count_x == item_count_x && count == item_count)
                {
                    return;
                }
                m_item_count_x = count_x;
                // A column count below 1 is raised to 1, so every division and modulo by
                // item_count_x has a non-zero divisor.
                if(m_item_count_x < 1)
                {
                    m_item_count_x = 1;
                }
                m_item_count = count;
                if(m_item_count < 0)
                {
                    m_item_count = 0;
                }
                if(!m_is_load_atlas)
                {
                    return;
                }
                calcLength();
                createShowItem();
                calcItemIndex();
                applyScroll();
            }

			// アイテムインデックスのセット
			public virtual void setItemIndex( int index, bool is_scroll = true )
			{
                // Splits a flat index row by row: index 7 with 3 columns gives column 1, row 2.
                int x = index % item_count_x;
                int y = index / item_count_x;
                setItemIndex( x, y, is_scroll );
			}

			// アイテムインデックスのセット
			public virtual void setItemIndex( int x, int y, bool is_scroll )
			{
                if(!m_initialized)
                {
                    initialize();
                }
				// Only the upper end is clamped, to the last column and row; negative values pass
				// through.
				if(x >= item_count_x)
				{
					x = item_count_x - 1;
				}
				if( y >= item_count_y)
				{
					y = item_count_y - 1;
				}
				// Builds the scroll target that puts cell (x, y) at the top-left: x is negative
				// and y is positive.
				setTarget( new Vector3( -(m_im_w * (float)x), (m_im_h * (float)y) ), true );
                // Without scrolling, the index is set directly and one update runs at once with
                // m_is_skip raised.
                if(!is_scroll)
				{
					m_item_index_x = x;
					m_item_index_y = y;
					m_is_skip = true;
					updateScroll();
					m_is_skip = false;
				}
			}

			// スクロール値の取得
			public override Vector3 getScrollPos()
			{
				// The scroll position lives only in m_pos. applyScroll adds it to each item
				// position instead of moving a parent transform.
				return ( m_pos );
			}

			// 初期化
			protected override bool _initialize()
			{
                if(item_count_x < 1)
				{
					m_item_count_x = 1;
				}
				if(item_count < 0)
				{
					m_item_count = 0;
				}
				// The first DynamicListItem child is the template. Without one, initialisation
				// fails before the base class runs.
				m_org_item = GetComponentInChildren<DynamicListItem>();
				if(m_org_item == null)
				{
					Dbg.LogWarning("DynamicList::initialize : not found! org_item");
					return ( false );
				}
				// The template is hidden before base initialisation, so only the clones in m_items
				// are shown.
				m_org_item.gameObject.SetActive( false );
				if(!base._initialize())
				{
					return ( false );
				}
                AtlasSettings item_atlas = NGUITools.FindInParents<AtlasSettings>(gameObject);
				if(item_atlas != null)
				{
					// The callback runs only once. It uses m_initialized to choose between a full
					// forced rebuild and just creating the items.
					item_atlas.setAtlas(() =>
                    {
						if(m_is_load_atlas)
						{
							return;
						}
						// Atlas参照が出来た時のみTrueになるフラグ
						m_is_load_atlas = true;
						// Atlasが読み込まれてから初期化した場合
						if(m_initialized)
						{
							// 設定された物をもう一度読み込み再設定
							setItemCount(m_item_count_x, m_item_count, true);
						}else
						{
							// createを行いアイテムが作成できているか確実に確認する為Atlasを読んでから初期化する
							createShowItem();
						}
					});
					item_atlas = null;
				} else
				{
					// Atlasが読み込まれていない
					m_is_load_atlas = true;
					createShowItem();
				}
				m_pos = Vector3.zero;
				return ( true );
			}

			// スクロール値の設定
			protected override void setScrollPos( Vector3 pos )
			{
				m_pos = pos;
			}

			// ターゲット更新
			protected override void updateTarget()
			{
				// While the scrollbar thumb is held, the target is left alone.
				if(m_scrollbar != null)
				{
					if(m_scrollbar.thumb != null)
					{
						if(m_scrollbar.thumb.is_press)
						{
							return;
						}
					}
				}
				// Once released, the list either snaps to a cell or re-applies the current target
				// with clamping.
				if(isScroll())
				{
					if(m_is_press)
					{
						updateTargetPress();
					} else
					{
						if(is_snap)
						{
							snapItem();
						}else
						{
							setTarget( m_target, true );
						}
					}
				}
			}

			// スクロール更新
			protected override void updateScroll()
			{
				// Advances the position, then recomputes the visible cell and repositions the
				// items.
				runScroll();
				calcItemIndex();
				applyScroll();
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
				// Pulls the start back so the window does not run past the last column or row.
				// With 10 columns and 4 shown, a start of 8 becomes 6. If the window is wider than
				// the whole item count, the start drops to 0.
				if(x + m_item_show_count_x > item_count_x)
				{
					x = item_count_x - m_item_show_count_x;
				}
				if(x + m_item_show_count_x > item_count)
				{
					x = 0;
				}
				if(y + m_item_show_count_y > item_count_y)
				{
					y = item_count_y - m_item_show_count_y;
				}
				if(y + m_item_show_count_y > item_count)
				{
					y = 0;
				}
                DynamicListItem[] items = m_items as DynamicListItem[];
				// Walks the window's cells row by row.
				for(int i = 0; i < item_show_count; ++i)
				{
                    int idx_x = x + (i % m_item_show_count_x);
                    int idx_y = y + (i / m_item_show_count_x);
                    int _index = (item_count_x * idx_y) + idx_x;
                    // In a partial last row, a cell past the end is remapped to an index just
                    // before the window start, so its pool item still gets a real index. With 7
                    // items in 3 columns and the window at (0, 1), index 7 becomes 3 - 1 = 2.
                    if(_index >= m_item_count)
					{
						_index = (item_count_x * y) + x - ( _index - m_item_count + 1 );
						idx_x = _index % item_count_x;
						idx_y = _index / item_count_x;
					}
					var pos = new Vector2( (m_im_w * idx_x), ( -( m_im_h * idx_y ) ) );
                    // An item already showing this index keeps it, so its notifyScroll sees no
                    // change and skips refreshing.
                    var li = items.FirstOrDefault(info => info.index == _index);
                    if(li == null)
                    {
                        // Indices with no current item are queued for the free items below.
                        m_not_find_index_list.Add( new CSharpExtension.Tuple<int, Vector2>( _index, pos ) );
                    } else
                    {
                        li.index = _index;
                        // The final position is the cell offset plus the template padding, the
                        // base position and the scroll offset.
                        Vector3 v = pos + m_patting + m_base_pos;
                        li.pos = v + getScrollPos();
                        li.notifyScroll();
                        m_exec_list.Add( li );
                    }
				}

				// 起動中のアイテムの中で、indexが使われていないものを先にセットする。
                foreach(var li in items.Where(info => !m_exec_list.Contains( info )).Select( (data, idx) => new { data = data, idx = idx } ))
                {
                    // Free items are paired with queued indices in order. Any free items beyond
                    // the queue length are left for deactivation.
                    if(li.idx >= m_not_find_index_list.Count)
                    {
                        continue;
                    }
                    var nfi = m_not_find_index_list[li.idx];
                    var data = li.data;
                    data.index = nfi.first;
                    Vector3 v = nfi.second + m_patting + m_base_pos;
                    data.pos = v + getScrollPos();
                    data.notifyScroll();
                    m_exec_list.Add( data );
                }

				// 実行されなかったものは非アクティブとする。
                foreach(var li in items.Where(info => !m_exec_list.Contains( info )))
                {
                    li.gameObject.SetActive( false );
                }
                // Both scratch lists are emptied so the next call starts from nothing.
                m_exec_list.Clear();
                m_not_find_index_list.Clear();
			}

			// 長さの計算
			protected override void calcLength()
			{
				// These are the columns and rows actually filled. A list shorter than one row
				// spans only item_count columns.
				int xi = ( item_count_x >= item_count ) ? item_count : item_count_x;
				int yi = ( item_count_y >= item_count ) ? item_count : item_count_y;
				m_patting.Set( m_org_item.transform.localPosition.x - m_base_pos.x, m_org_item.transform.localPosition.y - m_base_pos.y );
				m_item_w = m_org_item.size.x;
				m_item_h = m_org_item.size.y;
				m_im_w = m_item_w + m_margin.x;
				// The full width is pitch times columns, minus the trailing margin, plus the
				// padding on both sides. With width 100, margin 10, 3 columns and padding 5: 330 -
				// 10 + 10 = 330.
				m_range.x = (m_im_w * item_count_x) + (-m_margin.x) + m_patting.x + m_patting.x;
				m_item_range.x = (m_im_w * xi) + (-m_margin.x) + m_patting.x + m_patting.x;
				// The scrollable length is how far the content exceeds the view, or 0 if it fits.
				if(this.size.x <= item_range.x)
				{
					m_length.x = item_range.x - size.x;
				} else
				{
					m_length.x = 0.0f;
				}
				m_im_h = m_item_h + m_margin.y;
				// This is the same sum vertically. Padding enters negated because rows are placed
				// at negative y.
				m_range.y = ( m_im_h * item_count_y ) + ( -m_margin.y ) + ( -( m_patting.y + m_patting.y ) );
				m_item_range.y = (m_im_h * yi) + (-m_margin.y) + (-( m_patting.y + m_patting.y ));
				if(this.size.y <= item_range.y)
				{
					m_length.y = item_range.y - size.y;
				} else
				{
					m_length.y = 0.0f;
				}
				if(m_scrollbar != null)
				{
					if(m_scrollbar.isDirH())
					{
						// The bar's range is the larger of content and view, with one view as the
						// page. The bar is hidden unless its scroll_range is positive.
						m_scrollbar.setRange( 0.0f, ( ( m_item_range.x ) > size.x ) ? m_item_range.x : size.x, false );
						m_scrollbar.setPage( size.x, false );
					} else if(m_scrollbar.isDirV())
					{
						m_scrollbar.setRange( 0.0f, ( ( m_item_range.y ) > size.y ) ? m_item_range.y : size.y, false );
						m_scrollbar.setPage( size.y, false );
					}
					m_scrollbar.gameObject.SetActive( ( m_scrollbar.scroll_range > 0.0f ) ? true : false );
				}
			}

			// 表示アイテムの作成
			protected virtual void createShowItem()
			{
                if(m_im_w != 0.0f)
                {
                    // Counts the cells that cover the view, rounded up, plus one spare when
                    // scrolling on this axis. A view of 250 with a pitch of 110 gives 2, then 3,
                    // then 4 when scrolling.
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
				// The count stays between 1 and the number of columns.
				m_item_show_count_x = Mathf.Clamp( m_item_show_count_x, 1, item_count_x );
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
				m_item_show_count_y = Mathf.Clamp( m_item_show_count_y, 1, item_count_y );
				// The pool size is capped at the item count.
				m_item_show_count = Mathf.Clamp( m_item_show_count_x * m_item_show_count_y, 0, item_count );
                // Only the shortfall is instantiated. A larger pool is kept, and applyScroll
                // deactivates the items it does not place.
                int increase_count = m_item_show_count - ((m_items != null) ? m_items.Length : 0);
                var slist = new List<DynamicListItem>();
                if(m_items != null)
                {
                    slist.AddRange(m_items as DynamicListItem[]);
                }
                for(int i = 0; i < increase_count; ++i)
                {
					GameObject obj = (UnityEngine.Object.Instantiate( m_org_item.gameObject ) as GameObject);
					GameObjectMgr.setTransform( ref obj, m_connect_obj.transform, true, true );
                    slist.Add((obj).gameObject.GetComponent<DynamicListItem>());
				}
                m_items = slist.ToArray();
                foreach(CtrlClipItem item in m_items)
                {
                    item.gameObject.SetActive(true);
                }
            }

			// アイテムインデックスの計算
			protected void calcItemIndex()
			{
				Vector3 scroll_pos = getScrollPos();
				// Converts the scroll offset into a distance from the first cell and divides it by
				// the pitch. Scroll x -230 with padding 5 and pitch 110 gives 225 / 110, which is
				// column 2.
				float pos_x = -scroll_pos.x + -( m_patting.x );
				float pos_y = scroll_pos.y + m_patting.y;
				// A zero item size or a position before the start gives 0. Results past the end
				// are clamped to the last column or row below.
				m_item_index_x = ( m_item_w == 0.0f ) ? ( 0 ) : ( ( pos_x < 0.0f ) ? ( 0 ) : ( (int)( pos_x / m_im_w ) ) );
				m_item_index_y = ( m_item_h == 0.0f ) ? ( 0 ) : ( ( pos_y < 0.0f ) ? ( 0 ) : ( (int)( pos_y / m_im_h ) ) );
				if(m_item_index_x >= item_count_x)
				{
					m_item_index_x = item_count_x - 1;
				}
				if(m_item_index_y >= item_count_y)
				{
					m_item_index_y = item_count_y - 1;
				}
			}

			/// <summary>
			/// After release, rounds the target to a whole cell. Moving forward rounds up, standing
			/// still rounds to the nearest cell, and moving back keeps the truncated, lower cell.
			/// With pitch 110, a forward target of 230 becomes cell 3, which is -330.
			/// </summary>
			protected virtual void snapItem()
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
                int sx, sy;
				Vector3 scroll_pos = getScrollPos();
                // Ｘの補正
				if(-m_target.x != m_length.x)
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
				}else
				{
					sx = 0;
					if(item_count > 0)
					{
						sx = item_count_x;
					}
				}
                // Ｙの補正
				if(m_target.y != m_length.y)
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
				} else
				{
					sy = 0;
					if(item_count > 0)
					{
						sy = item_count_y;
					}
				}
				// 補正
				setTarget( new Vector3( -( m_im_w * sx ), m_im_h * sy, 0.0f ), true );
				// The flag is set after setTarget because this class's three-argument setTarget
				// override clears it.
				m_is_snaped = true;
			}
		}
	}
}
