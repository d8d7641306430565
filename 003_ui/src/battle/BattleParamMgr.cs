/*
 * Keeps the parameter state of one battle in the battle5 system: a fixed array of MemberData slots
 * (user slots first, then enemy slots), a single help-card slot, and the turn, phase and end-state
 * properties. initialize creates the slots for a battle mode and clears them. setupUserMemberdata
 * fills the user slots from the start data of the mode's manager. battleStart resets the battle
 * counters and then fills the enemy slots and the help card, and battleEnd, the clear methods and
 * the notify methods act on those same reused slots. Slots are told apart only by which of their
 * user, enemy and arthur members are non-null, and most setup branches switch on the mode stored
 * by initialize, so initialize must run first.
 */
using System.Collections.Generic;
using UnityEngine;

using proto;

namespace battle
{
	//戦闘パラメータマネージャ
	public class BattleParamMgr : TSingleton< BattleParamMgr >
	{
		//--- メンバ変数 ---

		//戦闘モード
		private BATTLE5_MODE    m_battle_mode       = BATTLE5_MODE.EXPLORE;
		//メンバーパラメータ
		private MemberData[]    m_member_datas      = new MemberData[ Const.BATTLE5_USER_MAX + Const.BATTLE5_ENEMY_MAX ];
		//助っ人カードパラメータ
		private HelpCardBattleData[] m_helpcardbattle_datas = new HelpCardBattleData[ 1 ];


		//--- プロパティ ---

		//ターン数
		public int turn
		{
			// Reset to 0 by clear and battleStart; nothing shown here advances it.
			get; set;
		}
		//フェイズ
		public BATTLE_SIDE phase
		{
			// Set back to BATTLE_SIDE.USER by clear and battleStart.
			get; set;
		}
		//乱数SEED
		public int seed
		{
			// Neither clear nor battleStart touches this, so it keeps its value from one battle to
			// the next.
			get; set;
		}
		//戦闘継続
		public bool is_continue
		{
			// Only ever reset to false here.
			get; set;
		}
		//戦闘終了
		public bool is_end
		{
			get; set;
		}
		//戦闘終了タイプ
		public BATTLE_END_TYPE end_type
		{
			// Set it through setBattleEndType so that is_end stays in step; a direct write leaves
			// is_end unchanged.
			get; set;
		}



		//--- 生成・破棄 ---

		public BattleParamMgr()
		{
		}

		//初期化
		public bool initialize( BATTLE5_MODE battle_mode )
		{
			// The mode is stored before the slots are built because each MemberData.initialize
			// receives it, and every later setup and clear switches on it.
			m_battle_mode = battle_mode;

			//各メンバのメンバパラメータの生成
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				// Slot i gets member type value 1 + i, so slot 0 is type 1. getMemberData maps a
				// type back to an index by subtracting FRONT_CENTER, so the two agree only while
				// FRONT_CENTER has the value 1.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
				MemberData member_data = new MemberData();
				// From here on, the clear, setup and notify methods decide what a slot is only by
				// checking whether its user, enemy or arthur member is null after this call.
				member_data.initialize( member_type, m_battle_mode );
				m_member_datas[ i ] = member_data;
			}

			//助っ人カードパラメータの生成
			for( int i = 0 ; i < m_helpcardbattle_datas.Length ; i++ )
			{
				// The help-card array has length 1, so this builds exactly one entry.
				m_helpcardbattle_datas[ i ] = new HelpCardBattleData();
			}

			// clear also resets turn, phase and the end flags, so a re-initialized manager starts
			// from the same state as a fresh one. The method has no failure path and always
			// returns true.
			clear();

			return true;
		}

		//破棄
		public void release()
		{
			// Only deletes the singleton instance; the slots are not cleared first.
			TSingleton< BattleParamMgr >.delete();
		}



		//--- クリア ---

		//全体のクリア
		public void clear()
		{
			//各メンバのメンバパラメータのクリア
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				// Unlike the user and enemy variants, this clears every slot whatever its kind.
				m_member_datas[ i ].clear();
			}

			//助っ人カードパラメータのクリア
			clearHelpCardBattleData();

			//戦闘系パラメータのクリア
			turn            = 0;
			// These five resets match the ones at the top of battleStart.
			phase           = BATTLE_SIDE.USER;
			is_end          = false;
			is_continue     = false;
			end_type        = BATTLE_END_TYPE.STAY;
		}
		//ユーザーメンバパラメータのクリア
		public void clearUserMemberData()
		{
			//各メンバのメンバパラメータのクリア
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				// Only slots whose user member exists are cleared; the rest keep their data.
				MemberData member_data = m_member_datas[ i ];
				//初期状態の時はスルー
				if( member_data.user == null )
				{
					continue;
				}
				member_data.clear();
			}
		}
		//Enemyメンバパラメータのクリア
		public void clearEnemyMemberData()
		{

			// In EXPLORE, TEAMBATTLE and STORY a slot counts as an enemy when its enemy member
			// exists. In PVP it counts as an enemy when it has an arthur member but no user
			// member. Any other mode clears nothing.
			switch( m_battle_mode )
			{
				//探検 / チーム戦 / ストーリー
				case BATTLE5_MODE.EXPLORE:		//break through
				case BATTLE5_MODE.TEAMBATTLE:	//break through
				case BATTLE5_MODE.STORY:
					//各メンバのメンバパラメータのクリア			
					for( int i = 0 ; i < m_member_datas.Length ; i++ )
					{
						MemberData member_data = m_member_datas[ i ];
						//初期状態の時はスルー
						if( member_data.enemy == null )
						{
							continue;
						}
						member_data.clear();
					}
					break;

				//PvP
				case BATTLE5_MODE.PVP:
					//各メンバのメンバパラメータのクリア			
					for( int i = 0 ; i < m_member_datas.Length ; i++ )
					{
						MemberData member_data = m_member_datas[ i ];
						//ユーザーとしてデータが入っている時はスルー
						if( member_data.user != null )
						{
							// The user check comes first, so a PvP slot that has both user and
							// arthur is left alone.
							continue;
						}
						//Arthur(Enemy)の初期状態の時はスルー
						if( member_data.arthur == null )
						{
							continue;
						}
						member_data.clear();
					}
					break;

				default:
					break;
			}
		}
		//助っ人カードパラメータのクリア
		public void clearHelpCardBattleData()
		{
			// Clears the single help-card entry in place; the object itself is kept.
			for( int i = 0 ; i < m_helpcardbattle_datas.Length ; i++ )
			{
				m_helpcardbattle_datas[ i ].clear();
			}
		}



		//--- 戦闘開始／終了 ---

		//戦闘開始
		public void battleStart()
		{
			//戦闘系パラメータのクリア
			turn            = 0;
			// Only the battle counters are reset here. User slots keep what setupUserMemberdata
			// put in them, while enemy slots and the help card are rebuilt by the two calls below.
			phase           = BATTLE_SIDE.USER;
			is_end          = false;
			is_continue     = false;
			end_type        = BATTLE_END_TYPE.STAY;

			// setupEnemyMemberdata clears the enemy slots itself before filling them.
			setupEnemyMemberdata();
			// The returned bool is ignored; outside story mode, or without story battle CSV data,
			// the help card simply stays cleared.
			setupHelpCardBattleData();
		}
		//戦闘終了
		public void battleEnd()
		{
			for (int i = 0; i < m_member_datas.Length; i++)
			{
				MemberData member_data = m_member_datas[i];
				//初期状態の時はスルー
				if (member_data.user == null)
				{
					continue;
				}

				// Only the hand is reset; HP, parameters and buffs of the user slots survive the
				// end of a battle.
				member_data.user.hand_data.reset();
			}
		}



		//--- メンバパラメータセットアップ ---

		//ユーザーメンバパラメータのセットアップ
		public void setupUserMemberdata()
		{
			// Clears the user slots first, so a slot whose setup fails below stays in its cleared
			// state.
			clearUserMemberData();

			// -1 means no start value was found; it is passed unchanged into each slot's
			// cost_initial. TEAMBATTLE has no case here, so it always gets -1.
			int cost_initial = -1;

			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					{
						// Explore takes the value from the solo start data as is, with no range
						// check.
						TeamBattleSoloStartReceiveData solo_start_data			= ( TSingleton<TeamBtMgr>.getInstance == null ) ? null : TSingleton<TeamBtMgr>.getInstance.mp_solo_start_data;
						if( solo_start_data != null )
						{
							cost_initial	= solo_start_data.cost_initial;
						}
					}
					break;

				//ストーリー
				case BATTLE5_MODE.STORY:
					{
						// With no StoryMgr the mode is NONE, so the inner switch below changes
						// nothing.
						StoryMgr.MODE				story_mode          = ( TSingleton<StoryMgr>.getInstance == null ) ? StoryMgr.MODE.NONE : TSingleton<StoryMgr>.getInstance.mode;

						StoryBattleCsvData			story_btl_csv		= ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.btl_csvdata;
						if( story_btl_csv != null )
						{
							// A negative CSV value is ignored, so the -1 default or an earlier
							// value stays.
							if( story_btl_csv.cost_initial >= 0 )
							{
								cost_initial	= story_btl_csv.cost_initial;
							}
						}

						// Main or sub start data override the CSV value, but only when they are 0
						// or more. For example, a CSV value of 3 with main start data -1 gives 3,
						// and with main start data 5 gives 5.
						switch( story_mode )
						{
							//メインストーリー
							case StoryMgr.MODE.MAIN_STORY:
								{
									StoryMainStartReceiveData   main_start_data		= ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.mainstart_data;
									if( main_start_data != null )
									{
										if( main_start_data.cost_initial >= 0 )
										{
											cost_initial								= main_start_data.cost_initial;
										}
									}
								}
								break;

							//サブストーリー
							case StoryMgr.MODE.SUB_STORY:
								{
									StorySubStartReceiveData    sub_start_data		= ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.substart_data;
									if( sub_start_data != null )
									{
										if( sub_start_data.cost_initial >= 0 )
										{
											cost_initial								= sub_start_data.cost_initial;
										}
									}
								}
								break;
						}
					}
					break;

				//PvP
				case BATTLE5_MODE.PVP:
					{
						PvpStartReceiveData         pvp_start_data					= ( TSingleton<PvPMgr>.getInstance == null ) ? null : TSingleton<PvPMgr>.getInstance.mp_pvp_start_data;
						if( pvp_start_data != null )
						{
							// Unlike the story branch, PvP copies the value without checking for
							// negatives.
							cost_initial												= pvp_start_data.cost_initial;
						}
					}
					break;
			}


			//User
			for( int i = 0 ; i < Const.BATTLE5_USER_MAX ; i++ )
			{
				// User slot i becomes member type 1 + i inside setupArthur. The bool result is
				// ignored, so a failed slot just stays cleared.
				setupArthur( i, cost_initial );
			}
		}
		//Enemyメンバパラメータのセットアップ
		public void setupEnemyMemberdata()
		{
			clearEnemyMemberData();

			switch( m_battle_mode )
			{
				//探検 / チーム戦 / ストーリー
				case BATTLE5_MODE.EXPLORE:		//break through
				case BATTLE5_MODE.TEAMBATTLE:	//break through
				case BATTLE5_MODE.STORY:
					{
						// The EnemyPartyDataContainer and BattleMgr singletons are used without
						// null checks, so both must exist when an explore, team or story battle
						// starts.
						EnemyPartyCsvData enemy_party_data = TSingleton< EnemyPartyDataContainer >.getInstance.getEnemyPartyCsvData( TSingleton< BattleMgr >.getInstance.function.getEnemyPartyID() );
						if( enemy_party_data != null )
						{
							// setupEnemyBattleData reads enemy_party_data.enemy[idx], so the party
							// row must hold at least ENEMY_BATTLE_MAX entries.
							for( int idx = 0 ; idx < Const.ENEMY_BATTLE_MAX ; idx++ )
							{
								setupEnemyBattleData( enemy_party_data, idx );
							}
						}

						// The boss flag is set from the enemy type even when no party data was
						// found.
						TSingleton< BattleMgr >.getInstance.function.is_boss = BattleDefs.isBoss( TSingleton<BattleMgr>.getInstance.function.getEnemyType() );
					}
					break;



				//PvP
				case BATTLE5_MODE.PVP:
					{
						// PvP enemies are built like user members from the opponent's start data.
						// Each one lands in slot BATTLE5_USER_MAX + i, right after the user slots.
						int cost_initial = -1;

						PvpStartReceiveData pvp_start_data = ( TSingleton<PvPMgr>.getInstance == null ) ? null : TSingleton<PvPMgr>.getInstance.mp_pvp_start_data;
						if( pvp_start_data != null )
						{
							cost_initial = pvp_start_data.cost_initial;
						}

						//Enemy
						for( int i = 0 ; i < Const.BATTLE5_ENEMY_MAX ; i++ )
						{
							setupArthur( Const.BATTLE5_USER_MAX + i, cost_initial );
						}
					}
					break;

				default:
					break;
			}
		}
	

		//助っ人カードパラメータのセットアップ
		private bool setupHelpCardBattleData()
		{
			// Returns true only in story mode when the story battle CSV exists; every other case
			// leaves the help card cleared and returns false.
			clearHelpCardBattleData();

			switch( m_battle_mode )
			{
				//探検/チーム戦では無い
				default:
					break;

				//ストーリー
				case BATTLE5_MODE.STORY:
					{
						StoryBattleCsvData story_btl_csv = ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.btl_csvdata;
						if( story_btl_csv != null )
						{
							for( int i = 0 ; i < m_helpcardbattle_datas.Length ; i++ )
							{
								// Every help-card slot gets the same helpcard_info from the CSV.
								HelpCardBattleData data = m_helpcardbattle_datas[ i ];

								BattleDefs.cnvCardCsvData2CardData( ref data.data.card, story_btl_csv.helpcard_info.card_id, story_btl_csv.helpcard_info.card_lv, 1 );
								// The ten per-turn bools become shorts (1 or 0), so
								// is_skill_exec_turn needs at least ten entries.
								data.data.is_skill_exec_turn1  = story_btl_csv.helpcard_info.is_skill_exec_turn[0] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn2  = story_btl_csv.helpcard_info.is_skill_exec_turn[1] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn3  = story_btl_csv.helpcard_info.is_skill_exec_turn[2] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn4  = story_btl_csv.helpcard_info.is_skill_exec_turn[3] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn5  = story_btl_csv.helpcard_info.is_skill_exec_turn[4] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn6  = story_btl_csv.helpcard_info.is_skill_exec_turn[5] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn7  = story_btl_csv.helpcard_info.is_skill_exec_turn[6] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn8  = story_btl_csv.helpcard_info.is_skill_exec_turn[7] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn9  = story_btl_csv.helpcard_info.is_skill_exec_turn[8] ? (short)1 : (short)0;
								data.data.is_skill_exec_turn10 = story_btl_csv.helpcard_info.is_skill_exec_turn[9] ? (short)1 : (short)0;

								// The target type comes straight from the CSV helpcard_info.
								data.target_type = story_btl_csv.helpcard_info.target;
							}

							return true;
						}
					}
					break;
			}

			return false;
		}



		//--- メンバパラメータ取得 ---

		//メンバパラメータ取得
		public MemberData getMemberData( BATTLE5_MEMBER_TYPE member_type )
		{
			// FRONT_CENTER maps to index 0. Types before it, or past the end of the array, give
			// null instead of throwing.
			int idx = member_type - BATTLE5_MEMBER_TYPE.FRONT_CENTER;
			if( idx < 0 )
			{
				return null;
			}
			if( idx >= m_member_datas.Length )
			{
				return null;
			}
			return m_member_datas[ idx ];
		}
		//プレイヤーキャラパラメータ取得
		public MemberData getPlayerMemberData()
		{
			// The player type comes from BattleDefs, so the player's slot position is defined
			// there.
			return getMemberData( BattleDefs.getPlayerMemberType() );
		}



		//助っ人カードパラメータ取得
		public HelpCardBattleData getHelpCardBattleData( BATTLE5_MEMBER_TYPE member_type )
		{
			// HELPCARD1 gives index 0; with one entry in the array, any other type gives null.
			int idx = member_type - BATTLE5_MEMBER_TYPE.HELPCARD1;
			if( idx < 0 )
			{
				return null;
			}
			if( idx >= m_helpcardbattle_datas.Length )
			{
				return null;
			}
			return m_helpcardbattle_datas[ idx ];
		}

		//敵ID取得
		public int getEnemyID( BATTLE5_MEMBER_TYPE member_type )
		{
			// The result of getMemberData is used without a null check, so member_type must map to
			// a slot. The method returns -1 when the slot has no enemy member or no battle data.
			MemberData member_data = getMemberData( member_type );
			if( member_data.enemy == null )
			{
				return -1;
			}
			if( member_data.enemy.battle_data == null )
			{
				return -1;
			}
			return member_data.enemy.battle_data.data.enemyid;
		}

		//継続待ち待機人数取得
		public int getContinueWaitNum()
		{
			int num = 0;
			for( sbyte i = 0 ; i < Const.BATTLE5_USER_MAX ; i++ )
			{
				// Walks the user slots in order, starting at FRONT_CENTER.
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.FRONT_CENTER + i);

				MemberData member_data = getMemberData( member_type );
				// The wait state is judged per member by MemberData.isContinueWait.
				if( member_data.isContinueWait() )
				{
					num++;
				}
			}
			return num;
		}
		//継続待ち待機リスト取得
		public BATTLE5_MEMBER_TYPE[] getContinueWaitList()
		{
			// Same walk as getContinueWaitNum, but it collects the member types in slot order
			// instead of counting them.
			List< BATTLE5_MEMBER_TYPE > list = new List< BATTLE5_MEMBER_TYPE >();
			for( sbyte i = 0 ; i < Const.BATTLE5_USER_MAX ; i++ )
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.FRONT_CENTER + i);

				MemberData member_data = getMemberData( member_type );
				if( member_data.isContinueWait() )
				{
					list.Add( member_type );
				}
			}
			return list.ToArray();
		}

		//ドロップ報酬情報取得(直撃ドロップかどうか指定)
		public RewardInfo[] getDropRewardInfos( bool is_direct )
		{
			// Only enemy slots whose is_valid_dead_bit is set contribute drops. With is_direct
			// true only direct drops are kept; with false every drop is kept. The result is an
			// empty array when nothing qualifies.
			List< RewardInfo > reward_list = new List< RewardInfo >();
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				MemberData member_data = m_member_datas[ i ];
				if( member_data.enemy == null )
				{
					continue;
				}
				if( !member_data.enemy.is_valid_dead_bit )
				{
					continue;
				}

				for( int j = 0 ; j < member_data.enemy.drop_data_list.Count ; j++ )
				{
					DropData drop_data = member_data.enemy.drop_data_list[ j ];
					if( is_direct && !drop_data.is_direct )
					{
						continue;
					}
					reward_list.Add( drop_data.reward_info );
				}
			}

			return reward_list.ToArray();
		}



		//--- 戦闘終了条件取得 ---

		//戦闘終了条件取得
		public bool getBattleEndOrder( ref BattleEndOrderData end_order_data )
		{
			// Only story battles supply an end condition. In every other mode the method returns
			// false and leaves end_order_data untouched.
			switch( m_battle_mode )
			{
				//ストーリー戦
				case BATTLE5_MODE.STORY:
					{
						//戦闘終了条件はメインストーリー／サブストーリー双方ともBattleStartReceiveDataと同じ
						//参照するCSVを切り替えるだけ
						StoryBattleCsvData btl_csv = ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.btl_csvdata;
						if( btl_csv != null )
						{
							// turn and enemy_hp_per are narrowed to short when copied.
							end_order_data.turn			= (short)btl_csv.endcondition.turn;
							end_order_data.enemy_hp_per	= (short)btl_csv.endcondition.enemy_hp_per;
							end_order_data.is_user_hp_zero	= btl_csv.endcondition.is_user_hp_zero;
							return true;
						}
					}
					break;
			}

			return false;
		}



		//--- パラメータ設定 ---

		//カードバトルデータの設定
		public void setCardBattleData( BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, int card_id, int card_lv )
		{
			// Only slots that have a user member are accepted, but the card itself is taken from
			// the arthur member.
			MemberData member_data = getMemberData( member_type );
			if( member_data == null )
			{
				return;
			}

			if( member_data.user == null )
			{
				return;
			}
			
			CardBattleData card_data = member_data.arthur.getCardBattleData( card_type );

			// Builds a minimal CardInfo with lv_max equal to lv, one skill level entry and one
			// empty passive, then converts it into the battle data.
			CardInfo card_info = new CardInfo();
			card_info.cardid    = card_id;
			card_info.lv        = card_lv;
			card_info.lv_max    = card_lv;
			card_info.skill_lv  = new short[1];
			card_info.passive   = new PassiveInfo[1];
			for( int i = 0 ; i < card_info.passive.Length ; i++ )
			{
				card_info.passive[ i ] = new PassiveInfo();
			}

			card_data.info = card_info;

			// The CardInfo is stored first, because the conversion reads from card_data.info.
			BattleDefs.cnvCardInfo2CardData( ref card_data.data, card_data.info );
		}

		//戦闘終了取得
		public void setBattleEnd( BATTLE_END btl_end )
		{
			// Maps BATTLE_END onto BATTLE_END_TYPE one to one; any value not listed becomes
			// EVENT_END.
			switch( btl_end )
			{
				case BATTLE_END.STAY:        setBattleEndType( BATTLE_END_TYPE.STAY );           break;
				case BATTLE_END.USER_WIN:    setBattleEndType( BATTLE_END_TYPE.USER_WIN );       break;
				case BATTLE_END.ENEMY_WIN:   setBattleEndType( BATTLE_END_TYPE.ENEMY_WIN );      break;
				case BATTLE_END.DRAW:   setBattleEndType( BATTLE_END_TYPE.DRAW );      break;
				default:                setBattleEndType( BATTLE_END_TYPE.EVENT_END );      break;
			}
		}

		//戦闘終了取得(種別指定)
		public void setBattleEndType( BATTLE_END_TYPE btl_end_type )
		{
			end_type    = btl_end_type;
			// is_end is true for every end type except STAY.
			is_end      = ( btl_end_type != BATTLE_END_TYPE.STAY );
		}



		//--- 通知処理 ---

		//ターン切替タイミング通知
		public void notifyTurnPhase()
		{
			// Forwards the turn switch to the hand of each user slot; other slots are skipped.
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				MemberData member_data = m_member_datas[ i ];
				//ユーザーでは無い時はスルー
				if( member_data.user == null )
				{
					continue;
				}
				member_data.user.hand_data.notifyTurnPhase();
			}
		}

		//ユーザー攻撃終了通知
		public void notifyUserAttackEnd()
		{
			// Same walk as notifyTurnPhase, forwarding the end of the user attack instead.
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				MemberData member_data = m_member_datas[ i ];
				//ユーザーでは無い時はスルー
				if( member_data.user == null )
				{
					continue;
				}

				member_data.user.hand_data.notifyUserAttackEnd();
			}
		}

		//復活通知
		public void notifyRevive( BATTLE5_MEMBER_TYPE member_type )
		{
			{
				// Only a null slot is guarded against, not a null user, so member_type must be a
				// user slot. The data flag is set before the model is told.
				MemberData member_data = getMemberData( member_type );
				if( member_data != null )
				{
					member_data.user.is_gameover = false;
				}
			}
			{
				// The model side is optional: nothing happens when there is no BattleModelManage
				// instance, no model info or no control.
				if( BattleManageBase<BattleModelManage>.instance != null )
				{
					BattleModelManage.ModelInfo model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( member_type );
					if( model_info != null && model_info.control != null )
					{
						model_info.control.notifyRevive();
					}
				}
			}
		}

		//ゲームオーバー通知
		public void notifyGameOver( BATTLE5_MEMBER_TYPE member_type )
		{
			{
				// Mirrors notifyRevive with the flag set to true; member_type must again be a user
				// slot.
				MemberData member_data = getMemberData( member_type );
				if( member_data != null )
				{
					member_data.user.is_gameover = true;
				}
			}
			{
				if( BattleManageBase<BattleModelManage>.instance != null )
				{
					BattleModelManage.ModelInfo model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( member_type );
					if( model_info != null && model_info.control != null )
					{
						model_info.control.notifyGameOver();
					}
				}
			}
		}

		//ルームに戻った通知
		public void notifyRoomComeback()
		{
			// Empties the buff list of every slot and the hand of every user slot. The buff_data
			// member of each slot is used without a null check.
			for( int i = 0 ; i < m_member_datas.Length ; i++ )
			{
				MemberData member_data = m_member_datas[ i ];

				//バフデータの初期化
				member_data.buff_data.buff_list.Clear();

				//ハンドデータの初期化
				if( member_data.user != null )
				{
					member_data.user.hand_data.clear();
				}
			}
		}
		

		//--- 内部関数 ---


		//デッキ情報取得
		private DeckInfo getDeckInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			// The player always gets the selected deck. Other user members get a deck only in
			// EXPLORE, STORY and PVP; every other case returns null.
			CardMgr card_mgr = ServiceLocator< CardMgr >.getInstance;
			if( card_mgr != null )
			{
				if( BattleDefs.isPlayerMemberType( member_type ) )
				{
					return card_mgr.select_deck;
				}
				else if( BattleDefs.isUserMember( member_type ) )
				{
					switch( m_battle_mode )
					{
						//探検 / ストーリー / PvP
						case BATTLE5_MODE.EXPLORE:		//break through
						case BATTLE5_MODE.STORY:		//break through
						case BATTLE5_MODE.PVP:			//break through
							{
								//メンバ―IDはFRONT_CENTER <- PLAYER <- SIDEBACK の順なのでキャラタイプに変換する
								int idx = member_type - BATTLE5_MEMBER_TYPE.FRONT_CENTER;
								// The offset from FRONT_CENTER skips the player's position, so the
								// non-player members number 1, 2, and so on.
								if( member_type > BattleDefs.getPlayerMemberType() )
								{
									idx--;
								}
								sbyte member_id = (sbyte)(1 + idx);
								// Member ids at or above the player's own arthur type move up by
								// one. For example, if the player's type is 2, member 1 stays 1
								// and member 2 becomes 3, so no member repeats the player's
								// character.
								if( member_id >= card_mgr.select_deck_arthur_type )
								{
									member_id++;	//既に自分が使っているキャラタイプには被らない
								}

								switch( m_battle_mode )
								{
									case BATTLE5_MODE.EXPLORE:		//break through
									case BATTLE5_MODE.STORY:
										{
											return card_mgr.GetValidDeckInfo( member_id );
										}

									case BATTLE5_MODE.PVP:
										{
											List< DeckInfo > deck_list = ( TSingleton< PvPMgr >.getInstance == null ) ? null : TSingleton< PvPMgr >.getInstance.mp_select_deck_list;
											// deck_list is used without a null check, so PvPMgr
											// and its deck list must exist. With no deck of a
											// matching arthur_type the switch falls through to
											// return null.
											for( int i = 0 ; i < deck_list.Count ; i++ )
											{
												DeckInfo deck_info = deck_list[ i ];
												if( deck_info.arthur_type == member_id )
												{
													return deck_info;
												}
											}
										}
										break;
								}
							}
							break;
					}
				}
			}

			return null;
		}

		//パートナー情報取得
		private PartnerInfo getPartnerInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					if( !BattleDefs.isPlayerMemberType( member_type ) )
					{
						int idx = member_type - BATTLE5_MEMBER_TYPE.SIDEBACK;
						// The partner list is indexed by the offset from SIDEBACK; the player slot
						// is excluded, so it never reaches this lookup.
						return ( TSingleton< TeamBtMgr >.getInstance == null ) ? null : TSingleton< TeamBtMgr >.getInstance.mp_select_partner_list[ idx ];
					}

					break;
			}

			return null;
		}
		//パートナーデッキ情報取得
		private PartnerDeckInfo getPartnerDeckInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					if( !BattleDefs.isPlayerMemberType( member_type ) )
					{
						TeamBattleSoloStartReceiveData solo_start_data = ( TSingleton< TeamBtMgr >.getInstance == null ) ? null : TSingleton< TeamBtMgr >.getInstance.mp_solo_start_data;
						if( solo_start_data != null )
						{
							int idx = member_type - BATTLE5_MEMBER_TYPE.SIDEBACK;
							// Same SIDEBACK offset as getPartnerInfo, here into the partner_deck
							// of the solo start data.
							return solo_start_data.partner_deck[ idx ];
						}
					}

					break;
			}

			return null;
		}
		//PvP的エネミーデッキ情報取得
		private PvpEnemyDeckInfo getPvpEnemyDeckInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			switch( m_battle_mode )
			{
				//PvP
				case BATTLE5_MODE.PVP:
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						PvpStartReceiveData pvp_start_data = ( TSingleton< PvPMgr >.getInstance == null ) ? null : TSingleton< PvPMgr >.getInstance.mp_pvp_start_data;
						if( pvp_start_data != null )
						{
							int idx = member_type - BATTLE5_MEMBER_TYPE.ENEMY1;
							// Enemy slots are indexed by their offset from ENEMY1.
							return pvp_start_data.pvp_enemy_deck[ idx ];
						}
					}

					break;
			}

			return null;
		}




		//デッキ カード情報取得
		private CardInfo[] getDeckCardInfos( BATTLE5_MEMBER_TYPE member_type )
		{
			CardInfo[] card_info = null;

			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					// In explore, partner members get a deck rebuilt from the solo start data. The
					// player has no partner deck, so it drops to the normal deck below.
					PartnerDeckInfo partner_deck_info = getPartnerDeckInfo( member_type );
					if( partner_deck_info != null )
					{
						// Builds DECK_CARD_MAX entries; setupArthur reads BATTLE5_CARD_DECK_MAX of
						// them, so DECK_CARD_MAX must not be smaller.
						card_info = new CardInfo[ Const.DECK_CARD_MAX ];
						for( int i = 0 ; i < Const.DECK_CARD_MAX ; i++ )
						{
							PartnerCardInfo partner_card_info = partner_deck_info.deck[ i ];
							CardInfo card_info_tmp = new CardInfo();
							card_info_tmp.cardid     = partner_card_info.cardid;
							card_info_tmp.lv         = partner_card_info.lv;
							card_info_tmp.love       = partner_card_info.love;
							card_info_tmp.skill_lv   = partner_card_info.skill_lv;
							card_info[ i ]   = card_info_tmp;
						}
						return card_info;
					}
					break;

				//ストーリー
				case BATTLE5_MODE.STORY:
					{
						// A story deck found in the CSV is returned as is; when none is found the
						// member falls back to the normal deck.
						StoryMgr.DeckCsvData deck_data = ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.getDeckCsvData( member_type );
						if( deck_data != null )
						{
							return deck_data.card_infos;
						}
					}
					break;

				//チーム戦
				case BATTLE5_MODE.TEAMBATTLE:
					// In team battles only the player gets cards; everyone else gets null here.
					if( !BattleDefs.isPlayerMemberType( member_type ) )
					{
						return null;
					}
					break;

				//PvP
				case BATTLE5_MODE.PVP:
					// PvP enemies use only the opponent's deck, with cardid and lv copied and
					// nothing else, or null. PvP user members fall through to the normal deck.
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						PvpEnemyDeckInfo pvp_deck_info = getPvpEnemyDeckInfo( member_type );
						if( pvp_deck_info != null )
						{
							card_info = new CardInfo[ Const.DECK_CARD_MAX ];
							for( int i = 0 ; i < Const.DECK_CARD_MAX ; i++ )
							{
								PvpEnemyCardInfo pvp_card_info = pvp_deck_info.cards[ i ];
								CardInfo card_info_tmp = new CardInfo();
								card_info_tmp.cardid = pvp_card_info.cardid;
								card_info_tmp.lv = pvp_card_info.lv;
								card_info[ i ] = card_info_tmp;
							}
							return card_info;
						}
						return null;
					}
					break;
			}

			//探検/ストーリー/PvP以外は
			//もしくは上記でパートナーデッキ情報が作られなかった時には
			//通常のデッキを参照
			if( card_info == null )
			{
				// Each card is looked up by the unique id stored in the deck.
				DeckInfo deck_info = getDeckInfo( member_type );
				if( deck_info != null )
				{
					CardMgr card_mgr = ServiceLocator< CardMgr >.getInstance;

					card_info = new CardInfo[ Const.DECK_CARD_MAX ];
					for( int i = 0 ; i < Const.DECK_CARD_MAX ; i++ )
					{
						card_info[ i ] = card_mgr.GetCardInfoFromUniqID( deck_info.card_uniqid[ i ] );
					}
				}
			}

			return card_info;
		}


		//EnemyのSKILLDATAセットアップ
		private void setEnemySkillData( ref EnemySkillData enemy_skill_data, EnemyLevelupCsvData.SKILL skill )
		{
			//スキルデータ
			BattleDefs.cnvSkillCsvData2SkillData( ref enemy_skill_data.skill, skill.id, skill.lv );

			//データ
			enemy_skill_data.priority				= skill.priority;
			// The scalar skill fields are copied straight from the CSV skill row; only the order
			// block below depends on whether an AI row is found.
			enemy_skill_data.target_type			= skill.target_type;
			enemy_skill_data.consume_action_num		= skill.consume_action_num;
			enemy_skill_data.exec_max				= skill.exec_max;
			enemy_skill_data.exec_rate				= skill.exec_rate;
			enemy_skill_data.is_rate_failed_add_flag = skill.is_rate_failed_add_flag;

			//オーダー
			EnemyAIOrderCsvData ai_data = ( TSingleton< EnemyAIOrderDataContainer >.getInstance == null ) ? null : TSingleton< EnemyAIOrderDataContainer >.getInstance.getEnemyAIOrderCsvData( skill.ai_id );
			// When no AI row matches ai_id, the order is reset to NULL and zeros, so a reused
			// skill struct keeps nothing from an earlier enemy.
			if( ai_data != null )
			{
				enemy_skill_data.order.party			= ai_data.party;
				enemy_skill_data.order.hp_low			= ai_data.hp.low;
				enemy_skill_data.order.hp_high			= ai_data.hp.high;
				enemy_skill_data.order.parent_hp_low	= ai_data.hp.parent_low;
				enemy_skill_data.order.parent_hp_high	= ai_data.hp.parent_high;
				// The ten turn values and ten loop_turn values are narrowed to short, so the AI
				// row needs ten entries in each array and three trigger params.
				enemy_skill_data.order.turn0			= (short)ai_data.turn.turn[0];
				enemy_skill_data.order.turn1			= (short)ai_data.turn.turn[1];
				enemy_skill_data.order.turn2			= (short)ai_data.turn.turn[2];
				enemy_skill_data.order.turn3			= (short)ai_data.turn.turn[3];
				enemy_skill_data.order.turn4			= (short)ai_data.turn.turn[4];
				enemy_skill_data.order.turn5			= (short)ai_data.turn.turn[5];
				enemy_skill_data.order.turn6			= (short)ai_data.turn.turn[6];
				enemy_skill_data.order.turn7			= (short)ai_data.turn.turn[7];
				enemy_skill_data.order.turn8			= (short)ai_data.turn.turn[8];
				enemy_skill_data.order.turn9			= (short)ai_data.turn.turn[9];
				enemy_skill_data.order.loop_turn0		= (short)ai_data.turn.loop_turn[0];
				enemy_skill_data.order.loop_turn1		= (short)ai_data.turn.loop_turn[1];
				enemy_skill_data.order.loop_turn2		= (short)ai_data.turn.loop_turn[2];
				enemy_skill_data.order.loop_turn3		= (short)ai_data.turn.loop_turn[3];
				enemy_skill_data.order.loop_turn4		= (short)ai_data.turn.loop_turn[4];
				enemy_skill_data.order.loop_turn5		= (short)ai_data.turn.loop_turn[5];
				enemy_skill_data.order.loop_turn6		= (short)ai_data.turn.loop_turn[6];
				enemy_skill_data.order.loop_turn7		= (short)ai_data.turn.loop_turn[7];
				enemy_skill_data.order.loop_turn8		= (short)ai_data.turn.loop_turn[8];
				enemy_skill_data.order.loop_turn9		= (short)ai_data.turn.loop_turn[9];
				enemy_skill_data.order.loop_turn_turn	= ai_data.turn.loop_turn_turn;
				enemy_skill_data.order.trigger			= ai_data.trigger.trigger;
				enemy_skill_data.order.trigger_param0	= ai_data.trigger.param[ 0 ];
				enemy_skill_data.order.trigger_param1	= ai_data.trigger.param[ 1 ];
				enemy_skill_data.order.trigger_param2	= ai_data.trigger.param[ 2 ];
			}
			else
			{
				enemy_skill_data.order.party			= ENEMY_AI_ORDER_PARTY.NULL;
				enemy_skill_data.order.hp_low			= 0;
				enemy_skill_data.order.hp_high			= 0;
				enemy_skill_data.order.parent_hp_low	= 0;
				enemy_skill_data.order.parent_hp_high	= 0;
				enemy_skill_data.order.turn0			= 0;
				enemy_skill_data.order.turn1			= 0;
				enemy_skill_data.order.turn2			= 0;
				enemy_skill_data.order.turn3			= 0;
				enemy_skill_data.order.turn4			= 0;
				enemy_skill_data.order.turn5			= 0;
				enemy_skill_data.order.turn6			= 0;
				enemy_skill_data.order.turn7			= 0;
				enemy_skill_data.order.turn8			= 0;
				enemy_skill_data.order.turn9			= 0;
				enemy_skill_data.order.loop_turn0		= 0;
				enemy_skill_data.order.loop_turn1		= 0;
				enemy_skill_data.order.loop_turn2		= 0;
				enemy_skill_data.order.loop_turn3		= 0;
				enemy_skill_data.order.loop_turn4		= 0;
				enemy_skill_data.order.loop_turn5		= 0;
				enemy_skill_data.order.loop_turn6		= 0;
				enemy_skill_data.order.loop_turn7		= 0;
				enemy_skill_data.order.loop_turn8		= 0;
				enemy_skill_data.order.loop_turn9		= 0;
				enemy_skill_data.order.loop_turn_turn	= 0;
				enemy_skill_data.order.trigger			= ENEMY_AI_ORDER_TRIGGER.NULL;
				enemy_skill_data.order.trigger_param0	= 0;
				enemy_skill_data.order.trigger_param1	= 0;
				enemy_skill_data.order.trigger_param2	= 0;
			}
			
		}

		//ユーザ関連データのセットアップ
		private bool setUserData( MemberData member_data, BATTLE5_MEMBER_TYPE member_type, int cost_initial )
		{
			// Without a GameMgr or user info the user id falls back to 1. PvP enemies overwrite it
			// further down.
			UserInfo                    user_info           = ( TSingleton<GameMgr>.getInstance == null ) ? null : TSingleton<GameMgr>.getInstance.user_info;
			if( user_info != null )
			{
				member_data.arthur.user_data.userid = user_info.userid;
			}
			else
			{
				member_data.arthur.user_data.userid = 1;
			}

			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					{
						// For the explore player both lookups return null, so the player skips
						// this block and is filled from the normal deck at the end.
						PartnerInfo         partner_info        = getPartnerInfo( member_type );
						PartnerDeckInfo     partner_deck_info   = getPartnerDeckInfo( member_type );


						if( partner_info != null && partner_deck_info != null )
						{
							// hp and hp_max both start at the deck HP value, so members begin at
							// full health.
							member_data.arthur.user_data.hp                     = partner_deck_info.hp;
							member_data.arthur.user_data.hp_max                 = partner_deck_info.hp;
							member_data.arthur.user_data.atkp                   = partner_deck_info.atkp;
							member_data.arthur.user_data.intp                   = partner_deck_info.intp;
							member_data.arthur.user_data.mndp                   = partner_deck_info.mndp;
							member_data.arthur.user_data.job_type               = (JOB_TYPE)partner_deck_info.job_type;
							member_data.arthur.user_data.arthur_type            = (ARTHUR_TYPE)partner_deck_info.arthur_type;
							member_data.arthur.user_data.cost_initial           = cost_initial;
							member_data.name									= partner_info.name;
							member_data.arthur.user_data.costume_id             = partner_deck_info.avatar.costumeid;

							return true;
						}
					}
					break;

				//ストーリー
				case BATTLE5_MODE.STORY:
					{
						StoryMgr.DeckCsvData deck_data = ( TSingleton<StoryMgr>.getInstance == null ) ? null : TSingleton<StoryMgr>.getInstance.getDeckCsvData( member_type );
						if( deck_data != null )
						{
							member_data.arthur.user_data.hp                     = deck_data.hp;
							member_data.arthur.user_data.hp_max                 = deck_data.hp;
							member_data.arthur.user_data.atkp                   = deck_data.atkp;
							member_data.arthur.user_data.intp                   = deck_data.intp;
							member_data.arthur.user_data.mndp                   = deck_data.mndp;
							member_data.arthur.user_data.job_type               = deck_data.job_type;
							member_data.arthur.user_data.arthur_type            = deck_data.arthur_type;
							member_data.arthur.user_data.cost_initial           = cost_initial;
							member_data.name                                    = deck_data.name;
							// Story members always use costume 0.
							member_data.arthur.user_data.costume_id             = 0;

							return true;
						}
					}
					break;

				//チーム戦
				case BATTLE5_MODE.TEAMBATTLE:
					{
						// Team battles return from inside this case, true or false, and never
						// reach the normal-deck fallback; HP starts at hp_max of the room member.
						if( TSingleton< BattlesvMgr >.getInstance != null )
						{
							RoomMemberInfo room_member_info = TSingleton< BattlesvMgr >.getInstance.GetRoomMemberInfo( member_type );
							if( room_member_info != null )
							{
								member_data.arthur.user_data.hp                     = room_member_info.hp_max;
								member_data.arthur.user_data.hp_max                 = room_member_info.hp_max;
								member_data.arthur.user_data.atkp                   = room_member_info.atkp;
								member_data.arthur.user_data.intp                   = room_member_info.intp;
								member_data.arthur.user_data.mndp                   = room_member_info.mndp;
								member_data.arthur.user_data.job_type               = (JOB_TYPE)room_member_info.job_type;
								member_data.arthur.user_data.arthur_type            = (ARTHUR_TYPE)room_member_info.arthur_type;
								member_data.arthur.user_data.cost_initial           = cost_initial;
								member_data.name                                    = room_member_info.name;
								member_data.arthur.user_data.costume_id             = room_member_info.costume_id;

								return true;
							}
						}
						return false;
					}

				//PvP
				case BATTLE5_MODE.PVP:
					// Only PvP enemies are handled here; PvP user members break out and use the
					// normal deck.
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						PvpStartReceiveData pvp_start_data			= ( TSingleton< PvPMgr >.getInstance == null ) ? null : TSingleton< PvPMgr >.getInstance.mp_pvp_start_data;
						PvpEnemyDeckInfo    pvp_enemy_deck_info     = getPvpEnemyDeckInfo( member_type );

						if( pvp_start_data != null )
						{
							member_data.arthur.user_data.userid         = pvp_start_data.enemy_info.userid;
						}

						if( pvp_enemy_deck_info != null )
						{
							member_data.arthur.user_data.hp                     = pvp_enemy_deck_info.hp;
							member_data.arthur.user_data.hp_max                 = pvp_enemy_deck_info.hp;
							member_data.arthur.user_data.atkp                   = pvp_enemy_deck_info.atkp;
							member_data.arthur.user_data.intp                   = pvp_enemy_deck_info.intp;
							member_data.arthur.user_data.mndp                   = pvp_enemy_deck_info.mndp;
							member_data.arthur.user_data.job_type               = (JOB_TYPE)pvp_enemy_deck_info.job_type;
							member_data.arthur.user_data.arthur_type            = (ARTHUR_TYPE)pvp_enemy_deck_info.arthur_type;
							member_data.arthur.user_data.cost_initial           = cost_initial;
							// The display name is looked up in the string table by arthur_type -
							// 1, so arthur type 3 reads entry 2.
							member_data.name                                    = StrTable.getString( StrTable.MAIN_ID.STORY, 1, (int)member_data.arthur.user_data.arthur_type - 1 );
							member_data.arthur.user_data.costume_id             = pvp_enemy_deck_info.avatars.costumeid;

							return true;
						}
						return false;
					}
					break;
			}

			//探検／ストーリー以外／PvP以外は通常デッキを参照
			CardMgr card_mgr = ServiceLocator< CardMgr >.getInstance;
			if( card_mgr != null )
			{
				DeckInfo deck_info = getDeckInfo( member_type );
				if( deck_info != null )
				{
					AvatarInfo  avatar_info = card_mgr.GetAvatarDataInfo( deck_info.arthur_type );

					member_data.arthur.user_data.hp                     = card_mgr.GetDeckHp( deck_info );
					member_data.arthur.user_data.hp_max                 = member_data.arthur.user_data.hp;
					member_data.arthur.user_data.atkp                   = card_mgr.GetDeckAtk( deck_info );
					member_data.arthur.user_data.intp                   = card_mgr.GetDeckInt( deck_info );
					member_data.arthur.user_data.mndp                   = card_mgr.GetDeckMnd( deck_info );
					member_data.arthur.user_data.job_type               = (JOB_TYPE)deck_info.job_type;
					member_data.arthur.user_data.arthur_type            = (ARTHUR_TYPE)deck_info.arthur_type;
					member_data.arthur.user_data.cost_initial           = cost_initial;
					member_data.arthur.user_data.costume_id             = ( avatar_info == null ) ? 0 : avatar_info.costumeid;
					// Only the player outside PvP shows the account name, taken from GameMgr
					// without a null check. Everyone else, including the player in PvP, shows the
					// name from the string table for their arthur type.
					if( BattleDefs.isPlayerMemberType( member_type ) && m_battle_mode != BATTLE5_MODE.PVP )
					{
						member_data.name                                = TSingleton< GameMgr >.getInstance.user_info.name;
					}
					else
					{
						member_data.name                                = StrTable.getString( StrTable.MAIN_ID.STORY, 1, (int)member_data.arthur.user_data.arthur_type - 1 );
					}

					return true;
				}
			}

			return false;
		}

		//メンバパラメータのセットアップ(User)
		private bool setupArthur( int idx, int cost_initial )
		{
			// Index i gives member type 1 + i, the same rule initialize uses. PvP enemies arrive
			// with idx BATTLE5_USER_MAX + i.
			BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + idx);

			// The slot is read through the singleton instance rather than through this object.
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if( member_data == null )
			{
				return false;
			}
			// Slots without an arthur member are refused before any data is written.
			if( member_data.arthur == null )
			{
				return false;
			}


			//------------------------------------------------
			//    ユーザー情報

			//ユーザー基本パラメータの作成
			if( !setUserData( member_data, member_type, cost_initial ) )
			{
				return false;
			}
			// Current HP is set to the starting HP that setUserData stored.
			member_data.hp = member_data.arthur.user_data.hp;

			//この時点のHPを現在の状態にしておく
			member_data.param_base.set(
				member_data.arthur.user_data.hp_max,
				member_data.arthur.user_data.atkp,
				member_data.arthur.user_data.intp,
				member_data.arthur.user_data.mndp,
				0,
				0
			);
			// param_base and param receive the same values; users get 0 for def and mdef.
			member_data.param.set(
				member_data.arthur.user_data.hp_max,
				member_data.arthur.user_data.atkp,
				member_data.arthur.user_data.intp,
				member_data.arthur.user_data.mndp,
				0,
				0
			);

			//------------------------------------------------
			//    カード情報


			CardInfo[]  card_info   = null;

			switch( m_battle_mode )
			{
				//探検 / ストーリー / PvP
				case BATTLE5_MODE.EXPLORE :		//break through
				case BATTLE5_MODE.STORY :		//break through
				case BATTLE5_MODE.PVP :			//break through
					// getDeckCardInfos may return null; cards are then left as they were after the
					// clear.
					card_info =	getDeckCardInfos( member_type );
					break;


				//チーム戦
				case BATTLE5_MODE.TEAMBATTLE:
					// Team battles load cards only for the player, and only when the room has info
					// for that member.
					if( TSingleton< BattlesvMgr >.getInstance != null && TSingleton< BattlesvMgr >.getInstance.GetRoomMemberInfo( member_type ) != null )
					{
						//プレイヤーのみ
						if( BattleDefs.isPlayerMemberType( member_type ) )
						{
							card_info = getDeckCardInfos( member_type );
						}
					}
					break;
			}

			//カード情報の設定
			if( card_info != null )
			{
				// Card type 1 + i takes deck entry i, for BATTLE5_CARD_DECK_MAX cards.
				for( int i = 0 ; i < Const.BATTLE5_CARD_DECK_MAX ; i++ )
				{
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)(1 + i);

					CardBattleData card_data = member_data.arthur.getCardBattleData( card_type );
					//CSV情報
					card_data.info = card_info[ i ];
					//CSVをもとにデータへ割合を掛けて変換
					BattleDefs.cnvCardInfo2CardData( ref card_data.data, card_data.info );
				}
			}

			return true;
		}

		//メンバパラメータのセットアップ(EnemyPartyData)
		private bool setupEnemyBattleData( EnemyPartyCsvData enemy_party_data, int idx)
		{
			// Enemy slot idx is the member type at offset idx from FRONT_CENTER_E.
			BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.FRONT_CENTER_E + idx);

			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if( member_data == null )
			{
				return false;
			}
			// Slots without an enemy member, or with missing enemy or level-up CSV rows, are
			// refused and stay cleared.
			if( member_data.enemy == null )
			{
				return false;
			}

			EnemyPartyCsvData.ENEMY enemy_data = enemy_party_data.enemy[ idx ];

			//エネミーCSVの取得
			EnemyCsvData enemy_csv = TSingleton<EnemyDataContainer>.getInstance.getEnemyCsvData( enemy_data.id );
			if( enemy_csv == null )
			{
				return false;
			}

			//エネミーレベルアップCSVの取得
			EnemyLevelupCsvData enemy_level_up_csv = TSingleton<EnemyLevelupDataContainer>.getInstance.getEnemyLevelupCsvData( enemy_data.id, enemy_data.lv );
			if( enemy_level_up_csv == null )
			{
				return false;
			}
			
			//戦闘情報作成
			List< TeamBattleSoloDropInfo > drops = new List< TeamBattleSoloDropInfo >();

			switch( m_battle_mode )
			{
				//探検
				case BATTLE5_MODE.EXPLORE:
					{
						//条件に合うドロップ情報を引っ張ってきておく
						TeamBattleSoloStartReceiveData solo_start_data = ( TSingleton< TeamBtMgr >.getInstance == null ) ? null : TSingleton< TeamBtMgr >.getInstance.mp_solo_start_data;
						// battle_idx is checked against the battles array before it is used as an
						// index.
						if( solo_start_data != null && TSingleton< BattleMgr >.getInstance.battle_idx < solo_start_data.battles.Length )
						{
							TeamBattleSoloBattleInfo battle_info = solo_start_data.battles[ TSingleton<BattleMgr>.getInstance.battle_idx ];
							if( battle_info.drop != null )
							{
								for( int i = 0 ; i < battle_info.drop.Length ; i++ )
								{
									TeamBattleSoloDropInfo drop = battle_info.drop[ i ];
									// Only drops tagged for this enemy's party index are
									// collected.
									if( idx != drop.enemy_idx )
									{
										continue;
									}
									drops.Add( drop );
								}
							}
						}
					}
					break;
			}


			//バトルデータ作成
			EnemyBattleData battle_data = member_data.enemy.battle_data;

			//セットアップ
			member_data.name						= enemy_csv.name;
			member_data.enemy.is_boss               = enemy_csv.isBoss();

			battle_data.data.enemyid                = enemy_csv.id;							//ID

			// Each stat is the base value plus the level-up bonus. For example, a base HP of 1000
			// with a level-up bonus of 200 gives hp and hp_max of 1200.
			battle_data.data.hp                     = enemy_csv.hp + enemy_level_up_csv.param.hp;											//HP
			battle_data.data.hp_max                 = battle_data.data.hp;																	//HP最大値

			battle_data.data.atkp                   = enemy_csv.atkp + enemy_level_up_csv.param.atkp;										//腕力
			battle_data.data.intp                   = enemy_csv.intp + enemy_level_up_csv.param.intp;										//知力
			battle_data.data.mndp                   = enemy_csv.mndp + enemy_level_up_csv.param.mndp;										//精神力

			battle_data.data.def                    = enemy_csv.def + enemy_level_up_csv.param.def;											//防御力
			battle_data.data.mdef                   = enemy_csv.mdef + enemy_level_up_csv.param.mdef;										//魔法防御力

			battle_data.data.damage_down            = enemy_csv.dmg_cut + enemy_level_up_csv.param.dmg_cut;									//ダメージカット率
			// attr_rates is read at indices 1 through 9 and bad_statuss at 1 through 9 below, so
			// both arrays need at least ten entries.
			battle_data.data.attr_rate_fire         = (short)enemy_level_up_csv.attr_rates[ 1 ];			//属性耐久(火)
			battle_data.data.attr_rate_ice          = (short)enemy_level_up_csv.attr_rates[ 2 ];			//属性耐久(氷)
			battle_data.data.attr_rate_wind         = (short)enemy_level_up_csv.attr_rates[ 3 ];			//属性耐久(風)
			battle_data.data.attr_rate_light        = (short)enemy_level_up_csv.attr_rates[ 4 ];			//属性耐久(光)
			battle_data.data.attr_rate_dark         = (short)enemy_level_up_csv.attr_rates[ 5 ];			//属性耐久(暗)
			battle_data.data.attr_rate_earth        = (short)enemy_level_up_csv.attr_rates[ 6 ];			//属性耐久(土)
			battle_data.data.attr_rate_thunder      = (short)enemy_level_up_csv.attr_rates[ 7 ];			//属性耐久(雷)
			battle_data.data.attr_rate_water        = (short)enemy_level_up_csv.attr_rates[ 8 ];			//属性耐久(水)
			battle_data.data.attr_rate_neutral      = (short)enemy_level_up_csv.attr_rates[ 9 ];			//属性耐久(無)

			battle_data.data.bad_status_regist_rate_stan		    = (short)enemy_level_up_csv.bad_statuss[1];
			battle_data.data.bad_status_regist_rate_silence			= (short)enemy_level_up_csv.bad_statuss[2];
			battle_data.data.bad_status_regist_rate_charm			= (short)enemy_level_up_csv.bad_statuss[3];
			battle_data.data.bad_status_regist_rate_poison			= (short)enemy_level_up_csv.bad_statuss[4];
			battle_data.data.bad_status_regist_rate_burn			= (short)enemy_level_up_csv.bad_statuss[5];
			battle_data.data.bad_status_regist_rate_freeze			= (short)enemy_level_up_csv.bad_statuss[6];
			battle_data.data.bad_status_regist_rate_bleed			= (short)enemy_level_up_csv.bad_statuss[7];
			battle_data.data.bad_status_regist_rate_under_mine		= (short)enemy_level_up_csv.bad_statuss[8];
			battle_data.data.bad_status_regist_rate_weakness		= (short)enemy_level_up_csv.bad_statuss[9];

			//属性
			battle_data.data.attr = enemy_csv.attr;

			//ターンあたりのアクション可能回数
			battle_data.data.turn_action_num = enemy_level_up_csv.turn_action_num;

			//親エネミー番号
			battle_data.data.parent_idx = enemy_data.parent_idx;

			//------- ドロップ情報をセットアップ -------
			if( drops.Count > 0 )
			{
				// Matching drop entries are applied in list order using the same battle_data
				// calls. An entry with no drops calls resetDropInfo instead.
				for( int drop_idx = 0 ; drop_idx < drops.Count ; drop_idx++ )
				{
					TeamBattleSoloDropInfo drop_data = drops[ drop_idx ];

					if( drop_data.drops == null )
					{
						battle_data.resetDropInfo();
					}
					else
					{
						battle_data.setDropNum( drop_data.drops.Length );		//可能性のある報酬アイテムの数

						for( int i = 0 ; i < drop_data.drops.Length ; i++ )
						{
							RewardInfo drop_info = drop_data.drops[ i ];

							battle_data.setDropInfo( i, (RewardInfo)drop_info );
						}
					}
				}
			}
			else
			{
				//ドロップ情報が無かったらデフォルトを設定
				battle_data.resetDropInfo();
			}

			//------- スキルをセットアップ -------
			//通常
			for( int i = 0 ; i < battle_data.skill_datas.Length ; i++ )
			{
				// The number of skills comes from battle_data.skill_datas, so the level-up row
				// must supply at least that many.
				setEnemySkillData( ref battle_data.skill_datas[ i ], enemy_level_up_csv.skills[ i ] );
			}
			//パッシブ
			BattleDefs.cnvSkillCsvData2SkillData( ref battle_data.passive_skill_data, enemy_level_up_csv.passive_skill.id, enemy_level_up_csv.passive_skill.lv );


			//モデルID
			battle_data.model_id	= enemy_csv.model_id;


			//------- メンバパラメータをセットアップ -------
			member_data.attr		= battle_data.data.attr;
			member_data.effect_scale= enemy_csv.effect_scale;
			// Enemies start at full HP.
			member_data.hp			= battle_data.data.hp_max;
			member_data.enemy.hp_bar_num = enemy_level_up_csv.hp_bar_num;

			//この時点のHPを現在の状態にしておく
			member_data.param_base.set
			(
				battle_data.data.hp_max,
				battle_data.data.atkp,
				battle_data.data.intp,
				battle_data.data.mndp,
				battle_data.data.def,
				battle_data.data.mdef
			);
			// param_base and param receive the same values, including def and mdef from the
			// combined CSV stats.
			member_data.param.set
			(
				battle_data.data.hp_max,
				battle_data.data.atkp,
				battle_data.data.intp,
				battle_data.data.mndp,
				battle_data.data.def,
				battle_data.data.mdef
			);

			return true;
		}
	}
}
