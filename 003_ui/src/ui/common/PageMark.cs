/*
 * Shows a row of page marks, one per page, with one mark lit for the current page. Awake loads a
 * mark prefab asynchronously; until it arrives, SetPageCount and SetSelectIndex only store their
 * arguments, and the load callback replays them, count first, so marks exist before one is
 * selected. SetPageCount clones or destroys marks to match the count, then CalculatePosition
 * spaces them by the prefab's item size, centred on the local origin.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ui.common
{
	/// <summary>
	/// ページ番号
	/// </summary>
	public class PageMark : INSMonoBehaviour
	{
		/// <summary>
		/// Hidden template cloned for each mark; it stays null until the async load succeeds, and
		/// SetPageCount treats that null as not yet loaded.
		/// </summary>
		private PageMarkItem originalMark = null;	// 表示用プレハブ.
		private PageMarkItem[] pageMarkItems;		// 表示item.

		/// <summary>
		/// Both values are kept so calls made before the prefab loads can be replayed by the load
		/// callback.
		/// </summary>
		private int lastSelectIndex;	// 最後に選択状態だったindex.
		private int lastMarkCount;		// 最後に選択されてた数.

		public int Count
		{
			get
			{
				return pageMarkItems.Length;
			}
		}

		// 破棄時.
		protected override void OnDestroy()
		{
			if( originalMark != null )
			{
				GameObject.Destroy( originalMark.gameObject );
				originalMark = null;
			}
			base.OnDestroy();
		}

		// 起動時.
		private void Awake()
		{
			// Starts empty so Count returns 0 and SetSelectIndex returns early before the prefab
			// loads.
			pageMarkItems = new PageMarkItem[0];
			UIMgr.create2DAsync( "Deck_PageMark" , this.transform , ( _object ) =>
			    {
				if( _object == null )
				{
					return;
				}

				originalMark = _object.GetComponent< PageMarkItem >();
				if( originalMark == null )
				{
					return;
				}

				// The prefab itself stays hidden; only its clones are shown.
				_object.SetActive( false );

				// 生成.
				SetPageCount( lastMarkCount );
				// 選択状態に移行.
				SetSelectIndex( lastSelectIndex );
			} , this );
		}

		/// <summary>
		/// ページ番号を変更.
		/// </summary>
		public void SetSelectIndex( int select_index )
		{
			// Stored before any check so an early selection is applied once the marks are made.
			lastSelectIndex = select_index;

			// An index past the last mark is kept but not shown; e.g. index 3 with 3 marks returns
			// here.
			if( select_index >= pageMarkItems.Length )
			{
				return;
			}

			// A destroyed or missing mark stops the update, leaving every mark as it was.
			if( pageMarkItems.Any( ( item ) =>
			    {
				return item == null;			
			} ) )
			{
				return;
			}

			// 一度全部無効にする.
			foreach( var item in pageMarkItems )
			{
				item.markEnabled = false;
			}

			// 指定indexのものを有効化
			pageMarkItems[ select_index ].markEnabled = true;
		}

		/// <summary>
		/// ページ数を変更
		/// </summary>
		public void SetPageCount( int page_num )
		{
			// Before the prefab loads only the count is recorded; the load callback calls this
			// again.
			if( originalMark == null )
			{
				lastMarkCount = page_num;
				return;
			}

			// Same count: nothing to rebuild, and positions stay as they are.
			if( page_num == pageMarkItems.Length )
			{
				return;
			}

			List< PageMarkItem > _items = new List< PageMarkItem >( pageMarkItems );

			// Growth creates marks; a smaller count destroys the surplus marks.
			if( page_num > pageMarkItems.Length )
			{
				int _make_count = page_num - pageMarkItems.Length;

				for( int i = 0 ; i < _make_count ; i++ )
				{
					GameObject _mark_obj = Instantiate( originalMark.gameObject ) as GameObject;
					GameObjectMgr.setTransform( ref _mark_obj , this.gameObject.transform , true , true );
					_mark_obj.gameObject.SetActive( true );

					_items.Add( _mark_obj.GetComponent< PageMarkItem >() );
				}
			}
			else
			{
				for( int i = page_num ; i < pageMarkItems.Length ; i++ )
				{
					if( pageMarkItems[ i ] != null )
					{
						GameObject.Destroy( pageMarkItems[ i ].gameObject );
					}
				}
				// Trims the list to match; e.g. 5 marks cut to 2 removes 3 entries starting at
				// index 2.
				_items.RemoveRange( page_num , pageMarkItems.Length - page_num );
			}

			pageMarkItems = _items.ToArray();

			// Rerun after each change because the row's centre shifts with the mark count.
			CalculatePosition();
		}


		/// <summary>
		/// マーク位置計算
		/// </summary>
		private void CalculatePosition()
		{
			var _item_size = originalMark.GetItemSize();

			// 表示物の総長を取得
			float _total_width = _item_size.x * pageMarkItems.Length;
			// マークの数だけ間隔発生する
			_total_width -= _item_size.x;

			// With 3 marks of width 20 the span between first and last centres is 40, so they sit
			// at -20, 0 and 20.
			float _start_pos = -( _total_width / 2.0f );

			foreach( var _item in pageMarkItems )
			{
				_item.gameObject.transform.localPosition = new Vector3( _start_pos , 0.0f , 0.0f );
				_start_pos += _item_size.x;
			}
		}
	}
}
