/*
 * Wraps one BattlePlugin behind a singleton manager and forwards battle setup, turn-phase and
 * query calls to it. It picks between the regular and PvP plugin calls by the mode stored in
 * initialize. initialize must run first, because it records the mode and creates the plugin; every
 * other method that needs the plugin checks isValid and does nothing, or returns false, while none
 * exists. Setup methods read member, hand, skill and gimmick data from other singletons, chiefly
 * BattleParamMgr, pass it to the plugin by ref, and stop at the first failed call. release
 * finalizes the plugin only when one exists, then calls delete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------
// バトルプラグインマネージャー
//-------------------------------------

namespace battle {
	/// <summary>
	/// The stored mode decides which plugin calls most methods make: EXPLORE, TEAMBATTLE and STORY
	/// share the regular path, PVP has its own, and EnemySet treats TEAMBATTLE as unsupported.
	/// </summary>
	public class BattlePluginMgr : TSingleton<BattlePluginMgr>	{


		//--------------------------------------
		// 戦闘プラグイン
		//--------------------------------------

		private BATTLE5_MODE	m_battle_mode		= new BATTLE5_MODE();		// バトルモード
		/// <summary>
		/// Set only by initialize and reused afterwards; while it is null, isValid is false and the
		/// plugin-facing methods are no-ops.
		/// </summary>
		private BattlePlugin	m_plugin			= null;						// プラグインクラス


		//--------------------------------------
		// コンストラクタ
		//--------------------------------------

		public BattlePluginMgr() {
			// Gives the same default the field initializer already assigned; initialize overwrites
			// it.
			m_battle_mode		= new BATTLE5_MODE();
		}

		//--------------------------------
		// 初期化
		//--------------------------------

		public bool initialize(BATTLE5_MODE battle_mode) {
			// The mode is stored before the plugin init call, so it stays changed even when
			// battle_api_init fails and false is returned.
			m_battle_mode		= battle_mode;

			// A plugin from an earlier initialize is kept, so a second call only re-runs
			// battle_api_init with the new mode.
			if ( m_plugin == null ) {
				m_plugin	= new BattlePlugin();
			}

			if ( !m_plugin.battle_api_init(m_battle_mode) ) {
				return false;
			}

			return true;
		}

		//--------------------------------
		// 解放
		//--------------------------------

		public void release() {
			// battle_api_final is skipped when no plugin exists, but delete runs either way.
			if ( isValid() ) {
				m_plugin.battle_api_final();
			}

			delete();
		}

		//--------------------------------
		// 有効判定
		//--------------------------------

		public bool isValid() {
			return ( m_plugin != null ) ? true : false;
		}


		//--------------------------------
		// バトル開始
		//--------------------------------

		public void Start() {
			if ( !isValid() ) {
				return;
			}
			// A mode not listed here starts nothing.
			switch( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				m_plugin.battle5_api_start();
				break;
			case BATTLE5_MODE.PVP:
				m_plugin.battle5_api_pvp_start();
				break;
			}
		}

		//--------------------------------
		// バトル終了
		//--------------------------------

		public void End() {
			if ( !isValid() ) {
				return;
			}

			// End is Report behind the same two guards, so nothing is reported unless BattleMgr
			// says a battle is running.
			if ( !TSingleton<BattleMgr>.getInstance.is_battle ) {
				return;
			}

			Report();
		}

		//--------------------------------
		// 実行済みコマンドの報告
		//--------------------------------

		public void Report() {
			if ( !isValid() ) {
				return;
			}

			if ( !TSingleton<BattleMgr>.getInstance.is_battle ) {
				return;
			}

			string	cmd	= m_plugin.battle5_api_input_cmd_get();

			// One bit per enemy slot, with bit i set when slot ENEMY1 + i counts as defeated in
			// this mode; for example, only slots 0 and 2 qualifying gives 1 | 4 = 5.
			int		dead_bit	= 0;
			for ( int i=0; i<Const.BATTLE5_ENEMY_MAX; i++ ) {
				// Enemy member types are reached by adding i to ENEMY1, so they must follow ENEMY1
				// in order.
				BATTLE5_MEMBER_TYPE	menber_type	= ( BATTLE5_MEMBER_TYPE.ENEMY1 + i );
				MemberData menber_data			= TSingleton<BattleParamMgr>.getInstance.getMemberData( menber_type );
				if ( menber_data == null ) {
					continue;
				}
				switch( m_battle_mode ) {
				case BATTLE5_MODE.EXPLORE:
				case BATTLE5_MODE.TEAMBATTLE:
				case BATTLE5_MODE.STORY:
					// Regular modes count a slot only when it holds enemy data whose
					// is_valid_dead_bit flag is set.
					if ( menber_data.enemy == null ) {
						continue;
					}
					if ( !menber_data.enemy.is_valid_dead_bit ) {
						continue;
					}
					break;
				case BATTLE5_MODE.PVP:
					// PvP counts a slot only when it holds arthur data, no user data, and isDead
					// reports true.
					if ( menber_data.user != null || menber_data.arthur == null ) {
						continue;
					}
					if ( !menber_data.isDead() ) {
						continue;
					}
					break;
				}
				// The mask keeps the shift count within 0–31, so a slot index of 32 or more would
				// reuse a lower bit.
				dead_bit	|= 1<<( i & 31 );
			}

			TSingleton<BattleMgr>.getInstance.function.setReport( cmd, dead_bit );
		}

		//--------------------------------
		// ユーザーの設定
		//--------------------------------

		public bool UserSet( BATTLE5_MEMBER_TYPE member_type ) {
			if ( !isValid() ) {
				return false;
			}

			MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if ( member_data == null ) {
				return false;
			}

			// A member without arthur data cannot be sent, and the call fails.
			if ( member_data.arthur == null ) {
				return false;
			}
			// User data goes to the plugin with BattleParamMgr's seed before any card; a failure
			// here sends no cards.
			if ( !m_plugin.battle5_api_user_set( member_type, ref member_data.arthur.user_data, TSingleton<BattleParamMgr>.getInstance.seed ) ) {
				return false;
			}

			// Sends every deck slot from CARD1 onward in order and returns false at the first
			// rejected card, so cards already sent stay applied.
			for ( int i=0; i<Const.BATTLE5_CARD_DECK_MAX; i++ ) {
				BATTLE5_CARD_TYPE	card_type	= ( BATTLE5_CARD_TYPE.CARD1 + i );
				CardBattleData		card_data	= member_data.arthur.getCardBattleData( card_type );
				if ( !m_plugin.battle5_api_user_card_set( member_type, card_type, ref card_data.data ) ) {
					return false;
				}
			}

			return true;
		}

		//--------------------------------
		// ユーザーの設定
		//--------------------------------

		public bool UserSet() {
			if ( !isValid() ) {
				return false;
			}

			// Sets each user slot from ARTHUR onward and stops at the first slot that fails, so
			// later slots are not sent.
			for ( int i=0; i<Const.BATTLE5_USER_MAX; i++ ) {
				BATTLE5_MEMBER_TYPE	member_type	= ( BATTLE5_MEMBER_TYPE.ARTHUR + i );
				if ( !UserSet( member_type ) ) {
					return false;
				}
			}

			return true;
		}

		//--------------------------------
		// 敵の設定
		//--------------------------------

		public bool EnemySet( BATTLE5_MEMBER_TYPE member_type ) {
			if ( !isValid() ) {
				return false;
			}

			switch ( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				{
					MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
					if ( member_data == null ) {
						return false;
					}
					if ( member_data.enemy == null ) {
						return false;
					}

					// A negative enemyid counts as success with nothing sent, which lets the loop
					// in EnemySet() move past that slot.
					if ( member_data.enemy.battle_data.data.enemyid	< 0 ) {
						return true;
					}

					if ( !m_plugin.battle5_api_enemy_set( member_type, ref member_data.enemy.battle_data.data ) ) {
						return false;
					}

					// The array index i is cast straight to BATTLE5_ENEMY_SKILL_TYPE, so
					// skill_datas must be ordered like that enum.
					for ( int i=0; i<member_data.enemy.battle_data.skill_datas.Length; i++ ) {
						if ( !m_plugin.battle5_api_enemy_skill_set( member_type, ( BATTLE5_ENEMY_SKILL_TYPE )i, ref member_data.enemy.battle_data.skill_datas[i] ) ) {
							return false;
						}
					}

					if ( !m_plugin.battle5_api_passive_skill_set( member_type, ref member_data.enemy.battle_data.passive_skill_data ) ) {
						return false;
					}
				}
				return true;
			case BATTLE5_MODE.PVP:
				// In PvP an enemy slot holds another player and is set up through UserSet.
				return UserSet( member_type );
			default:
				return false;
			}
		}

		//--------------------------------
		// 敵の設定
		//--------------------------------

		public bool EnemySet() {
			if ( !isValid() ) {
				return false;
			}

			switch ( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				{
					// Only the regular path clears the plugin's enemies before refilling every
					// slot; the PvP path sends its slots without clearing first.
					m_plugin.battle5_api_enemy_clear_all();

					for ( int i=0; i<Const.BATTLE5_ENEMY_MAX; i++ ) {
						BATTLE5_MEMBER_TYPE	member_type	= ( BATTLE5_MEMBER_TYPE.ENEMY1 + i );
						if ( !EnemySet( member_type ) ) {
							return false;
						}
					}
				}
				return true;
			case BATTLE5_MODE.PVP:
				{
					for ( int i=0; i<Const.BATTLE5_ENEMY_MAX; i++ ) {
						BATTLE5_MEMBER_TYPE	member_type	= ( BATTLE5_MEMBER_TYPE.ENEMY1 + i );
						if ( !EnemySet( member_type ) ) {
							return false;
						}
					}
				}
				return true;
			// TEAMBATTLE and any other mode reach this branch and fail.
			default:
				return false;
			}
		}

		//--------------------------------
		// 手札の設定
		//--------------------------------

		public bool HandSet() {
			if ( !isValid() ) {
				return false;
			}

			// Only the local player's hand is sent, and NONE from getPlayerMemberType ends with
			// false.
			BATTLE5_MEMBER_TYPE	member_type	= BattleDefs.getPlayerMemberType();
			if ( member_type == BATTLE5_MEMBER_TYPE.NONE ) {
				return false;
			}

			MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if ( member_data == null ) {
				return false;
			}
			if ( member_data.user.hand_data == null ) {
				return false;
			}
			BATTLE5_CARD_TYPE[]	card_type	= new BATTLE5_CARD_TYPE[( int )Const.BATTLE5_CARD_HAND_MAX];
			// Copies the card type at every hand position into a fixed-size array, which is the
			// form the plugin takes.
			for ( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ) {
				UserHandData.Hand	hand		= member_data.user.hand_data.getHand( i );
				card_type[i]	= hand.card_type;
			}
			if ( !m_plugin.battle5_api_hand_set( member_type, card_type ) ) {
				return false;
			}

			return true;
		}

		//--------------------------------
		// NPCAIの設定
		//--------------------------------

		public bool NpcAISet() {
			if ( !isValid() ) {
				return false;
			}

			if ( TSingleton<NpcAIDataContainer>.getInstance == null ) {
				return false;
			}
			List<NpcAICsvData> data_list	= TSingleton<NpcAIDataContainer>.getInstance.datacontainer;
			if ( data_list.Count <= 0 ) {
				return false;
			}

			// Packs the CSV rows ten at a time into npc_ai0 to npc_ai9 of a new NpcAIListData and
			// adds each list to the plugin; for example, 23 rows give three lists holding 10, 10
			// and 3 rows.
			for ( int i=0,max=data_list.Count; i<max; ) {
				NpcAIListData	list	= new NpcAIListData();
										// The first slot is filled without a bounds check because
										// the loop condition already guarantees a row at i.
										BattleDefs.cnvNpcAICsvData2NpcAIData( ref list.npc_ai0, data_list[i++] );
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai1, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai2, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai3, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai4, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai5, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai6, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai7, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai8, data_list[i++]);
				if ( i<max )			BattleDefs.cnvNpcAICsvData2NpcAIData(ref list.npc_ai9, data_list[i++]);
				m_plugin.battle5_api_npc_ai_add( ref list );
			}

			return true;
		}

		//--------------------------------
		// フィールドギミックスキル設定
		//--------------------------------

		public bool FieldSkillSet() {
			if ( !isValid() ) {
				return false;
			}

			if ( TSingleton<FieldGimmickContainer>.getInstance == null ) {
				return false;
			}
			if ( TSingleton<SkillDataContainer>.getInstance == null ) {
				return false;
			}

			FieldGimmickCsvData	gimmick_data	= null;
			// Only PvP sends a field gimmick; every other mode succeeds without sending anything.
			switch ( m_battle_mode ) {
			case BATTLE5_MODE.PVP:
				{
					// Without a PvPMgr instance, id -1 is looked up.
					int gimmick_id	= ( TSingleton<PvPMgr>.getInstance == null ) ? ( -1 ) : ( TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.gimmickid );
					gimmick_data	= TSingleton<FieldGimmickContainer>.getInstance.getData( gimmick_id );
				}
				break;
			default:
				return true;
			}
			// A missing gimmick or skill row also counts as success, so setup continues without a
			// field skill.
			if ( gimmick_data == null ) {
				return true;
			}

			SkillCsvData	csv_data	= TSingleton<SkillDataContainer>.getInstance.getSkillCsvData( gimmick_data.skill_id, false );
			if ( csv_data == null ) {
				return true;
			}

			SkillData		skill_data	= new SkillData();
			// The skill level comes from the gimmick row, and its turn and period become the
			// execution turn and cycle below.
			BattleDefs.cnvSkillCsvData2SkillData( ref skill_data, csv_data, gimmick_data.skill_lv );

			FieldSkillData	filed_skill_data	= new FieldSkillData();
			filed_skill_data.field_skillid		= gimmick_data.id;
			filed_skill_data.skill				= skill_data;
			filed_skill_data.exec_turn			= gimmick_data.turn;
			filed_skill_data.exec_cycle			= gimmick_data.period;

			m_plugin.battle5_api_filed_skill_set( ref filed_skill_data );

			return true;
		}

		//--------------------------------
		// ユーザーカードを触った
		//--------------------------------

		public void UserCardPlay() {
			if ( !isValid() ) {
				return;
			}

			// Needs the local player's slot; with NONE nothing is sent.
			BATTLE5_MEMBER_TYPE	member_type	= BattleDefs.getPlayerMemberType();
			if ( member_type == BATTLE5_MEMBER_TYPE.NONE ) {
				return;
			}

			MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if ( member_data == null ) {
				return;
			}
			if ( member_data.user.hand_data == null ) {
				return;
			}
			BATTLE5_CARD_TYPE[]		card_type	= new BATTLE5_CARD_TYPE[( int )Const.BATTLE5_CARD_HAND_MAX];
			BATTLE5_MEMBER_TYPE[]	targetid	= new BATTLE5_MEMBER_TYPE[( int )Const.BATTLE5_CARD_HAND_MAX];
			for ( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ) {
				// Positions past decide_hands.Count get a NONE card and a NONE target, so the
				// plugin always receives full-length arrays; with 2 decided hands, every entry
				// from index 2 on is NONE.
				UserHandData.Hand	hand	= ( i < member_data.user.hand_data.decide_hands.Count ) ? ( member_data.user.hand_data.decide_hands[i] ) : null;
				if ( hand != null ) {
					card_type[i] = hand.card_type;
					targetid[i] = hand.getTarget();
				} else {
					card_type[i] = BATTLE5_CARD_TYPE.NONE;
					targetid[i] = BATTLE5_MEMBER_TYPE.NONE;
				}
			}
			m_plugin.battle5_api_user_card_play( member_type, card_type, targetid );
		}

		//--------------------------------
		// ユーザカードを自動で設定した
		//--------------------------------

		public void UserAutoCardPlay() {
			if ( !isValid() ) {
				return;
			}

			BATTLE5_MEMBER_TYPE	member_type	= BattleDefs.getPlayerMemberType();
			if ( member_type == BATTLE5_MEMBER_TYPE.NONE ) {
				return;
			}
			// The plugin chooses the player's cards through the same CPU play call used for
			// allies.
			m_plugin.battle5_api_cpu_card_play( member_type );
		}

		//--------------------------------
		// 味方モンスターカードを触った
		//--------------------------------

		public void CPUCardPlay() {
			if ( !isValid() ) {
				return;
			}

			switch( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				{
					// Walks user slots from last to first, skipping the player's own slot and
					// missing or dead members, so each living ally gets a CPU play in reverse slot
					// order.
					for ( int i=(Const.BATTLE5_USER_MAX-1); i>=0; i-- ) {
						BATTLE5_MEMBER_TYPE	member_type	= ( BATTLE5_MEMBER_TYPE.ARTHUR + i );
						if ( BattleDefs.isPlayerMemberType( member_type ) ) {
							continue;
						}

						MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
						if ( member_data == null ) {
							continue;
						}
						if ( member_data.isDead() ) {
							continue;
						}
						m_plugin.battle5_api_cpu_card_play( member_type );
					}
				}
				break;
			case BATTLE5_MODE.PVP:
				{
					// PvP takes member types from ArthurPanelSet panels 3, 2 and 1 (panel 0 is not
					// visited), then plays each present, living enemy from ENEMY1 to ENEMY4.
					for ( int i=( 3 ); i>0; i-- ) {
						ui.battle.ArthurPanelBase	panel_front	= TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels[i];
						MemberData					member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( panel_front.member_type );
						if ( member_data == null ) {
							continue;
						}
						if ( member_data.isDead() ) {
							continue;
						}
						m_plugin.battle5_api_cpu_card_play( panel_front.member_type );
					}

					for ( BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.ENEMY1; member_type<=BATTLE5_MEMBER_TYPE.ENEMY4; member_type++ ) {
						MemberData member_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
						if ( member_data == null ) {
							continue;
						}
						if ( member_data.isDead() ) {
							continue;
						}
						m_plugin.battle5_api_cpu_card_play( member_type );
					}
				}
				break;
			}
		}

		//--------------------------------
		// ユーザー攻撃実行
		//--------------------------------

		public void UserAttack() {
			if ( !isValid() ) {
				return;
			}

			switch( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				m_plugin.battle5_api_user_attack();
				break;
			case BATTLE5_MODE.PVP:
				m_plugin.battle5_api_pvp_user_attack();
				break;
			}
		}

		//--------------------------------
		// ユーザー攻撃フェーズ
		//--------------------------------

		public void UserPhase() {
			if ( !isValid() ) {
				return;
			}

			switch( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				m_plugin.battle5_api_user_phase();
				break;
			case BATTLE5_MODE.PVP:
				m_plugin.battle5_api_pvp_user_phase();
				break;
			}
		}

		//--------------------------------
		// 敵攻撃フェーズ
		//--------------------------------

		public void EnemyPhase() {
			if ( !isValid() ) {
				return;
			}

			// The same call is made in every mode, PvP included.
			m_plugin.battle5_api_enemy_phase();
		}

		//--------------------------------
		// フェーズ終了
		//--------------------------------

		public void TurnPhase() {
			if ( !isValid() ) {
				return;
			}

			switch( m_battle_mode ) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
				m_plugin.battle5_api_turn_phase();
				break;
			case BATTLE5_MODE.PVP:
				m_plugin.battle5_api_pvp_turn_phase();
				break;
			}
		}

		//--------------------------------
		// オートなど更新
		//--------------------------------

		public void Continue(BATTLE5_MEMBER_TYPE member_type) {
			if ( !isValid() ) {
				return;
			}

			m_plugin.battle5_api_continue( member_type );
		}

		//--------------------------------
		// ゲームオーバー送信
		//--------------------------------

		public void GameOver(BATTLE5_MEMBER_TYPE member_type) {
			if ( !isValid() ) {
				return;
			}

			m_plugin.battle5_api_gameover( member_type );
		}

		//--------------------------------
		// 中断設定
		//--------------------------------

		public void ContinueSet(bool is_continue) {
			if ( !isValid() ) {
				return;
			}

			m_plugin.battle5_api_continue_set( is_continue );
		}

		//--------------------------------
		// 再開データを取得する
		//--------------------------------

		public void ResumeDataGet() {
			if ( !isValid() ) {
				return;
			}

			m_plugin.battle5_api_resume_data_get();
		}

		//--------------------------------
		// ストーリーバトル終了の合図を設定
		//--------------------------------

		public void StoryBattleEndOrder() {
			if ( !isValid() ) {
				return;
			}

			BattleEndOrderData	data	= new BattleEndOrderData();
			// Nothing is sent when BattleParamMgr reports no end order.
			if ( !TSingleton<BattleParamMgr>.getInstance.getBattleEndOrder( ref data ) ) {
				return;
			}
			m_plugin.battle5_api_story_battle_end_order( ref data );
		}

		//--------------------------------
		// サポートカードを入れ込む
		//--------------------------------

		public void StoryHelpCardSet() {
			if ( !isValid() ) {
				return;
			}

			// Nothing is sent when no help-card data is held for the HELP_CARD slot.
			HelpCardBattleData	data	= TSingleton<BattleParamMgr>.getInstance.getHelpCardBattleData( BATTLE5_MEMBER_TYPE.HELP_CARD );
			if ( data == null ) {
				return;
			}
			m_plugin.battle5_api_story_help_card_set( data );
		}

		//--------------------------------
		// デッキ再シャッフルを無効にする
		//--------------------------------

		public void StoryDeckShuffleOff() {
			if ( !isValid() ) {
				return;
			}

			GameMgr gm			= TSingleton<GameMgr>.getInstance;
			// Only GameMgr.intro_mode is checked here, not the battle mode.
			if ( gm.intro_mode ) {
				m_plugin.battle5_api_story_deck_shuffle_off();
			}
		}

		//--------------------------------
		// スキルの説明文取得
		//--------------------------------

		public string GetSkillInfo( string explan_fmt, ref SkillData skill_data ) {
			if ( isValid() ) {
				// The plugin returns the skill's parameters as one comma-separated string whose
				// pieces fill {0}, {1} and so on in explan_fmt; for example, "30,2" with "Deal {0}
				// for {1} turns" gives "Deal 30 for 2 turns". A placeholder past the last piece
				// makes string.Format throw FormatException.
				string	explan_param_str	= m_plugin.battle5_api_get_skill_info_param( ref skill_data );
				if ( explan_param_str != null ) {
					return string.Format( explan_fmt, explan_param_str.Split( new char[]{','} ) );
				}
			}

			// Without a plugin, or when it returns null, the format text comes back with its
			// placeholders unfilled.
			return explan_fmt;
		}

		public string GetSkillInfo2Explan( string explan_fmt, SkillCsvData csv_data, int skill_lv ) {
			SkillData	skill_data	= new SkillData();
			// Builds the SkillData from the CSV row at the given level, then formats it like
			// GetSkillInfo.
			BattleDefs.cnvSkillCsvData2SkillData( ref skill_data, csv_data, skill_lv );

			return GetSkillInfo( explan_fmt, ref skill_data );
		}

		//--------------------------------
		// 説明文パラメータ取得
		//--------------------------------

		public bool GetSkillParam(out int param,  ref SkillData skill_data, int no ) {
			if ( isValid() ) {
				string	explan_param_str	= m_plugin.battle5_api_get_skill_info_param( ref skill_data );
				if ( explan_param_str != null ) {
					string[]	s_param_list	= explan_param_str.Split( new char[]{','} );
					// no selects one comma-separated piece; for example, "30,2" with no = 1 yields
					// 2. An out-of-range index, a null string or a missing plugin gives param 0
					// and false.
					if ( ( 0<=no ) && ( no<s_param_list.Length ) ) {
						param = Global.parseInt( s_param_list[no], 0 );
						return true;
					}
				}
			}

			param = 0;
			return false;
		}

		public bool GetSkillParam(out int param,  ref SkillCsvData csv_data, int skill_lv ) {
			SkillData	skill_data	= new SkillData();
			BattleDefs.cnvSkillCsvData2SkillData( ref skill_data, csv_data, skill_lv );

			// The piece index comes from the CSV row's skill_info_param_no.
			return GetSkillParam( out param, ref skill_data, csv_data.skill_info_param_no );
		}


		//--------------------------------
		// アドミンコマンド送信
		//--------------------------------

		public bool AdminCmd( string str_cmd ) {
			if ( !isValid() ) {
				return false;
			}

			// The plugin's own result is returned unchanged.
			return m_plugin.battle5_api_admin_cmd( str_cmd );
		}

		//--------------------------------
		// カードパラメータ計算
		//--------------------------------

		public bool CardParamCalc( out CardParamCalcResultData result, CardCsvData card_data, int card_lv, int love ) {
			// Copies the initial, maximum and love-bonus values of hp, atkp, intp and mndp, plus
			// the level and love caps, from the card row; card_lv and love go to the plugin
			// separately.
			CardParamBaseData	param_base	= new CardParamBaseData();
			param_base.hp				= card_data.param_init.hp	;
			param_base.hp_limit			= card_data.param_max.hp	;
			param_base.hp_love_max_bonus= card_data.param_bonus.hp;
			param_base.atkp				= card_data.param_init.atkp;
			param_base.atkp_limit		= card_data.param_max.atkp;
			param_base.atkp_love_max_bonus= card_data.param_bonus.atkp;
			param_base.intp				= card_data.param_init.intp;
			param_base.intp_limit		= card_data.param_max.intp;
			param_base.intp_love_max_bonus= card_data.param_bonus.intp;
			param_base.mndp				= card_data.param_init.mndp;
			param_base.mndp_limit		= card_data.param_max.mndp;
			param_base.mndp_love_max_bonus= card_data.param_bonus.mndp;
			param_base.lv_max			= card_data.lv_max			;
			param_base.love_max			= card_data.love_max		;

			// An out parameter must be assigned on every return path, so result is created before
			// the validity check.
			result	= new CardParamCalcResultData();
			// Like the other methods this needs a plugin created by initialize first; without one
			// nothing is computed and false is returned.
			if ( !isValid() ) {
				return false;
			}
			m_plugin.battle5_api_card_param_calc( card_lv, love, ref param_base, ref result );

			return true;
		}
	}
}
