/*
 * Handles events for online team battles run through a battle server. Phase callbacks become
 * server sends (game start finished, card play, continue and time-up), and a card selection timer
 * of TIME_CARDSELECT is armed each user phase and handed to direction scripts. A disconnect opens
 * a retry window that either reconnects and requests a comeback or retires. initialize queues
 * creation of the info belt and the comeback-wait dialog, while battleStart finds the chat and
 * timer objects, so battleStart must run before any timer or UI handler that uses them. After a
 * final win it records room and boss data, then saves and sends the team result.
 */
using System.Collections.Generic;
using proto;
using battle;
using scene;
using ui.battle;
using ui.cmn;
using UnityEngine;

/**
 *  @brief  components/battle
 */
public class BattleDirectionExtendTeam : BattleDirectionExtendBase
{
	//  --------------------------------------------------
    //  --------------------------------------------------
	const float TIME_CARDSELECT = 30.0f;   // カード選択演出の持ち時間
	const float TIME_CARDSELECT_BOADER = 10.0f;   // ボーダー
	/// <summary>
	/// Script variable name under which the timer's GameObject is given to the user phase and
	/// action start scripts.
	/// </summary>
	static readonly string DIRECT_TIMER_VALUE_NAME	= "timer";



	//  --------------------------------------------------
    //  --------------------------------------------------
	//  変数
	protected UnityEngine.GameObject m_chat_ui;
	protected ui.common.TimeCounter m_timer;
	protected ui.battle.InfoBelt	m_infobelt;
	/// <summary>
	/// Created asynchronously in initialize, so this field and m_infobelt stay null until loaded.
	/// Every use checks for null first.
	/// </summary>
	protected ui.cmn.CmnWindow01	m_comebackwait_dialog;


	//  --------------------------------------------------
    //  --------------------------------------------------
	/**
	 *	@brief	初期化
	 *	@param	is_2d	演出モード
	 */
	public override bool initialize( BattleDirectionBase parent, bool is_2d )
	{
		if( !base.initialize( parent, is_2d ) ){
			return false;
		}

		m_parent.head_path_list.Insert( 0, !is_2d ? "script/battle/3d/team/" : "script/battle/2d/team/" );

		//  チャット欄のオブジェクトを取得
		m_chat_ui	= null;
		//  タイマー
		m_timer		= null;
		//  切断・コンティニュー待ちメッセージ
		if( m_infobelt == null )
		{
			// Created only when not already held, so repeated initialize calls reuse the existing
			// belt. The object starts inactive with its message already set.
			UIMgr.create2DAsync( "Battle_InfoBelt", Global.getAnchor( Global.ANCHOR.C ).transform, ( obj) => {
				if( obj == null ){ return; }

				m_infobelt = obj.GetComponent<ui.battle.InfoBelt>();
				m_infobelt.gameObject.SetActive( false );
				m_infobelt.setMsg( StrTable.format( StrTable.MAIN_ID.BATTLE, 2, 0 ) );
			}, null );
		}
		//  切断・コンティニュー画面
		if( m_comebackwait_dialog == null )
		{
			// Renamed and hidden on load. The disconnect, comeback and battle end handlers close
			// it rather than destroy it.
			UIMgr.create2DAsync( "Cmn_Window01", Global.getAnchor( Global.ANCHOR.C ).transform, (obj)=>{
				if( obj == null ){ return; }

				m_comebackwait_dialog = obj.GetComponent<ui.cmn.CmnWindow01>();
				m_comebackwait_dialog.gameObject.name = "ComebackWaitDialog";
				m_comebackwait_dialog.gameObject.SetActive( false );
				m_comebackwait_dialog.setMsg( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 2 ) );
			}, null );
		}

		return true;
	}

	//  切断時の再接続
	public void onExecReconnect()
	{
		TeamBtMgr btmgr	= TSingleton<TeamBtMgr>.getInstance;
		// On connect success a comeback request is sent. If that send fails, closing the error
		// dialog retires and changes to scene 1. On connect failure the direction manager's
		// disconnect notification runs again.
		btmgr.BattleSvConnect(( res)=>{
			if( res ){//	成功時
				Dbg.LogBattle( "再接続成功！", true );
				if( !TSingleton<BattlesvMgr>.getInstance.SendComeback() ){
					DialogMgr dialogMgr = TSingleton<DialogMgr>.getInstance;
					dialogMgr.openErrorDialog( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 3 ), ( obj)=>{
						obj.SetActive( false );
						TSingleton<BattlesvMgr>.getInstance.retire();
						TSingleton<SimpleSceneMgr>.getInstance.setNextSceneID( 1, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT );
					});
				}
			} else {	//	失敗時
				Dbg.LogBattle( "再接続失敗！", true );
				TSingleton<BattleDirectionMgr>.getInstance.notifyDisconnect();
			}
		});
	}

	//  切断時の再接続キャンセル
	public void onCancelReconnect()
	{
		TSingleton<BattlesvMgr>.getInstance.retire();
		TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( 1, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT );
	}

	//  カード選択演出終了
	public void notifyTimerEndFunc( ui.common.Timer timer )
	{
		// The timer calls this when selection time runs out: input is closed locally, then the
		// server is told the time ran out.
		TSingleton<BattleDirectionMgr>.getInstance.notifyInputEnd();
		TSingleton<BattlesvMgr>.getInstance.SendCardPlayTimeup();
	}



	//  --------------------------------------------------
    //  --------------------------------------------------
	//  コンティニューはい
	public override void onExecContinue(){
		TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendContinue();
	}

	//  コンティニューいいえ
	public override void onCancelContinue(){
		TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendContinuePhaseFinish();
	}

	//  カードを選択説明
	public override void notifyCardPlay()
	{
		TSingleton<BattlesvMgr>.getInstance.SendCardPlay();
	}

	//  バトル中の演出終了
	public override void cbNextBattleDirectEnd()
	{
		//  戦闘を開始
		TSingleton<BattleMgr>.getInstance.battleStart();
	}


	//  開始演出終了
	public override void cbBattleStartDirectEnd()
	{
		//  開始演出終了通知を送る
		TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendGameStartFinish();
	}

	//  終了演出終了
	public override void cbBattleEndDirectEnd()
	{
		// Same win test and next-battle handling as the solo handler. On the final win the room id
		// is recorded instead of progress and commands, and the team save and result send are
		// used.
		bool is_master_win = TSingleton<BattleParamMgr>.getInstance.end_type != BATTLE_END_TYPE.ENEMY_WIN;
		m_is_nextbattle 	= false;
		if( is_master_win ){
			if( TSingleton<BattleMgr>.getInstance.isNextBattle() ){
				m_is_nextbattle = true;
			} else {
				ResultMgr resultmgr = TSingleton<ResultMgr>.getInstance;
				TeamBtMgr teambtmgr = TSingleton<TeamBtMgr>.getInstance;
				TeamBattleBossGroupInfo boss = teambtmgr.mp_select_boss_group;
				//  リザルトを送信
				resultmgr.temp_info.room_id = teambtmgr.mp_room_id;
				resultmgr.temp_info.boss_name = boss.name;
				TSingleton<SaveDataMgr>.getInstance.saveTeamBattle();
				TSingleton<ResultMgr>.getInstance.TeamBattleResultSend();
			}
		} else {
			TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( 1, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT );
		}
	}



	//  コマンド選択フェーズ
	public override void notifyUserPhase( Scriptor scriptor )
	{
		//  タイマーをセット
		m_timer.setTime( TIME_CARDSELECT );
		// Registered afresh every user phase because inputEnd clears it. Requires m_timer from
		// battleStart.
		m_timer.setNotifyEndFunc( notifyTimerEndFunc );
		//  演出にタイマーの参照を渡す
		if( scriptor != null ) {
			scriptor.setValue( DIRECT_TIMER_VALUE_NAME, new ScriptorVariableGameObject( m_timer.gameObject, false ) );
		}
	}

	//  戦闘開始
	public override void notifyActionStart( Scriptor scriptor )
	{
		//  タイマーを止める
		m_timer.setRun( false );
		//  演出にタイマーの参照を渡す
		if( scriptor != null ) {
			// The timer is stopped before actions play, and the scripts get the same timer object
			// as in the user phase.
			scriptor.setValue( DIRECT_TIMER_VALUE_NAME, new ScriptorVariableGameObject( m_timer.gameObject, false ) );
		}
	}

	//  切断時
	public override void notifyDisconnect()
	{
		// Any open comeback-wait dialog is closed before a new retry window is created for this
		// disconnect.
		if( m_comebackwait_dialog != null && m_comebackwait_dialog.isOpen ){
			m_comebackwait_dialog.Close();
		}

		//  切断時はリトライ画面を開く
		UIMgr.create2DAsync( "Cmn_Window02", Global.getAnchor( Global.ANCHOR.C ).transform, (retryui_obj)=>{
			if( retryui_obj == null ){ return; }
			ui.cmn.CmnWindow02 retryui = retryui_obj.GetComponent<ui.cmn.CmnWindow02>();
			if( retryui != null ){
				retryui_obj.SetActive( false );
				retryui.SetAutoClose( true );
				retryui.SetLeftButtonText( StrTable.format( StrTable.MAIN_ID.COMMON, 0, 0 ) );
				retryui.SetRightButtonText( StrTable.format( StrTable.MAIN_ID.COMMON, 0, 10 ) );
				//  コンティニュー確認メッセージ
				retryui.SetTitleText( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 0 ) );
				retryui.SetBodyText( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 1 ) );
				// The left button reconnects; the right button and the back action both give up
				// through onCancelReconnect.
				retryui.onLeftButtonFunc += this.onExecReconnect;
				retryui.onRightButtonFunc += this.onCancelReconnect;
				retryui.notifyBackFunc += this.onCancelReconnect;
				TSingleton<PopupUIMgr>.Instance.add( retryui_obj, PopupUIMgr.KIND.NORMAL, true );
			}
		}, null );
	}

	//  コンティニュー結果通知
	public override void notifyComebackResult()
	{
		// Unlike the other handlers, this also hands the dialog to the popup manager, even when it
		// was not open.
		if( m_comebackwait_dialog != null ){
			if( m_comebackwait_dialog.isOpen ){
				m_comebackwait_dialog.Close();
			}
			//  当解放しない様に
			TSingleton<PopupUIMgr>.Instance.add( m_comebackwait_dialog.gameObject, PopupUIMgr.KIND.NORMAL, false );
		}
	}

	//  切断から復帰成功
	public override void notifyRoomComeback()
	{
		if( m_comebackwait_dialog != null && m_comebackwait_dialog.isOpen ){
			m_comebackwait_dialog.Close();
		}

		//  バトルパラメータ管理クラスと通知
		BattleParamMgr				paramMgr	= TSingleton<BattleParamMgr>.getInstance;
		// Battle parameters are restored first and the result commands updated; then the cost,
		// hand, panel and enemy UI refresh from them.
		paramMgr.notifyRoomComeback();

		BattleResultCmdMgr			resultMgr	= TSingleton<BattleResultCmdMgr>.getInstance;
		resultMgr.update();

		//  UIを更新
		CostSet.Instance.notifyComeback();
		HandSet.Instance.notifyComeback();
		ArthurPanelSet.Instance.notifyComeback();
		EnemySet.Instance.notifyComeback();

		//  3DモデルのAnimationを再生
		if( !m_is_2d ) {
			// In 3D mode, types 0 to 10 are scanned. Only user or enemy members that have data,
			// are alive and have a model get notifyRevive, so dead members stay down.
			for( int i = 0, i_max = 11; i < i_max; ++ i )
			{
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)( i );
				if( !BattleDefs.isUserMember( type ) && !BattleDefs.isEnemyMember( type ) ) {
					continue;
				}
				MemberData md		= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( md == null ){
					continue;
				}
				if( md.isDead() ) {
					continue;
				}
				BattleModelManage.ModelInfo modelCtrlInfo	= BattleModelManage.instance.GetModelInfo( type );
				if( modelCtrlInfo == null ) {
					continue;
				}
				modelCtrlInfo.control.notifyRevive();
			}
		}
	}

	//  切断から復帰失敗
	public override void notifyComebackFailed()
	{
		if( m_comebackwait_dialog != null && m_comebackwait_dialog.isOpen ){
			m_comebackwait_dialog.Close();
		}
	}

	//  他プレイヤー結果待ち開始
	public override void notifyOpenSynchroWait()
	{
		openInfoBelt();
	}

	//  他プレイヤー結果待ち終了
	public override void notifyCloseSynchroWait()
	{
		closeInfoBelt();
	}

	//  戦闘開始
	public override void battleStart()
	{
		if( TSingleton<BattleMgr>.getInstance.battle_idx == 0 ){
			BattlesvMgr battlesvMgr = TSingleton<BattlesvMgr>.getInstance; 
			//  パネルを設定
			List<BATTLE5_MEMBER_TYPE> arr	= new List<BATTLE5_MEMBER_TYPE>();
			// Panel order puts the local player first, then the other user types in ascending
			// order. For example, with four users and the player at type 3, arr becomes [3, 1, 2,
			// 4], so panel 0 shows the player.
			arr.Add( battlesvMgr.GetRoomMemberInfoPlayer().member_type );
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i )
			{
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)(1+i);
				if( type == arr[0] ){
					continue;
				}
				arr.Add( type );
			}

			//	パネルデータの初期化
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i )
			{
				ArthurPanelBase panel    = ArthurPanelSet.Instance.arthurpanels[i] as ArthurPanelBase;
				BATTLE5_MEMBER_TYPE type = arr[i];
				RoomMemberInfo rmi		 = battlesvMgr.GetRoomMemberInfo( type );
				MemberData md            = TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( md == null ){
					continue;
				}
				panel.initialize( type, md );
				panel.inout(true);
				panel.show(true);

				// SELF panels need nothing more. MEMBER panels show ONLINE when is_cpu is 0 and
				// NPC otherwise.
				switch(panel.getPanelType())
				{
				case ArthurPanelBase.PANEL_TYPE.SELF:
					break;
				case ArthurPanelBase.PANEL_TYPE.MEMBER:
					{
						ArthurMemberPanel member = panel as ArthurMemberPanel;
						member.setPlayerType( rmi.is_cpu == 0 ? ArthurMemberPanel.PLAYER_TYPE.ONLINE : ArthurMemberPanel.PLAYER_TYPE.NPC );
					}
					break;
				}
			}
		}

		//  チャット欄のオブジェクト取得
		if( m_chat_ui == null ){
			m_chat_ui = GameObject.Find( "Chat" );
		}
		//  タイマー
		if( m_timer == null ){
			// Looked up by name once and cached; initialize clears it so the next battleStart
			// finds it again. The timer is reset on each battle start but stays stopped and hidden
			// until inputStart and showUI.
			GameObject obj = GameObject.Find( "TeamBt_Time" );
			m_timer = obj.GetComponent<ui.common.TimeCounter>();
		}
		m_timer.initialize( TIME_CARDSELECT, 0.0f, TIME_CARDSELECT_BOADER, true );
		m_timer.setRun( false );
		m_timer.gameObject.SetActive( false );

		//  コンティニューパネル
		if( CmnWindowContinue.Instance == null ){
			UIMgr.create2DAsync( "Cmn_WindowContinue", Global.getAnchor( Global.ANCHOR.C ).transform, ( obj)=>{
				CmnWindowContinue.Instance.setMode( CmnWindowContinue.MODE.TEAMBATTLE );
			}, null );
		} else {
			CmnWindowContinue.Instance.setMode( CmnWindowContinue.MODE.TEAMBATTLE );
		}

		//  入手メッセージ初期化
		GetItemSet.Instance.initialize();
		GetItemSet.Instance.uiInOut( true );
	}

	//  戦闘終了
	public override void battleEnd()
	{
		if( m_comebackwait_dialog != null && m_comebackwait_dialog.isOpen ){
			m_comebackwait_dialog.Close();
		}
	}

	//  カード選択開始
	public override void inputStart()
	{
		m_timer.setRun( true );
	}

	//  カード選択終了
	public override void inputEnd()
	{
		// Clearing the end callback keeps a later expiry from sending a time-up after input has
		// ended. notifyUserPhase sets it again.
		m_timer.setNotifyEndFunc( null );
	}

	//  バトルUI表示設定
	public override void showUI( bool is_show )
	{
		// The chat and timer objects come from battleStart, which must have run first.
		m_chat_ui.SetActive( is_show );
		m_timer.gameObject.SetActive( is_show );
		EnemySet.Instance.gameObject.SetActive( is_show );
	}

	//  バトルUIイン・アウト設定
	public override void inoutUI( bool is_in )
	{
		if( is_in )
		{
			// Chat is only opened on slide-in; sliding out leaves it as it is.
			TSceneBaseBehaviourSingleton<Chat>.Instance.Open();
		}

		Diagram.Instance.inout( is_in );
		RetireBtn.Instance.inout( is_in );
	}

	//	相手プレイヤーが結果を送信した表示を開く
	void openInfoBelt()
	{
		// Does nothing until the asynchronous creation started in initialize has finished.
		if( m_infobelt == null ){ return; }
		m_infobelt.Open();
	}

	//	相手プレイヤーが結果を送信した表示を閉じる
	void closeInfoBelt()
	{
		if( m_infobelt == null ){ return; }
		m_infobelt.Close();
	}


}
