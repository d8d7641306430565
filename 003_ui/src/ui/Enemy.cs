/*
 * Drives the battle UI for one enemy or enemy part. It mirrors that enemy's HP, buffs, break
 * state, targeting and charge from the battle's member data into an HP set and into 2D effects
 * that load asynchronously. It also plays scripted sequences for break, damage, heal, revive and
 * buff events. initialize must succeed before updateHP, updateAttr and the notify methods do
 * anything, since they return early while member data is null. Most direct methods load a script
 * by file name through _loadScriptor, fill its named variables and start it, and they return null
 * when loading fails. Status keeps two flag sets: state_flags follows HP at once, while
 * statedirect_flags tracks what has already been shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		/////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		/**
		 * @brief バトル中の敵UI
		 */
		public class Enemy : ui.common.Group
		{
			/////////////////////////////////////////
			// サブクラス.

			/**
			 * @brief ステータス情報
			 */
			public class Status
			{
				/// <summary>
				/// Held by value inside Status. Code such as m_status.target.state = x changes it
				/// in place only because target is a field reached through the Status class
				/// reference; copying the struct out first would lose the change.
				/// </summary>
				public struct TARGET
				{
					public EnemyTargetCsvData target_data;		// ターゲティング対象.
					public Enemy.TARGET_STATE state;			// ターゲット状態.


					/// <summary>
					/// Resets to no target data and OFF, the state setTarget treats as showing no
					/// target effect.
					/// </summary>
					public void initialize()
					{
						this.target_data = null;
						this.state = Enemy.TARGET_STATE.OFF;
					}
				}

				/// <summary>
				/// Also a value type, so it is changed in place through m_status.charge.
				/// updateCharge shows the charge effect only while turn is above 0.
				/// </summary>
				public struct CHARGE
				{
					public int turn;							// 処理チャージターン数.
					public int role_id;							// チャージした役ID.

					/// <summary>
					/// turn 0 turns the charge effect off in updateCharge; role_id is set to -1
					/// here.
					/// </summary>
					public void initialize()
					{
						this.turn	= 0;
						this.role_id	= -1;
					}
				}

				public int hp = 0;								// HP.
				public global::battle.BuffData buff_data	= new global::battle.BuffData();	// バフデータ.
				/// <summary>
				/// Bit set built from STATUS_STATE values through Global.convValuesToFlags. It is
				/// read by isState, and is_live depends on its BREAK bit.
				/// </summary>
				public uint state_flags						= 0;	// ステートフラグ.
				/// <summary>
				/// Same bit layout as state_flags, but the BREAK bit is raised only by directBreak
				/// and cleared by setHP when HP is positive. It therefore lags behind state_flags
				/// until the break has been played.
				/// </summary>
				public uint statedirect_flags				= 0;	// ステート演出用フラグ.
				public TARGET target;							// ターゲット対象.
				public CHARGE charge;							// チャージ.


				/// <summary>
				/// Clears both flag sets under mask 0xff and resets HP, buffs, target and charge.
				/// release calls this, so a reused instance starts with no BREAK bit, which means
				/// is_live is true again.
				/// </summary>
				public void initialize()
				{
					this.hp = 0;
					this.buff_data.clear();
					Global.setFlags(ref this.state_flags,  0, 0xff);
					Global.setFlags(ref this.statedirect_flags,  0, 0xff);
					this.target.initialize();
					this.charge.initialize();
				}

				/// <summary>
				/// Example: hp 0 gives breaked true, so BREAK is set in state_flags and
				/// statedirect_flags is left as it was. hp 5 gives a value of 0 under the BREAK
				/// mask, so BREAK is cleared in both sets.
				/// </summary>
				public void setHP(int hp)
				{
					bool breaked = (hp <= 0);	// ブレイクしたか.
					uint state_flags				= (breaked ? Global.convValuesToFlags(battle.Enemy.STATUS_STATE.BREAK) : 0);
					uint state_flags_mask			= Global.convValuesToFlags(battle.Enemy.STATUS_STATE.BREAK);
					this.hp = hp;
					Global.setFlags(ref this.state_flags, state_flags, state_flags_mask);
					// A break is not mirrored into statedirect_flags here; only directBreak raises
					// that bit.
					if(!breaked)
					{
						Global.setFlags(ref this.statedirect_flags, state_flags, state_flags_mask);
					}
				}

				/// <summary>
				/// True when the state's bit is present in state_flags. With convValuesToFlags
				/// mapping each value to a bit, one call tests exactly one state.
				/// </summary>
				public bool isState(Enemy.STATUS_STATE state)
				{
					return ((Global.convValuesToFlags(state) & this.state_flags) != 0);
				}

				public bool isStateDirect(Enemy.STATUS_STATE state)
				{
					return ((Global.convValuesToFlags(state) & this.statedirect_flags) != 0);
				}
			}

			public enum STATUS_STATE
			{
				SPAWN,
				BREAK,

			}

			public enum TARGET_STATE
			{
				OFF,
				ON_LOW,
				ON,

			}



			/////////////////////////////////////////
			// メンバ変数
			protected MemberData			m_member_data			= null;				// メンバーデータ.
			/// <summary>
			/// The member slot this UI shows. It is NONE after release and until initialize
			/// succeeds.
			/// </summary>
			protected BATTLE5_MEMBER_TYPE	m_member_type			= BATTLE5_MEMBER_TYPE.NONE;	// メンバータイプ.
			/// <summary>
			/// NONE marks a parent enemy (see is_parent). Any other value means this UI is a part
			/// belonging to that parent.
			/// </summary>
			protected BATTLE5_MEMBER_TYPE	m_parent_member_type	= BATTLE5_MEMBER_TYPE.NONE;	// 親メンバータイプ.
			protected GameObject			m_obj					= null;				// 親敵の生成先オブジェクト.
			protected EnemyHPSet			m_hpset					= null;				// 親敵のHPセット.
			/// <summary>
			/// Created once and reused. release resets its contents rather than replacing it.
			/// </summary>
			protected Enemy.Status			m_status				= new Enemy.Status();			// ステータス情報.
			/// <summary>
			/// At most one target effect is kept. Every change of target state destroys the old one
			/// before a new one is requested.
			/// </summary>
			protected GameObject			m_target_fx				= null;				// UI用ターゲットエフェクト.
			protected GameObject			m_charge_fx				= null;				// UI用チャージエフェクト.
			// ダイレクト筐体.
			// ダイレクトで Root を切め替えるとき用.
			// ヒエラルキからの探索時に使用.
			// ダイレクトルートは排他でアクティブ/非アクティブになるため.
			protected GameObject			m_root_obj				= null;				// Root オブジェクト.
			/// <summary>
			/// Folder prefixes that _loadScriptor puts in front of each script file name. Each
			/// prefix gives one candidate CSV path.
			/// </summary>
			protected List<string>			m_head_path_list		= new List<string>();	// ヘッダーパスリスト.

			// 敵スポーンファイルパス.
			protected static readonly string DIRECT_ENEMY_SPAWN_FILE_PATH		= "enemy_spawn";
			// 親敵ブレイクファイルパス.
			protected static readonly string DIRECT_ENEMY_BREAK_FILE_PATH		= "enemy_break";
			// パーツ敵ブレイクファイルパス.
			protected static readonly string DIRECT_PART_BREAK_FILE_PATH		= "enemy_part_break";
			// 敵ダメージファイルパス.
			protected static readonly string DIRECT_ENEMY_DAMAGE_FILE_PATH		= "enemy_damage";
			// 敵回復ファイルパス.
			protected static readonly string DIRECT_ENEMY_HEAL_FILE_PATH		= "enemy_heal";
			// 敵復活ファイルパス.
			protected static readonly string DIRECT_ENEMY_REVIVE_FILE_PATH		= "enemy_revive";
			// 敵バフファイルパス.
			protected static readonly string DIRECT_ENEMY_BUFF_FILE_PATH		= "enemy_buff";
			// 敵バフ解除ファイルパス.
			protected static readonly string DIRECT_ENEMY_BUFFRELEASE_FILE_PATH	= "enemy_buffrelease";
			// 敵バフ効果回数ファイルパス.
			protected static readonly string DIRECT_ENEMY_BUFFEFFECTCOUNT_FILE_PATH_FMT	= "enemy_buffeffectcount_{0:d3}";

			// 2D フラグ値名称.
			protected static readonly string	DIRECT_IS_2D_VALUE_NAME			= "is_2d";
			// 名称値名称.
			protected static readonly string	DIRECT_NAME_VALUE_NAME			= "name";
			// メンバータイプ値名称.
			protected static readonly string	DIRECT_MEMBER_TYPE_VALUE_NAME	= "member_type";
			// ターゲット名称値名称.
			protected static readonly string	DIRECT_TARGET_NAME_VALUE_NAME	= "target_name";
			// ターゲット数値名称.
			protected static readonly string	DIRECT_TARGET_COUNT_VALUE_NAME	= "target_count";
			// ダメージ値名称.
			protected static readonly string	DIRECT_DAMAGE_VALUE_NAME		= "damage";
			// 回復値名称.
			protected static readonly string	DIRECT_HEAL_VALUE_NAME			= "heal";

			// バフ値名称.
			protected static readonly string	DIRECT_BUFF_VALUE_NAME			= "buff";
			// バフ種類値名称.
			protected static readonly string	DIRECT_BUFF_KIND_VALUE_NAME		= "buff_kind";
			// バフ失敗フラグ値名称.
			protected static readonly string	DIRECT_BUFF_FAILED_VALUE_NAME	= "buff_failed";
			// バフ解除失敗フラグ値名称.
			protected static readonly string	DIRECT_BUFFRELEASE_FAILED_VALUE_NAME	= "buffrelease_failed";
			// バフ効果回数値名称.
			protected static readonly string	DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME	= "buffeffect_rest_count";

			// HP値名称.
			protected static readonly string	DIRECT_HP_VALUE_NAME			= "hp";
			// 属性値名称.
			protected static readonly string	DIRECT_ATTR_VALUE_NAME			= "attr";
			// 属性補正値名称.
			protected static readonly string	DIRECT_ATTR_RATE_VALUE_NAME		= "attr_rate";
			// 会心フラグ値名称.
			protected static readonly string	DIRECT_CRITICAL_VALUE_NAME		= "critical";
			// 物理フラグ値名称.
			protected static readonly string	DIRECT_PHYSICS_VALUE_NAME		= "physics";
			// 表示フラグ値名称.
			protected static readonly string	DIRECT_IS_DISPMSG_VALUE_NAME	= "is_dispmsg";

			/// <summary>
			/// Variable names below are the keys passed to Scriptor.setValue. Each must match the
			/// name used inside the script files.
			/// </summary>
			protected static readonly string	DIRECT_ENEMY_VALUE_NAME			= "enemy";
			protected static readonly string	DIRECT_ENEMY_ICON_VALUE_NAME	= "enemy_icon";
			protected static readonly string	DIRECT_ENEMY_ANIMICON_VALUE_NAME= "enemy_animicon";
			protected static readonly string	DIRECT_ENEMY_HPSET_VALUE_NAME	= "enemy_hpset";
			protected static readonly string	DIRECT_ENEMY_IS_BOSS_VALUE_NAME	= "enemy_is_boss";
			protected static readonly string	DIRECT_ENEMY_TARGET_POS_VALUE_NAME	= "enemy_tgt_pos";
			protected static readonly string	DIRECT_DISP_POS_VALUE_NAME		= "disp_pos";

			/// <summary>
			/// drop, drop_rank, drop_type and drop_num are filled only by directBreak.
			/// </summary>
			protected static readonly string	DIRECT_DROP_VALUE_NAME			= "drop";
			protected static readonly string	DIRECT_DROP_RANK_VALUE_NAME		= "drop_rank";
			protected static readonly string	DIRECT_DROP_TYPE_VALUE_NAME		= "drop_type";
			protected static readonly string	DIRECT_DROP_NUM_VALUE_NAME		= "drop_num";

			// ターゲットエフェクト名.
			protected static readonly string	TARGET00_FX_NAME				= "ef_Btl_Target_00";
			/// <summary>
			/// Names ending in 00 are used for a parent enemy and names ending in 01 for a part,
			/// chosen through is_parent.
			/// </summary>
			protected static readonly string	TARGET01_FX_NAME				= "ef_Btl_Target_01";
			protected static readonly string	TARGETLOW00_FX_NAME				= "ef_Btl_TargetLow_00";
			protected static readonly string	TARGETLOW01_FX_NAME				= "ef_Btl_TargetLow_01";
			/// <summary>
			/// The Ban effects replace the normal ON effects when the member data has enable_target
			/// false.
			/// </summary>
			protected static readonly string	TARGETBAN00_FX_NAME				= "ef_Btl_TargetBan_00";
			protected static readonly string	TARGETBAN01_FX_NAME				= "ef_Btl_TargetBan_01";
			// チャージエフェクト名.
			protected static readonly string	CHARGE_FX_NAME					= "ef_Btl_EnemySkillCharge_02";



			/////////////////////////////////////////
			// メンバプロパティ.
			/**
			 * @brief メンバータイプを取得.
			 */
			public BATTLE5_MEMBER_TYPE member_type
			{
				get {return this.m_member_type;}
			}

			/**
			 * @brief 親メンバータイプを取得.
			 */
			public BATTLE5_MEMBER_TYPE parent_member_type
			{
				get {return this.m_parent_member_type;}
			}

			/**
			 * @brief 親かどうか.
			 */
			public bool is_parent
			{
				// A parent is an enemy created without a parent slot; both break and target
				// effects branch on this.
				get {return (m_parent_member_type == BATTLE5_MEMBER_TYPE.NONE);}
			}

			/**
			 * @brief インデックスを取得.
			 */
			public int index
			{
				// Turns the member type into a zero-based number by subtracting 5. For example, a
				// member type whose value is 7 gives index 2. A value below 5, such as NONE after
				// release, gives a negative index.
				get {return ((int)this.m_member_type - 5);}
			}

			/**
			 * @brief オブジェクトを取得.
			 */
			public GameObject obj
			{
				get {return this.m_obj;}
			}

			/**
			 * @brief HPセットを取得.
			 */
			public EnemyHPSet hpset
			{
				get {return this.m_hpset;}
			}

			/**
			 * @brief ステータスを取得.
			 */
			public Enemy.Status status
			{
				get {return this.m_status;}
			}

			/**
			 * @brief 生存中かどうか.
			 */
			public bool is_live
			{
				// Reads state_flags rather than statedirect_flags, so an enemy counts as dead as
				// soon as its HP reaches 0, even before any break sequence has played.
				get {return (!this.m_status.isState(Enemy.STATUS_STATE.BREAK));}
			}



			/////////////////////////////////////////////////////////////////////////////////////////////////////
			// params
			/**
			 * @brief		初期化.
			 */
			public virtual bool initialize(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE parent_member_type, int enemy_id, System.Action end_cb)
			{
				// While m_parts_create is false, this call is only saved as a closure that repeats
				// it with the same arguments. The method then returns true without initializing
				// and without calling end_cb.
				if(!this.m_parts_create) {
					this.m_parts_create_cb = () => {initialize(member_type, parent_member_type, enemy_id, end_cb);};

				} else {
					// 解放.
					release();

					// データ取得.
					this.m_member_data = (global::battle.BattleParamMgr.getInstance == null) ? null : global::battle.BattleParamMgr.getInstance.getMemberData(member_type);
					// A null BattleParamMgr instance also lands here, because member data is then
					// set to null.
					if(this.m_member_data == null) {
						// メンバーでなければ初期化失敗.
						return false;
					}
					this.m_member_type			= member_type;
					this.m_parent_member_type	= parent_member_type;

					// The HP set is optional. Without one, only Status is updated, both here and
					// in every setter below.
					if(this.m_hpset != null) {
						this.m_hpset.initialize(
							this.m_member_data.hp
							, this.m_member_data.param.hp_max
							, this.m_member_data.enemy.hp_bar_num
						);
						this.m_hpset.setAttr(this.m_member_data.attr);
					}

					// 代入HP設定.
					setHP(this.m_member_data.hp, this.m_member_data.param.hp_max);

					// end_cb runs only on this successful path, never when the lookup fails.
					if(end_cb != null) {
						end_cb();
					}
				}
				return true;
			}

			/**
			 * @brief 解放.
			 */
			public virtual void release()
			{
				this.m_member_data			= null;
				this.m_member_type			= BATTLE5_MEMBER_TYPE.NONE;
				this.m_parent_member_type	= BATTLE5_MEMBER_TYPE.NONE;
				// m_hpset, m_obj and m_root_obj are not touched here; only per-member state and
				// the two effects are dropped.
				this.m_status.initialize();
				GameObject.Destroy(this.m_target_fx);
				this.m_target_fx = null;
				GameObject.Destroy(this.m_charge_fx);
				this.m_charge_fx = null;
				// Clearing the prefixes means _loadScriptor builds no candidate paths until the
				// list is filled again.
				this.m_head_path_list.Clear();
			}

			/**
			 * @brief HP更新.
			 */
			public void updateHP()
			{
				if(this.m_member_data == null) {
					return;
				}
				setHP(this.m_member_data.hp, this.m_member_data.param.hp_max);
			}

			/**
			 * @brief 属性度更新.
			 */
			public void updateAttr(ATTR attr = ATTR.NULL)
			{
				if(this.m_member_data == null) {
					return;
				}
				if(this.m_hpset != null) {
					// ATTR.NULL, the default, means "use the member's own attribute", so callers
					// pass a value only to override it.
					this.m_hpset.setAttr((attr != ATTR.NULL) ? attr : this.m_member_data.attr);
				}
			}

			/**
			 * @brief ターゲット状態セット.
			 */
			public void setTarget(Enemy.TARGET_STATE target_state)
			{
				// Without a host object nothing changes, not even the stored state.
				if(this.m_obj == null) {
					return;
				}
				// A dead enemy is forced to OFF whatever was asked, and any charge effect is
				// removed through updateCharge.
				if(!this.is_live) {
					this.m_status.target.state = TARGET_STATE.OFF;
					GameObject.Destroy(this.m_target_fx);
					this.m_target_fx = null;
					updateCharge();
					return;
				}
				// Asking again for the current state is a no-op, so the effect is not reloaded and
				// does not flicker.
				if(target_state == this.m_status.target.state) {
					return;
				}
				this.m_status.target.state = target_state;
				GameObject.Destroy(this.m_target_fx);
				this.m_target_fx = null;
				// OFF has no case: destroying the old effect above is all it needs.
				switch(this.m_status.target.state) {
				case TARGET_STATE.ON_LOW:
					EffectMgr.Instance.create2DAsync(
						(this.is_parent) ? TARGETLOW00_FX_NAME : TARGETLOW01_FX_NAME
						, Global.ANCHOR.LT
						, Global.LAYER.N	// NOTE : Camera root にしたほうが表現の幅あがるけど、チュートリアルにフォーカスを当てられないからなし.
						, 0.0f
						, (GameObject fx) => {
							// Effects load asynchronously. By the time this runs the state may
							// have changed, so the result is thrown away unless the state is still
							// ON_LOW. If it is, any effect stored in the meantime is destroyed first
							// so only one target effect exists.
							if(fx == null) {
								return;
							}
							// Discards a result that arrives after the state has changed, so a
							// late effect never shows for the wrong state.
							if(this.m_status.target.state != TARGET_STATE.ON_LOW) {
								GameObject.Destroy(fx);
								return;
							}
							GameObject.Destroy(this.m_target_fx);
							this.m_target_fx = fx;
							this.m_target_fx.transform.localPosition = getTargetPos();
						}
					);
					break;

				case TARGET_STATE.ON:
					string fx_name = (this.is_parent) ? TARGET00_FX_NAME : TARGET01_FX_NAME;
					// With no member data the normal effect name is kept.
					if(this.m_member_data != null) {
						if(!this.m_member_data.enable_target) {
							fx_name = (is_parent) ? TARGETBAN00_FX_NAME : TARGETBAN01_FX_NAME;
						}
					}
					EffectMgr.Instance.create2DAsync(
						fx_name
						, Global.ANCHOR.LT
						, Global.LAYER.N	// NOTE : Camera root にしたほうが表現の幅あがるけど、チュートリアルにフォーカスを当てられないからなし.
						, 0.0f
						, (GameObject fx) => {
							if(fx == null) {
								return;
							}
							// Same late-result check as the ON_LOW callback, but for ON.
							if(this.m_status.target.state != TARGET_STATE.ON) {
								GameObject.Destroy(fx);
								return;
							}
							GameObject.Destroy(this.m_target_fx);
							this.m_target_fx = fx;
							this.m_target_fx.transform.localPosition = getTargetPos();
							// A click handler is attached only when the effect prefab carries a
							// BoxCollider. It calls onClickTarget on this object, so only effects
							// with a collider make the enemy selectable.
							if(this.m_target_fx.GetComponent<BoxCollider>() != null) {
								UIButtonMessage uibuttonmessage = this.m_target_fx.AddComponent<UIButtonMessage>();
								uibuttonmessage.target = this.gameObject;
								uibuttonmessage.trigger = UIButtonMessage.Trigger.OnClick;
								uibuttonmessage.functionName = "onClickTarget";
							}
						}
					);
					break;
				}
				// Runs on every real state change, because the charge effect is shown only while
				// targeted.
				updateCharge();
			}

			/**
			 * @brief HPを設定.
			 */
			public void setHP(int hp, int hp_max)
			{
				if(this.m_hpset != null) {
					this.m_hpset.setHP(hp, hp_max);
				}
				// Status.setHP raises or clears BREAK from the new HP, which in turn changes
				// is_live.
				this.m_status.setHP(hp);
			}

			/**
			 * @brief ダメージを設定.
			 */
			public void setDamage(int num, int hp, ATTR attr, int attr_rate, bool critical)
			{
				if(this.m_hpset != null) {
					this.m_hpset.setDamage(num, hp);
				}
				// hp is the HP after the hit, not the damage. For example, num 30 and hp 0 mark
				// the enemy broken.
				this.m_status.setHP(hp);
			}

			/**
			 * @brief 回復を設定.
			 */
			public void setHeal(int num, int hp)
			{
				if(this.m_hpset != null) {
					this.m_hpset.setHeal(num, hp);
				}
				this.m_status.setHP(hp);
			}

			/**
			 * @brief バフを設定.
			 */
			public void setBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b)
			{
				// The buff is stored first, so the HP set and the checks below see the new buff
				// list.
				this.m_status.buff_data.setBuff(battle_buff, param_flag, attr_flag, buff_params, b);
				if(this.m_hpset != null) {
					this.m_hpset.setBuff(this.m_status.buff_data.getCondList());
				}
				// Only attribute-related buffs need more work; other buffs stop after the HP set
				// refresh.
				switch(battle_buff) {
				case BATTLE_BUFF.ATTR:
					updateAttr();
					break;

				// 属性度表示.
				case BATTLE_BUFF.ATTR_HIDE:
				case BATTLE_BUFF.ATTR_SEE:
					{
						if(this.hpset!=null)
						{	//非表示ままにする
							// Starts from shown and hides only when allowed. An active ATTR_SEE
							// always keeps the attribute shown. Otherwise, ATTR_HIDE, either
							// passive or active, hides it. For example, passive ATTR_HIDE with no
							// ATTR_SEE hides it, and adding ATTR_SEE shows it again.
							this.hpset.setAttrHide(false);
							if(this.m_status.buff_data.isBuff(BATTLE_BUFF.ATTR_SEE)==false)
							{	//効果はリソース依存
								if(
									(this.m_status.buff_data.isPassiveBuff(BATTLE_BUFF.ATTR_HIDE) == true) ||
									(this.m_status.buff_data.isBuff(BATTLE_BUFF.ATTR_HIDE) == true)
								)
								{
									this.hpset.setAttrHide(true);
								}
							}
						}
					}
					break;
				}
			}

			/**
			 * @brief パッシブバフを設定.
			 */
			public void setPassiveBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b)
			{
				// Same flow as setBuff, but the buff is stored as passive and the HP set gets it
				// through setPassiveBuff.
				this.m_status.buff_data.setPassiveBuff(battle_buff, param_flag, attr_flag, buff_params, b);
				if(this.m_hpset != null) {
					this.m_hpset.setPassiveBuff(this.m_status.buff_data.getCondList());
				}
				switch(battle_buff) {
				case BATTLE_BUFF.ATTR:
					updateAttr();
					break;

				// 属性度表示.
				case BATTLE_BUFF.ATTR_HIDE:
				case BATTLE_BUFF.ATTR_SEE:
					{
						if(this.hpset!=null)
						{	//非表示ままにする
							// Uses the same visibility rule as setBuff: an active ATTR_SEE wins
							// over ATTR_HIDE from either source.
							this.hpset.setAttrHide(false);
							if(this.m_status.buff_data.isBuff(BATTLE_BUFF.ATTR_SEE)==false)
							{	//効果はリソース依存
								if(
									(this.m_status.buff_data.isPassiveBuff(BATTLE_BUFF.ATTR_HIDE) == true) ||
									(this.m_status.buff_data.isBuff(BATTLE_BUFF.ATTR_HIDE) == true)
								)
								{
									this.hpset.setAttrHide(true);
								}
							}
						}
					}
					break;
				}
			}

			/**
			 * @brief ターゲット座標取得.
			 */
			virtual public Vector3 getTargetPos()
			{
				// Target and charge effects are placed here. The base value is the origin plus
				// getTargetRevisePos, so overriding either method moves both effects.
				return Vector3.zero + getTargetRevisePos();
			}

			/**
			 * @brief ターゲット座標補正値取得.
			 */
			virtual public Vector3 getTargetRevisePos()
			{
				return Vector3.zero;
			}

			/**
			 * @brief 表示座標取得.
			 */
			virtual public Vector3 getDispPos()
			{
				return Vector3.zero;
			}

			/**
			 * @brief スクリプタ共通値を設定.
			 */
			virtual public void setScriptorCommonValue(ScriptorBase scriptor)
			{
				// プログラムから設定する場合はオーバーライドして書き込んでください.
			}

			/**
			 * @brief ダイレクト：スポーン.
			 */
			virtual public Scriptor directSpawn()
			{
				// プログラムから設定する場合はオーバーライドして書き込んでください.
				return null;
			}

			/**
			 * @brief ダイレクト：ブレイク.
			 */
			virtual public Scriptor directBreak(int drop, int drop_type, int drop_num)
			{
				// The break is recorded in statedirect_flags before the script loads, so the bit
				// is set even when no script is found.
				uint  stateflags_new	= Global.convValuesToFlags(battle.Enemy.STATUS_STATE.BREAK);
				uint stateflags_mask	= Global.convValuesToFlags(battle.Enemy.STATUS_STATE.BREAK);
				Global.setFlags(ref this.status.statedirect_flags, stateflags_new, stateflags_mask);

				Scriptor scriptor = null;
				// A parent plays enemy_break and a part plays enemy_part_break. Both get the same
				// variables.
				if(this.is_parent) {
					if(_loadScriptor(out scriptor, DIRECT_ENEMY_BREAK_FILE_PATH)) {
						// Common values are set before the specific ones, so a specific value with
						// the same name replaces the common one.
						setScriptorCommonValue(scriptor);
						scriptor.setValue(
							DIRECT_ENEMY_HPSET_VALUE_NAME
							, new ScriptorVariableGameObject((this.hpset != null) ? this.hpset.gameObject : null)
						);
						scriptor.setValue(
							DIRECT_DROP_VALUE_NAME
							, new ScriptorVariableInt(drop)
						);
						// drop is also cast to RARITY and converted by
						// CardMgr.convRarity2RarityRank, so the script gets both the raw value and
						// its rank.
						scriptor.setValue(
							DIRECT_DROP_RANK_VALUE_NAME
							, new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop))
						);
						scriptor.setValue(
							DIRECT_DROP_TYPE_VALUE_NAME
							, new ScriptorVariableInt(drop_type)
						);
						scriptor.setValue(
							DIRECT_DROP_NUM_VALUE_NAME
							, new ScriptorVariableInt(drop_num)
						);
						scriptor.start();
					}
				} else {
					if(_loadScriptor(out scriptor, DIRECT_PART_BREAK_FILE_PATH)) {
						setScriptorCommonValue(scriptor);
						scriptor.setValue(
							DIRECT_ENEMY_HPSET_VALUE_NAME
							, new ScriptorVariableGameObject((this.hpset != null) ? this.hpset.gameObject : null)
						);
						scriptor.setValue(
							DIRECT_DROP_VALUE_NAME
							, new ScriptorVariableInt(drop)
						);
						scriptor.setValue(
							DIRECT_DROP_RANK_VALUE_NAME
							, new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop))
						);
						scriptor.setValue(
							DIRECT_DROP_TYPE_VALUE_NAME
							, new ScriptorVariableInt(drop_type)
						);
						scriptor.setValue(
							DIRECT_DROP_NUM_VALUE_NAME
							, new ScriptorVariableInt(drop_num)
						);
						scriptor.start();
					}
				}

				// Null when the script failed to load. Otherwise the started script is returned so
				// the caller can follow it.
				return scriptor;
			}

			/**
			 * @brief ダイレクト：ダメージ.
			 */
			virtual public Scriptor directDamage(int num, int hp, ATTR attr, int attr_rate, bool critical, int cnt, int physics)
			{
				// HP and break state are updated before the script starts, so is_live already
				// reflects this hit while the script plays.
				setDamage(num, hp, attr, attr_rate, critical);

				Scriptor scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_DAMAGE_FILE_PATH)) {
					setScriptorCommonValue(scriptor);
					// cnt goes in as target_count and critical as 1 or 0, since the script
					// variables here are ints or strings.
					scriptor.setValue(
						DIRECT_TARGET_COUNT_VALUE_NAME
						, new ScriptorVariableInt(cnt)
					);
					scriptor.setValue(
						DIRECT_DAMAGE_VALUE_NAME
						, new ScriptorVariableInt(num)
					);
					scriptor.setValue(
						DIRECT_HP_VALUE_NAME
						, new ScriptorVariableInt(hp)
					);
					scriptor.setValue(
						DIRECT_ATTR_VALUE_NAME
						, new ScriptorVariableInt((int)attr)
					);
					scriptor.setValue(
						DIRECT_ATTR_RATE_VALUE_NAME
						, new ScriptorVariableInt(attr_rate)
					);
					scriptor.setValue(
						DIRECT_CRITICAL_VALUE_NAME
						, new ScriptorVariableInt(critical ? 1 : 0)
					);
					scriptor.setValue(
						DIRECT_PHYSICS_VALUE_NAME
						, new ScriptorVariableInt(physics)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief ダイレクト：回復.
			 */
			virtual public Scriptor directHeal(int num, int hp)
			{
				// Heal updates HP first. A positive hp clears BREAK in both flag sets through
				// Status.setHP.
				setHeal(num, hp);

				Scriptor scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_HEAL_FILE_PATH)) {
					setScriptorCommonValue(scriptor);
					scriptor.setValue(
						DIRECT_HEAL_VALUE_NAME
						, new ScriptorVariableInt(num)
					);
					scriptor.setValue(
						DIRECT_HP_VALUE_NAME
						, new ScriptorVariableInt(hp)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief ダイレクト：バフ.
			 */
			virtual public Scriptor directBuff(bool is_dispmsg, string target_name, BATTLE_BUFF buff, BATTLE_BUFF_KIND buff_kind, bool is_failed)
			{
				// Only plays a script. No buff state changes here; setBuff and setPassiveBuff do
				// that.
				Scriptor scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_BUFF_FILE_PATH)) {
					setScriptorCommonValue(scriptor);
					scriptor.setValue(
						DIRECT_IS_DISPMSG_VALUE_NAME
						, new ScriptorVariableInt(is_dispmsg ? 1 : 0)
					);
					scriptor.setValue(
						DIRECT_TARGET_NAME_VALUE_NAME
						, new ScriptorVariableString(target_name)
					);
					scriptor.setValue(
						DIRECT_BUFF_VALUE_NAME
						, new ScriptorVariableInt((int)buff)
					);
					scriptor.setValue(
						DIRECT_BUFF_KIND_VALUE_NAME
						, new ScriptorVariableInt((int)buff_kind)
					);
					scriptor.setValue(
						DIRECT_BUFF_FAILED_VALUE_NAME
						, new ScriptorVariableInt(is_failed ? 1 : 0)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief ダイレクト：バフ解除.
			 */
			virtual public Scriptor directBuffRelease(bool is_dispmsg, string target_name, bool is_failed)
			{
				Scriptor scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_BUFFRELEASE_FILE_PATH)) {
					setScriptorCommonValue(scriptor);
					scriptor.setValue(
						DIRECT_IS_DISPMSG_VALUE_NAME
						, new ScriptorVariableInt(is_dispmsg ? 1 : 0)
					);
					scriptor.setValue(
						DIRECT_TARGET_NAME_VALUE_NAME
						, new ScriptorVariableString(target_name)
					);
					scriptor.setValue(
						DIRECT_BUFFRELEASE_FAILED_VALUE_NAME
						, new ScriptorVariableInt(is_failed ? 1 : 0)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief ダイレクト：復活.
			 */
			virtual public Scriptor directRevive(int num, int hp)
			{
				// The host object is made active again before HP is restored, so the revived enemy
				// is shown during the script.
				obj.SetActive(true);
				// Goes through setHeal, so a positive hp clears BREAK in both flag sets and
				// is_live becomes true.
				setHeal(num, hp);

				Scriptor scriptor = null;
				if(_loadScriptor(out scriptor, DIRECT_ENEMY_REVIVE_FILE_PATH)) {
					setScriptorCommonValue(scriptor);
					scriptor.setValue(
						DIRECT_HEAL_VALUE_NAME
						, new ScriptorVariableInt(num)
					);
					scriptor.setValue(
						DIRECT_HP_VALUE_NAME
						, new ScriptorVariableInt(hp)
					);
					scriptor.setValue(
						DIRECT_ENEMY_HPSET_VALUE_NAME
						, new ScriptorVariableGameObject((this.hpset != null) ? this.hpset.gameObject : null)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief ダイレクト：バフ効果回数.
			 */
			virtual public Scriptor directBuffEffectCount(BATTLE_BUFF buff, int rest_count)
			{
				Scriptor scriptor = null;
				// The file name comes from the buff value padded to three digits. For example, a
				// buff value of 7 gives enemy_buffeffectcount_007.
				if(_loadScriptor(out scriptor, string.Format(DIRECT_ENEMY_BUFFEFFECTCOUNT_FILE_PATH_FMT, (int)buff))) {
					setScriptorCommonValue(scriptor);
					scriptor.setValue(
						DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME
						, new ScriptorVariableInt(rest_count)
					);
					scriptor.start();
				}
				return scriptor;
			}

			/**
			 * @brief Rootオブジェクトを設定.
			 */
			public virtual void setRootObj(GameObject root)
			{
				this.m_root_obj = root;
			}

			/**
			 * @brief Rootオブジェクトを取得.
			 */
			public virtual GameObject getRootObj()
			{
				return this.m_root_obj;
			}


			/////////////////////////////////////////////////////////////////////////////////////////////////////
			// event.
			/**
			 * @brief ターゲットがクリックされたときのコールバック.
			 */
			public void onClickTarget()
			{
				// Reached through the UIButtonMessage added in setTarget. It takes the player's
				// last selected hand.
				MemberData player_member = global::battle.BattleParamMgr.getInstance.getPlayerMemberData();
				UserHandData.Hand hand = player_member.user.hand_data.getLastSelectHand();
				// With no selected hand the click does nothing: no target is set and no sound
				// plays.
				if(hand == null) {
					return;
				}
				// Sets this enemy's member type as the hand's target, then plays the decide sound
				// and notifies HandSet, ArthurPanelSet and EnemySet in turn.
				player_member.user.hand_data.setHandTarget(hand.card_type, member_type);
				Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE, 1.0f);
				TMonoBehaviourSingleton<HandSet>.Instance.notifyTargetDecide();
				TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetDecide();
				TMonoBehaviourSingleton<EnemySet>.Instance.notifyTargetDecide();
			}

			/**
			 * @brief カムバック通知.
			 */
			public virtual void notifyComeback()
			{
				// Rebuilds HP and buffs from member data. Unlike notifyBtlDbgCmd, it also drops
				// targeting and resets charge.
				if(this.m_member_data == null) {
					return;
				}
				setHP(this.m_member_data.hp, this.m_member_data.param.hp_max);
				// Replaces the whole local buff state with the member's buffs instead of applying
				// single changes.
				this.m_status.buff_data.setAllBuff(this.m_member_data.buff_data);
				if(this.m_hpset != null) {
					this.m_hpset.setBuff(this.m_status.buff_data.getCondList());
				}
				// Forcing OFF here also removes the charge effect through updateCharge, before the
				// charge turn is reset.
				setTarget(TARGET_STATE.OFF);
				this.m_status.charge.initialize();
			}

			/**
			 * @brief バトルデバッグコマンド通知.
			 */
			public virtual void notifyBtlDbgCmd()
			{
				// Same resync of HP and buffs as notifyComeback, but targeting and charge are left
				// as they are.
				if(this.m_member_data == null) {
					return;
				}
				setHP(this.m_member_data.hp, this.m_member_data.param.hp_max);
				this.m_status.buff_data.setAllBuff(this.m_member_data.buff_data);
				if(this.m_hpset != null) {
					this.m_hpset.setBuff(this.m_status.buff_data.getCondList());
				}
			}

			/////////////////////////////////////////////////////////////////////////////////////////////////////
			// local.
			protected void updateCharge()
			{
				// The old charge effect is always removed first. A new one is requested only if
				// the enemy is alive, targeted and charge.turn is above 0.
				GameObject.Destroy(this.m_charge_fx);
				this.m_charge_fx = null;
				if(!this.is_live) {
					return;
				}
				if(this.m_status.target.state == TARGET_STATE.OFF) {
					return;
				}
				if(this.m_status.charge.turn <= 0){
					return;
				}
				EffectMgr.Instance.create2DAsync(
					CHARGE_FX_NAME
					, Global.ANCHOR.LT
					, Global.LAYER.N	// NOTE : Camera root にしたほうが表現の幅あがるけど、チュートリアルにフォーカスを当てられないからなし.
					, 0.0f
					, (GameObject fx) => {
						if(fx == null) {
							return;
						}
						// Any charge effect stored in the meantime is removed. The new one is kept
						// only if targeting and charge turns still allow it, so at most one charge
						// effect remains.
						GameObject.Destroy(this.m_charge_fx);
						if(this.m_status.target.state == TARGET_STATE.OFF || this.m_status.charge.turn <= 0) {
							GameObject.Destroy(fx);
							return;
						}
						this.m_charge_fx = fx;
						this.m_charge_fx.transform.localPosition = getTargetPos();
					}
				);
			}

			/**
			 * @brief スクリプタを読み込む.
			 */
			protected bool _loadScriptor(out Scriptor scriptor, string file_name)
			{
				// scriptor is null on every false return, so callers may test either the result or
				// the out value.
				scriptor = null;
				if(string.IsNullOrEmpty(file_name)) {
					return false;
				}
				ScriptorMgr scriptr_mgr			= ScriptorMgr.getInstance;
				List<string> loadcsv_path_list	= new List<string>();
				// The scriptor is created before loading. On failure it is removed from the
				// manager again, so it is not left registered.
				scriptor = scriptr_mgr.createScriptor<BattleScriptor>(file_name);
				// Each prefix in m_head_path_list gives one candidate path. For example, prefixes
				// "a/" and "b/" with enemy_heal give "a/enemy_heal" and "b/enemy_heal". An empty
				// list passes an empty array.
				for(int i = 0; i < this.m_head_path_list.Count; i++) {
					loadcsv_path_list.Add(m_head_path_list[i] + file_name);
				}
				if(scriptor.loadCSV(
						loadcsv_path_list.ToArray()
						, null
					)
				) {
					return true;
				}
				scriptr_mgr.removeScriptor(scriptor);
				scriptor = null;
				return false;
			}
		}
	}
}
