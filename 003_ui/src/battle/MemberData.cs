/*
 * Keeps the state of one battle participant: its element, current HP, base and buffed stats, buffs
 * and effect scale, plus mode-specific sub-objects. The User and Arthur sub-objects hold
 * player-side data, and Enemy holds enemy-side data. initialize decides which sub-objects exist
 * from the battle mode and member type. clear resets whichever of them exist, along with the
 * shared stats. Enemy also records reward drops and tracks which of them have already been granted
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace battle {
	/// ====================================
	/// ■ メンバーデータ
	/// ====================================
	public class MemberData {

		//===== public =====
	
		public User		user;
		public Arthur	arthur;
		public Enemy	enemy;
		public ATTR		attr;
		/// <summary>
		/// Current HP; isDead compares it against param.hp_max, not param_base.
		/// </summary>
		public int		hp;
		public PARAM	param_base;					//バフ計算なし(effect　happening　 に注意)
		public PARAM	param;						//バフ計算あり(effect　happening　 に注意)
		public string	name = string.Empty;
		public BuffData	buff_data = new BuffData();
		public float effect_scale = 1.0f;			//エフェクトスケール

		//走破・真夜中に潜む亜種弁慶用雑魚敵スポーン判定
		public bool enable_target = true;

		//= カメラ位置指定用 =
		public Transform	target_transfrom;		//プレイヤー側は固定位置

		//=============================== メソッド
		public bool initialize( BATTLE5_MEMBER_TYPE member_type, BATTLE5_MODE battle_mode ){

			// In EXPLORE, TEAMBATTLE and STORY, user members get User and Arthur, enemy members
			// get Enemy, and other types get nothing. PVP gives User and Arthur to every member
			// type. Other modes create nothing, yet the method still returns true.
			switch ( battle_mode ){
				case BATTLE5_MODE.EXPLORE:
				case BATTLE5_MODE.TEAMBATTLE:
				case BATTLE5_MODE.STORY:
					if ( BattleDefs.isUserMember( member_type ) ){
						user = new User();
						arthur = new Arthur();
					}else
					if ( BattleDefs.isEnemyMember( member_type ) ){
						enemy = new Enemy();
						enemy.battle_data.initialize();
					}
					break;
				case BATTLE5_MODE.PVP:
					user = new User();
					arthur = new Arthur();
					break;
			}

			return true;
		}

		/// <summary>
		/// Sub-objects are reset but not set to null, so the shape chosen by initialize survives.
		/// name, enable_target and target_transfrom are left as they are.
		/// </summary>
		public void clear(){
			if ( user != null ){
				user.clear();
			}
			if ( arthur != null ){
				arthur.clear();
			}
			if ( enemy != null ){
				enemy.clear();
			}
			attr = ATTR.NULL;
			hp = 0;
			param_base.clear();
			param.clear();
			buff_data.clear();
			effect_scale = 1.0f;
		}

		public bool isDead(){
			// A hp_max of zero or less counts as stats not set, so the member is never dead in
			// that case. This holds right after clear(), even though hp is 0.
			if ( param.hp_max <= 0 ){
				return false;
			}
			return ( hp <= 0 ) ? true : false;
		}

		public bool isContinueWait(){
			if ( user == null ){
				return false;
			}
			// Only members with a User can wait for a continue: dead, but not yet game over.
			return ( !user.is_gameover && isDead() ) ? true : false;
		}

		public struct PARAM {
			public int	hp_max;
			public int	atkp;
			public int	intp;
			public int	mndp;
			public int	def;
			public int	mdef;

			public void clear(){
				hp_max = 0;
				atkp = 0;
				intp = 0;
				mndp = 0;
				def = 0;
				mdef = 0;
			}

			public void set( int _hp_max, int _atkp, int _intp, int _mndp, int _def, int _mdef ){
				hp_max = _hp_max;
				atkp = _atkp;
				intp = _intp;
				mndp = _mndp;
				def = _def;
				mdef = _mdef;
			}
		}
		//============================================================
		public class User {
			//===== public =====
			public bool			is_gameover;
			public UserHandData	hand_data = new UserHandData(); 

			//=============================== メソッド
			public User(){
				hand_data.initialize();
			}

			public void clear(){
				hand_data.clear();
				is_gameover = false;
			}
		}

		//============================================================
		public class Arthur {
			//===== public =====
			public UserData			user_data;
			public CardBattleData[]	cardbattle_datas = new CardBattleData[ Const.BATTLE5_CARD_DECK_MAX ]; 

			//=============================== メソッド
			public Arthur(){
				// Every slot is filled here, so getCardBattleData never returns an empty slot for
				// an in-range type.
				for (int n=0 ; n<cardbattle_datas.Length ; n++){
					CardBattleData cardbattle_data = new CardBattleData();
					cardbattle_data.initialize();
					cardbattle_datas[n] = cardbattle_data;
				}
			}

			public void clear() {
				// clear replaces user_data with a fresh object and marks it with userid -1 rather
				// than reusing it.
				user_data = new UserData();
				user_data.userid = -1;

				for (int n=0 ; n<cardbattle_datas.Length ; n++){
					cardbattle_datas[n].clear();
				}

			}

			public CardBattleData getCardBattleData( BATTLE5_CARD_TYPE card_type ) {
				// Card types are 1-based, so type 1 maps to index 0. A type of 0 or less gives
				// null, and so does any num at or above the deck size; for example, with a deck
				// max of 5, type 6 gives num 5 and returns null.
				int num = (int)card_type - 1;
				if ( num < 0 ){
					return null;
				}
				if ( num >= Const.BATTLE5_CARD_DECK_MAX ){
					return null;
				}
				return cardbattle_datas[ num ];
			}
		}

		//============================================================
		public class Enemy {
			//===== public =====
			public bool					is_boss;
			public EnemyBattleData		battle_data = new EnemyBattleData();
			public int					hp_bar_num = 1;
			public bool 				is_valid_dead_bit;
			public List<DropData>		drop_data_list = new List<DropData>();

			//=============================== メソッド
			public Enemy(){
			}

			public void clear() {
				battle_data.clear();
				hp_bar_num = 1;
				is_valid_dead_bit = false;
				drop_data_list.Clear();
			}

			public BATTLE5_MEMBER_TYPE getParentMemberType(){
				if ( battle_data == null ){
					return BATTLE5_MEMBER_TYPE.NONE;
				}
				// parent_idx is 1-based and 0 or less means no parent. A parent_idx of 1 maps to
				// ENEMY_START and 3 maps to ENEMY_START+2.
				if ( battle_data.data.parent_idx <= 0 ){
					return BATTLE5_MEMBER_TYPE.NONE;
				}

				int n = battle_data.data.parent_idx-1;
				return (BATTLE5_MEMBER_TYPE)( BATTLE5_MEMBER_TYPE.ENEMY_START + n );
			}

			public void addDropData( REWARD_TYPE reward_type, int reward_typeid, int num ) {

				Dbg.LogBattle("■addDropData: " + reward_type + " reward_typeid=" + reward_typeid + " num=" + num,true);

				// Card rewards are rejected only when the id is exactly 0, items when it is 0 or
				// less; other reward types skip the id check. A non-positive num is rejected for
				// every type.
				switch ( reward_type ){
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:
						if ( reward_typeid == 0 ){
							return;
						}
						break;
					case REWARD_TYPE.ITEM:
						if ( reward_typeid <= 0 ){
							return;
						}
						break;
				}
				if ( num <= 0 ){
					return;
				}

				DropData drop_data = new DropData();
				drop_data.reward_info.type			= (int)reward_type;
				drop_data.reward_info.reward_typeid	= reward_typeid;
				drop_data.reward_info.num			= num;
				drop_data.is_direct					= false;	//デフォルトは　逃げ時は　バトル終了処理で追加する

				switch ( reward_type ){
					case REWARD_TYPE.ITEM:
						//アイテムだけは　バトル終了時に　代入するとリザルト表示が出来ないので　これだけ即時直接　代入する
						drop_data.is_direct = true;
						break;
				}
				drop_data_list.Add( drop_data );
				Dbg.LogBattle("■enemyid= " + battle_data.data.enemyid + " drop count=" + drop_data_list.Count, true );
			}

			//終了した時点で　該当するリワードドロップ情報を　直接付与する
			public void endDropDataDirect( REWARD_TYPE reward_type, int reward_typeid, int num ) {
				// Only the first matching entry not yet marked direct is flagged. Duplicate drops
				// with the same type, id and num are therefore consumed one per call, and a call
				// with no match changes nothing.
				foreach ( DropData drop_data in drop_data_list ){
					if ( drop_data.is_direct ){
						continue;
					}
					if ( drop_data.reward_info.type != (int)reward_type ){
						continue;
					}
					if ( drop_data.reward_info.reward_typeid != reward_typeid ){
						continue;
					}
					if ( drop_data.reward_info.num != num ){
						continue;
					}
					//該当分は　直接　付与したので　対象としない
					drop_data.is_direct = true;
					break;
				}
			}

		}
	}
}
