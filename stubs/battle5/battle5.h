/* Stand-in for the native battle library "battle5-android": the records the C# side hands over (battle/BattleDefine.cs). */
#ifndef BATTLE5_H
#define BATTLE5_H

#include <stdint.h>

/* Every C# enum here is a 4-byte int; a C# bool inside a marshalled record is a 4-byte int too. */

/* BATTLE5_MEMBER_TYPE */
enum { MT_NONE = 0, MT_USER1 = 1, MT_USER4 = 4, MT_ENEMY1 = 5, MT_ENEMY4 = 8, MT_HELP_CARD = 9, MT_MAX = 11 };

/* BATTLE5_MODE */
enum { MODE_EXPLORE = 0, MODE_STORY = 1, MODE_TEAMBATTLE = 2, MODE_PVP = 3 };

/* BATTLE_END */
enum { END_STAY = 0, END_USER_WIN = 1, END_ENEMY_WIN = 2, END_DRAW = 3 };

/* BATTLE_SIDE */
enum { SIDE_TURN_START = 0, SIDE_USER = 1 };

/* BATTLE5_HELP_CARD_TARGET_TYPE */
enum { HT_USER_RANDOM = 0, HT_USER1 = 1, HT_USER4 = 4, HT_ENEMY_RANDOM = 5, HT_ENEMY1 = 6, HT_ENEMY4 = 9 };

/* BATTLE5_RESULT_CMD: the first field of every result line */
enum {
	RC_ERR, RC_TURN, RC_DMG, RC_HEAL, RC_HP, RC_BASE_PARAM, RC_BATTLE_PARAM, RC_BUFF, RC_BUFF_EFFECT,
	RC_BUFF_EFFECT_COUNT, RC_BUFF_LOST, RC_BUFF_LOST_ONE, RC_BUFF_RELEASE, RC_BUFF_RELEASE_FAILED,
	RC_DEBUFF_FAILED, RC_BUFF_PARTITION, RC_SKILL, RC_SKILL_REVIVE, RC_CARD_DEAL, RC_CARD_PLAY, RC_CARD,
	RC_CARD_WEAK, RC_CARD_UPDATE, RC_CARD_COST, RC_CARD_STATE, RC_CARD_SKILL, RC_CARD_ATTACK, RC_CARD_DECK,
	RC_CARD_PASS, RC_HITNUMADD, RC_REWRITE, RC_CHARGE_START, RC_GAME_OVER, RC_PARTS_BREAK, RC_ENEMY_BREAK,
	RC_PARTS_BREAK_DROP, RC_ENEMY_BREAK_DROP, RC_PASSIVE_BUFF, RC_RIVIVE, RC_STORY_END, RC_CONTINUE_PHASE,
	RC_CONTINUE, RC_COST, RC_ENABLE_TARGET, RC_WAIT_AND_SEE, RC_CHARM, RC_STAN, RC_INPUT_CMD, RC_RESUME_TURN,
	RC_RESUME_CARD_HAND, RC_RESUME_BUFF, RC_RESUME_ENEMY, RC_RESUME_ENEMY_DROP, RC_RESUME_GAME_OVER, RC_END
};

#define CARD_DECK_MAX	10
#define CARD_HAND_MAX	5
#define ENEMY_SKILL_MAX	16

typedef struct {
	int32_t role;
	int32_t role_target;
	int32_t is_ignore_self;
	int32_t attr_bit;
	int32_t role_param[10];
	int32_t is_deck_combo_rate_use;
	int32_t hate_limit;
	int32_t pvp_rate;
} SkillRoleData;

typedef struct {
	int32_t order;
	int32_t order_param0;
	int32_t order_param1;
	int32_t deck_combo_rate_per_card;
	int32_t priority;
	int32_t skill_value_role_no;
	int32_t roleid;
	SkillRoleData role[5];
} SkillExtendData;

typedef struct {
	int32_t skillid;
	int32_t type;
	int32_t kind;
	int32_t attr;
	int32_t job_type;
	int32_t arthur_type;
	int32_t physics_type;
	int32_t cost;
	int32_t priority;
	int32_t hate_rate;
	int32_t target;
	SkillExtendData extend[5];
} SkillBase;

typedef struct {
	SkillBase skill_base;
	int32_t lv;
} SkillData;

typedef struct {
	int32_t sex, bust, waist, hip, height, weight, hand;
	int32_t tag[8];
} ProfileData;

typedef struct {
	int32_t cardid;
	int32_t hp;
	int32_t lv;
	int32_t rarity;
	SkillData normal_skill;
	SkillData bonus_skill;
	ProfileData profile;
} CardData;

typedef struct {
	int32_t hp, hp_limit, hp_love_max_bonus;
	int32_t atkp, atkp_limit, atkp_love_max_bonus;
	int32_t intp, intp_limit, intp_love_max_bonus;
	int32_t mndp, mndp_limit, mndp_love_max_bonus;
	int32_t lv_max;
	int32_t love_max;
} CardParamBaseData;

typedef struct {
	int32_t hp, atkp, intp, mndp;
} CardParamCalcResultData;

typedef struct {
	int32_t card_type[5];
	int32_t target[5];
} CardPlayData;

typedef struct {
	int32_t type;
	int32_t num;
	int32_t reward_typeid;
} EnemyDropData;

typedef struct {
	int32_t enemyid, hp, hp_max, atkp, intp, mndp, def, mdef, damage_down;
	int16_t attr_rate[9];
	int32_t attr;
	int32_t turn_action_num;
	int16_t bad_status_regist_rate[9];
	int32_t parent_idx;
	int32_t drop_num;
	EnemyDropData drop[3];
} EnemyData;

typedef struct {
	int32_t party, hp_low, hp_high, parent_hp_low, parent_hp_high;
	int16_t turn[10];
	int16_t loop_turn[10];
	int32_t loop_turn_turn;
	int32_t trigger, trigger_param0, trigger_param1, trigger_param2;
} EnemySkillOrder;

typedef struct {
	SkillData skill;
	int32_t priority, target_type, consume_action_num, exec_max, exec_rate, is_rate_failed_add_flag;
	EnemySkillOrder order;
} EnemySkillData;

typedef struct {
	int32_t field_skillid;
	SkillData skill;
	int32_t exec_turn;
	int32_t exec_cycle;
} FieldSkillData;

typedef struct {
	int32_t hand_card[5];
} HandData;

typedef struct {
	CardData card;
	int16_t is_skill_exec_turn[10];	/* turn 1 .. turn 10 */
} HelpCardData;

typedef struct {
	int32_t npc_aiid, enemy_type, situation;
	int32_t situation_param[5];
	int32_t select_skill;
	int32_t priority_mercenary, priority_millionaire, priority_thief, priority_singer;
} NpcAIData;

typedef struct {
	NpcAIData npc_ai[10];
} NpcAIListData;

typedef struct {
	int16_t turn;
	int16_t enemy_hp_per;
	int32_t is_user_hp_zero;
} BattleEndOrderData;

typedef struct {
	int32_t userid, hp, hp_max, atkp, intp, mndp, job_type, arthur_type, cost_initial, costume_id;
} UserData;

typedef struct {
	UserData user;
	int32_t seed;
} UserSetData;

#endif
