/*
 * Shows one user found by a friend ID search. SetData writes the ID, level, name, PvP rank and
 * leader card, and keeps the user info for the detail action. The leader card icon is created
 * asynchronously on first use. The card id and level are stored first, so OnCreateCard can apply
 * them whenever the icon arrives; later calls apply them at once. Closing reopens the owning
 * search window. The detail action opens the user's profile, either in an existing Profile
 * instance or by changing scene, and then closes the menu.
 */
using UnityEngine;

// プロトコル
using proto;

namespace ui
{
	namespace friend
	{
		//ウィンドウ
		public class FriendSearchResultWindow : ui.cmn.CmnWindowBase
		{
			[SerializeField] private		UILabel						m_search_id;		// 検索id
			[SerializeField] private		UILabel						m_lv;				// レベル
			[SerializeField] private		UILabel						m_name;				// 名前
			[SerializeField] private		UILabel						m_pvp_rank;			// ランク
			[SerializeField] private		GameObject					m_card_link;		// 挿入リンク

			// アイコン
			private				ui.common.CardIcon20_00		m_card_icon;		// カード

			/// <summary>
			/// -1 means SetCard has not run yet; OnCreateCard then skips filling the icon.
			/// </summary>
			private				int							m_card_id = -1;		// カードID
			private				int							m_card_lv = -1;		// カードLV

			// 情報
			private				FriendUserInfo				m_user_info;					// ユーザー情報
			/// <summary>
			/// Set by FriendSearchWindow when it creates this window; used to reopen the search
			/// window on close.
			/// </summary>
			private				FriendSearchWindow					m_owner;					// 保有者

			//セットオーナー.
			public FriendSearchWindow owner{ set{ m_owner = value; } }

			//--------------------------------
			//CmnWindowBaseより継承

			//--------------------------------
			//破棄
			protected override void DoDestroy()
			{
				if( m_card_icon != null )
				{				
					Destroy( m_card_icon.gameObject );
					m_card_icon = null;
				}
				
				return;
			}//DoDestroy()

			protected override void DoNotifyBack()
			{
				// Back behaves exactly like the close button, so it also reopens the owner.
				onClickClose();
			}

			//--------------------------------
			public void	SetData( FriendUserInfo user, string search_id )
			{
				// ID
				SetID( search_id );

				// レベル
				SetLv( user.lv );

				// 名前
				SetName( user.name );

				// ランク
				SetRank( user.pvp_point );

				// カード
				SetCard( user.leader_cardid, user.leader_card_lv );

				// ユーザー情報
				m_user_info = user;
			}

			//--------------------------------
			//ID
			private void SetID( string search_id )
			{
				//フレンド
				//フレンドIDにて表示を”ABC,DEF,GFH”のように3桁おきにコンマ表示を付加して表示。
				//ステータス画面では4桁おきでのコンマ表示であることに注意

				//3桁で','を入れる
				string search_id_str = 
					search_id.Substring(0, 3) + ","	+ 
					search_id.Substring(3, 3) + ","	+ 
					search_id.Substring(6, 3) ;

				// Substring needs at least 9 characters, otherwise it throws. For example,
				// 123456789 becomes 123,456,789.
				m_search_id.text = search_id_str;
			}

			//--------------------------------
			//Lv
			private void SetLv( int lv )
			{
				m_lv.text = lv.ToString();
			}

			private void SetName( string name )
			{
				m_name.text = name;
			}

			private void SetRank( int pvp_point )
			{
				// The rank shows "0" both when the container is missing and when no rank matches
				// the points.
				PvPRankCsvData rank_data = null;

				// シングルトン喪失時の安全対策
				if (TSingleton<PvPRankContainer>.getInstance != null) {
					rank_data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint(pvp_point);
				}

				if (rank_data == null) {
					m_pvp_rank.text = "0";

				} else {
					m_pvp_rank.text = rank_data.rank.ToString();
				}
			}

			//--------------------------------
			//カード
			private void SetCard( int card_id, int card_lv )
			{
				m_card_id = card_id;
				m_card_lv = card_lv;

				// Once the icon exists, it is simply refilled with the new id and level.
				if(m_card_icon != null )
				{
					OnSetCard();
				}
				else
				{
					// The icon is created under m_card_link, and OnCreateCard applies the id and
					// level just stored.
					UIMgr.create2DAsync( "Card/Card20_00",  m_card_link.transform, OnCreateCard,this );
				}
			}//SetCard()

			//--------------------------------
			private void OnSetCard()
			{
				m_card_icon.setDataFromID( m_card_id );
				m_card_icon.setLevel( m_card_lv );
			}

			//--------------------------------
			//プレハブから生成された
			private void OnCreateCard(GameObject obj)
			{
				if( obj == null )
				{
					return;
				}

				// The icon's click collider is disabled, so it only displays the card.
				obj.GetComponent< BoxCollider >().enabled = false;

				m_card_icon = obj.GetComponent< ui.common.CardIcon20_00 >();
				if( m_card_icon == null )
				{
					return;
				}

				//アイコンモード
				m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.Level;

				// The icon may arrive before or after SetData; it is filled here only if SetCard
				// has already stored an id.
				if( m_card_id != -1 )
				{
					OnSetCard();
				}
				
			}//OnCreateCard()

			//=========================================================================
			// CallBack.
			//=========================================================================
			//-----------------------------
			//クローズ
			private void onClickClose()
			{
				Close();

				// オープン元を開く
				if( m_owner != null )
				{
					// Reopening the owner returns the player to the search input.
					m_owner.Open();
				}
			}//onClickClose()

			//--------------------------------
			//詳細画面
			private void onClickDetail()
			{
				Close();
				
				if( profile.Profile.Instance != null )
				{
					profile.Profile.Instance.Close();
					profile.Profile.USER user;
					// The profile mode depends on the current scene: the friend scene uses
					// Others_SearchFriend, and any other scene uses Others_SearchMenu.
					if( TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id == (int)scene.SCENE_ID.SCENE_FRIEND ){
						user = profile.Profile.USER.Others_SearchFriend;
					}
					else{
						user = profile.Profile.USER.Others_SearchMenu;
					}
					profile.Profile.Instance.Open( user, m_user_info.userid );					
				}
				else{
					// With no Profile instance, the current scene is pushed and the profile scene
					// loads with the user id.
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_PROFILE_BG, m_user_info.userid );
				}
				
				// フレンドメニューを開じる
				if( menu.Menu.Instance != null )
				{
					// The menu is closed whichever way the profile was opened.
					menu.Menu.Instance.CloseMenu();
				}
			}
		//----------------------------------
		}//End Class FriendSearchResultWindow.
	}//namespace friend

}//namespace ui
