							/*
							 * Declares the plain data shapes that the battle code exchanges: enums
							 * for results, camera and continue modes, and value-type records for
							 * cards, enemies, skills, hands, NPC decision rows and the player.
							 * None of the structs has methods or arrays. Every repeated item is a
							 * numbered field, so each record has a fixed layout and code reaches
							 * slot n only by naming its field. Records nest by value, so a
							 * SkillData holds five SkillExtendData, each holding five
							 * SkillRoleData, and copying one CardData copies two such trees.
							 */
							namespace battle
							{
								/// <summary>
								/// USER_WIN is 1, so the members without values count on from it:
								/// ENEMY_WIN is 2, EVENT_END 3 and DRAW 4.
								/// </summary>
								public enum BATTLE_END_TYPE : int
								{
									USER_WIN = 1,
									ENEMY_WIN,
									EVENT_END,
									DRAW,
									/// <summary>
									/// STAY is listed last but holds 0, the value of
									/// default(BATTLE_END_TYPE), so a freshly zeroed field reads as
									/// STAY rather than as any outcome.
									/// </summary>
									STAY = 0
								}
								/// <summary>
								/// No explicit values, so Root is 0, Enemy 1 and Player 2, and Root
								/// is the default.
								/// </summary>
								public enum CAMERA_PARENT : int
								{
									Root,
									Enemy,
									Player
								}
								/// <summary>
								/// FREE starts at 1, which makes PREMIUM 2 and COIN 3, while NONE
								/// is pinned to 0, so an unset mode reads as NONE.
								/// </summary>
								public enum CONTINUE_MODE : int
								{
									FREE = 1,
									PREMIUM,
									COIN,
									NONE = 0
								}
								/// <summary>
								/// turn and enemy_hp_per are short, so values above 32767 do not
								/// fit; the user-HP flag is a real bool, unlike the int and short
								/// flags elsewhere in this file.
								/// </summary>
								public struct BattleEndOrderData
								{
									public short turn;
									public short enemy_hp_per;
									public bool is_user_hp_zero;
								}
								/// <summary>
								/// Holds two full SkillData values, each carrying 25 SkillRoleData,
								/// plus a ProfileData, so assigning or passing a CardData by value
								/// copies all of them.
								/// </summary>
								public struct CardData
								{
									public int cardid;
									public int hp;
									public int lv;
									public RARITY rarity;
									
									public SkillData normal_skill;
									public SkillData bonus_skill;
									
									public ProfileData profile;
								}
								/// <summary>
								/// hp, atkp, intp and mndp each come as a triple of base value,
								/// limit and love_max_bonus; the struct only stores them and
								/// enforces no limit itself.
								/// </summary>
								public struct CardParamBaseData
								{
									public int hp;
									public int hp_limit;
									public int hp_love_max_bonus;
									public int atkp;
									public int atkp_limit;
									public int atkp_love_max_bonus;
									public int intp;
									public int intp_limit;
									public int intp_love_max_bonus;
									public int mndp;
									public int mndp_limit;
									public int mndp_love_max_bonus;
									public int lv_max;
									public int love_max;
								}
								/// <summary>
								/// Carries the same four stats as CardParamBaseData, with one value
								/// each and no limit or bonus fields.
								/// </summary>
								public struct CardParamCalcResultData
								{
									public int hp;
									public int atkp;
									public int intp;
									public int mndp;
								}
								/// <summary>
								/// Five card-type fields and five target fields with matching
								/// digits; with no indexer, a loop over slots has to switch on the
								/// index to reach each field.
								/// </summary>
								public struct CardPlayData
								{
									public BATTLE5_CARD_TYPE card_type0;
									public BATTLE5_CARD_TYPE card_type1;
									public BATTLE5_CARD_TYPE card_type2;
									public BATTLE5_CARD_TYPE card_type3;
									public BATTLE5_CARD_TYPE card_type4;
									
									public BATTLE5_MEMBER_TYPE target0;
									public BATTLE5_MEMBER_TYPE target1;
									public BATTLE5_MEMBER_TYPE target2;
									public BATTLE5_MEMBER_TYPE target3;
									public BATTLE5_MEMBER_TYPE target4;
								}
								/// <summary>
								/// Combines live stats, attribute and status resistance rates,
								/// action count, parent index and drop data for one enemy in a
								/// single value type.
								/// </summary>
								public struct EnemyData
								{
									public int enemyid;
									public int hp;
									public int hp_max;
									public int atkp;
									public int intp;
									public int mndp;
									public int def;
									public int mdef;
									public int damage_down;
									/// <summary>
									/// Nine attribute rate fields, fire through neutral, all stored
									/// as short.
									/// </summary>
									public short attr_rate_fire;
									public short attr_rate_ice;
									public short attr_rate_wind;
									public short attr_rate_light;
									public short attr_rate_dark;
									public short attr_rate_earth;
									public short attr_rate_thunder;
									public short attr_rate_water;
									public short attr_rate_neutral;
									public ATTR attr;
									public int turn_action_num;
									/// <summary>
									/// Nine bad-status resistance fields, also short, from stan
									/// through weakness.
									/// </summary>
									public short bad_status_regist_rate_stan;
									public short bad_status_regist_rate_silence;
									public short bad_status_regist_rate_charm;
									public short bad_status_regist_rate_poison;
									public short bad_status_regist_rate_burn;
									public short bad_status_regist_rate_freeze;
									public short bad_status_regist_rate_bleed;
									public short bad_status_regist_rate_under_mine;
									public short bad_status_regist_rate_weakness;
									public int parent_idx;
									/// <summary>
									/// drop_num is a separate int; nothing in the struct ties it to
									/// the three fixed drop slots below or bounds it to 3.
									/// </summary>
									public int drop_num;
									
									public EnemyDropData drop1;
									public EnemyDropData drop2;
									public EnemyDropData drop3;
								}
								public struct EnemyDropData
								{
									public REWARD_TYPE type;
									public int num;
									public int reward_typeid;
								}
								/// <summary>
								/// Wraps one SkillData together with priority, target, execution
								/// limits and the Order rules nested below.
								/// </summary>
								public struct EnemySkillData
								{
									public SkillData skill;
									public int priority;
									public ENEMY_AI_TARGET target_type;
									public int consume_action_num;
									public int exec_max;
									public int exec_rate;
									/// <summary>
									/// Typed int though named as a flag; the struct itself does not
									/// restrict it to 0 or 1.
									/// </summary>
									public int is_rate_failed_add_flag;
									
									public EnemySkillData.Order order;
									
									/// <summary>
									/// Declared inside EnemySkillData, so outside code names it
									/// EnemySkillData.Order.
									/// </summary>
									public struct Order
									{
										public ENEMY_AI_ORDER_PARTY party;
										/// <summary>
										/// hp_low/hp_high and parent_hp_low/parent_hp_high are
										/// paired bounds stored as plain ints; nothing here keeps
										/// low at or below high.
										/// </summary>
										public int hp_low;
										public int hp_high;
										public int parent_hp_low;
										public int parent_hp_high;
										/// <summary>
										/// Ten numbered turn fields, turn0 to turn9, stored as
										/// short.
										/// </summary>
										public short turn0;
										public short turn1;
										public short turn2;
										public short turn3;
										public short turn4;
										public short turn5;
										public short turn6;
										public short turn7;
										public short turn8;
										public short turn9;
										/// <summary>
										/// A second set of ten short fields, loop_turn0 to
										/// loop_turn9, followed by the int loop_turn_turn.
										/// </summary>
										public short loop_turn0;
										public short loop_turn1;
										public short loop_turn2;
										public short loop_turn3;
										public short loop_turn4;
										public short loop_turn5;
										public short loop_turn6;
										public short loop_turn7;
										public short loop_turn8;
										public short loop_turn9;
										public int loop_turn_turn;
										/// <summary>
										/// trigger is followed by three plain int parameters that
										/// carry no type of their own.
										/// </summary>
										public ENEMY_AI_ORDER_TRIGGER trigger;
										public int trigger_param0;
										public int trigger_param1;
										public int trigger_param2;
									}
								}
								/// <summary>
								/// Pairs a SkillData with its own id and two int timing fields,
								/// exec_turn and exec_cycle.
								/// </summary>
								public struct FieldSkillData
								{
									public int field_skillid;
									
									public SkillData skill;
									
									public int exec_turn;
									public int exec_cycle;
								}
								/// <summary>
								/// Five hand slots, hand_card0 to hand_card4, each a
								/// BATTLE5_CARD_TYPE.
								/// </summary>
								public struct HandData
								{
									public BATTLE5_CARD_TYPE hand_card0;
									public BATTLE5_CARD_TYPE hand_card1;
									public BATTLE5_CARD_TYPE hand_card2;
									public BATTLE5_CARD_TYPE hand_card3;
									public BATTLE5_CARD_TYPE hand_card4;
								}
								/// <summary>
								/// Embeds a full CardData by value, so every HelpCardData carries
								/// both of that card's skill trees.
								/// </summary>
								public struct HelpCardData
								{
									public CardData card;
									
									/// <summary>
									/// These ten short fields are numbered 1 to 10, unlike the
									/// 0-based series elsewhere in this file.
									/// </summary>
									public short is_skill_exec_turn1;
									public short is_skill_exec_turn2;
									public short is_skill_exec_turn3;
									public short is_skill_exec_turn4;
									public short is_skill_exec_turn5;
									public short is_skill_exec_turn6;
									public short is_skill_exec_turn7;
									public short is_skill_exec_turn8;
									public short is_skill_exec_turn9;
									public short is_skill_exec_turn10;
								}
								/// <summary>
								/// Each row holds one situation with five int parameters, one skill
								/// selector and four int priority fields.
								/// </summary>
								public struct NpcAIData
								{
									public int npc_aiid;
									
									public ENEMY_TYPE enemy_type;
									public NPC_AI_SITUATION situation;
									public int situation_param0;
									public int situation_param1;
									public int situation_param2;
									public int situation_param3;
									public int situation_param4;
									
									public NPC_AI_SELECT_SKILL select_skill;
									
									public int priority_mercenary;
									public int priority_millionaire;
									public int priority_thief;
									public int priority_singer;
								}
								/// <summary>
								/// Ten NpcAIData rows embedded by value as npc_ai0 to npc_ai9;
								/// reaching row n needs its named field.
								/// </summary>
								public struct NpcAIListData
								{
									public NpcAIData npc_ai0;
									public NpcAIData npc_ai1;
									public NpcAIData npc_ai2;
									public NpcAIData npc_ai3;
									public NpcAIData npc_ai4;
									public NpcAIData npc_ai5;
									public NpcAIData npc_ai6;
									public NpcAIData npc_ai7;
									public NpcAIData npc_ai8;
									public NpcAIData npc_ai9;
								}
								/// <summary>
								/// Eight PROFILE_TAG fields, tag0 to tag7, follow the numeric body
								/// fields.
								/// </summary>
								public struct ProfileData
								{
									public SEX sex;
									public int bust;
									public int waist;
									public int hip;
									public int height;
									public int weight;
									public HAND hand;
									
									public PROFILE_TAG tag0;
									public PROFILE_TAG tag1;
									public PROFILE_TAG tag2;
									public PROFILE_TAG tag3;
									public PROFILE_TAG tag4;
									public PROFILE_TAG tag5;
									public PROFILE_TAG tag6;
									public PROFILE_TAG tag7;
								}
								/// <summary>
								/// SkillBase is nested inside SkillData, and SkillData adds only lv
								/// on top of it.
								/// </summary>
								public struct SkillData
								{
									public struct SkillBase
									{
										public int skillid;
										public SKILL_TYPE type;
										public SKILL_KIND kind;
										public ATTR attr;
										public JOB_TYPE job_type;
										public ARTHUR_TYPE arthur_type;
										public SKILL_PHYSICS_TYPE physics_type;
										public int cost;
										public int priority;
										public int hate_rate;
										public SKILL_TARGET target;
										
										/// <summary>
										/// Five SkillExtendData values, each holding five
										/// SkillRoleData, so one SkillBase carries 25 role records.
										/// </summary>
										public SkillExtendData extend0;
										public SkillExtendData extend1;
										public SkillExtendData extend2;
										public SkillExtendData extend3;
										public SkillExtendData extend4;
									}
									
									public SkillData.SkillBase skill_base;
									
									public int lv;
								}
								/// <summary>
								/// An order with two int parameters and several int settings, then
								/// five role slots embedded by value.
								/// </summary>
								public struct SkillExtendData
								{
									public SKILL_EXTEND_EXEC_ORDER order;
									public int order_param0;
									public int order_param1;
									public int deck_combo_rate_per_card;
									public int priority;
									public int skill_value_role_no;
									public int roleid;
									
									public SkillRoleData role0;
									public SkillRoleData role1;
									public SkillRoleData role2;
									public SkillRoleData role3;
									public SkillRoleData role4;
								}
								/// <summary>
								/// SkillTargetRule is nested here and embedded once per role as
								/// target_rule.
								/// </summary>
								public struct SkillRoleData
								{
									public struct SkillTargetRule
									{
										public bool is_ignore_self;
										public int attr_bit;
									}
									
									public SKILL_ROLE role;
									public SKILL_ROLE_TARGET role_target;
									public SkillRoleData.SkillTargetRule target_rule;
									/// <summary>
									/// Ten int role parameters, role_param0 to role_param9, with no
									/// typed meaning in the struct.
									/// </summary>
									public int role_param0;
									public int role_param1;
									public int role_param2;
									public int role_param3;
									public int role_param4;
									public int role_param5;
									public int role_param6;
									public int role_param7;
									public int role_param8;
									public int role_param9;
									/// <summary>
									/// is_deck_combo_rate_use is an int, not a bool, and hate_limit
									/// and pvp_rate are further plain ints.
									/// </summary>
									public int is_deck_combo_rate_use;
									public int hate_limit;
									public int pvp_rate;
								}
								/// <summary>
								/// Per-player stats with hp next to hp_max; the struct does not
								/// keep hp at or below hp_max.
								/// </summary>
								public struct UserData
								{
									public int userid;
									public int hp;
									public int hp_max;
									public int atkp;
									public int intp;
									public int mndp;
									public JOB_TYPE job_type;
									public ARTHUR_TYPE arthur_type;
									public int cost_initial;
									public int costume_id;
								}
								/// <summary>
								/// Bundles a UserData by value with an int seed in one record.
								/// </summary>
								public struct UserSetData
								{
									public UserData user;
									public int seed;
								}
							}
