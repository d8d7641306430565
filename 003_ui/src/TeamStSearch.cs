/*
 * Drives joining a multiplayer team-battle room. The player first picks a deck, then works in the
 * room lobby screen; m_page starts at DeckSl because that is the enum's default value. Start
 * registers this object as the lobby's master, hooks the deck and lobby callbacks, gives the deck
 * back button its home sprite, sets room-enter mode and opens the deck page with no prior request.
 * RoomShowSend runs room searches. Confirming a room runs a chain: enter on the API, connect to
 * the battle server, then send the battle-server enter request. If the room's Arthur type is
 * already filled or the connection fails, OpenReEnter offers a retry or a new search.
 */
using UnityEngine;
using proto;

public class TeamStSearch : TeamSt
{
	private enum PAGE
	{
		DeckSl,
		Lo,
	}

	private bool		m_is_busy;
	private PAGE		m_page;
	private Scriptor	m_deck_select_scriptor;
	private Scriptor	m_member_scriptor;

	//--------------------------------------------------
	// Public 関数
	//--------------------------------------------------
	public TeamStSearch()
	{
	}

	//--------------------------------------------------
	// Protected 関数
	//--------------------------------------------------
	override protected void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "TeamLo", true ) );
	}

	protected override void Start()
	{
		base.Start();

		TSceneBaseBehaviourSingleton< TeamLo >.Instance.mp_master = this;

		TSceneBaseBehaviourSingleton< DeckSl >.Instance.back_btn.click_callback += OnDeckBack;
		TSceneBaseBehaviourSingleton< DeckSl >.Instance.ok_btn.click_callback += OnDeckOK;

		TSceneBaseBehaviourSingleton< TeamLo >.Instance.me_back_callback += OnSelectRoomBack;
		TSceneBaseBehaviourSingleton< TeamLo >.Instance.me_next_callback += OnSelectRoomOK;

		// The deck page is the first page here, so its back button leads home through OnDeckBack
		// and shows the home sprite.
		TSceneBaseBehaviourSingleton< DeckSl >.Instance.back_btn.ChangeSprite( DeckSlBackBtn.SPRITE.Home );

		TSingleton< TeamBtMgr >.Instance.Initialize( TeamBtMgr.PLAY_MODE.ROOM_ENTER );

		OpenDeck();

		if( m_deck_select_scriptor == null ) {
			m_deck_select_scriptor = TSingleton< tutorial.TutorialMgr >.Instance.runScript( tutorial.TutorialKind.TeamBt_MultiDeckSelect );
		}

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.AddSignalFunc( "ScriptPause", OnScriptPause );
		}
	}

	override public void notifyBack()
	{
		if( m_is_busy == true ) {
			return;
		}

		switch( m_page ) {
		case PAGE.DeckSl:
			if( TSceneBaseBehaviourSingleton< CardDetail >.Instance.is_hide == true ) {
				OnDeckBack();
			}
			else {
				TSceneBaseBehaviourSingleton< CardDetail >.Instance.notifyBack();
			}
			break;
		case PAGE.Lo:		TSceneBaseBehaviourSingleton< TeamLo >.Instance.notifyBack();			break;
		}
	}

	/// <summary>
	/// Sends the search with the current deck type and index plus the boss id and password. The
	/// callback runs only if the reply passes CheckProtoShowError. This request does not touch
	/// m_is_busy, so back presses stay active meanwhile.
	/// </summary>
	public void RoomShowSend( int bossid, string password, System.Action callback )
	{
		TSingleton< TeamBtMgr >.getInstance.TeamBattleMultiRoomSearchSend( ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type,
															ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type_idx,
															bossid,
															password,
															( CommonReceiveData cmndata ) => {
			if( CheckProtoShowError( cmndata ) == true ) {
				return;
			}

			callback();
		});
	}

	override protected void GoToTopPage()
	{
		// The lobby is closed only if it is open, then the deck page is shown again.
		if( TSceneBaseBehaviourSingleton< TeamLo >.Instance.mp_is_open ) {
			TSceneBaseBehaviourSingleton< TeamLo >.Instance.Close();
		}

		OpenDeck();
	}

	private void RoomEnterSend()
	{
		m_is_busy = true;

		TSingleton< ScreenEffectMgr >.getInstance.waitWall();

		TSingleton< TeamBtMgr >.getInstance.TeamBattleMultiRoomEnterSend( ( CommonReceiveData cmndata ) => {
			m_is_busy = false;

			TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();

			// An Arthur-type-full reply opens the retry dialog; any other nonzero code goes
			// through the standard start-error handling.
			if( cmndata.res_code != 0 ) {
				if( cmndata.res_code == (int)SV_ERR.TEAMBATTLE_ROOM_ARTHUR_TYPE_FILL ) {
					OpenReEnter();
				}
				else {
					CheckProtoStartError( cmndata );
				}

				return;
			}

			// Busy is raised again for the battle-server connection and enter request.
			m_is_busy = true;

			TSingleton< ScreenEffectMgr >.getInstance.waitWall();

			TSingleton< TeamBtMgr >.getInstance.BattleSvConnect( ( bool res ) => {
				TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();
				if( res == true ) {
					TSingleton< ScreenEffectMgr >.getInstance.waitWall();

					TSingleton< TeamBtMgr >.getInstance.BattleSvRoomEnterRequest( ( int res_code, string res_str ) => {
						TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();

						if( res_code != 0 ) {
							// After a failed battle-server enter, the connection is dropped first;
							// busy is cleared and the dialog shown only inside the disconnect
							// callback.
							TSingleton< BattlesvMgr >.getInstance.Disconnect( true, () => {
								m_is_busy = false;

								if( res_code == (int)SV_ERR.TEAMBATTLE_ROOM_ARTHUR_TYPE_FILL ) {
									OpenReEnter();
								}
								else {
									TSingleton< DialogMgr >.getInstance.openErrorDialog( res_str,
																						delegate( GameObject obj )
																						{
																							TSingleton< DialogMgr >.getInstance.onErrorDialogClose( obj );
																							GoToHome();
																						});
								}
							});
						}
						else {
							TSceneBaseBehaviourSingleton< TeamLo >.Instance.Close();

							TSingleton< scene.SimpleSceneMgr >.Instance.setNextSceneID( 20, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT );
						}
					});
				}
				else {
					// A failed connection is handled like a full room: it opens the retry dialog
					// instead of an error dialog.
					m_is_busy = false;

					OpenReEnter();
				}
			});
		});
	}

	private void OpenReEnter()
	{
		// The message is three table strings joined by <br>; the second is formatted with the
		// selected boss group's name and the third with the boss difficulty, and the result is
		// passed through convTag.
		string str = StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 61 );
		str += "<br>";
		str += string.Format( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 62 ), TSingleton< TeamBtMgr >.getInstance.mp_select_boss_group.name );
		str += "<br>";
		str += string.Format( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 63 ), TSingleton< TeamBtMgr >.getInstance.mp_select_boss_info.difficulty );

		TSingleton< DialogMgr >.getInstance.openTwoBtnScrollDialog( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 60 ), StrTable.convTag( str ), StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 0 ), StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 10 ),
			delegate() {
				// First button: retry entering through the lobby, and reopen this dialog whenever
				// the attempt reports false; nothing happens if the lobby instance is null.
				if( TSceneBaseBehaviourSingleton< TeamLo >.Instance != null ) {
					TSceneBaseBehaviourSingleton< TeamLo >.Instance.RoomEnter(
						delegate( bool res ) {
							if( res == false ) {
								OpenReEnter();
							}
						});
				}
			},
			delegate() {
				// Second button: start a new room search in the lobby, if the lobby instance
				// exists.
				if( TSceneBaseBehaviourSingleton< TeamLo >.Instance != null ) {
					TSceneBaseBehaviourSingleton< TeamLo >.Instance.RoomSearch();
				}
			}, null, null);
	}

	private void OnDeckBack()
	{
		CloseDeck();

		// Backing out of the deck page leaves the flow entirely, since no earlier page exists
		// here.
		GoToHome();

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}
	}

	private void OnDeckOK()
	{
		CloseDeck();

		m_page = PAGE.Lo;

		TSceneBaseBehaviourSingleton< TeamLo >.Instance.Open();

		// The member tutorial is created on the first deck confirmation, and the deck tutorial is
		// then resumed.
		if( m_member_scriptor == null ) {
			m_member_scriptor = TSingleton< tutorial.TutorialMgr >.Instance.runScript( tutorial.TutorialKind.TeamBt_MultiMember );
		}

		if( m_member_scriptor != null ) {
			m_member_scriptor.AddSignalFunc( "ScriptPause", OnScriptPause );
		}

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}
	}

	private void OnSelectRoomBack()
	{
		TSceneBaseBehaviourSingleton< TeamLo >.Instance.Close();

		m_page = PAGE.DeckSl;

		// Returning from the lobby reopens deck selection and resumes the member tutorial.
		OpenDeck();

		if( m_member_scriptor != null ) {
			m_member_scriptor.pause( false );
		}
	}

	private void OnSelectRoomOK()
	{
		RoomEnterSend();

		// The member tutorial is resumed right after the enter chain starts, not after its reply.
		if( m_member_scriptor != null ) {
			m_member_scriptor.pause( false );
		}
	}

	private void OnScriptPause( ScriptorBase scriptor )
	{
		scriptor.pause( true );
	}
}
