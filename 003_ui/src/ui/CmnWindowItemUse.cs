/*
 * Asks the player whether to spend a recovery item, or crystals, for the given item type. Open
 * subscribes to ItemCache and requests the owned items. OnGetItem unsubscribes, makes sure navi
 * data is ready, then calls OnOpen. OnOpen fills the picker with owned items of that type and sets
 * m_state to ITEM, CRYSTAL or NONE. onYesClick turns that state into an item use, a coin use or
 * the crystal-shortage flow before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using proto;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowItemUse : CmnWindowBase
		{
			/// <summary>
			/// Chosen in OnOpen and read by onYesClick: ITEM uses the picked owned item, CRYSTAL
			/// spends coins on a full heal, and NONE starts the shortage process.
			/// </summary>
			private enum State
			{
				NONE,
				CRYSTAL,
				ITEM,
			}

			#region PROPERTY

			[SerializeField] GameObject				m_fade_object;		// フェードオブジェクト
			[SerializeField] GameObject				m_scale_object;		// スケールオブジェクト
			[SerializeField] NaviImage				m_navi_img;			// 案内キャラ設定
			[SerializeField] UILabel				m_title_lbl;		// タイトルラベル
			[SerializeField] UILabel				m_comment_lbl;		// コメントラベル
			[SerializeField] UILabel				m_timer_lbl;		// タイマーラベル
			[SerializeField] UILabel				m_btn_lbl;			// ボタンの文章
			[SerializeField] GameObject				m_yes_btn;			// YESボタン 
			[SerializeField] DynamicPicker			m_item_picker;		// アイテム選択
			
			State									m_state;			// ステート
			ITEM_TYPE								m_item_type;		// 使用アイテム種類
			List< proto.ItemInfo > 					m_iteminfo_list = new List< proto.ItemInfo >();	// 所持アイテムリスト

			public List< proto.ItemInfo > 			iteminfo_list	{ get { return m_iteminfo_list; } }						// 所持アイテムリスト


			#endregion

			#region FUNCTION

			protected override bool DoInitialize()
			{
				gameObject.SetActive( false );
				
				return true;
			}
			
			
			public void Open( ITEM_TYPE item_type )
			{
				m_item_type	= item_type;
				
				// Falls back to the Instance accessor when getInstance yields null, and registers
				// the handler before sending so the reply reaches OnGetItem.
				ItemCache item              = ServiceLocator< ItemCache >.getInstance;
				if( item == null )
				{
					item = ServiceLocator< ItemCache >.Instance;
				}
				item.OnGetItemFunc += OnGetItem;
				item.GetItemDataSend();
			}


			void OnGetItem( proto.ItemShowReceiveData receive_data )
			{
				// Unsubscribes first, so a later ItemCache reply does not run this handler and
				// reopen the window.
				ServiceLocator< ItemCache >.getInstance.OnGetItemFunc -= OnGetItem;
				 
				// When navi data is not ready it is initialised first and OnOpen runs from the
				// callback; if that fails, an error is logged and OnOpen is never called.
				if( TSingleton< NaviDataContainer >.getInstance == null
				||  !TSingleton< NaviDataContainer >.getInstance.initialized )
				{
					TSingleton< NaviDataContainer >.Instance.initialize( delegate( bool ret ) 
					{
						if( !ret )
						{
							Dbg.LogError( "NaviDataContainer初期化失敗。CmnWindowItemUseを開くことが出来ません。" );
							return;
						}
						
						OnOpen( receive_data );
					});
				}
				else
				{
					OnOpen( receive_data );
				}
			}


			// オープン
			void OnOpen( proto.ItemShowReceiveData receive_data )
			{
				gameObject.SetActive( true );

				m_fade_object.SetActive( true );
				m_scale_object.SetActive( true );
				m_yes_btn.SetActive( true );
				m_item_picker.gameObject.SetActive( true );
				m_timer_lbl.gameObject.SetActive( false );

				// Clears the list and the picker left over from an earlier opening before they are
				// refilled.
				m_iteminfo_list.Clear();
				m_item_picker.setItemCount( 0 );
				m_item_picker.setItemIndex( 0,0,false );

				int navi_type = TSingleton< GameMgr >.getInstance.user_info.navi_type;

				// ナビセット
				m_navi_img.initialize( 80 );
				m_navi_img.setDataFromID( navi_type );

				bool is_ap = (m_item_type == ITEM_TYPE.AP_HEAL);
				
				// AP healing reads title entry 0 and any other type reads entry 10 from the same
				// string group.
				int miniPlusWord = is_ap ? 0 : 10;
				// タイトルセット
				m_title_lbl.text = StrTable.getString( StrTable.MAIN_ID.SHOP, 500, 0 + miniPlusWord);

				// 取得アイテムセット
				if( receive_data.items != null )
				{
					foreach( proto.ItemInfo item in receive_data.items )
					{
						ItemCsvData itemCsv = TSingleton< ItemDataContainer >.getInstance.getItemCsvData(item.itemid);
						// Only owned items whose CSV item_type equals the requested type are
						// offered, and the state becomes ITEM as soon as one matches.
						if(itemCsv.item_type == m_item_type)
						{
							m_iteminfo_list.Add( item );
							m_state = State.ITEM;
						}
					}
					
					if( 0 < m_iteminfo_list.Count )
					{
						m_item_picker.setItemCount( m_iteminfo_list.Count, m_iteminfo_list.Count, true );
						m_comment_lbl.text = string.Empty;
		
						if( m_navi_img.data != null )
						{
							m_comment_lbl.text = m_navi_img.data.GetCommentText( is_ap ? NaviCommentCsvData.COMMENT_TYPE.AP_RECOMMEND : NaviCommentCsvData.COMMENT_TYPE.BP_RECOMMEND );
						}

						m_btn_lbl.text = StrTable.getString( StrTable.MAIN_ID.GACHA, 0, 20 );
					}
				}

				// With no matching items, AP hides the picker and YES button and shows a recovery
				// timer instead. Other types offer a crystal use when coin is above zero, or a
				// purchase prompt otherwise.
				if( m_iteminfo_list.Count == 0 )
				{
					// ナビ案内
					if( is_ap )
					{
						m_timer_lbl.gameObject.SetActive( true );
						m_yes_btn.SetActive( false );
						m_item_picker.gameObject.SetActive( false );

						// ＡＰタイマー取ってくる
						APTimer apTimer = ServiceLocator< APTimer >.getInstance;
						// The timer text uses whole minutes of mp_heal_sec (330 seconds shows 5),
						// followed by the month, day, hour, minute and second of max_time.
						if( apTimer != null )
						{
							// 分回復 たす 時間まで残り 
							m_timer_lbl.text = StrTable.convTag(string.Format( StrTable.getString( StrTable.MAIN_ID.SHOP, 500, 4 ), (apTimer.mp_heal_sec / 60), apTimer.max_time.Month, apTimer.max_time.Day, apTimer.max_time.Hour, apTimer.max_time.Minute, apTimer.max_time.Second ));
							m_comment_lbl.text = string.Empty;
		
							if( m_navi_img.data != null )
							{
								m_comment_lbl.text = m_navi_img.data.GetCommentText( NaviCommentCsvData.COMMENT_TYPE.AP_WAIT );
							}
						}
					}
					else
					{
						if(0 < TSingleton<GameMgr>.getInstance.coin)
						{
							m_item_picker.setItemCount( 1, 1, true );
							m_comment_lbl.text = string.Empty;
							if( m_navi_img.data != null )
							{
								m_comment_lbl.text = m_navi_img.data.GetCommentText( NaviCommentCsvData.COMMENT_TYPE.BP_CRYSTAL_USE);
							}
						
							m_btn_lbl.text = StrTable.getString( StrTable.MAIN_ID.GACHA, 0, 20 );
							m_state = State.CRYSTAL;
							
						}
						else
						{
							m_item_picker.setItemCount( 1, true );
							m_comment_lbl.text = string.Empty;
							if( m_navi_img.data != null )
							{
								m_comment_lbl.text = m_navi_img.data.GetCommentText( NaviCommentCsvData.COMMENT_TYPE.BP_CRYSTAL_BUY );
							}
						
							m_btn_lbl.text = StrTable.getString( StrTable.MAIN_ID.GACHA, 0, 21 );
							m_state = State.NONE;
						}
	
					}
				}

				Open();
			}


			// YESボタンが押された
			private void onYesClick()
			{
				switch( m_state )
				{
					// The picker index points into m_iteminfo_list, whose length was given to the
					// picker as its item count.
					case State.ITEM:      ServiceLocator< ItemCache >.getInstance.UseItemSend( m_iteminfo_list[m_item_picker.item_select_index].itemid );break;
					case State.CRYSTAL:   TSingleton< CoinCache >.Instance.CoinUseSend( (m_item_type == ITEM_TYPE.AP_HEAL) ? COIN_USE_TYPE.AP_HEAL_FULL : COIN_USE_TYPE.BP_HEAL_FULL );break;
					case State.NONE:      TSingleton< ShortageCrystalExecutor >.Instance.ExecShortageProcess();break;
				}
				Close();
			}


			// Noが押された
			void onNoClick()
			{
				Close();
			}

			#endregion
		}
	}
}
