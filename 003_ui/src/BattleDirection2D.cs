/// <summary>
/// Runs the 2D battle presentation by chaining scripted directions (Scriptor runs) and advancing a
/// step machine as each one ends. popActionDirect takes queued result command groups from the front
/// of m_rescmdgrp_list. Each group is either applied at once, or turned into a script that gets
/// variables and signal handlers, is added to m_direct_list and is started with cbActionDirectEnd
/// as its end callback. When nothing is playing, cbActionDirectEnd tries the next queued group,
/// then postponed groups, then an optional NPC event script, and finally _cbActionDirectEnd, which
/// acts on m_step and hands off to the base class. While a script plays, it calls back through
/// named signals such as ExecResultCmd, which resolves and applies the matching result command.
/// m_step, m_direct_list and the two group lists are the state shared by all these paths.
/// </summary>
public class BattleDirection2D : BattleDirectionBase
{
	/// <summary>
	/// Prefix that initialize puts at the front of m_head_path_list, so it comes before any
	/// prefixes the base class placed there.
	/// </summary>
	protected static readonly string DIRECT_2D_HEAD_PATH			    = "script/battle/2d/";
	protected static readonly string DIRECT_ENEMY_SPAWNMGR_FILE_PATH	= "enemy_spawnmgr";
	/// <summary>
	/// Base names of per-enemy script variables; popActionDirect appends an index to each, and this
	/// file only ever appends "0".
	/// </summary>
	protected static readonly string DIRECT_ENEMY_VALUE_NAME			= "enemy";
	protected static readonly string DIRECT_ENEMY_ICON_VALUE_NAME	    = "enemy_icon";
	protected static readonly string DIRECT_ENEMY_ANIMICON_VALUE_NAME	= "enemy_animicon";

	public override bool initialize( BATTLE5_MODE battle_mode )
	{
		// A failed base setup returns false before the 2D prefix or the extension are touched.
		if ( !base.initialize( battle_mode ) )
		{
			return false;
		}

		// Runs only after base.initialize succeeds, so the 2D folder sits at index 0 of whatever
		// list the base left.
		m_head_path_list.Insert( 0, DIRECT_2D_HEAD_PATH );

		// A null extension counts as success; otherwise the result is the extension's own
		// initialize result.
		return m_extend_direction == null || m_extend_direction.initialize( this, true );
	}

	public override UnityEngine.GameObject getCameraObj()
	{
		// Returns null when no explore camera instance exists, so script variables built from this
		// can hold a null object.
		return Explore.Explore_Camera.instance == null ? null : Explore.Explore_Camera.instance.gameObject;
	}

	public override void cbBattleStartDirectEnd()
	{
		// Shows the UI before the base handler runs, reversing the showUI(false) that
		// notifyBattleStart applies.
		showUI( true );

		base.cbBattleStartDirectEnd();
		return;
	}

	public override void cbActionDirectEnd( ScriptorBase scriptor )
	{
		// Also called with null to pump the queue when no script has finished; List.Remove then
		// finds nothing and returns false.
		m_direct_list.Remove( scriptor );

		// While other scripts are still running, this returns, and the last one to end drives the
		// next step.
		if ( isDirect() )
		{
			return;
		}

		// popActionDirect returns false only when the queue is empty. Otherwise it has started a
		// script or re-entered this method itself, so nothing more is done here.
		if ( popActionDirect() )
		{
			return;
		}

		// Postponed groups are considered only after the main queue is empty.
		if ( popPostponeActionDirect() )
		{
			return;
		}

		if ( m_extend_direction != null )
		{
			// The NPC event script is tried only when both group lists are drained and no script
			// is playing.
			Scriptor _scriptor = m_extend_direction.loadNPCEventScriptor();

			if ( _scriptor != null )
			{
				_scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 1 ) );

				// Passes each enemy's target position under an indexed variable name. The loop
				// stops at the smaller of the cap and the enemy count: with a cap of 5 and 3
				// enemies, suffixes 0, 1 and 2 are set.
				for ( int enemy_idx = 0; enemy_idx < Const.ENEMY_BATTLE_MAX; enemy_idx++ )
				{
					if ( enemy_idx >= TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemy_list.Count )
					{
						break;
					}

					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemy_list[ enemy_idx ];

					_scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME + enemy_idx.ToString( "d" ), new ScriptorVariableVector3( enemy.getTargetPos() ) );
				}

				m_direct_list.Add( _scriptor );
				// This script ends straight in _cbActionDirectEnd, skipping the queue checks, so
				// the step advances right after the NPC event.
				_scriptor.start( false, _cbActionDirectEnd );
				return;
			}
		}


		// Nothing is left to play, so the step machine moves on with the script that just
		// finished.
		_cbActionDirectEnd( scriptor );
		return;
	}

	public override void _cbActionDirectEnd( ScriptorBase scriptor )
	{
		// Remove is repeated here because the NPC event script and other direct callers reach this
		// method without going through cbActionDirectEnd.
		m_direct_list.Remove( scriptor );


		// First switch: side effects per step. Only USER_PHASE_INPUTSTART and TURN_PHASE_START
		// change m_step here.
		switch ( m_step )
		{
		case STEP.USER_PHASE_INPUTSTART:
			m_step = STEP.USER_PHASE_INPUT;
			TSingleton<ScreenEffectMgr>.getInstance.clearWall();
			break;

		case STEP.USER_PHASE_ACTION_END:
			TSingleton<battle.BattleParamMgr>.getInstance.notifyUserAttackEnd();
			break;

		case STEP.ENEMY_PHASE_START:
			TSingleton<BattleDirectionMgr>.getInstance.notifyEnemyAttack();
			break;

		case STEP.ENEMY_PHASE_ACTION_END:
			// After the enemy action ends, hands and hand panels are reset for the next round.
			TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.initHands();
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.resetHand();
			break;

		case STEP.TURN_PHASE_START:
			m_step = STEP.TURN_PHASE;
			break;

		default:
			break;
		}
		
		if ( m_extend_direction != null )
		{
			// Runs after the first switch, so the extension sees m_step as already advanced.
			m_extend_direction.cbActionDirectEnd();
		}

		// Reads m_step again because the first switch may have changed it.
		switch ( m_step )
		{
			case STEP.TURN_PHASE_END:
				// If the battle is not over at turn end, the charge step replaces the base
				// handler. notifyChargeDirection sets m_step to CHARGE and re-enters
				// cbActionDirectEnd with null.
				if ( TSingleton<battle.BattleParamMgr>.getInstance.is_end == false )
				{
					notifyChargeDirection();
					return;
				}
				break;

			default:
				break;
		}

		// Every path that doesn't return early ends in the base handler.
		base._cbActionDirectEnd( scriptor );
		return;
	}

	public override void notifyBattleStart()
	{
		base.notifyBattleStart();

		// The UI is hidden here and shown again by cbBattleStartDirectEnd, which is called a few
		// lines below with no scripted intro in between.
		showUI( false );

		// Only the first battle (battle_idx 0) fades in, from black to clear over half a second.
		if ( TSingleton<battle.BattleMgr>.getInstance.battle_idx == 0 )
		{
			TSingleton<ScreenEffectMgr>.getInstance.fade( UnityEngine.Color.black, UnityEngine.Color.clear, 0.5f, Global.LAYER.FADE, false, true );
		}

		cbBattleStartDirectEnd();

		return;
	}

	public override void notifyTurnPhase()
	{
		// Set before the script starts, so that when it ends _cbActionDirectEnd turns
		// TURN_PHASE_START into TURN_PHASE.
		m_step = STEP.TURN_PHASE_START;

		closeContinue();

		Scriptor _scriptor = null;

		// Turn 1 or lower, 0 included, sets up hands, panels and cost and plays the start script;
		// every later turn plays the turn-phase script.
		if ( TSingleton<battle.BattleParamMgr>.getInstance.turn <= 1 )
		{
			TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.initHands();
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.resetHand();
			TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.updateCost();

			loadScriptor( out _scriptor, DIRECT_START_FILE_PATH, null );
			// InUI and EnemySpawn are signal names raised by the start script;
			// notifySignalEnemySpawn writes the spawned enemy's index back into it.
			_scriptor.AddSignalFunc( "InUI", notifySignalInUI );
			_scriptor.AddSignalFunc( "EnemySpawn", notifySignalEnemySpawn );
			// The battle UI object is passed to the start script as a variable.
			_scriptor.setValue( DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject( m_battle_ui, false ) );
			m_direct_list.Add( _scriptor );
			_scriptor.start( false, cbActionDirectEnd );
		}
		else
		{
			loadScriptor( out _scriptor, DIRECT_TURNPHASE_FILE_PATH, null );
			m_direct_list.Add( _scriptor );
			_scriptor.start( false, cbActionDirectEnd );
		}

		if ( m_extend_direction != null )
		{
			// The extension receives whichever script was just started.
			m_extend_direction.notifyTurnPhase( _scriptor );
		}

		return;
	}

	public override void notifyChargeDirection()
	{
		// CHARGE is set before pumping, so when the queues are empty _cbActionDirectEnd runs with
		// the CHARGE step.
		m_step = STEP.CHARGE;

		// Null means no script finished; this only pumps the queues.
		cbActionDirectEnd( null );
		return;
	}

	// ScriptorBase.SignalFunc
	public void notifySignalEnemySpawn( ScriptorBase scriptor )
	{
		// Asks the enemy set for the next enemy to spawn. A target index of -1 tells the script
		// there is none, and no spawn is played.
		ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getSpawnTarget();

		if ( enemy == null )
		{
			scriptor.setValue( DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
			return;
		}

		enemy.directSpawn();

		// The enemy's own index goes back to the script, so later steps can address the spawned
		// enemy.
		scriptor.setValue( DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt( enemy.index ) );
		return;
	}

	// ScriptorBase.SignalFunc
	public void notifySignalExecResultCmd( ScriptorBase scriptor )
	{
		// Signal handler for skill and buff-effect scripts. It reads the target index, the result
		// command name and an optional role index from script variables, applies the matching
		// command, and writes the resolved index back.
		ScriptorVariableInt target_var = scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_IDX_VALUE_NAME );
		ScriptorVariableString resultcmd_var = scriptor.getValue<ScriptorVariableString>( DIRECT_TARGET_RESULTCMD_VALUE_NAME );
		ScriptorVariableInt role_idx_var = scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_ROLE_IDX_VALUE_NAME );

		// The target index and command name are required; the role index is optional and defaults
		// to -1.
		if ( target_var == null || resultcmd_var == null )
		{
			goto NOEXEC;
		}

		int target_idx = target_var.getInt();

		// A negative target, as set by notifySignalEnemySpawn when nothing spawned, also skips
		// execution.
		if ( target_idx < 0 )
		{
			goto NOEXEC;
		}

		// 同期してある事前提
		BATTLE5_RESULT_CMD resultcmd			        = (BATTLE5_RESULT_CMD)Global.parseEnum( typeof(BATTLE5_RESULT_CMD), resultcmd_var.getString(), "ERR" );
		// Stays -1 unless getScriptorVaribleResultCmd fills it through ref.
		ScriptorVariableResultCmd _result_var	        = null;
		int resultcmd_idx						        = -1;

		// Only child and grandson commands are applied. Any other parsed command falls through to
		// set the result index to -1, but leaves the target index as the script set it.
		if ( battle.BattleDefs.isResultCmdGroupChild( resultcmd ) ||
		     battle.BattleDefs.isResultCmdGroupGrandson( resultcmd) )
		{
			int role_idx = role_idx_var == null ? -1 : role_idx_var.getInt();

			// Looks up the stored result command for this command, target and role, and sets
			// resultcmd_idx through ref.
			_result_var = getScriptorVaribleResultCmd( ref resultcmd_idx, scriptor, resultcmd, target_idx, role_idx );

			if ( _result_var == null )
			{
				goto NOEXEC;
			}

			battle.ResultCmd resultcmd_data = _result_var.getResultCmd();

			if ( battle.BattleDefs.isResultCmdGroupChild( resultcmd ) )
			{
				// The case is picked by the stored command's own cmd; cmd values not listed here
				// are not applied.
				switch ( resultcmd_data.cmd )
				{
					case BATTLE5_RESULT_CMD.DMG:
					case BATTLE5_RESULT_CMD.HEAL:
						execResultCmdChild( resultcmd_data, _result_var.getResultCmdChild() );
						break;

					case BATTLE5_RESULT_CMD.BUFF:
					case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
					{
						execResultCmdChild( resultcmd_data, _result_var.getResultCmdChild() );

						int buff_count = resultcmd_data.args[ 1 ];		// 同cmd固定
						// args[1] is read as the buff count. judgeDispMsg uses it with the command
						// to decide whether the script shows a message, sent back as 1 or 0.
						bool is_disp_msg = m_skilldirection.judgeDispMsg( resultcmd_data.cmd, buff_count );

						scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_disp_msg ? 1 : 0 ) );
						break;
					}

					case BATTLE5_RESULT_CMD.SKILL_REVIVE:
						execResultCmdChild( resultcmd_data, _result_var.getResultCmdChild() );
						break;

					case BATTLE5_RESULT_CMD.PARTS_BREAK:
					case BATTLE5_RESULT_CMD.ENEMY_BREAK:
						{
							// Takes the largest reward_typeid among the broken enemy's drops that
							// pass the type filter, or 0 if none pass. For example, passing drops
							// with ids 12 and 30 give 30.
							BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)resultcmd_data.args[ 0 ];
							battle.MemberData enemy_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( member_type );
							System.Collections.Generic.List<battle.DropData> drop_list = enemy_data.enemy.drop_data_list;
							int drop_reward_typeid = 0;
							for ( int drop_idx = 0; drop_idx < drop_list.Count; ++ drop_idx )
							{
								proto.RewardInfo reward_info = drop_list[ drop_idx ].reward_info;
								// REWARD_TYPE.ARTHUR && REWARD_TYPE.TRUST_LEVEL_UP
								if( reward_info.type != 6 && reward_info.type != 13 )
								{
									continue;
								}
								// 最大の取る
								if( reward_info.reward_typeid > drop_reward_typeid )
								{
									drop_reward_typeid = reward_info.reward_typeid;
								}
							}
							// Set before the child command is applied, so the script already holds
							// the drop value while the break plays.
							scriptor.setValue( DIRECT_DROP_VALUE_NAME, new ScriptorVariableInt( drop_reward_typeid ) );
							execResultCmdChild( resultcmd_data, _result_var.getResultCmdChild() );
						}
						break;
				}
			}
			else if ( battle.BattleDefs.isResultCmdGroupGrandson( resultcmd) )
			{
				// ダイレクト中の実行cmdはフロント要素がGRANDSONで統一してある想定
				execResultCmdGrandson( null, resultcmd_data );
			}
		}

		// Success path: reports the applied command index and leaves the target index unchanged.
		scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( resultcmd_idx ) );
		return ;

	NOEXEC:
		scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
		// Failure resets both outputs to -1, the value this class uses for "none".
		scriptor.setValue( DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
		return;
	}

	protected override void battleStart()
	{
		base.battleStart();

		TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.initialize();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.initialize( true );

		// Running scripts, queued groups and skill state are cleared so nothing from an earlier
		// battle carries over.
		m_direct_list.Clear();

		m_rescmdgrp_list.Clear();

		m_skilldirection.clear();

		if ( TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.Instance == null )
		{
			// 先行読み込み　一応後で生成内部で参照しているため
			UIMgr.create2DAsync( "Party_SkillInfoPanel", null, null, null );
		}

		// The battle UI starts hidden; notifyTurnPhase later passes it to the turn-1 start script.
		m_battle_ui.SetActive( false );
		return;
	}

	protected override bool popActionDirect()
	{
		// Returns false only for an empty queue. In every other case it either returns the result
		// of starting a script or returns true after applying groups that need no script.
		if ( m_rescmdgrp_list.Count <= 0 )
		{
			return false;
		}


		Scriptor _scriptor = null;

		// Groups that only change state, such as HP, param, REWRITE and BUFF_LOST, are all
		// consumed in one call; the loop stops at the first group that yields a script.
		while ( m_rescmdgrp_list.Count > 0 )
		{
			battle.ResultCmdGroup _rescmdgrp = m_rescmdgrp_list[ 0 ];
			// The group is removed before it is handled, so one whose script fails to load is
			// dropped, not retried.
			m_rescmdgrp_list.RemoveAt( 0 );

			BATTLE5_RESULT_CMD	front_cmd		= _rescmdgrp.front.cmd;

			switch ( front_cmd )
			{
				case BATTLE5_RESULT_CMD.TURN:
					// The turn count script plays only while the phase is TURN_START; otherwise
					// the group is simply consumed.
					if ( TSingleton<battle.BattleParamMgr>.getInstance.phase != BATTLE_SIDE.TURN_START )
					{
						break;
					}

					if ( !loadScriptor( out _scriptor, DIRECT_TURNCOUNT_FILE_PATH, null ) )
					{
						break;
					}

					_scriptor.setValue( DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt( TSingleton<battle.BattleParamMgr>.getInstance.turn ) );
					break;

				case BATTLE5_RESULT_CMD.HP:
				{
					// キュアタイプのみ
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
					// args[0] is the member and args[2] the HP difference; only user members get
					// the panel revive display.
					int diff_hp = _rescmdgrp.front.args[ 2 ];

					// プレイヤー側領域(UI)反映
					if ( battle.BattleDefs.isUserMember( member_type ) )
					{
						ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );

						if( arthur_panel != null ){
							arthur_panel.directContnueRevive( diff_hp );
						}
					}
					// The HP command is applied for every member, whether or not a panel was
					// updated.
					execResultCmdGrandson( null, _rescmdgrp.front );
					break;
				}

				case BATTLE5_RESULT_CMD.BASE_PARAM:
				case BATTLE5_RESULT_CMD.BATTLE_PARAM:
					execResultCmdGrandson( null, _rescmdgrp.front );
					break;

				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
				{
					if ( !loadScriptor( out _scriptor, DIRECT_WAITMSG_FILE_PATH, null ) )
					{
						break;
					}

					// Passes the command name so a single wait-message script serves WAIT_AND_SEE,
					// CHARM and STAN.
					_scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( _rescmdgrp.front.cmd.ToString() ) );
					break;
				}

				case BATTLE5_RESULT_CMD.CONTINUE:
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
					ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );

					// The continue prompt is closed before the panel's continue script is fetched.
					closeContinue();

					// A missing panel, or no continue script, leaves _scriptor null, and the loop
					// goes on to the next group.
					_scriptor = arthur_panel == null ? null : arthur_panel.directExecContinue();

					if ( _scriptor == null )
					{
						break;
					}

					break;
				}

				case BATTLE5_RESULT_CMD.COST:
				case BATTLE5_RESULT_CMD.CARD_DECK:
				case BATTLE5_RESULT_CMD.CARD_PLAY:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];

						// COST and CARD_DECK are ignored for non-player members; CARD_PLAY goes on
						// for any member.
						if ( front_cmd != BATTLE5_RESULT_CMD.CARD_PLAY && !battle.BattleDefs.isPlayerMemberType( member_type ) )
						{
							break;
						}

						if ( front_cmd == BATTLE5_RESULT_CMD.COST )
						{
							if ( !loadScriptor( out _scriptor, DIRECT_COST_FILE_PATH, null ) )
							{
								// If the cost script can't load, the cost display is updated
								// directly so the new value still shows.
								TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.updateCost();
								break;
							}

							_scriptor.AddSignalFunc( "CostHeal", notifySignalCostHeal );
							_scriptor.AddSignalFunc( "CostAdd", notifySignalCostAdd );
						}
						else if ( front_cmd == BATTLE5_RESULT_CMD.CARD_DECK )
						{
							// The draw script plays only when the hand set reports a draw target
							// after the update; args[2] is passed as the shuffle value.
							TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.updateDrawHands();

							if ( TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.getDrawTarget() != null )
							{
								if ( !loadScriptor( out _scriptor, DIRECT_DRAWMGR_FILE_PATH, null ) )
								{
									break;
								}

								int shuffle = _rescmdgrp.front.args[ 2 ];

								_scriptor.AddSignalFunc( "Draw", notifySignalDraw );
								_scriptor.setValue( DIRECT_SHUFFLE_VALUE_NAME, new ScriptorVariableInt( shuffle ) );
							}
						}
						else if ( front_cmd == BATTLE5_RESULT_CMD.CARD_PLAY )
						{
							BATTLE5_CARD_TYPE type = (BATTLE5_CARD_TYPE)_rescmdgrp.front.args[ 1 ];
							ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );

							// The play script from setHand is kept only in USER_PHASE_INPUTEND,
							// and only for the last of consecutive CARD_PLAY groups. For three
							// plays in a row, all three hands are set but only the third script
							// plays.
							_scriptor = arthur_panel.setHand( type );

							if ( _scriptor != null )
							{
								switch ( m_step )
								{
									case STEP.USER_PHASE_INPUTEND:
										if ( m_rescmdgrp_list.Count > 0 && m_rescmdgrp_list[ 0 ].front.cmd == BATTLE5_RESULT_CMD.CARD_PLAY )
										{
											_scriptor = null;
											break;
										}

										// The card play notification fires only for player
										// members, and only for the play whose script is kept.
										if ( battle.BattleDefs.isPlayerMemberType( member_type ) )
										{
											TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlayDirection();
										}
										break;

									default:
										_scriptor = null;
										break;
								}

							}
						}
					}
					break;

				case BATTLE5_RESULT_CMD.CARD_UPDATE:
				case BATTLE5_RESULT_CMD.CARD_PASS:
					{
						BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];

						if ( front_cmd == BATTLE5_RESULT_CMD.CARD_UPDATE )
						{
							BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)_rescmdgrp.front.args[ 1 ];
							battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( member_type );

							if ( member_data.user != null )
							{
								// The hand chain is updated only for members that have user data.
								member_data.user.hand_data.setHandChain( card_type, _rescmdgrp.front.args );
							}

							// updateCard runs once per run of consecutive CARD_UPDATE groups,
							// after the last one; three updates in a row refresh the cards once.
							if( m_rescmdgrp_list.Count == 0 || m_rescmdgrp_list[ 0 ].front.cmd != BATTLE5_RESULT_CMD.CARD_UPDATE )
							{
								updateCard();
							}
						}
						else
						{
							ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( member_type );

							arthur_panel.pass();

							// Outside USER_PHASE_INPUTEND, a pass sets the panel state but creates
							// no script.
							switch ( m_step )
							{
								case STEP.USER_PHASE_INPUTEND:
									if ( battle.BattleDefs.isPlayerMemberType( member_type ) )
									{
										TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlayDirection();
									}

									// A script under the lower-case command name gives the pass
									// the same start and end path as other directions.
									createDummyScriptor( out _scriptor, BATTLE5_RESULT_CMD.CARD_PASS.ToString().ToLower() );
									break;
							}
						}
					}
					break;

				case BATTLE5_RESULT_CMD.CHARM:
				case BATTLE5_RESULT_CMD.STAN:
				{
					// 挑発/スタン
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];

					if ( !loadScriptor( out _scriptor, DIRECT_WAITMSG_FILE_PATH, null ) )
					{
						break;
					}

					_scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( _rescmdgrp.front.cmd.ToString() ) );
					// Adds the affected member's name to the shared wait-message script.
					_scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getTargetName( member_type ) ) );
					break;
				}

				case BATTLE5_RESULT_CMD.REWRITE:
					execResultCmdGrandson( null, _rescmdgrp.front );
					break;


				case BATTLE5_RESULT_CMD.SKILL:
				{
					// SKILL args: 0 executor, 1 skill id, 2 target member, 3 skill level, 4 target
					// type, 5 user level.
					BATTLE5_MEMBER_TYPE exec_member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
					int skill_id							= _rescmdgrp.front.args[ 1 ];
					BATTLE5_MEMBER_TYPE target_member_type	= (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 2 ];
					int skill_lv						= _rescmdgrp.front.args[ 3 ];
					SKILL_TARGET target_type			= (SKILL_TARGET)_rescmdgrp.front.args[ 4 ];
					int user_lv							= _rescmdgrp.front.args[ 5 ];

					m_skilldirection.initialize( exec_member_type, target_member_type, skill_id, user_lv, target_type );

					// If the skill data isn't valid, the group is dropped without a script.
					if ( !m_skilldirection.isValid() )
					{
						break;
					}

					// When the load callback's flag is false, the group's child commands are
					// applied directly. If the script is still listed, the direction is then
					// ended, so the results land and the flow goes on.
					if ( !loadScriptor( out _scriptor, m_skilldirection.role_csvdata.direct.script2d_name, ( _scriptor_, _b ) =>
							{
								if ( !_b )
								{
									execResultCmdChild( _rescmdgrp );

									if ( m_direct_list.Contains( _scriptor_ ) )
									{
										cbActionDirectEnd( _scriptor_ );
									}
								}
							} ) )
					{
						break;
					}

					// These signals let the script resolve targets and apply result commands one
					// by one while it plays.
					_scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
					_scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );
					_scriptor.setValue( DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject( getCameraObj(), false ) );

					// 施行者
					_scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 1 ) );
					_scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt( 0 ) );
					_scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt( 1 ) );

					// Child enemy parts use their parent's obj for the animated icon; a parent
					// uses its own.
					ui.battle.Enemy user_enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( exec_member_type );
					ui.battle.Enemy user_enemy_parent = user_enemy;

                    // 親を取る
					if ( !user_enemy.is_parent )
					{
						user_enemy_parent = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( user_enemy.parent_member_type );
                    }

					// Only slot 0 is filled: the enemy object, the icon (the root object when
					// there is one, else obj) and the parent's obj.
					_scriptor.setValue( DIRECT_ENEMY_VALUE_NAME + "0", new ScriptorVariableGameObject( user_enemy.gameObject, false ) );
					_scriptor.setValue( DIRECT_ENEMY_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject( user_enemy.getRootObj() == null ? user_enemy.obj : user_enemy.getRootObj(), false ) );
					_scriptor.setValue( DIRECT_ENEMY_ANIMICON_VALUE_NAME + "0", new ScriptorVariableGameObject( user_enemy_parent.obj, false ) );

					_scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME + "0", new ScriptorVariableVector3( user_enemy.getTargetPos() ) );

					// 条件
					_scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
					_scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
					_scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt( skill_lv ) );
					_scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt( (int)target_type ) );
					_scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
					_scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
					_scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );

					// Takes the script by ref and attaches the group's result commands to it.
					setResultCmdValue( ref _scriptor, _rescmdgrp );
					break;
				}

				case BATTLE5_RESULT_CMD.CARD_SKILL:
				{
					// CARD_SKILL args: 0 executor, 1 card type, 2 skill index, 3 target, 4 level,
					// 5 target type, 6 cut-in, 7 chain count, 8 user level.
					BATTLE5_MEMBER_TYPE exec_member_type		= (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
					BATTLE5_CARD_TYPE card_type					= (BATTLE5_CARD_TYPE)_rescmdgrp.front.args[ 1 ];
					int skill_idx								= _rescmdgrp.front.args[ 2 ];
					BATTLE5_MEMBER_TYPE target_member_type		= (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 3 ];
					int skill_lv								= _rescmdgrp.front.args[ 4 ];
					SKILL_TARGET target_type					= (SKILL_TARGET)_rescmdgrp.front.args[ 5 ];
					BATTLE_CUTIN cutin_type						= (BATTLE_CUTIN)_rescmdgrp.front.args[ 6 ];
					int chain_num								= _rescmdgrp.front.args[ 7 ];
					int user_lv									= _rescmdgrp.front.args[ 8 ];

					m_skilldirection.initialize( exec_member_type, target_member_type, skill_idx, user_lv, target_type );

					if ( !m_skilldirection.isValid() )
					{
						break;
					}

					if ( !loadScriptor( out _scriptor, m_skilldirection.role_csvdata.direct.script2d_name, ( _scriptor_, _b ) =>
							{
								if ( !_b )
								{
									execResultCmdChild( _rescmdgrp );

									if ( m_direct_list.Contains( _scriptor_ ) )
									{
										cbActionDirectEnd( _scriptor_ );
									}
								}
							} ) )
					{
						break;
					}

					ui.battle.ArthurPanelBase exec_arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel( exec_member_type );

					// card_id comes from the user's card of the played type, or from the help
					// card; for any other member it stays -1.
					int card_id = -1;
					CardCsvData card_csvdata = null;
					bool is_user = battle.BattleDefs.isPlayerMemberType( exec_member_type );
					bool is_help = false;
					string invoke_comment = string.Empty;
					int voice_id = 0;
					int skill_type = 0;

					// カードから
					if ( battle.BattleDefs.isUserMember( exec_member_type ) )
					{
						battle.MemberData member_data						= TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( exec_member_type );
						battle.CardBattleData card_data				= member_data.arthur.getCardBattleData( card_type );
						card_id = card_data.data.cardid;
					}
					else if ( battle.BattleDefs.isHelpCardMember( exec_member_type ) )
					{
						battle.HelpCardBattleData help_card_data	= TSingleton<battle.BattleParamMgr>.getInstance.getHelpCardBattleData( exec_member_type );
						card_id				= help_card_data == null ? -1 : help_card_data.data.card.cardid;
						is_help			= true;
					}

					card_csvdata		= TSingleton<CardDataContainer>.getInstance.getCardCsvData( card_id );
					// The invoke comment and voice are chosen by the skill kind from the card's
					// data.
					invoke_comment		= card_csvdata.GetSkillInvokeComment( m_skilldirection.skill_csvdata.kind );
					voice_id			= card_csvdata.GetSkillInvokeVoiceID( m_skilldirection.skill_csvdata.kind );

					// skill_type is 1 for AGREE_SKILL cut-ins and 0 for all others.
					if ( cutin_type == BATTLE_CUTIN.AGREE_SKILL )
					{
						skill_type = 1;
					}

					_scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
					_scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

					_scriptor.setValue( DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject( getCameraObj(), false ) );

					// 施行者
					_scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 1 ) );
					_scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt( m_is_solo ? 1 : 0 ) );
					_scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt( is_user ? 1 : 0 ) );
					_scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt( is_help ? 1 : 0 ) );
					_scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt( 1 ) );

					_scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt( skill_type ) );

					_scriptor.setValue( DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableInt( card_csvdata.skill_id.cutin_kind ) );
					_scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt( chain_num ) );

					// The card icon is set only when the executor has a panel.
					if ( exec_arthur_panel != null )
					{
						_scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject( exec_arthur_panel.getSelectCard( card_type ).icon.gameObject, false ) );
					}

					_scriptor.setValue( DIRECT_CARD_ID_VALUE_NAME, new ScriptorVariableInt( card_id ) );
					_scriptor.setValue( DIRECT_SKILL_INVOKEWORD_NAME,					new ScriptorVariableString( invoke_comment ) );
					_scriptor.setValue( DIRECT_SKILL_INVOKEVOICE_ID_NAME,				new ScriptorVariableInt( voice_id ) );

					// 条件
					_scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
					_scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
					_scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt( skill_lv ) );
					_scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt( (int)target_type ) );
					_scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
					_scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
					_scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );

					setResultCmdValue( ref _scriptor, _rescmdgrp );
					break;
				}

				// バフエフェクト
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
				{
					// is_own selects the player or the enemy buff script path; args[2] is the
					// skill id, which is formatted into that path.
					bool is_own = battle.BattleDefs.isUserMember( (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ] );
					int skill_id								= _rescmdgrp.front.args[ 2 ];
					// ダイレクト入る前に同スキルIDのBUFF_EFFECTのexecを纏めてしまう
					m_skilldirection.clear();
					// Merges every postponed BUFF_EFFECT group with the same skill id into this
					// one, moving their commands in order, and removes those groups; idx advances
					// only when nothing was removed. Postponed [A(5), B(7), C(5)] with skill 5
					// leaves [B(7)], and this group gains A's commands, then C's.
					for ( int idx = 0 ; idx < m_postpone_rescmdgrp_list.Count ; )
					{
						battle.ResultCmdGroup _postPone_rescmdgrp = m_postpone_rescmdgrp_list[ idx ];
						if ( _postPone_rescmdgrp.front.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT )
						{
							int _skill_id	= _postPone_rescmdgrp.front.args[ 2 ];
							if ( _skill_id == skill_id )
							{
								// 1つにまとめる
								while ( _postPone_rescmdgrp.res_cmd_list.Count > 0 )
								{
									_rescmdgrp.res_cmd_list.Add( _postPone_rescmdgrp.res_cmd_list[ 0 ] );
									_postPone_rescmdgrp.res_cmd_list.RemoveAt( 0 );
								}
								m_postpone_rescmdgrp_list.RemoveAt( idx );
								continue ;
							}
						}
						++ idx;
					}

					string path;
					if ( is_own )
					{	// 自分にかかるバフディスプレイパス
						path = string.Format( DIRECT_BUFFEFFECT_PLAYER_FILE_PATH_FMT, skill_id );
					}
					else
					{	// 敵にかかるバフディスプレイパス
						path = string.Format( DIRECT_BUFFEFFECT_ENEMY_FILE_PATH_FMT, skill_id );
					}

					if ( !loadScriptor( out _scriptor, path, null ) )
					{
						break;
					}

					_scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
					_scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );


					_scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 1 ) );
					_scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt( 0 ) );
					_scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt( 0 ) );

					setResultCmdValue( ref _scriptor, _rescmdgrp );
					break;
				}

				case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
					execResultCmdGrandson( null, _rescmdgrp.front );
					break;

				case BATTLE5_RESULT_CMD.BUFF_LOST:
					execResultCmdGrandson( null, _rescmdgrp.front );
					break;

				case BATTLE5_RESULT_CMD.CHARGE_START:
					{
						BATTLE5_MEMBER_TYPE user_member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
						ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( user_member_type );

						// Marks the enemy's charge as starting with a turn value of 1.
						enemy.status.charge.turn = 1;
					}
					break;

				case BATTLE5_RESULT_CMD.RESUME_ENEMY:
				{
					BATTLE5_MEMBER_TYPE user_member_type = (BATTLE5_MEMBER_TYPE)_rescmdgrp.front.args[ 0 ];
					ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType( user_member_type );

					if ( enemy != null )
					{
						// HP is refreshed and the enemy is shown only while alive.
						enemy.updateHP();
						enemy.gameObject.SetActive( enemy.is_live );
					}

					if ( TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance != null )
						TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.update( false );

					break;
				}
			}

			// Stops consuming once a group yields a script; later groups wait for its end.
			if ( _scriptor != null )
			{
				break;
			}
		}

		if ( _scriptor != null )
		{
			// Added before start, so cbActionDirectEnd can find and remove it when it ends.
			m_direct_list.Add( _scriptor );
			return _scriptor.start( false, cbActionDirectEnd );
		}

		// If every group was applied without a script and nothing is playing, this pumps again so
		// the step proceeds; the recursion ends when the queues are empty.
		if ( !isDirect() )
		{
			cbActionDirectEnd( null );
		}

		return true;
	}
}
