/*
 * Handles events for single-player battles with CPU members. On setup it adds the solo script
 * path, and it forwards phase callbacks to the battle plugin (turn start, card play, attack,
 * continue and game over). After a final win it fills, saves and sends the result data. When a
 * battle starts it sets up member panels, the continue window and the item message UI, and it
 * clears the next-battle flag that cbBattleEndDirectEnd raises.
 */
using proto;
using battle;
using scene;
using ui.battle;
using ui.cmn;
using UnityEngine;

/**
 *  @brief  components/battle
 */
public class BattleDirectionExtendSolo : BattleDirectionExtendBase
{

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

		// Inserted at index 0, so this prefix goes ahead of any already in the parent's list. A
		// subclass that inserts after calling this ends up ahead of it in turn.
		m_parent.head_path_list.Insert( 0, !is_2d ? "script/battle/3d/solo/" : "script/battle/2d/solo/" );
		
		return true;
	}


	//  --------------------------------------------------
    //  --------------------------------------------------
	//  コンティニューはい
	public override void onExecContinue()
	{
		TSingleton<BattleMgr>.getInstance.function.updateReport();

		// On a nonzero result code, closing the error dialog resumes progress through the
		// direction manager without continuing. On success the continue flag is cleared and the
		// plugin is told to continue the player's member.
		TSingleton<TeamBtMgr>.getInstance.TeamBattleSoloContinueSend(( CommonReceiveData cmndata)=>{
			if( cmndata.res_code != 0 ) {
				//  エラーダイアログ表示
				TSingleton<DialogMgr>.getInstance.openErrorDialog( ref cmndata, ( obj)=>{
					obj.SetActive( false );
					//  進行再開
					TSingleton<BattleDirectionMgr>.getInstance.notifyContinue();
				});
			} else {
				//  コンティニューフラグ管理
				BattleParamMgr paramMgr = TSingleton<BattleParamMgr>.getInstance;
				paramMgr.is_continue = false;
				//  プラグイン側にコンティニューを通知
				TSingleton<BattlePluginMgr>.getInstance.Continue( BattleDefs.getPlayerMemberType() );
			}
		});
	}

	//  コンティニューいいえ
	public override void onCancelContinue()
	{
		BattleParamMgr paramMgr = TSingleton<BattleParamMgr>.getInstance;
		paramMgr.is_continue = false;
		// Every member still waiting for a continue decision gets a game over. A null list means
		// none are waiting, and nothing is sent.
		BATTLE5_MEMBER_TYPE[] arr = paramMgr.getContinueWaitList();
		if( arr != null ){
			int arr_num = arr.Length;
			for( int i = 0; i < arr_num; ++i ) {
				BATTLE5_MEMBER_TYPE type = arr[i];
				//	ゲームオーバーを通知
				TSingleton<BattlePluginMgr>.getInstance.GameOver( type );
			}
		}
	}

	//  カードを選択説明
	public override void notifyCardPlay()
	{
		//  カード選択
		TSingleton<BattlePluginMgr>.getInstance.UserCardPlay();
	}

	//  カードを選択説明・制限時間切れ
	public override void notifyCardPlayAuto()
	{
		//  手札の数をチェック
		MemberData md = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
		// When time runs out with no decided cards, the plugin picks them automatically. If at
		// least one card was decided, those cards are played as they stand.
		if( md.user.hand_data.decide_hands.Count <= 0 ){
			//  カード選択
			TSingleton<BattlePluginMgr>.getInstance.UserAutoCardPlay();
		} else {
			//  カード選択
			TSingleton<BattlePluginMgr>.getInstance.UserCardPlay();
		}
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
		//  ターン開始
		TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
	}

	//  終了演出終了
	public override void cbBattleEndDirectEnd()
	{
		// Any end type other than ENEMY_WIN counts as a win here.
		bool is_master_win = TSingleton<BattleParamMgr>.getInstance.end_type != BATTLE_END_TYPE.ENEMY_WIN;
		m_is_nextbattle 	= false;
		if( is_master_win ){
			// A win with another battle left only raises the flag. The result is saved and sent
			// only after the last battle.
			if( TSingleton<BattleMgr>.getInstance.isNextBattle() ){
				m_is_nextbattle = true;
			} else {
				//  セーブ
				ResultMgr resultmgr = TSingleton<ResultMgr>.getInstance;
				//	ボス情報設定
				TeamBtMgr teambtmgr		= TSingleton<TeamBtMgr>.getInstance;
				TeamBattleBossGroupInfo boss = teambtmgr.mp_select_boss_group;
				resultmgr.temp_info.boss_name = boss.name;
				resultmgr.temp_info.progress = TSingleton<BattleMgr>.getInstance.battle_idx;
				resultmgr.temp_info.input_cmds = TSingleton<BattleMgr>.getInstance.function.getInputCmds();
				resultmgr.temp_info.enemy_dead_bits = TSingleton<BattleMgr>.getInstance.function.getEnemyDeadBits();
				TSingleton<SaveDataMgr>.getInstance.saveSoloBattle();

				//	リザルト送信
				TSingleton<ResultMgr>.getInstance.TeamBattleSoloEndSend();
			}
		} else {
			TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( 1, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT );
		}
	}

	//  アクション演出終了
	public override void cbActionDirectEnd()
	{
		// The attack is sent only once the parent has reached USER_PHASE_INPUTEND and every panel
		// has played its card. Callbacks at any other step, or with cards still pending, do
		// nothing.
		BattleDirectionBase.STEP step = m_parent.step;
		if( step != BattleDirectionBase.STEP.USER_PHASE_INPUTEND ){
			return;
		}

		if( !ArthurPanelSet.Instance.isAllCardPlay() ){
			return;
		}

		//  カード選択
		TSingleton<BattlePluginMgr>.getInstance.UserAttack();
	}

	//  戦闘開始
	public override void battleStart()
	{
		BattleParamMgr paramMgr = TSingleton<BattleParamMgr>.getInstance;
		// Panels are set up only for the first battle (index 0). Member types start at 1, so panel
		// i shows type i+1. Panels without member data are skipped, SELF panels get the player's
		// data, and MEMBER panels are marked NPC.
		if( TSingleton<BattleMgr>.getInstance.battle_idx == 0 ){
			//	パネルデータの初期化
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i )
			{
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)(1+i);
				ArthurPanelBase panel    = ArthurPanelSet.Instance.arthurpanels[i] as ArthurPanelBase;
				MemberData md            = paramMgr.getMemberData( type );
				if( md == null ){
					continue;
				}
				switch(panel.getPanelType())
				{
					case ArthurPanelBase.PANEL_TYPE.SELF:
						{
							ArthurPanel self	= panel as ArthurPanel;
							self.initialize( type, md );
						}
						break;
					case ArthurPanelBase.PANEL_TYPE.MEMBER:
						{
							ArthurMemberPanel member = panel as ArthurMemberPanel;
							member.initialize( type, md );
							member.setPlayerType( ArthurMemberPanel.PLAYER_TYPE.NPC );
						}
						break;
				}
				panel.inout(true);
				panel.show(true);
			}
		}

		//  コンティニューパネル
		if( CmnWindowContinue.Instance == null ){
			// When the window is absent it is created asynchronously, so its mode is set in the
			// load callback rather than straight away.
			UIMgr.create2DAsync( "Cmn_WindowContinue", Global.getAnchor( Global.ANCHOR.C ).transform, ( obj)=>{
				CmnWindowContinue.Instance.setMode( CmnWindowContinue.MODE.SOLOBATTLE );
			}, null );
		} else {
			CmnWindowContinue.Instance.setMode( CmnWindowContinue.MODE.SOLOBATTLE );
		}

		//  入手メッセージ初期化
		GetItemSet.Instance.initialize();
		GetItemSet.Instance.uiInOut( true );

		m_is_nextbattle = false;
	}

	//  コマンド選択フェーズ
	public override void inputStart()
	{
		//  CPUのカードを選択
		BattlePluginMgr plugin = TSingleton<BattlePluginMgr>.getInstance;
		plugin.CPUCardPlay();
	}

	//  バトルUI表示設定
	public override void showUI( bool is_show )
	{
		EnemySet.Instance.gameObject.SetActive( is_show );
	}

	//  バトルUIイン・アウト設定
	public override void inoutUI( bool is_in )
	{
		Diagram.Instance.inout( is_in );
		AutoBtn.Instance.inout( is_in );
		RetireBtn.Instance.inout( is_in );
	}
}
