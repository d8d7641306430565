/*
 * Drives the on-screen presentation of a PvP battle. It turns queued result-command groups from
 * the battle logic into scripted directions (Scriptor instances), feeds them values and advances
 * the m_step state machine as each direction ends. popActionDirect drains m_rescmdgrp_list until
 * one command yields a scriptor, which is added to m_direct_list and started with
 * cbActionDirectEnd as its end callback. cbActionDirectEnd removes it and, once nothing is
 * playing, pops the next group, then postponed groups, then an optional NPC event, before
 * _cbActionDirectEnd advances the step. Signal handlers let running scripts show enemies and
 * execute result commands mid-animation, while entry and skill scripts receive both players'
 * names, ranks and arthur types from the PvP managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ui.battle;
using battle;


/// <summary>
/// PvP version of BattleDirectionBase: both sides are arthur members, so enemy cards play through
/// EnemyArthur objects and enemy skill scripts are derived from the player script names.
/// </summary>
public class BattleDirectionPvP : BattleDirectionBase
{
	
	// プレイヤーコメントカラー
	protected static readonly string PLAYER_TARGET_FONT_COLOR	= "[f83b49]";
	
	// エネミーコメントカラー
	protected static readonly string ENEMY_TARGET_FONT_COLOR	= "[00ffff]";

	// 3D演出スクリプト のファイルパス
	protected static readonly string DIRECT_3D_HEAD_PATH			= "script/battle/3d/";
	
	// 戦闘開始演出スクリプト のファイルパス
	protected static readonly string DIRECT_ENTRY_FILE_PATH			= "entry";

	// 被ダメ演出スクリプト のファイルパス
	protected static readonly string DIRECT_POP_DAMAGE_FILE_PATH	= "pop_damage";
	
	// 回復演出スクリプト のファイルパス
	protected static readonly string DIRECT_POP_HEAL_FILE_PATH		= "pop_heal";
	
	// プレイヤー名
	protected static readonly string DIRECT_PLAYER_NAME	= "player_name";
	
	// プレイヤーランク
	protected static readonly string DIRECT_PLAYER_RANK_NAME	= "player_rank";
	
	// プレイヤーアーサー
	protected static readonly string DIRECT_PLAYER_ARTHUR_NAME	= "player_arthur";
	
	// エネミー名
	protected static readonly string DIRECT_ENEMY_NAME	= "enemy_name";
	
	// エネミーランク
	protected static readonly string DIRECT_ENEMY_RANK_NAME	= "enemy_rank";
	
	// エネミーアーサー
	protected static readonly string DIRECT_ENEMY_ARTHUR_NAME	= "enemy_arthur";
	
	// エネミーアイコン
	protected static readonly string DIRECT_ENEMY_ICON_VALUE_NAME = "enemy_icon";

	// エネミー動きアイコン
	protected static readonly string DIRECT_ENEMY_ANIMICON_VALUE_NAME = "enemy_animicon";

	// 戦闘モデル: model
	protected static readonly string DIRECT_MODEL_VALUE_NAME = "model";
	
	// ユーザー名
	protected static readonly string DIRECT_USER_NAME = "user_name";
	
	/// <summary>
	/// Clip that notifySignalShowBossUI plays on each enemy's HP gauge.
	/// </summary>
	protected static readonly string ENHP_IN00_ANIM_NAME   = "Battle_EnHp_In_00";

	//=============================================================================
	// 開始ステップ
	//=============================================================================
	
	//----------------------------------------------
	// 初期化
	//----------------------------------------------
	public override bool initialize(BATTLE5_MODE battle_mode)
	{
		// Base setup must succeed first; a false result returns before this class adds its script
		// folder or touches the extended direction.
		if (!base.initialize(battle_mode))
		{ return false; }
		
		// Inserted at index 0, so the PvP 3D script folder sits ahead of every path the base class
		// put in m_head_path_list.
		m_head_path_list.Insert(0, DIRECT_3D_HEAD_PATH);
		
		// With no extended direction, initialization counts as successful; otherwise the extended
		// direction's own initialize result, given this instance and false, decides.
		return m_extend_direction == null || m_extend_direction.initialize(this, false);
	}


	//=============================================================================
	// 共通コールバックファンクション
	//=============================================================================
	//----------------------------------------------
	// 現在利用されているカメラを取得
	//----------------------------------------------
	public override GameObject getCameraObj()
	{
		// Returns null while the CameraMgr singleton does not exist; otherwise the main camera's
		// GameObject, which CARD_SKILL scripts receive as their camera value.
		return TSingleton<CameraMgr>.getInstance==null ? null : TSingleton<CameraMgr>.getInstance.mp_main_camera.mp_camera.gameObject;
	}
	public override Camera getCamera()
	{
		// Same null guard as getCameraObj, returning the Camera component itself.
		return TSingleton<CameraMgr>.getInstance==null ? null : TSingleton<CameraMgr>.getInstance.mp_main_camera.mp_camera;
	}

	//----------------------------------------------
	// バトル開始演出終了
	//----------------------------------------------
	public override void cbBattleStartDirectEnd()
	{
		// Shows the UI hidden by notifyBattleStart again, whether the entry script played or was
		// skipped, before the base class continues.
		showUI( true );
		
		base.cbBattleStartDirectEnd();
	}
	
	// 手元カード演出終了時処理
	public override void cbActionDirectEnd(ScriptorBase scriptor)
	{
		// The finished scriptor is removed first so isDirect only counts directions still running;
		// callers such as notifyChargeDirection pass null here.
		m_direct_list.Remove(scriptor);

		// While another direction is still playing, the chain waits; the last direction to end
		// carries it on.
		if (isDirect())
		{ return; }
		
		// A true result means popActionDirect either started a direction or already continued the
		// chain itself, so nothing more is done here.
		if (popActionDirect())
		{ return; }
		
		// Postponed groups are handled only after the main queue is empty.
		if (popPostponeActionDirect())
		{ return; }
		
		if(m_extend_direction != null)
		{
			
			// With both queues empty, the extended direction may supply an NPC event to play
			// before the step advances.
			Scriptor npc_evt = m_extend_direction.loadNPCEventScriptor();
			
			if(npc_evt != null)
			{
				// The NPC event runs in 3D mode (0) and gets one target position per enemy, under
				// the base name suffixed with the index, e.g. the name plus 0, 1 and 2 for three
				// enemies.
				npc_evt.setValue(BattleDirectionBase.DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));

				for(int i=0; i < Const.ENEMY_BATTLE_MAX; ++i)
				{
					// The loop is capped by both Const.ENEMY_BATTLE_MAX and the real enemy count;
					// with two enemies only indices 0 and 1 are written.
					if(i >= ui.battle.EnemySet.Instance.enemy_list.Count)
					{ break; }

					var _enemy = ui.battle.EnemySet.Instance.enemy_list[i];
					npc_evt.setValue(BattleDirectionBase.DIRECT_ENEMY_TARGET_POS_VALUE_NAME+i, new ScriptorVariableVector3(_enemy.getTargetPos()));
				
				}
				m_direct_list.Add(npc_evt);
		
				// The NPC event ends through _cbActionDirectEnd directly, so finishing it advances
				// the step without looking for more queued directions.
				npc_evt.start(false, new ScriptorBase.EndFunc(_cbActionDirectEnd));
				
				return;
			}
		}
		
		// Nothing left to play: advance the step with the scriptor that just ended.
		_cbActionDirectEnd(scriptor);
	}
	
	// 手元カード演出終了時処理
	public override void _cbActionDirectEnd(ScriptorBase scriptor)
	{
		// Removed here too because the NPC event path uses this method directly as its end
		// callback.
		m_direct_list.Remove(scriptor);

		// Moves transitional steps to the step that follows them; for USER_PHASE_INPUTSTART the
		// screen wall is cleared as input begins.
		switch(m_step)
		{
		case STEP.TURN_PHASE_START :
			m_step = STEP.TURN_PHASE;
			break;

		case STEP.USER_PHASE_INPUTSTART	:
			m_step = STEP.USER_PHASE_INPUT;
			TSingleton<ScreenEffectMgr>.getInstance.clearWall();
			break;
			
		// After the user's action direction, the battle logic is told the attack ended, and hands,
		// arthur panels and enemy panels are reset for the next input.
		case STEP.USER_PHASE_ACTION_END:
			// 攻撃終了通知
			BattleParamMgr.getInstance.notifyUserAttackEnd();

			// カード初期化
			HandSet.Instance.initHands();
			
			// アーサーパネル初期化
			ArthurPanelSet.Instance.resetHand();

			// エネミーパネル初期化
			EnemySet.Instance.resetHand();

			break;
		}
		
		if(m_extend_direction != null)
		{
			// The extended direction is told of every direction end, after the first switch has
			// changed the step and before the turn-end and chain handling below.
			m_extend_direction.cbActionDirectEnd();
		}
		
		switch(m_step)
		{
		// At turn end an unfinished battle moves to the charge step; notifyChargeDirection
		// re-enters cbActionDirectEnd with null, and the return skips the base handling for this
		// call.
		case STEP.TURN_PHASE_END:
			// バトル終了チェック
			if(!BattleParamMgr.getInstance.is_end)
			{
				// チャージ演出
				notifyChargeDirection();
				return;
			}
			break;
			
		case STEP.USER_PHASE_ACTION:
			// 連鎖ステータスをOFFに
			for(int i = 0;i < Const.BATTLE5_USER_MAX;i++)
			{
				// User member types are taken as consecutive from USER1, so USER1 + i for i from 0
				// to BATTLE5_USER_MAX - 1 walks every user; e.g. i = 2 gives the value two past
				// USER1.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)(BATTLE5_MEMBER_TYPE.USER1)+i);

				
				ArthurPanelBase arthur_panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(member_type);
				// Each user's arthur panel is deactivated once the action direction finishes.
				arthur_panel.setActive(false);
			}
			break;
			
		}
		
		// All steps, including those handled above that did not return, continue in the base
		// implementation with the same scriptor.
		base._cbActionDirectEnd(scriptor);
	}
	
	// バトル勝利演出の開始
	private void cbBattleWinDirectStart()
	{
		
		// アーサーの待機モーションを停止
		for(var i = BATTLE5_MEMBER_TYPE.USER1; i <= BATTLE5_MEMBER_TYPE.USER4; ++i)
		{
			BattleModelManage.ModelInfo model_info = null;
			if(model_info != null && model_info.control != null)
			{ model_info.control.playWaitAnimation(false); }
		}

		// notifyBattleEnd is overridden to call this method, so the base version is called
		// explicitly; calling the override would loop back here.
		base.notifyBattleEnd();
	}
	
	//-------------------------------------------------
	// バトル切り替え時のイベントを開始に利用する
	//-------------------------------------------------
	public override void notifyBattleStart()
	{
		// 親の処理を呼ぶ
		base.notifyBattleStart();
		
		// UI非表示
		showUI( false );
		
		
		// バトルスタート時のみ
		if (BattleMgr.getInstance.battle_idx == 0)
		{
			
			// FADE
			TSingleton<ScreenEffectMgr>.getInstance.fade(Color.black,Color.clear,0.5f,Global.LAYER.FADE,false,true);

			// エントリー
			Scriptor scriptor = null;
			// Only the first battle (battle_idx 0) fades in and may play the entry script; a null
			// scriptor after loading is treated as having no entry direction.
			loadScriptor(out scriptor, DIRECT_ENTRY_FILE_PATH);
			
			// エントリー演出があれば再生
			if (scriptor != null)
			{
				// Player data comes from the player member's battle data and the logged-in user
				// info; the opponent's from the PvP start data.
				MemberData member_data = BattleParamMgr.getInstance.getMemberData(battle.BattleDefs.getPlayerMemberType());
				
				proto.UserInfo user_info = GameMgr.getInstance.user_info;
				// Ranks are looked up from total PvP points: the player's from the shown data, the
				// opponent's from enemy_info.
				PvPRankCsvData my_rank_param = PvPRankContainer.getInstance.getRankDataByTotalPoint(PvPMgr.getInstance.mp_pvp_show_data.pvp_point);
				ARTHUR_TYPE pUsed = member_data.arthur.user_data.arthur_type;
				
				
				proto.PvpEnemyInfo enemy_info	= PvPMgr.getInstance.mp_pvp_start_data.enemy_info;
				PvPRankCsvData enemy_rank_param = PvPRankContainer.getInstance.getRankDataByTotalPoint(enemy_info.pvp_point);
				// The opponent's arthur type is read from the first entry of the enemy deck.
				ARTHUR_TYPE enemy_used = (ARTHUR_TYPE)PvPMgr.getInstance.mp_pvp_start_data.pvp_enemy_deck[0].arthur_type;
				
				scriptor.setValue(DIRECT_PLAYER_NAME 	, new ScriptorVariableString(user_info.name));
				scriptor.setValue(DIRECT_PLAYER_RANK_NAME 	, new ScriptorVariableInt(my_rank_param.rank));
				scriptor.setValue(DIRECT_PLAYER_ARTHUR_NAME, new ScriptorVariableInt((int)pUsed));
				scriptor.setValue(DIRECT_ENEMY_NAME		, new ScriptorVariableString(enemy_info.name));
				scriptor.setValue(DIRECT_ENEMY_RANK_NAME	, new ScriptorVariableInt(enemy_rank_param.rank));
				scriptor.setValue(DIRECT_ENEMY_ARTHUR_NAME	, new ScriptorVariableInt((int)enemy_used));
				
				// The end callback ignores its scriptor argument and just finishes the start
				// direction, which shows the UI again.
				scriptor.start(false, delegate(ScriptorBase _scriptor){
					this.cbBattleStartDirectEnd();
				});
			}
			else
			{
				cbBattleStartDirectEnd();
			}
		}
		else
		{
			// Later battles skip the fade and entry script and go straight to the end of the start
			// direction.
			cbBattleStartDirectEnd();
		}
	}

	
	//-------------------------------------------------
	// バトル終了時のイベントを開始に利用する
	//-------------------------------------------------
	public override void notifyBattleEnd()
	{
		// Battle end is routed through cbBattleWinDirectStart, which then calls the base
		// notifyBattleEnd.
		cbBattleWinDirectStart();
	}
	
	//****************************************************************
	// バトル中イベント
	//****************************************************************
	//-------------------------------------------------
	// ターンフェイズ演出発生
	//-------------------------------------------------
	public override void notifyTurnPhase()
	{
		
		// ターンフェイズ開始
		m_step = STEP.TURN_PHASE_START;
		
		// Any open continue direction is closed before the new turn's direction starts.
		closeContinue();


		// 演出開始
		Scriptor scriptor = null;
		
		// Turn 1 or earlier resets hands, panels and the cost display and plays the start script;
		// each later turn plays the turn-phase script instead.
		if (BattleParamMgr.getInstance.turn <= 1)
		{
			// カード初期化
			HandSet.Instance.initHands();
			
			// アーサーパネル初期化
			ui.battle.ArthurPanelSet.Instance.resetHand();

			// エネミーパネル初期化
			ui.battle.EnemySet.Instance.resetHand();
			
			// Costの表示更新
			ui.battle.CostSet.Instance.updateCost();

			loadScriptor(out scriptor, DIRECT_START_FILE_PATH);

			// The start script can raise InUI and ShowBossUI; ShowBossUI reveals the enemies and
			// their HP gauges partway through the script.
			scriptor.AddSignalFunc("InUI", notifySignalInUI);
			scriptor.AddSignalFunc("ShowBossUI", notifySignalShowBossUI);
			// The battle UI root hidden in battleStart is handed to the start script as a value.
			scriptor.setValue(DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject(m_battle_ui));

			m_direct_list.Add(scriptor);
			// Both branches end through cbActionDirectEnd, whose chain turns TURN_PHASE_START into
			// TURN_PHASE once nothing else is playing.
			scriptor.start(false, cbActionDirectEnd);
		}
		else
		{
			loadScriptor(out scriptor, DIRECT_TURNPHASE_FILE_PATH);

			m_direct_list.Add(scriptor);
			scriptor.start(false, cbActionDirectEnd);
		}

		if(m_extend_direction != null)
		{
			// The extended direction receives the scriptor that was just started, whichever branch
			// loaded it.
			m_extend_direction.notifyTurnPhase(scriptor);
		}
	}
	
	//-------------------------------------------------
	// チャージ演出イベントを開始に利用する
	//-------------------------------------------------
	public override void notifyChargeDirection()
	{
		m_step = STEP.CHARGE;
		
		// Setting CHARGE and calling cbActionDirectEnd with null reuses the normal end chain, so
		// queued groups, postponed groups or an NPC event play before the charge step reaches
		// _cbActionDirectEnd.
		cbActionDirectEnd(null);
	}

	/// <summary>
	/// Signal handler that activates every enemy object and restarts its HP gauge entry clip.
	/// </summary>
	public void notifySignalShowBossUI(ScriptorBase scriptor)
	{
		for(int i=0;i < ui.battle.EnemySet.Instance.enemy_list.Count;++i)
		{
			Enemy enemy = ui.battle.EnemySet.Instance.enemy_list[i];
			enemy.gameObject.SetActive(true);

			// Enemies without an HP set are shown but get no gauge animation.
			if(enemy.hpset!=null)
			{
				// Stop comes first so the entry clip starts over even if it was already playing.
				enemy.hpset.gameObject.animation.Stop();
				enemy.hpset.gameObject.animation.Play(ENHP_IN00_ANIM_NAME);
			}
		}
	}
	
	// 現在の結果解決コマンドを呼ばせるシグナル応答
	public void notifySignalExecResultCmd(ScriptorBase scriptor)
	{
		// Reads the values the script wrote before raising ExecResultCmd: target index, command
		// name, optional role target index and hit-effect flag.
		ScriptorVariableInt target_idx = scriptor.getValue<ScriptorVariableInt>(BattleDirectionBase.DIRECT_TARGET_IDX_VALUE_NAME);
		ScriptorVariableString result_cmd = scriptor.getValue<ScriptorVariableString>(BattleDirectionBase.DIRECT_TARGET_RESULTCMD_VALUE_NAME);
		ScriptorVariableInt role_target_idx = scriptor.getValue<ScriptorVariableInt>(DIRECT_TARGET_ROLE_IDX_VALUE_NAME);
		ScriptorVariableInt is_play_hit_fx_value = scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_PLAY_HIT_FX_VALUE_NAME);
		// Hit effects play only when the flag exists and is at least 1; a missing variable means
		// off.
		m_is_play_hit_fx = ( is_play_hit_fx_value != null )? is_play_hit_fx_value.getInt() >= 1: false;

		// A missing target or command jumps to Error, which writes -1 to both the result-command
		// index and the target index so the script can see the failure.
		if (target_idx == null || result_cmd == null)
		{ goto Error;}
		
		int target_index = target_idx.getInt();
		// Negative target indexes are rejected the same way.
		if (target_index < 0)
		{ goto Error;}
		
		BATTLE5_RESULT_CMD cmd = (BATTLE5_RESULT_CMD)Global.parseEnum(typeof(BATTLE5_RESULT_CMD),
																		result_cmd.getString(), "ERR");
		
		ScriptorVariableResultCmd resultcmd_value = null;
		int resultcmd_idx = -1;
		// Only child-group and grandson-group commands run; any other command reaches the normal
		// return with resultcmd_idx still -1 and the target index left as the script wrote it.
		if (BattleDefs.isResultCmdGroupChild(cmd) || BattleDefs.isResultCmdGroupGrandson(cmd))
		{
			// A missing role target index is passed on as -1.
			int role_target_index = ( role_target_idx == null )? -1: role_target_idx.getInt();
			// The lookup reports the matching command's position through resultcmd_idx, which is
			// written back to the script on success; a null result counts as an error.
			resultcmd_value = getScriptorVaribleResultCmd(ref resultcmd_idx, scriptor, cmd, target_index, role_target_index);
			if (resultcmd_value == null)
			{ goto Error;}
			
			ResultCmd resultcmd = resultcmd_value.getResultCmd();
			if (BattleDefs.isResultCmdGroupChild(cmd))
			{
				// Damage and heal run the child command only; buff-related commands run it too,
				// then ask m_skilldirection whether the buff effect in args[1] needs a message and
				// store 1 or 0 in the script.
				switch (resultcmd.cmd)
				{
				case BATTLE5_RESULT_CMD.DMG:
				case BATTLE5_RESULT_CMD.HEAL:								// 回復
					execResultCmdChild(resultcmd, resultcmd_value.getResultCmdChild());
					
					break;
				case BATTLE5_RESULT_CMD.BUFF:
				case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
				case BATTLE5_RESULT_CMD.BUFF_RELEASE:						// バフ解除
				case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:				// バフ解除
					// 親の結果解決コマンドを実行する
					execResultCmdChild(resultcmd, resultcmd_value.getResultCmdChild());
					
					int buff_fx = resultcmd.args[1];

					// バフエフェクトの番号に応じて警告文を出す
					bool is_buff_warranty = m_skilldirection.judgeDispMsg((BATTLE5_RESULT_CMD)resultcmd.cmd, buff_fx);

					scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( (is_buff_warranty)?1:0 ));
					break;
				}
			}
			else if (BattleDefs.isResultCmdGroupGrandson(cmd))
			{
				// Grandson commands run with no parent group.
				execResultCmdGrandson(null, resultcmd);
			}
		}
		
		// The script receives the found index; -1 tells it nothing was executed.
		scriptor.setValue(BattleDirectionBase.DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(resultcmd_idx));
		return;
Error:
		scriptor.setValue(BattleDirectionBase.DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		scriptor.setValue(BattleDirectionBase.DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
	}
	
	//-------------------------------------------
	// バトルのスタート時演出初期化
	//-------------------------------------------
	protected override void battleStart()
	{
		// Base start runs first; then hand and enemy UI are rebuilt and all pending directions,
		// result-command groups and skill state are dropped, so nothing queued earlier is played.
		base.battleStart();
		
		// 今ある手元カード演出を削除する
		HandSet.Instance.initialize();

		EnemySet.Instance.initialize(false);
		
		m_direct_list.Clear();
		m_rescmdgrp_list.Clear();
		m_skilldirection.clear();
		
		// The skill info panel is created asynchronously only when no instance exists yet; the
		// null arguments mean nothing here waits for it.
		if(ui.battle.SkillInfoPanel.Instance == null)
		{
			UIMgr.create2DAsync("Party_SkillInfoPanel", null, null, null);
		}
		
		m_battle_ui.SetActive(false);
	}
	
	//-------------------------------------------
	// 結果解決コマンドグループの先頭を取り出して実行
	//-------------------------------------------
	protected override bool popActionDirect()
	{
		// Returns false only when the queue is empty on entry or when starting the found scriptor
		// fails, letting cbActionDirectEnd try the postponed queue next.
		if (m_rescmdgrp_list.Count <= 0)
		{ return false; }
		
		Scriptor scriptor = null;
		
		//---------------------------------------------
		// 結果解決コマンドテーブルの参照
		//---------------------------------------------
		while (m_rescmdgrp_list.Count > 0)
		{
			// Groups are taken from the front one at a time; commands that only change state leave
			// scriptor null and the loop goes on, and the first command that yields a scriptor
			// stops it.
			ResultCmdGroup action = m_rescmdgrp_list[0];
			m_rescmdgrp_list.RemoveAt(0);
			
			switch (action.front.cmd)
			{
			// The turn count is shown only during the user's phase, with the current turn number
			// passed to the script.
			case BATTLE5_RESULT_CMD.TURN:
				// ターン数表示演出
				// フェイズ表示演出
				if (BattleParamMgr.getInstance.phase != BATTLE_SIDE.USER)
				{ break; }
				
				if (!loadScriptor(out scriptor, DIRECT_TURNCOUNT_FILE_PATH))
				{ break; }
				
				scriptor.setValue(DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt(BattleParamMgr.getInstance.turn));
				break;
			
			// Parameter updates are applied at once, with no direction.
			case BATTLE5_RESULT_CMD.HP:
			case BATTLE5_RESULT_CMD.BASE_PARAM:
			case BATTLE5_RESULT_CMD.BATTLE_PARAM:
				// パラメータ設定
				execResultCmdGrandson(null, action.front);
				break;
				
			// WAIT_AND_SEE reuses the wait-message script, passing the command name as text.
			case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
				// 予約受付演出
				if (!loadScriptor(out scriptor, DIRECT_WAITMSG_FILE_PATH))
				{ break; }
				scriptor.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(action.front.cmd.ToString()));
				break;
				
			case BATTLE5_RESULT_CMD.CONTINUE:				// カード追加時演出
				// 結果解決コマンドコンテニュー設定
				BATTLE5_MEMBER_TYPE member = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				ArthurPanelBase panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(member);
				
				closeContinue();
				scriptor = (panel != null)? panel.directExecContinue() : null;
				if (scriptor == null)
				{ break; }
				break;
				
			case BATTLE5_RESULT_CMD.COST:					// COST演出
				BATTLE5_MEMBER_TYPE costMember = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				// Only the player's cost changes are directed; if the cost script cannot be
				// loaded, the cost display is updated at once instead.
				if (BattleDefs.isPlayerMemberType(costMember))
				{
					if (!loadScriptor(out scriptor, DIRECT_COST_FILE_PATH))
					{
						CostSet.Instance.updateCost();
						break;
					}
					scriptor.AddSignalFunc("CostHeal", notifySignalCostHeal);
					scriptor.AddSignalFunc("CostAdd", notifySignalCostAdd);
				}
				break;
				
			case BATTLE5_RESULT_CMD.CARD_DECK:				// 山札情報表示演出
				BATTLE5_MEMBER_TYPE deckMember = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				// The draw direction plays only for the player and only when updateDrawHands
				// leaves a draw target; args[2] is passed as the shuffle flag.
				if (BattleDefs.isPlayerMemberType(deckMember))
				{
					// ドローターゲットが存在する場合のみドロー演出
					HandSet.Instance.updateDrawHands();

					if(HandSet.Instance.getDrawTarget() != null)
					{
						if (!loadScriptor(out scriptor, DIRECT_DRAWMGR_FILE_PATH))
						{ break; }

						int is_shuffle = action.front.args[2];

						scriptor.AddSignalFunc("Draw", notifySignalDraw);
						scriptor.setValue(DIRECT_SHUFFLE_VALUE_NAME, new ScriptorVariableInt(is_shuffle));
					}
				}
				break;
				
			case BATTLE5_RESULT_CMD.CARD_PLAY:				// アーサーが使用したカード演出生成
				BATTLE5_MEMBER_TYPE cardPlayMember = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				BATTLE5_CARD_TYPE cardType = (BATTLE5_CARD_TYPE)action.front.args[1];

				// User members set their hand through their arthur panel, enemy members through an
				// EnemyArthur; setHand runs even when its direction is dropped below.
				if (BattleDefs.isUserMember(cardPlayMember))
				{
					ui.battle.ArthurPanelBase arthurPanel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(cardPlayMember);
					if (arthurPanel != null)
					{ scriptor = arthurPanel.setHand(cardType); }
				}
				else if (BattleDefs.isEnemyMember(cardPlayMember))
				{
					EnemyArthur enemyArthur = (EnemyArthur)ui.battle.EnemySet.Instance.getEnemyForMemberType(cardPlayMember);
					if (enemyArthur != null)
					{ scriptor = enemyArthur.setHand(cardType); }
				}
				
				if (scriptor != null)
				{
					// The direction is kept only during USER_PHASE_INPUTEND and only for the last
					// of consecutive CARD_PLAY groups; e.g. with three in a row, the first two set
					// their hands silently and only the third plays. A kept player card play also
					// notifies BattleDirectionMgr.
					switch (m_step)
					{
					case STEP.USER_PHASE_INPUTEND:
						if ((m_rescmdgrp_list.Count > 0) &&
							(m_rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.CARD_PLAY))
						{ scriptor = null; }
						else if(BattleDefs.isPlayerMemberType(cardPlayMember))
						{
							TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlayDirection();
						}
						break;
					default:
						scriptor = null;
						break;
					}
				}
				break;
				
			case BATTLE5_RESULT_CMD.CARD_UPDATE:			// カード情報変化
				BATTLE5_MEMBER_TYPE updateMember = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				BATTLE5_CARD_TYPE updateCardType = (BATTLE5_CARD_TYPE)action.front.args[1];

				// Chain data is updated for every CARD_UPDATE, but updateCard runs once per run of
				// consecutive CARD_UPDATE groups, after the last one.
				MemberData memberData = BattleParamMgr.getInstance.getMemberData(updateMember);
				if (memberData.user != null)
				{ memberData.user.hand_data.setHandChain(updateCardType, action.front.args); }
				
				
				if ((m_rescmdgrp_list.Count == 0) ||
					(m_rescmdgrp_list[0].front.cmd != BATTLE5_RESULT_CMD.CARD_UPDATE))
				{ updateCard(); }

				break;
				
			case BATTLE5_RESULT_CMD.CARD_PASS:				// カードパス
				BATTLE5_MEMBER_TYPE pass_member = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				ui.battle.ArthurPanelBase arthur_panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(pass_member);
				// The pass is applied to the panel in any step; only during USER_PHASE_INPUTEND is
				// a dummy card_pass scriptor created and started like any other direction.
				if (arthur_panel != null)
				{ arthur_panel.pass(); }
				
				switch (m_step)
				{
				case STEP.USER_PHASE_INPUTEND:
					if(BattleDefs.isPlayerMemberType(pass_member))
					{
						TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlayDirection();
					}
					createDummyScriptor(out scriptor, "card_pass");
					break;
				default:
					break;
				}
				
				break;
				
			case BATTLE5_RESULT_CMD.CHARM:					// 魅了
			case BATTLE5_RESULT_CMD.STAN:					// 気絶
				// Charm and stun use the wait-message script with the command name and the colored
				// name of the affected member from getTargetName.
				BATTLE5_MEMBER_TYPE charm_target = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				if (!loadScriptor(out scriptor, DIRECT_WAITMSG_FILE_PATH))
				{ break; }
				scriptor.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(action.front.cmd.ToString()));
				scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getTargetName(charm_target)));
				break;
			
			case BATTLE5_RESULT_CMD.REWRITE:
				// パラメータ書き換え
				execResultCmdGrandson(null, action.front);
				break;
				
			case BATTLE5_RESULT_CMD.CARD_SKILL:				// スキル発動演出
				{
				// パラメータ取得
				BATTLE5_MEMBER_TYPE member_type     = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				BATTLE5_CARD_TYPE   card_type       = (BATTLE5_CARD_TYPE)action.front.args[1];
				int				    deck_pos        = (int)action.front.args[2];
				BATTLE5_MEMBER_TYPE tgt_member_type = (BATTLE5_MEMBER_TYPE)action.front.args[3];
				int					skill_lv        = (int)action.front.args[4];
				SKILL_TARGET	    skill_target	= (SKILL_TARGET)action.front.args[5];
				BATTLE_CUTIN	    cutin_kind		= (BATTLE_CUTIN)action.front.args[6];
				int					chain_num       = (int)action.front.args[7];
				int 				order  			= (int)action.front.args[8];

				// スキル情報初期化
				m_skilldirection.initialize(member_type, tgt_member_type, deck_pos, order, skill_target);
				
				// スキル情報の初期化が出来なかったら演出を作らない
				if (!m_skilldirection.isValid())
				{ break; }
					
				// スキル演出スクリプト読み込み
				string direct_file_path = m_skilldirection.role_csvdata.direct.script2d_name;
				
				// エネミーのスキル演出は、プレイヤー用のファイル名の先頭を enemy に置き換える
				if (BattleDefs.isEnemyMember(member_type) && direct_file_path.IndexOf("player") == 0)
				{
					// A name starting with player has its first six characters, the length of
					// player, replaced by enemy; e.g. player_atk01 becomes enemy_atk01. Other
					// names are used unchanged.
					direct_file_path = string.Format("enemy{0}", direct_file_path.Substring(6, direct_file_path.Length - 6));
				}

				// When the load callback reports false, the group's result is executed without a
				// direction, and if that scriptor was already tracked the end chain runs for it so
				// the sequence continues.
				if (!loadScriptor(out scriptor, direct_file_path,(_scriptor,_b)=>{
					if(!_b)
					{
						execResultCmdChild(action);
						
						if ( m_direct_list.Contains( _scriptor ) )
						{
							cbActionDirectEnd(_scriptor);
						}
					}
				}))
				{ break; }
				
				ArthurPanelBase arthurPanel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(member_type);
				// Both lookups run for any member; the card icon set below comes from whichever
				// object is found, the arthur panel first.
				EnemyArthur enemyArthur = (EnemyArthur)ui.battle.EnemySet.Instance.getEnemyForMemberType(member_type);
				int	cardId = -1;
				CardCsvData cardCsvData = null;
				bool is_player = BattleDefs.isPlayerMemberType( member_type );
				bool is_help = false;
				
				// フレーバーワード
				string invoke_word = string.Empty;
			
				// フレーバーボイスID
				int invoke_voiceID = 0;
				
				int skill_type = 0;
				
				CharaModel pControlModel = null;
				
				string user_name = string.Empty;

				// User and enemy members supply a card id, their PvP model and a name: the local
				// user's for user members, the opponent's from the start data for enemy members.
				// Help-card members supply only a card id, -1 when their data is missing, and set
				// is_help.
				if (BattleDefs.isUserMember(member_type) || BattleDefs.isEnemyMember(member_type))
				{
					MemberData memberdata = BattleParamMgr.getInstance.getMemberData(member_type);
					CardBattleData cardBattleData = memberdata.arthur.getCardBattleData(card_type);
					cardId = cardBattleData.data.cardid;
					pControlModel = PvPModelMgr.getInstance.getPlayerModel(member_type);
					if(BattleDefs.isUserMember(member_type) == true)
					{
						user_name = GameMgr.getInstance.user_info.name;
					}
					else
					{
						user_name = PvPMgr.getInstance.mp_pvp_start_data.enemy_info.name;
					}
				}
				else if (BattleDefs.isHelpCardMember(member_type))
				{
					HelpCardBattleData cardBattleData = BattleParamMgr.getInstance.getHelpCardBattleData(member_type);
					cardId = ( cardBattleData == null )? -1: cardBattleData.data.card.cardid;
					is_help = true;
				}
				
				// カードの情報取得
				cardCsvData = CardDataContainer.getInstance.getCardCsvData(cardId);

				// The invoke comment and voice are picked from the card data by the skill's kind.
				invoke_word = cardCsvData.GetSkillInvokeComment(m_skilldirection.skill_csvdata.kind);
				invoke_voiceID = cardCsvData.GetSkillInvokeVoiceID(m_skilldirection.skill_csvdata.kind);
				
				// カットイン演出のタイプ取得
				
				if (cutin_kind == BATTLE_CUTIN.AGREE_SKILL)
				{ skill_type = 1; }
				
				// Lets the skill script query targets and run each result command at its own point
				// in the animation.
				scriptor.AddSignalFunc("GetResultCmdTarget", notifySignalGetResultCmdTarget);
				scriptor.AddSignalFunc("ExecResultCmd", notifySignalExecResultCmd);
				
				scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj()));

				// Skill scripts run in 2D mode (1), unlike the NPC event in cbActionDirectEnd,
				// which gets 0.
				scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
				scriptor.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt((m_is_solo)?1:0));
				scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((is_player)?1:0));
				scriptor.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt((is_help)?1:0));
				scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				scriptor.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(skill_type));
				// The cut-in kind given to the script comes from the card data's skill; the
				// cutin_kind arg only chooses skill_type, 1 for AGREE_SKILL and 0 otherwise.
				scriptor.setValue(DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableInt(cardCsvData.skill_id.cutin_kind));
				scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(chain_num));
				if(arthurPanel != null)
				{ scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME+"0", new ScriptorVariableGameObject(arthurPanel.getSelectCard(card_type).icon.gameObject)); }
				else if(enemyArthur != null)
				{ scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME+"0", new ScriptorVariableGameObject(enemyArthur.getSelectCard(card_type).gameObject)); }
				scriptor.setValue(DIRECT_CARD_ID_VALUE_NAME, new ScriptorVariableInt(cardId));
				scriptor.setValue(DIRECT_SKILL_INVOKEWORD_NAME, new ScriptorVariableString(invoke_word));
				scriptor.setValue(DIRECT_SKILL_INVOKEVOICE_ID_NAME, new ScriptorVariableInt(invoke_voiceID));
				scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
				scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_target));
				scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
				scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
				scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));

				if(pControlModel != null)
				{
					// The model value is set only when the member has a PvP player model, so
					// help-card skills never get one.
					scriptor.setValue(DIRECT_MODEL_VALUE_NAME, new ScriptorVariableBattleModel(pControlModel.control.gameObject));
				}
				scriptor.setValue(DIRECT_USER_NAME, new ScriptorVariableString(user_name));
				
				
				setResultCmdValue(ref scriptor, action);
				}
				break;
				
			case BATTLE5_RESULT_CMD.BUFF_EFFECT:
				{
					// 演出情報
					bool is_player = BattleDefs.isUserMember((BATTLE5_MEMBER_TYPE)action.front.args[0]);
					int effect_id = action.front.args[2];

					m_skilldirection.clear();

					// 保留中の同じエフェクトのコマンドをまとめる
					int postpone_idx = 0;
					// Postponed BUFF_EFFECT groups with the same effect id are merged into this
					// one: their commands move over in order and the emptied group is removed; the
					// index stays put after a removal because the next group has shifted into that
					// slot.
					while (postpone_idx < m_postpone_rescmdgrp_list.Count)
					{
						ResultCmdGroup postpone = m_postpone_rescmdgrp_list[postpone_idx];
						if (postpone.front.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT && postpone.front.args[2] == effect_id)
						{
							while (postpone.res_cmd_list.Count > 0)
							{
								action.res_cmd_list.Add(postpone.res_cmd_list[0]);
								postpone.res_cmd_list.RemoveAt(0);
							}
							m_postpone_rescmdgrp_list.RemoveAt(postpone_idx);
							continue;
						}
						++postpone_idx;
					}
							
					// スクリプト名生成
					string direct_file_path  = (is_player)
							? string.Format(DIRECT_BUFFEFFECT_PLAYER_FILE_PATH_FMT, effect_id)
							: string.Format(DIRECT_BUFFEFFECT_ENEMY_FILE_PATH_FMT,effect_id);
						
						
					// スクリプト読み込み
					if (!loadScriptor(out scriptor, direct_file_path))
					{ break; }
						
						
					// API登録
					scriptor.AddSignalFunc("GetResultCmdTarget", notifySignalGetResultCmdTarget);
					scriptor.AddSignalFunc("ExecResultCmd", notifySignalExecResultCmd);
						
					// Buff effect scripts are marked 2D, not self and not a skill, whichever side
					// they belong to.
					scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
					scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
					scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(0));
					setResultCmdValue(ref scriptor, action);
				}
				break;
				
			case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
				// エフェクト回数更新
				execResultCmdGrandson(null, action.front);
				break;
				
			case BATTLE5_RESULT_CMD.BUFF_LOST:
				// エフェクト削除
				execResultCmdGrandson(null, action.front);
				break;
				
			case BATTLE5_RESULT_CMD.CHARGE_START:
				// [cmd CHARGE target_idx(0-2)]エネミーのチャージ演出
				BATTLE5_MEMBER_TYPE chargeTarget = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				ui.battle.Enemy chargeTargetEnemy = ui.battle.EnemySet.Instance.getEnemyForMemberType(chargeTarget);
				// Sets the charge turn of the enemy named in args[0] to 1, with no direction.
				chargeTargetEnemy.status.charge.turn = 1;
				
				break;
				
			case BATTLE5_RESULT_CMD.RESUME_ENEMY:
				// [cmd RESUME_ENEMY target_idx(0-2)]エネミーの復活
				BATTLE5_MEMBER_TYPE resumeEnemy = (BATTLE5_MEMBER_TYPE)action.front.args[0];
				ui.battle.Enemy phantomTargetEnemy = ui.battle.EnemySet.Instance.getEnemyForMemberType(resumeEnemy);
				if (phantomTargetEnemy != null)
				{
					phantomTargetEnemy.updateHP();
					// A resumed enemy refreshes its HP and is shown or hidden by whether it is
					// alive after the refresh.
					phantomTargetEnemy.gameObject.SetActive(phantomTargetEnemy.is_live);
				}
				break;
			}
			
			if (scriptor != null)
			{ break; }
		}
		
		if (scriptor != null)
		{
			m_direct_list.Add(scriptor);
			// The found direction is tracked and started with cbActionDirectEnd as its end
			// callback; the result is whatever start reports.
			return scriptor.start(false, cbActionDirectEnd);
		}
		
		// The queue ran out without a direction: if nothing else is playing, the end chain
		// continues here, so callers get true and must not continue it themselves.
		if (!isDirect())
		{ cbActionDirectEnd(null); }
		
		return true;
	}
	
	//---------------------------------------------
	// ターゲット名の取得
	//---------------------------------------------
	protected override string getTargetName(BATTLE5_MEMBER_TYPE member_type)
	{
		// Known user and enemy members get their name wrapped in their side's color tag, closed by
		// [-]; missing data or other member types fall back to the base name.
		MemberData data = BattleParamMgr.getInstance.getMemberData(member_type);
		if (data != null)
		{
			if (BattleDefs.isUserMember(member_type))
			{ return string.Format("{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, data.name); }
			else if (BattleDefs.isEnemyMember(member_type))
			{ return string.Format("{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, data.name); }
		}
		
		return base.getTargetName(member_type);
	}
	
	//---------------------------------------------
	// ターゲット名の取得
	//---------------------------------------------
	protected override string getSkillTargetName(SKILL_TARGET target, BATTLE5_MEMBER_TYPE target_member_type)
	{
		// Whole-side targets get a side-wide label colored by the target member's side and ALL
		// gets an uncolored label; any other target, or a whole-side target whose member is
		// neither user nor enemy, falls through to the base.
		switch (target)
		{
		case SKILL_TARGET.USER_ALL:
		case SKILL_TARGET.ENEMY_ALL:
		case SKILL_TARGET.DEAD_ENEMY_ALL:
			if (BattleDefs.isUserMember(target_member_type))
			{ return string.Format("{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, StrTable.getString(112, 0, 100)); }
			else if (BattleDefs.isEnemyMember(target_member_type))
			{ return string.Format("{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, StrTable.getString(112, 0, 101)); }
			break;
		case SKILL_TARGET.ALL:
			return StrTable.getString(112, 0, 102);
		}
		
		return base.getSkillTargetName(target, target_member_type);
	}
	
	//---------------------------------------------
	// ターゲット名の取得
	//---------------------------------------------
	protected override string getSkillTargetName(SKILL_TARGET				target,
											     SKILL_ROLE_TARGET			role_target,
											     BATTLE5_MEMBER_TYPE		member_type,
											     BATTLE5_MEMBER_TYPE		target_member_type)
	{
		// Same labels as the other overload, chosen by role target; FRIEND_ALL and ENEMY_ALL are
		// colored by the target member's side, everything else goes to the base.
		switch (role_target)
		{
		case SKILL_ROLE_TARGET.FRIEND_ALL:
		case SKILL_ROLE_TARGET.ENEMY_ALL:
			if (BattleDefs.isUserMember(target_member_type))
			{ return string.Format("{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, StrTable.getString(112, 0, 100)); }
			else if (BattleDefs.isEnemyMember(target_member_type))
			{ return string.Format("{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, StrTable.getString(112, 0, 101)); }
			break;
		}
		
		return base.getSkillTargetName(target, role_target, member_type, target_member_type);
	}
}
