/*
 * Drives the host side of creating a multiplayer team-battle room across two pages: a stage list,
 * then deck selection. Start hooks the stage and deck screens' callbacks to this class, puts the
 * battle manager in room-create mode and requests stage data. The stage list opens only once that
 * reply passes its error check. Confirming a deck runs a chained request: create the room on the
 * API, connect to the battle server, then ask that server to create the room, with a wait overlay
 * up during each step. m_is_busy makes back presses do nothing while a request is pending.
 */
using UnityEngine;
using proto;

public class TeamStMake : TeamSt
{
	private enum PAGE
	{
		SlSt,
		DeckSl,
	}

	private bool		m_is_busy;
	private PAGE		m_page;
	/// <summary>
	/// Tutorial script for the host flow, created at most once per instance; its ScriptPause signal
	/// pauses it, and the deck handlers resume it.
	/// </summary>
	private Scriptor	m_host_scriptor;

	//--------------------------------------------------
	// Public 関数
	//--------------------------------------------------
	public TeamStMake()
	{
	}

	//--------------------------------------------------
	// Protected 関数
	//--------------------------------------------------
	override protected void registAddScenes()
	{
		// The base scenes are registered first, and the stage-list scene is added after them.
		base.registAddScenes();
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "TeamSlSt", true ) );
	}

	protected override void Start()
	{
		base.Start();

		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.me_back_callback += OnSelectStageBack;
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.me_next_callback += OnSelectStageOK;

		TSceneBaseBehaviourSingleton< DeckSl >.Instance.ok_btn.click_callback += OnDeckOK;
		TSceneBaseBehaviourSingleton< DeckSl >.Instance.back_btn.click_callback += OnDeckBack;

		TSingleton< TeamBtMgr >.Instance.Initialize( TeamBtMgr.PLAY_MODE.ROOM_CREATE );

		ShowSend();
	}

	override public void notifyUpdatePage()
	{
		GoToTopPage();
	}

	override public void notifyBack()
	{
		if( m_is_busy == true ) {
			return;
		}

		switch( m_page ) {
		case PAGE.SlSt:		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.notifyBack();		break;
		case PAGE.DeckSl:
			// While a card detail view is open, back closes that view instead of leaving the deck
			// page.
			if( TSceneBaseBehaviourSingleton< CardDetail >.Instance.is_hide == true ) {
				OnDeckBack();
			}
			else {
				TSceneBaseBehaviourSingleton< CardDetail >.Instance.notifyBack();
			}
			break;
		}
	}

	/// <summary>
	/// Resets to the stage list by closing both pages and requesting fresh stage data; the list
	/// reopens only when that data arrives.
	/// </summary>
	override protected void GoToTopPage()
	{
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();

		CloseDeck();

		ShowSend();
	}

	private void ShowSend()
	{
		m_is_busy = true;

		// Busy is cleared before the error check, so back presses work again even after a failed
		// reply.
		TSingleton< TeamBtMgr >.getInstance.TeamBattleMultiShowSend( ( CommonReceiveData cmndata ) => {
			m_is_busy = false;

			if( CheckProtoShowError( cmndata ) == true ) {
				return;
			}

			TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Initialize();
			TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Open();
		});
	}

	private void RoomCreateSend()
	{
		m_is_busy = true;

		TSingleton< ScreenEffectMgr >.getInstance.waitWall();

		// The deck type and index are read from the card manager at the moment of sending.
		TSingleton< TeamBtMgr >.getInstance.TeamBattleMultiRoomCreateSend( ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type,
															ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type_idx,
															( CommonReceiveData cmndata ) => {
			m_is_busy = false;

			TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();

			if( CheckProtoStartError( cmndata ) == true ) {
				return;
			}

			// Busy is raised again for the battle-server connection and room request.
			m_is_busy = true;

			TSingleton< ScreenEffectMgr >.getInstance.waitWall();

			TSingleton< TeamBtMgr >.getInstance.BattleSvConnect( ( bool res ) => {
				TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();
				if( res == true ) {
					TSingleton< ScreenEffectMgr >.getInstance.waitWall();

					TSingleton< TeamBtMgr >.getInstance.BattleSvRoomCreateRequest( ( int res_code, string res_str ) => {
						TSingleton< ScreenEffectMgr >.getInstance.clearWaitWall();

						// Any nonzero code from the battle server shows its message and sends the
						// player home once the dialog is closed.
						if( res_code != 0 ) {
							TSingleton< DialogMgr >.getInstance.openErrorDialog( res_str,
																				delegate( GameObject obj )
																				{
																					TSingleton< DialogMgr >.getInstance.onErrorDialogClose( obj );
																					GoToHome();
																				});
						}
						else {
							TSceneBaseBehaviourSingleton< DeckSl >.Instance.Close();

							TSingleton< scene.SimpleSceneMgr >.Instance.setNextSceneID( 20, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT );
						}
					});
				}
				else {
					// A failed connection shows a fixed table string rather than a server message,
					// then goes home on close.
					TSingleton< DialogMgr >.getInstance.openErrorDialog( StrTable.getString( 112, 1, 4 ),
																		delegate( GameObject obj ) {
						TSingleton< DialogMgr >.getInstance.onErrorDialogClose( obj );
						GoToHome();
					});
				}
			});
		});
	}

	private void OnSelectStageBack()
	{
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();
		GoToHome();
	}

	private void OnSelectStageOK()
	{
		m_page = PAGE.DeckSl;

		OpenDeck();

		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();

		// The tutorial runs only the first time the stage is confirmed; later visits reuse the
		// stored script.
		if( m_host_scriptor == null ) {
			m_host_scriptor = TSingleton< tutorial.TutorialMgr >.Instance.runScript( tutorial.TutorialKind.TeamBt_MultiHost );
		}

		if( m_host_scriptor != null ) {
			m_host_scriptor.AddSignalFunc( "ScriptPause", OnScriptPause );
		}
	}

	private void OnDeckOK()
	{
		RoomCreateSend();

		if( m_host_scriptor != null ) {
			// Resumes the tutorial right after the request is sent, without waiting for the reply.
			m_host_scriptor.pause( false );
		}
	}

	private void OnDeckBack()
	{
		m_page = PAGE.SlSt;

		CloseDeck();

		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Open();

		if( m_host_scriptor != null ) {
			m_host_scriptor.pause( false );
		}
	}

	private void OnScriptPause( ScriptorBase scriptor )
	{
		scriptor.pause( true );
	}
}
