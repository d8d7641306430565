/*
 * A window where the player enters a friend ID and searches for it. DoInitialize starts creating
 * the result window prefab, makes sure the PvP rank container exists, shows the player's own
 * invite ID in groups of three, and hides itself. SendSearch checks the length and sends the
 * search through FriendMgr. A successful, non-empty reply closes this window and stores the first
 * user found. The search reply and the result window creation can finish in either order.
 * Whichever finishes second calls OnOpenResultWindow, which fills and opens the result window and
 * then clears the stored user. DoDestroy destroys the result window and releases the rank
 * container.
 */
using UnityEngine;
using ui.common;

namespace ui
{
	namespace friend
	{

		//ウィンドウ
		public class FriendSearchWindow : ui.cmn.CmnWindowBase
		{
			[SerializeField] private UILabel		m_player_id		= null;// プレイヤーID
			[SerializeField] private UILabel		m_default_msg	= null;	// デフォルト文
			[SerializeField] private UIInput		m_input			= null;	// 入力フィールド

			/// <summary>
			/// Assigned in OnCreate2DWindow, which also sets this window as its owner so closing
			/// the result window reopens this one.
			/// </summary>
			private FriendSearchResultWindow m_result_window = null;

			// 検索の戻り値を一旦ここで保存しておく
			private proto.FriendUserInfo m_search_user = null;

			//--------------------------------
			//CmnWindowBaseより継承

			//--------------------------------
			//破棄
			protected override void DoDestroy()
			{
				if( m_result_window != null )
				{
					Destroy( m_result_window.gameObject );
					m_result_window = null;
				}

				if (TSingleton<PvPRankContainer>.getInstance != null) {
					// This release pairs with the initialize call in DoInitialize when the
					// container was missing.
					TSingleton<PvPRankContainer>.getInstance.release ();
				}

				return;
			}//DoDestroy()


			protected override bool DoInitialize()
			{
				// ロード中
				InitWait();

				//--------------------------------
				//2Dウィンドウ
				//Cmn_WindowSearch02の読み込み
				UIMgr.create2DAsync( "Cmn_WindowSearch02",  Global.ANCHOR.C,Global.LAYER.N , OnCreate2DWindow , this );
				//--------------------------------
				if (TSingleton<PvPRankContainer>.getInstance == null) {
					// The rank container is set up here so the result window can turn points into
					// a rank.
					TSingleton<PvPRankContainer>.Instance.initialize(null);
				}

				proto.UserInfo info = TSingleton<GameMgr>.getInstance.user_info;

				if( info != null )
				{
					//フレンド
					//フレンドIDにて表示を”ABC,DEF,GFH”のように3桁おきにコンマ表示を付加して表示。
					//ステータス画面では4桁おきでのコンマ表示であることに注意
					string cherary_id = info.inviteid;

					//3桁で','を入れる
					string player_id = 
						cherary_id.Substring(0, 3) + ","	+ 
						cherary_id.Substring(3, 3) + ","	+ 
						cherary_id.Substring(6, 3) ;

					// As in the result window, inviteid needs at least 9 characters for the three
					// Substring calls.
					m_player_id.text = player_id;			

				}
			
				//最初は不可視
				gameObject.SetActive( false );

				// The window stays hidden until Open is called.
				return true;
			}//DoInitialize()

			//--------------------------------
			//プレハブから生成された
			private void OnCreate2DWindow(GameObject obj)
			{
				//初期化待ち終了
				InitWaitEnd();

				// InitWaitEnd runs before this check, so a failed load still ends the wait.
				if( obj == null )
				{
					return;
				}

				//-----------------------
				obj.gameObject.SetActive( false );

				//-----------------------
				m_result_window = obj.GetComponent<FriendSearchResultWindow>();
				// Without the component, m_result_window stays null and no result can ever be
				// opened.
				if( m_result_window == null )
				{
					return;
				}
				m_result_window.owner = this;

				// まだ自分がオープンしていなければ、オープンする
				if( m_search_user != null )
				{
					// The search reply arrived before the window was created, so the stored user
					// is shown now.
					OnOpenResultWindow();
				}
			}

			//--------------------------------
			//オープン
			protected override void DoOpen()
			{
				// Each open clears the input, so a previous search ID never shows again.
				m_input.text               = string.Empty;
				m_input.label.text         = string.Empty;//外部から反映させても使わないので空濁する
				m_input.defaultText        = string.Empty;//フォントの再構築のキックになる
			}

			//-----------------------------
			// 更新.
			//-----------------------------
			void	Update()
			{
				// Every frame, the placeholder message shows while the input is empty and the
				// input label shows once it has text.
				bool full_field = ( 0 < m_input.text.Length );

				// 表示切り替え
				m_default_msg.gameObject.SetActive( !full_field );
				m_input.label.gameObject.SetActive( full_field );
			}


			void	Error( string msg )
			{
				// The error dialog is closed through DialogMgr's own close handler.
				TSingleton<DialogMgr>.getInstance.openErrorDialog( msg, TSingleton<DialogMgr>.getInstance.onErrorDialogClose );
			}

			//--------------------------------
			// 検索できるかどうかチェック
			bool	InputSearchCheck( string id )
			{
				//普通に足りていないだけ
				if( id.Length != Const.USER_INVITEID_LEN )
				{
					
					// The ID must have exactly USER_INVITEID_LEN characters. The error text is
					// built by inserting that required length into the string table entry.
					string base_str  = StrTable.getString( StrTable.MAIN_ID.FRIEND , (int)FRD_STR.ID_EROOR , 0 );
					string error_str = string.Format( base_str , Const.USER_INVITEID_LEN );

					Error( error_str );

					return false;
				}

				return true;
			}


			//--------------------------------
			// 検索
			void	SendSearch()
			{
				//文字数チェック
				if( !InputSearchCheck( m_input.text ) )
				{
					// An ID of the wrong length never reaches the server; the error dialog is
					// shown instead.
					return;
				}

				//----------------
				//サーバーにねだる
				ServiceLocator<FriendMgr>.Instance.FriendSearchSend( m_input.text, 
					()=>
					{
						// The reply is read from FriendMgr's shared fields. Missing data, a
						// nonzero res_code or an empty user list each return silently and leave
						// this window open.
						proto.CommonReceiveData common_data = ServiceLocator<FriendMgr>.Instance.common_data;
						proto.FriendSearchReceiveData search_data = ServiceLocator<FriendMgr>.Instance.search_data;
							
						if( search_data == null )
							{ return; }

						if( common_data == null )
							{ return; }

						if( common_data.res_code != 0 )
							{ return; }

						if( search_data.user == null )
							{ return; }

						if( search_data.user.Length <= 0 )
							{ return; }

						// 自身を閉じる
						Close();

						// 一旦外で保存する
						m_search_user = search_data.user[0];

						// 自信をopenしていたら次のウィンドウを開く
						if( m_result_window != null )
						{
							// The window already exists, so the result opens at once.
							// OnOpenResultWindow passes m_input.text as the shown ID, which still
							// holds the searched text because only DoOpen clears it.
							OnOpenResultWindow();
						}
					}
				);
			}

			// 結果ウィンドウオープン
			void	OnOpenResultWindow()
			{
				// データをセット
				m_result_window.SetData( m_search_user, m_input.text );

				// オープン
				m_result_window.Open();

				// 外で保存するのを削除
				m_search_user = null;
			}

			//=========================================================================
			// CallBack.
			//=========================================================================
			//--------------------------------
			//クローズ
			private void onClickClose(){
				Close();
			}//onClickClose()
			//--------------------------------
			//検索
			private void onClickSearch(){
				SendSearch();
			}//onClickSearch()

			//--------------------------------
			//入力時
			private void onSubmitIDInput( string id )
			{
				// Submitting only checks the length, showing an error if it is wrong; it never
				// sends the search.
				NativeUtility.DisableNavUI();

				InputSearchCheck( id );

				return;
			}
			
			//--------------------------------
		}//End Class FriendSearchWindow.
	}//namespace friend

}//namespace ui
