/*
 * Drives the 3D presentation of a card battle by turning queued result-command groups into
 * scripted sequences, model actions and UI updates, and by moving m_step forward as each one
 * finishes. Completion flows through cbActionDirectEnd, which calls popActionDirect to drain
 * m_rescmdgrp_list until a group starts a blocking sequence. Once the queue is empty, it waits for
 * pending damage UI, running scripts, counted model actions and postponed groups before handing
 * off to _cbActionDirectEnd. That method advances the step and either starts the charge direction,
 * switches the camera or falls through to the base completion. Several transitions finish inside
 * BattleActionMgr camera callbacks, so they complete asynchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using battle;
using ui.battle;


/// <summary>
/// バトル中演出
/// </summary>
public partial class BattleDirection3D : BattleDirectionBase {
	/// <summary>
	/// Path prefix that initialize inserts at index 0 of m_head_path_list, ahead of any prefixes
	/// the base class added.
	/// </summary>
	protected static readonly string DIRECT_3D_HEAD_PATH = "script/battle/3d/";
	/// <summary>
	/// Script loaded for the CARD_SKILL cut-in sequence in popActionDirect.
	/// </summary>
	protected static readonly string DIRECT_PLAYER_SKILLCUTIN_FILE_PATH = "player_skillcutin";
	protected static readonly string DIRECT_POP_DAMAGE_FILE_PATH = "pop_damage";
	protected static readonly string DIRECT_POP_HEAL_FILE_PATH = "pop_heal";

	#region 内部変数

	/// <summary>
	/// Number of model actions started through notifySignalPlayPreRegistAction that have not yet
	/// reported back through cbModelActionDirectEnd. isAction reports true while it is above zero,
	/// and battleStart resets it to zero.
	/// </summary>
	private int m_action_num = 0;
	#endregion

	#region オーバーライド
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="battle_mode">バトルモード</param>
	/// <returns>初期化完了したら true :初期化中はfalse</returns>
	public override bool initialize( BATTLE5_MODE battle_mode )
	{
		// A false result from the base means initialization is still in progress, so the caller is
		// expected to call again.
		if ( base.initialize( battle_mode ) == false )
			return false;

		m_head_path_list.Insert( 0, DIRECT_3D_HEAD_PATH );

		// Returns true when there is no extension, or when the extension reports that its own
		// initialization has finished.
		return m_extend_direction == null || m_extend_direction.initialize( this, false );
	}

	public override GameObject getCameraObj()
	{
		// Returns null while the camera manager instance does not exist yet.
		return ( battle.BattleManageBase< BattleCameraManage >.instance != null ? battle.BattleManageBase< BattleCameraManage >.instance.getCameraObject : null );
	}
	public override Camera getCamera()
	{
		return ( battle.BattleManageBase< BattleCameraManage >.instance != null ? battle.BattleManageBase< BattleCameraManage >.instance.getCameraScript : null );
	}
	

	/// <summary>
	/// 演出中か判定します。
	/// </summary>
	/// <returns>プレビュー演出中なら true </returns>
	public override bool isAction()
	{
		return ( m_action_num > 0 );
	}
	/// <summary>
	/// End callback passed to preregistAction. In the enemy action step it returns the ENEMY1 model
	/// to its battle-wait animation. It then decrements the action counter before re-entering
	/// cbActionDirectEnd, so the isAction check there can pass once the last action ends.
	/// </summary>
	void cbModelActionDirectEnd()
	{
		switch ( m_step )
		{
		// ゲストのターンフェイズ
		case STEP.ENEMY_PHASE_ACTION:
			{
				battle.BattleModelManage.ModelInfo model_info = battle.BattleManageBase< BattleModelManage >.instance.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
				if ( model_info != null && model_info.control != null )
				{
					// ゲストをバトルウェイトへ
					model_info.control.playWaitAnimation();
				}
			}
			break;
		}
		m_action_num--;

		cbActionDirectEnd( null );
	}

	/// <summary>
	/// Runs after the enemy entry playlist started in notifyBattleStart; switches to the
	/// all-members camera and shows the UI before the base handling.
	/// </summary>
	public override void cbBattleStartDirectEnd()
	{
		BattleActionMgr.getInstance.ChangeActionAllCamera();
		showUI(true);
		base.cbBattleStartDirectEnd();
	}
	// 勝利演出開始
	void cbBattleWinDirectStart()
	{
		// 全員のバトルウェイトへ
		for ( BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1; type <= BATTLE5_MEMBER_TYPE.EVIL2; type++ )
		{
			// Walks every member type from USER1 through EVIL2 inclusive, which relies on those
			// enum values being contiguous; empty slots are skipped by the null checks.
			BattleModelManage.ModelInfo model_info = battle.BattleManageBase< BattleModelManage >.instance.GetModelInfo( type );
			if ( model_info != null && model_info.control != null )
			{
				// バトルウェイト再生
				model_info.control.playWaitAnimation();
			}
		}

		// Calls the base version directly so the override below, which can defer on a down
		// animation, is not entered again.
		base.notifyBattleEnd();
	}
	/// <summary>
	/// End of the charge direction. The camera returns to the target view first, and the end chain
	/// resumes with a null scriptor only inside that camera callback.
	/// </summary>
	void cbBattleChargeDirectEnd()
	{
		BattleActionMgr.getInstance.ChangeActionTargetCamera(() => {
			cbActionDirectEnd( null );
		});
	}
	/// <summary>
	/// Central completion handler for every script and action. Each early return leaves the flow
	/// waiting for another completion to call back here. Only when the queue, damage data, scripts,
	/// actions and postponed groups are all settled does it reach the extension's NPC event or
	/// _cbActionDirectEnd.
	/// </summary>
	public override void cbActionDirectEnd( ScriptorBase scriptor )
	{
		// The scriptor may be null here (charge and model callbacks pass null), in which case
		// nothing is removed.
		m_direct_list.Remove( scriptor );

		// 演出中ならforを終わらない
		if ( isDirect() )
			return;
		// popActionDirect returns true whenever queued groups were consumed. If none of them
		// started a sequence, it has already called back into this method itself, so returning
		// here avoids running the remaining checks twice.
		if (popActionDirect()==true)
			return;

		// ダメージが残っていたら、UI以外終わらない
		BattleDamageMgr.getInstance.notifyUIDirectEnd();

		// Damage data still pending means damage presentation continues, so only the UI part was
		// notified to finish.
		if ( ! BattleDamageMgr.getInstance.isEmptyDamageData() )
			return;

		// 演出中ならforを終わらない
		if ( isDirect() )
			return;

		// コマンド演出中ならforを終わらない
		if ( isAction() )
			return;

		// 遅れて追加された演出
		if ( popPostponeActionDirect() )
			return;

		// An NPC event script supplied by the extension runs with _cbActionDirectEnd as its end
		// callback, so its completion skips the queue-draining checks above.
		if ( m_extend_direction != null )
		{
			Scriptor scriptor_temp = m_extend_direction.loadNPCEventScriptor();
			if ( scriptor_temp != null )
			{
				// NPCコマンドの場合は、３Dが真を取らす
				scriptor_temp.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ) );

				// Publishes each enemy's target position under the base name plus its index,
				// bounded by both ENEMY_BATTLE_MAX and the actual enemy count. For example, the
				// enemy at index 1 is stored as DIRECT_ENEMY_TARGET_POS_VALUE_NAME followed by
				// "1".
				for ( int idx = 0; idx < Const.ENEMY_BATTLE_MAX; idx++ )
				{
					if ( idx >= EnemySet.Instance.enemy_list.Count )
						break;

					Enemy enemy = EnemySet.Instance.enemy_list[ idx ];

					scriptor_temp.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME + idx.ToString( "d" ), new ScriptorVariableVector3( enemy.getTargetPos() ));
				}

				m_direct_list.Add( scriptor_temp );
				scriptor_temp.start( false, _cbActionDirectEnd );
			}
			else
			{
				_cbActionDirectEnd( scriptor );
			}
		}
		else
		{
			_cbActionDirectEnd( scriptor );
		}
	}
	/// <summary>
	/// Runs once the action pipeline is idle: advances m_step for steps that have a follow-on
	/// state, notifies the extension, then chooses how the base completion is reached.
	/// </summary>
	public override void _cbActionDirectEnd( ScriptorBase scriptor )
	{
		m_direct_list.Remove( scriptor );

		// UI表示に戻す
		switch ( m_step )
		{
		// Input start finishes into the input step, and the screen wall effect is cleared.
		case STEP.USER_PHASE_INPUTSTART:		// プレイヤーのコマンドを入力開始から
			m_step = STEP.USER_PHASE_INPUT;
			ScreenEffectMgr.getInstance.clearWall();
			break;
		case STEP.USER_PHASE_INPUT:				// プレイヤーのコマンドを入力処理から
		case STEP.USER_PHASE_INPUTEND:			// プレイヤーのコマンドを入力終了から
		case STEP.USER_PHASE_ACTION:			// プレイヤーのコマンドを再生から
			break;
		case STEP.USER_PHASE_ACTION_END:		// プレイヤーのコマンドを入力処理終了から	
			battle.BattleParamMgr.getInstance.notifyUserAttackEnd();
			break;

		// ゲストのターンフェイズ
		case STEP.ENEMY_PHASE_START:			// ゲストのコマンドを再生から
			// When the enemy phase starts, the direction manager is told to begin the enemy
			// attack.
			BattleDirectionMgr.getInstance.notifyEnemyAttack();
			break;
		case STEP.ENEMY_PHASE_ACTION:			// ゲストのコマンドを再生から
			break;
		case STEP.ENEMY_PHASE_ACTION_END:		// ゲストのコマンドを再生から
			// After the enemy's actions, the hand and the panels' hands are rebuilt for the next
			// player turn.
			HandSet.Instance.initHands();
			ArthurPanelSet.Instance.resetHand();
			break;

		case STEP.TURN_PHASE_START:				// ターン演出の前
			// Turn start moves to the turn step; the turn or start script completing brings the
			// flow here.
			m_step = STEP.TURN_PHASE;
			break;
		case STEP.TURN_PHASE:					// ターン演出中
		case STEP.TURN_PHASE_END:				// ターン演出の終了
			break;
		}

		if ( m_extend_direction != null )
		{
			m_extend_direction.cbActionDirectEnd();
		}

		// バトルウェイトに戻す
		switch ( m_step )
		{
		// After the turn presentation the charge direction takes over unless the battle has ended.
		// notifyChargeDirection sets m_step to CHARGE, so when its end chain returns here, this
		// case is not repeated. The base completion is not called on this path.
		case STEP.TURN_PHASE_END:
			// 戦闘が終了しているならチャージはない
			if ( ! battle.BattleParamMgr.getInstance.is_end )
			{
				notifyChargeDirection();
				return;
			}
			break;
		case STEP.USER_PHASE_ACTION:				// プレイヤーのコマンドを再生から
			{
				// Hides the panel of every user slot once a player command has been played.
				for ( int idx = 0; idx < Const.BATTLE5_USER_MAX; idx++ )
				{
					BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1 + idx;

					ArthurPanelBase panel = ArthurPanelSet.Instance.getArthurPanel( type );

					panel.setActive( false );
				}
			}
			break;
		case STEP.ENEMY_PHASE_ACTION_END:			// 敵のコマンドを再生から右へ移動した後
			// The base completion is deferred until the switch back to the all-members camera has
			// finished.
			BattleActionMgr.getInstance.ChangeActionAllCamera(() => {
				base._cbActionDirectEnd( scriptor );
			});
			return;
		}

		base._cbActionDirectEnd( scriptor );
	}

	public override void notifyBattleEnd()
	{
		// If ENEMY1 is in its down animation, the win presentation waits for that animation's end
		// callback; otherwise it starts at once.
		battle.BattleModelManage.ModelInfo model_info = battle.BattleManageBase< BattleModelManage >.instance.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
		if ( model_info != null && model_info.control != null )
		{
			switch ( model_info.control.now_anim )
			{
			case ModelCmnAnimData.ANIMATION_TYPE.down:
				model_info.control.set_down_end_callback = cbBattleWinDirectStart;
				return;
			}
		}
		cbBattleWinDirectStart();
	}
	public override void notifyTurnPhase()
	{
		// Setting TURN_PHASE_START first means the script's end callback will move the step to
		// TURN_PHASE in _cbActionDirectEnd.
		m_step = STEP.TURN_PHASE_START;

		closeContinue();

		Scriptor scriptor = null;
		// Turn 1 or lower is treated as the game start: hands, panels and cost are initialized,
		// and the start script runs with the InUI and ShowBossUI signals and the battle UI object.
		// Later turns play only the turn script.
		if ( battle.BattleParamMgr.getInstance.turn <= 1 )
		{
			HandSet.Instance.initHands();
			ArthurPanelSet.Instance.resetHand();
			CostSet.Instance.updateCost();

			// ゲーム開始演出
			loadScriptor( out scriptor, BattleDirectionBase.DIRECT_START_FILE_PATH );
			scriptor.AddSignalFunc( "InUI", notifySignalInUI );
			scriptor.AddSignalFunc( "ShowBossUI", notifySignalShowBossUI );
			scriptor.setValue( BattleDirectionBase.DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject( m_battle_ui, false ));
			m_direct_list.Add( scriptor );

			scriptor.start( false, cbActionDirectEnd );
		}
		else
		{
			// ターン演出
			loadScriptor( out scriptor, BattleDirectionBase.DIRECT_TURNPHASE_FILE_PATH );
			m_direct_list.Add( scriptor );
			scriptor.start( false, cbActionDirectEnd );
		}


		// The extension receives whichever script was started, or null if loading produced none.
		if ( m_extend_direction != null )
		{
			m_extend_direction.notifyTurnPhase( scriptor );
		}
	}

	public override void notifyBattleStart()
	{
		base.notifyBattleStart();

		// UI非表示
		showUI(false);

		// The entry playlist is taken from the ENEMY1 action tag and ends in
		// cbBattleStartDirectEnd. The load callback fades in from black only for the first battle
		// index, 0.
		string action_tag = BattleActionMgr.getInstance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);
		BattleActionMgr.getInstance.ChangeActionPlayList(action_tag, "enemy_entry", cbBattleStartDirectEnd, (ret) => {
			if (BattleMgr.getInstance.battle_idx == 0) {
				ScreenEffectMgr.getInstance.fade(Color.black, Color.clear, 0.5f, Global.LAYER.FADE, false, true);
			}
		});
	}

	public override void notifyChargeDirection()
	{
		// CHARGE replaces TURN_PHASE_END so the end chain does not start the charge direction
		// again.
		m_step = STEP.CHARGE;

		bool enable_charge = false;

		// Only the first enemy slot whose charge role has a playlist name is played, because the
		// loop breaks after it. A missing enemy looks up role id -1.
		for ( int idx = 0; idx < Const.BATTLE5_ENEMY_MAX; idx++ )
		{
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.ENEMY1 + idx;

			// チャージ情報
			Enemy enemy = EnemySet.Instance.getEnemyForMemberType( member_type );
			SkillRoleCsvData role_csv = SkillDataContainer.getInstance.getSkillRoleCsvData( enemy == null ? -1 : enemy.status.charge.role_id );
			if ( role_csv != null && String.IsNullOrEmpty( role_csv.direct.charge_playlist_name ) == false )
			{
				enable_charge = true;
				
				string action_tag = BattleActionMgr.getInstance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);	// ここでは決め打ちでいい
				// If the playlist fails to load, the end callback is called directly so the battle
				// flow still continues.
				BattleActionMgr.getInstance.ChangeActionInfo(action_tag,role_csv.direct.charge_playlist_name, cbBattleChargeDirectEnd, (ret) => {
					// ロードに失敗したとき
					if(!ret) {
						cbBattleChargeDirectEnd();
					}
				});
				break;
			}
		}

		// With no charge to show, the chain continues at once through the same end callback.
		if ( ! enable_charge )
		{
			cbBattleChargeDirectEnd();
		}
	}

	#endregion


	#region シグナル系メソッド


	/// <summary>
	/// Signal from the start script: activates every enemy object and plays its HP gauge animation.
	/// Parent enemies play the named entry clip, and the others play their default clip.
	/// </summary>
	public void notifySignalShowBossUI( ScriptorBase scriptor )
	{
		for ( int idx = 0; idx < EnemySet.Instance.enemy_list.Count; idx++ )
		{
			Enemy enemy = EnemySet.Instance.enemy_list[ idx ];
			enemy.gameObject.SetActive( true );

			if ( enemy.hpset != null )
			{
				if ( enemy.is_parent )
				{
					enemy.hpset.animation.Stop();
					enemy.hpset.animation.Play( BSHP_IN00_ANIM_NAME );
				}
				else
				{
					enemy.hpset.animation.Stop();
					enemy.hpset.animation.Play();
				}
			}
		}
	}

	public void notifySignalPlayPreRegistAction( ScriptorBase scriptor )
	{
		// The counter is raised before the action plays, so cbActionDirectEnd stays blocked in
		// isAction until cbModelActionDirectEnd lowers it.
		m_action_num++;
		BattleActionMgr.getInstance.playPreRegistAction();
	}

	#endregion


	#region 陰メソッド
	protected static readonly string BSHP_IN00_ANIM_NAME = "Battle_BsHp_In_00";

	/// <summary>
	/// Resets hands, enemies, queued and running directions, skill direction state and the action
	/// counter for a new battle. The skill info panel is created asynchronously only if it does not
	/// exist yet.
	/// </summary>
	protected override void battleStart()
	{
		base.battleStart();

		HandSet.Instance.initialize();
		EnemySet.Instance.initialize(false);
		m_direct_list.Clear();
		m_rescmdgrp_list.Clear();
		m_skilldirection.clear();
		m_action_num = 0;
		if ( SkillInfoPanel.Instance == null )
		{
			UIMgr.create2DAsync( "Party_SkillInfoPanel", null, null, null );
		}

		//バトル戦演出中だけオフにする。
		m_battle_ui.SetActive( false );
	}

	protected override void battleEnd()
	{
		// The base battle end runs only after the win camera action reports completion.
		BattleActionMgr.getInstance.ChangeActionWin(() => {
			base.battleEnd();
		});
	}


	#endregion

	/// <summary>
	/// Drains m_rescmdgrp_list from the front, handling each group by its front command. Groups
	/// that start a blocking presentation set is_direct and stop the loop, while the rest are
	/// applied immediately and the loop moves to the next group. Returns false only when the queue
	/// is empty on entry.
	/// </summary>
	protected override bool popActionDirect() {
		if (m_rescmdgrp_list.Count <= 0) {
			return false;
		}

		while (m_rescmdgrp_list.Count > 0) {
			ResultCmdGroup rescmdgrp = m_rescmdgrp_list[ 0 ];
			Scriptor scriptor = null;
			bool is_direct = false;
			// The group is dequeued before handling, so a failed script load drops it rather than
			// retrying.
			m_rescmdgrp_list.RemoveAt( 0 );
			switch( rescmdgrp.front.cmd ) {
				// アクション演出に引き渡す
				case BATTLE5_RESULT_CMD.DMG:
				case BATTLE5_RESULT_CMD.HEAL:
				case BATTLE5_RESULT_CMD.BUFF:
				case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
				case BATTLE5_RESULT_CMD.BUFF_RELEASE:
				case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
				case BATTLE5_RESULT_CMD.SKILL_REVIVE:
					// These commands are applied as child results at once, and the list is cleared
					// so they are not applied again.
					execResultCmdChild( rescmdgrp );
					rescmdgrp.res_cmd_list.Clear();
					break;

				// バフ消失
				case BATTLE5_RESULT_CMD.BUFF_LOST:
					execResultCmdGrandson( null, rescmdgrp.front );
					break;

				// チャージ開始
				case BATTLE5_RESULT_CMD.CHARGE_START:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						Enemy enemy = EnemySet.Instance.getEnemyForMemberType( member_type );
						// Marks the charge as starting by setting its turn count to 1.
						enemy.status.charge.turn = 1;
					}
					break;

				// 部位破壊・敵破壊
				case BATTLE5_RESULT_CMD.PARTS_BREAK:
				case BATTLE5_RESULT_CMD.ENEMY_BREAK:
					execResultCmdChild( rescmdgrp );
					rescmdgrp.res_cmd_list.Clear();
					// Part and enemy breaks are applied immediately but still stop the loop,
					// letting cbActionDirectEnd re-check the pipeline before the next group.
					is_direct = true;
					break;

				// ターン数演出
				case BATTLE5_RESULT_CMD.TURN:
					// The turn count script plays only during the user phase and only when it
					// loads.
					if ( BattleParamMgr.getInstance.phase == BATTLE_SIDE.USER && loadScriptor( out scriptor, DIRECT_TURNCOUNT_FILE_PATH ) )
					{
						scriptor.setValue( DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt( BattleParamMgr.getInstance.turn ) );
						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
						is_direct = true;
					}
					break;

				// 並列にHP・BP処理・バトルパラメータだけ
				case BATTLE5_RESULT_CMD.HP:
				case BATTLE5_RESULT_CMD.BASE_PARAM:
				case BATTLE5_RESULT_CMD.BATTLE_PARAM:
					execResultCmdGrandson( null, rescmdgrp.front );
					break;
					
				// 様子見演出
				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
					if ( loadScriptor( out scriptor, DIRECT_WAITMSG_FILE_PATH ) )
					{
						scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( rescmdgrp.front.cmd.ToString() ) );

						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
						is_direct = true;
					}
					break;

				// 強制移行
				case BATTLE5_RESULT_CMD.CONTINUE:
					{
						// Closes any open continue state, then asks the member's panel for its
						// continue script. The end callback is attached with setEndFunc, and start
						// is not called here.
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						ArthurPanelBase panel = ArthurPanelSet.Instance.getArthurPanel( member_type );
						closeContinue();
						scriptor = ( panel != null ? panel.directExecContinue() : null );
						if ( scriptor != null )
						{
							m_direct_list.Add( scriptor );
							scriptor.setEndFunc(cbActionDirectEnd);
							is_direct = true;
						}
					}
					break;

				// コスト演出
				case BATTLE5_RESULT_CMD.COST:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						// Only player members get cost presentation. If the cost script does not
						// load, the cost display is updated directly.
						if ( BattleDefs.isPlayerMemberType( member_type ) )
						{
							if ( loadScriptor( out scriptor, DIRECT_COST_FILE_PATH ) == false )
							{
								CostSet.Instance.updateCost();
							}
							else
							{
								scriptor.AddSignalFunc( "CostHeal", notifySignalCostHeal );
								scriptor.AddSignalFunc( "CostAdd", notifySignalCostAdd );

								m_direct_list.Add( scriptor );
								scriptor.start( false, cbActionDirectEnd );
								is_direct = true;
							}
						}
					}
					break;

				// デッキ演出:ドロー
				case BATTLE5_RESULT_CMD.CARD_DECK:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );

						if ( BattleDefs.isPlayerMemberType( member_type ) )
						{
							// Draw targets are computed first, and the draw script runs only when
							// there is one. args[2] supplies the shuffle value.
							HandSet.Instance.updateDrawHands();
							if ( HandSet.Instance.getDrawTarget() != null )
							{
								if ( loadScriptor( out scriptor, DIRECT_DRAWMGR_FILE_PATH ) == false )
									break;

								int shuffle = (int)( rescmdgrp.front.args[ 2 ] );

								scriptor.AddSignalFunc( "Draw", notifySignalDraw );
								scriptor.setValue( DIRECT_SHUFFLE_VALUE_NAME, new ScriptorVariableInt( shuffle ) );
								m_direct_list.Add( scriptor );
								scriptor.start( false, cbActionDirectEnd );
								is_direct = true;
							}
						}
					}
					break;

				// カード使用演出
				case BATTLE5_RESULT_CMD.CARD_PLAY:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)( rescmdgrp.front.args[ 1 ] );
						ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel( member_type );
						// setHand is applied for every CARD_PLAY group. The returned script is
						// used only in the input-end step, and even when started it does not set
						// is_direct, so later groups keep being processed in this pass.
						scriptor = arthur_panel.setHand( card_type );
						if ( scriptor != null )
						{
							switch ( m_step )
							{
							case STEP.USER_PHASE_INPUTEND:	// プレイヤーのコマンドを入力終了から
								{
									// When the next queued group is also CARD_PLAY, this script is
									// dropped. For example, with three consecutive card plays, all
									// three hands are set but only the third starts its script.
									if(m_rescmdgrp_list.Count > 0 && m_rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.CARD_PLAY) {
										scriptor = null;
										break;
									}
									if ( BattleDefs.isPlayerMemberType( member_type ) )
									{
										BattleDirectionMgr.getInstance.notifyCardPlayDirection();
									}
									m_direct_list.Add( scriptor );
									scriptor.start( false, cbActionDirectEnd );
								}
								break;
							}
						}
					}
					break;

				// カード更新演出
				case BATTLE5_RESULT_CMD.CARD_UPDATE:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)( rescmdgrp.front.args[ 1 ] );
						MemberData member_data = BattleParamMgr.getInstance.getMemberData( member_type );
						if ( member_data.user != null )
						{
							member_data.user.hand_data.setHandChain( card_type , rescmdgrp.front.args );
						}
						
						// The card display is refreshed once per run of consecutive CARD_UPDATE
						// groups. With two in a row, the first only records its hand chain and the
						// second calls updateCard.
						if(m_rescmdgrp_list.Count == 0 || m_rescmdgrp_list[0].front.cmd != BATTLE5_RESULT_CMD.CARD_UPDATE) {
							// ちょっとズレるためここで呼び出すように修正
							updateCard();
						}
					}
					break;
				
				// パス
				case BATTLE5_RESULT_CMD.CARD_PASS:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel( member_type );
						arthur_panel.pass();
						switch ( m_step )
						{
						case STEP.USER_PHASE_INPUTEND:	// プレイヤーのコマンドを入力終了から
							{
								if ( BattleDefs.isPlayerMemberType( member_type ) )
								{
									BattleDirectionMgr.getInstance.notifyCardPlayDirection();
								}

								// A pass has no real script in the input-end step, so a dummy
								// scriptor stands in to complete through cbActionDirectEnd.
								createDummyScriptor( out scriptor, "card_pass" );
								m_direct_list.Add( scriptor );
								scriptor.start( false, cbActionDirectEnd );
							}
							break;
						}
					}
					break;

				// 魅了演出
				case BATTLE5_RESULT_CMD.STAN:
				case BATTLE5_RESULT_CMD.CHARM:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );

						// スクリプトが読み込み失敗したらエフェクトを出せないので、ここで終了
						if ( loadScriptor( out scriptor, DIRECT_WAITMSG_FILE_PATH ) == false )
							break;

						scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( rescmdgrp.front.cmd.ToString() ) );
						scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getTargetName( member_type ) ) );

						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
						is_direct = true;
					}
					break;

				// リライト演出
				case BATTLE5_RESULT_CMD.REWRITE:
					{
						execResultCmdGrandson( null, rescmdgrp.front );
					}
					break;

				// スキル演出
				case BATTLE5_RESULT_CMD.SKILL:
					{
						// Enemy or NPC skill, with args at indices 0, 1, 2, 4 and 5. An invalid
						// skill drops the group. Without a playlist, the child results are applied
						// at once and the loop continues.
						BATTLE5_MEMBER_TYPE me = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						int skill_id = (int)( rescmdgrp.front.args[ 1 ] );
						BATTLE5_MEMBER_TYPE tgt_member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 2 ] );
						SKILL_TARGET skill_target = (SKILL_TARGET)( (int)( rescmdgrp.front.args[ 4 ] ) );
						int lv = (int)( rescmdgrp.front.args[ 5 ] );

						m_skilldirection.initialize( me , tgt_member_type, skill_id, lv, skill_target );

						if(! m_skilldirection.isValid()) {
							break;
						}

						if(!string.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
							// The enemy model action is registered and then counted through the
							// same method the script signal uses, so the pipeline waits for
							// cbModelActionDirectEnd.
							BattleActionMgr.getInstance.preregistAction(BattleActionMgr.ACTION_TYPE.Enemy, rescmdgrp, cbModelActionDirectEnd);
							notifySignalPlayPreRegistAction(null);
						}
						else {
							// スキル演出がないときは基礎情報だけだす
							execResultCmdChild(rescmdgrp);
							rescmdgrp.res_cmd_list.Clear();
							break;
						}

						is_direct = true;
					}
					break;

				// スキル演出
				case BATTLE5_RESULT_CMD.CARD_SKILL:
					{
						// Card skill args occupy indices 0 through 8 in the order read below.
						BATTLE5_MEMBER_TYPE me = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)( rescmdgrp.front.args[ 1 ] );
						int skill_id = (int)( rescmdgrp.front.args[ 2 ] );
						BATTLE5_MEMBER_TYPE tgt_member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 3 ] );
						int skill_lv = (int)( rescmdgrp.front.args[ 4 ] );
						SKILL_TARGET skill_target = (SKILL_TARGET)( (int)( rescmdgrp.front.args[ 5 ] ) );
						BATTLE_CUTIN cutin_mode = (BATTLE_CUTIN)( rescmdgrp.front.args[ 6 ] );
						int chain_num = (int)( rescmdgrp.front.args[ 7 ] );		// チェイン数
						int lv = (int)( rescmdgrp.front.args[ 8 ] );

						m_skilldirection.initialize( me , tgt_member_type, skill_id , lv, skill_target );

						if(! m_skilldirection.isValid()) {
							break;
						}

						if(!string.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
							// With a playlist, the cut-in script must load or the group is
							// dropped. Without one, the child results are applied immediately.
							if ( loadScriptor( out scriptor, DIRECT_PLAYER_SKILLCUTIN_FILE_PATH ) == false )
								break;
						}
						else {
							// スキル演出がないときは基礎情報だけだす
							execResultCmdChild(rescmdgrp);
							rescmdgrp.res_cmd_list.Clear();
							break;
						}

						// スキルが発動したら、選択カードのリセット
						ArthurPanelBase ap = ArthurPanelSet.Instance.getArthurPanel( me );

						// スキルIDからカードIDを取る
						int card_id = -1;
						CardCsvData cardcsvdata=null;
						bool is_self=BattleDefs.isPlayerMemberType( me );
						bool is_help=false;
						string word="";
						int voice_id = 0;
						int is_skill = 0;

						// The card id comes from the user's own card data or from the help card.
						// For any other member type it stays -1.
						if ( BattleDefs.isUserMember( me ) )
						{
							MemberData member_data = BattleParamMgr.getInstance.getMemberData( me );
							CardBattleData cbd = member_data.arthur.getCardBattleData( card_type );
							card_id = cbd.data.cardid;
						}
						else if ( BattleDefs.isHelpCardMember( me ) )
						{
							HelpCardBattleData hcbd = BattleParamMgr.getInstance.getHelpCardBattleData( me );
							card_id = hcbd==null?-1:hcbd.data.card.cardid;
							is_help=true;
						}

						cardcsvdata=CardDataContainer.getInstance.getCardCsvData(card_id);
						word=cardcsvdata.GetSkillInvokeComment(m_skilldirection.skill_csvdata.kind);
						voice_id=cardcsvdata.GetSkillInvokeVoiceID(m_skilldirection.skill_csvdata.kind);
						// The skill type passed to the script is 1 only for the AGREE_SKILL cut-in
						// mode and 0 otherwise.
						if(cutin_mode==BATTLE_CUTIN.AGREE_SKILL) {
							is_skill=1;
						}


						// シグナルの設定
						scriptor.AddSignalFunc( "PlayPreRegistAction", notifySignalPlayPreRegistAction );
						scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ));
						scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt( m_is_solo ? 1 : 0 ));
						scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt( is_self ? 1 : 0 ));
						scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt( is_help ? 1 : 0 ));
						scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt( 1 ));
						scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt( is_skill ));
						scriptor.setValue( DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableInt( cardcsvdata.skill_id.cutin_kind ) );
						scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt( chain_num ));
						if ( ap != null )
						{
							scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + 0, new ScriptorVariableGameObject( ap.getSelectCard( card_type ).icon.gameObject, false ) );
						}

						scriptor.setValue( DIRECT_CARD_ID_VALUE_NAME, new ScriptorVariableInt(card_id));
						scriptor.setValue( DIRECT_SKILL_INVOKEWORD_NAME, new ScriptorVariableString(word));
						scriptor.setValue( DIRECT_SKILL_INVOKEVOICE_ID_NAME, new ScriptorVariableInt(voice_id));
						scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.name ));
						scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ));
						scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt( skill_lv ));
						scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt( (int)skill_target ));
						scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ));
						scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ));
						scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );

						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
						if ( ap != null )
						{
							ap.setActive( true );
						}

						// Collects this group's skill id and the args[2] value of each postponed
						// CARD_SKILL group. For example, with one postponed card skill the list
						// holds two entries. That list is what sets the continuous play count.
						List<int> frontframe_card_id_list = new List<int>();
						frontframe_card_id_list.Add( skill_id );
						for ( int postpone_idx = 0; postpone_idx < m_postpone_rescmdgrp_list.Count; postpone_idx++ )
						{
							ResultCmdGroup prescmdgrp = m_postpone_rescmdgrp_list[ postpone_idx ];
							if ( prescmdgrp.front.cmd != BATTLE5_RESULT_CMD.CARD_SKILL )
								continue;

							frontframe_card_id_list.Add( (int)( prescmdgrp.front.args[ 2 ] ) );
						}

						// カードの再生する数を設定
						BattleActionMgr.getInstance.SetContinuousPlay(ref frontframe_card_id_list);

						// モデルのアニメーションを入れる
						BattleActionMgr.getInstance.preregistAction(BattleActionMgr.ACTION_TYPE.CardSkill, rescmdgrp, cbModelActionDirectEnd);

						is_direct = true;
					}
					break;

				// バフエフェクト演出
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
					{
						bool is_user = battle.BattleDefs.isUserMember( (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] ) );

						int effect_id = (int)( rescmdgrp.front.args[ 2 ] );

						// Buff effects do not use skill direction data, so the previous skill
						// state is cleared.
						m_skilldirection.clear();

						// 同じエフェクトの演出待ちをまとめる
						for ( int postpone_idx = 0; postpone_idx < m_postpone_rescmdgrp_list.Count; postpone_idx++ )
						{
							ResultCmdGroup prescmdgrp = m_postpone_rescmdgrp_list[ postpone_idx ];
							if ( prescmdgrp.front.cmd != BATTLE5_RESULT_CMD.BUFF_EFFECT )
								continue;

							int pre_effect_id = (int)( prescmdgrp.front.args[ 2 ] );
							if ( pre_effect_id == effect_id )
							{
								// 成果コマンドを移行
								while ( prescmdgrp.res_cmd_list.Count > 0 )
								{
									rescmdgrp.res_cmd_list.Add( prescmdgrp.res_cmd_list[ 0 ] );
									prescmdgrp.res_cmd_list.RemoveAt( 0 );
								}
								m_postpone_rescmdgrp_list.RemoveAt( postpone_idx );
								postpone_idx--;
							}
						}

						{
							BattleActionMgr.getInstance.preregistAction( BattleActionMgr.ACTION_TYPE.BuffEffect, rescmdgrp, cbModelActionDirectEnd );
							notifySignalPlayPreRegistAction( null );
						}

						// is_direct is set before the script load, so the loop stops for the
						// counted model action even when the effect script is missing.
						is_direct = true;

						// The effect script file is chosen by side, with the effect id formatted
						// into the player or enemy path.
						string file_name = ( is_user ? String.Format( DIRECT_BUFFEFFECT_PLAYER_FILE_PATH_FMT, effect_id ) : String.Format( DIRECT_BUFFEFFECT_ENEMY_FILE_PATH_FMT, effect_id ) );
						if ( loadScriptor( out scriptor, file_name ) == false )
							break;

						scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
						scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ));
						scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt( 0 ));
						scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt( 0 ));
						setResultCmdValue( ref scriptor, rescmdgrp );

						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
					}
					break;

				// バフ効果回数演出
				case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
					{
						execResultCmdGrandson( null, rescmdgrp.front );
					}
					break;

				// 敵の復帰
				case BATTLE5_RESULT_CMD.RESUME_ENEMY:
					{
						// Refreshes the HP UI of the resumed enemy, shows its object only if it is
						// alive, and updates the acquired-item display when it exists.
						BATTLE5_MEMBER_TYPE tgt_member_type = (BATTLE5_MEMBER_TYPE)( rescmdgrp.front.args[ 0 ] );
						Enemy enemy = EnemySet.Instance.getEnemyForMemberType( tgt_member_type );

						if ( enemy != null )
						{
							enemy.updateHP();		// HPのUIを更新
							enemy.gameObject.SetActive( enemy.is_live );
						}

						// 取得アイテム表示の更新
						if ( GetItemSet.Instance != null )
						{
							GetItemSet.Instance.update( false );
						}


					}
					break;
				}
			if ( is_direct )
				break;
		}

		// When nothing was started, the flow continues immediately. The re-entry either processes
		// remaining groups or, with an empty queue, proceeds to the later checks.
		if ( ! isDirect() )
		{
			cbActionDirectEnd( null );
		}

		return true;
	}
}
