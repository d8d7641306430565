/*
 * Drives the solo team-battle flow through three pages: stage list, deck selection and partner
 * selection. m_page tracks the current page, and notifyBack uses it to route back presses. Start
 * hooks the three screens' callbacks, sets the battle manager to solo mode and the partner screen
 * to quest mode, then requests solo stage data. Choosing a stage hands the stage's Arthur data and
 * deck restriction to the partner screen and limits the deck screen's Arthur type. Confirming
 * partners sends the start request, which enters battle on success. Each page has its own tutorial
 * script, paused by its ScriptPause signal and resumed by the handlers.
 */
using proto;

public class TeamStOne : TeamSt
{
	private enum PAGE
	{
		SlSt,
		DeckSl,
		SlPl,
	}

	private bool		m_is_busy;
	private PAGE		m_page;
	private Scriptor	m_deck_select_scriptor;
	private Scriptor	m_partner_select_scriptor;

	//--------------------------------------------------
	// Public 関数
	//--------------------------------------------------
	public TeamStOne()
	{
	}

	//--------------------------------------------------
	// Protected 関数
	//--------------------------------------------------
	override protected void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "TeamSlSt", true ) );
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "TeamSlPl", true ) );
	}

	protected override void Start()
	{
		base.Start();

		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.me_back_callback += OnSelectStageBack;
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.me_next_callback += OnSelectStageOK;

		TSceneBaseBehaviourSingleton< DeckSl >.Instance.ok_btn.click_callback += OnDeckOK;
		TSceneBaseBehaviourSingleton< DeckSl >.Instance.back_btn.click_callback += OnDeckBack;

		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.next_callback += OnPartnerOK;
		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.return_callback += OnPartnerBack;

		TSingleton< TeamBtMgr >.Instance.Initialize( TeamBtMgr.PLAY_MODE.SOLO );
		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.setMode( TeamSlPl.MODE.QUEST );

		ShowSend();
	}

	override public void notifyUpdatePage()
	{
		GoToTopPage();
	}

	override public void notifyBack()
	{
		// Back presses are ignored while a show or start request is pending.
		if( m_is_busy == true ) {
			return;
		}

		switch( m_page ) {
		case PAGE.SlSt:		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.notifyBack();		break;
		case PAGE.DeckSl:
			if( TSceneBaseBehaviourSingleton< CardDetail >.Instance.is_hide == true ) {
				OnDeckBack();
			}
			else {
				TSceneBaseBehaviourSingleton< CardDetail >.Instance.notifyBack();
			}
			break;
		// The partner page has no sub-view to close first, so back always returns to the deck
		// page.
		case PAGE.SlPl:		OnPartnerBack();													break;
		}
	}

	override protected void GoToTopPage()
	{
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();

		CloseDeck();

		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.Close();

		ShowSend();
	}

	private void ShowSend()
	{
		m_is_busy = true;

		TSingleton< TeamBtMgr >.getInstance.TeamBattleSoloShowSend( ( CommonReceiveData cmndata ) => {
			m_is_busy = false;

			if( CheckProtoShowError( cmndata ) == true ) {
				return;
			}

			TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Initialize();
			TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Open();

			// m_page is reset only after a successful reply; after an error it keeps its previous
			// value.
			m_page = PAGE.SlSt;
		});
	}

	/// <summary>
	/// The partner array is passed by reference straight into the start request, and m_is_busy
	/// blocks back presses until the reply arrives.
	/// </summary>
	private void StartSend( ref TeamSlPl.PartnerData[] partnaers )
	{
		m_is_busy = true;

		TSingleton< TeamBtMgr >.getInstance.TeamBattleSoloStartSend( ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type,
															ServiceLocator< CardMgr >.getInstance.select_deck_arthur_type_idx,
															ref partnaers,
															( CommonReceiveData cmndata ) => {
			m_is_busy = false;

			if( CheckProtoStartError( cmndata ) == true ) {
				return;
			}

			// Only a reply that passes CheckProtoStartError leads into the battle scene.
			TSingleton< TeamBtMgr >.getInstance.GoToBattleScene();
		});
	}

	private void OnSelectStageBack()
	{
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();
		GoToHome();
	}

	private void OnSelectStageOK()
	{
		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Close();

		if( m_deck_select_scriptor == null ) {
			m_deck_select_scriptor = TSingleton< tutorial.TutorialMgr >.Instance.runScript( tutorial.TutorialKind.TeamBt_SingleDeckSelect );
		}

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.AddSignalFunc( "ScriptPause", OnScriptPause );
		}

		// Before the deck page opens, the partner screen receives the solo reply's Arthur list and
		// a flag that is true when is_only_my_deck is nonzero.
		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.SetArthurPartnerInfo( ref TSingleton< TeamBtMgr >.getInstance.mp_solo_show_data.arthurs, TSingleton< TeamBtMgr >.getInstance.mp_select_boss_info.is_only_my_deck != 0 );

		m_page = PAGE.DeckSl;

		OpenDeck();

		// The boss's arthur_limit is cast to ARTHUR_TYPE and applied to the deck screen only after
		// OpenDeck has run.
		TSceneBaseBehaviourSingleton< DeckSl >.Instance.SetArthurLimit( (ARTHUR_TYPE)TSingleton< TeamBtMgr >.getInstance.mp_select_boss_info.arthur_limit );
	}

	private void OnDeckOK()
	{
		CloseDeck();

		// The partner tutorial is created on the first deck confirmation, and the deck tutorial is
		// then resumed in case its ScriptPause signal paused it.
		if( m_partner_select_scriptor == null ) {
			m_partner_select_scriptor = TSingleton< tutorial.TutorialMgr >.Instance.runScript( tutorial.TutorialKind.TeamBt_SinglePartnerSelect );
		}

		if( m_partner_select_scriptor != null ) {
			m_partner_select_scriptor.AddSignalFunc( "ScriptPause", OnScriptPause );
		}

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}

		m_page = PAGE.SlPl;

		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.Open();
	}

	private void OnDeckBack()
	{
		CloseDeck();

		m_page = PAGE.SlSt;

		TSceneBaseBehaviourSingleton< TeamSlSt >.Instance.Open();

		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}
	}

	private void OnPartnerOK( TeamSlPl.PartnerData[] partnaers, TeamSlPl.NEXT next_type )
	{
		// The start request is sent, then the partner tutorial is resumed without waiting for the
		// reply.
		StartSend( ref partnaers );

		if( m_partner_select_scriptor != null ) {
			m_partner_select_scriptor.pause( false );
		}
	}

	private void OnPartnerBack()
	{
		TSceneBaseBehaviourSingleton< TeamSlPl >.Instance.Close();

		// Leaving the partner page reopens the deck page rather than the stage list.
		m_page = PAGE.DeckSl;

		OpenDeck();

		if( m_partner_select_scriptor != null ) {
			m_partner_select_scriptor.pause( false );
		}
	}

	private void OnScriptPause( ScriptorBase scriptor )
	{
		scriptor.pause( true );
	}
}
