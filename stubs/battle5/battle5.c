/* Stand-in for the native battle library "battle5-android": keeps the members and cards it is given and answers result lines "code,arg,..." computed from them. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "battle5.h"

#define API __attribute__((visibility("default")))

/* The C# reader copies 10000 bytes from every pointer it gets, so the buffers are larger than that. */
#define OUT_SIZE	65536
#define REC_SIZE	65536

typedef struct {
	int set;
	int has_deck;			/* users (and every member in PvP) play cards */
	int hp, hp_max, atkp, intp, mndp, def, mdef, attr;
	int cost_initial;
	int turn_action_num;
	int gameover;
	UserData user;
	EnemyData enemy;
	CardData cards[CARD_DECK_MAX + 1];	/* by BATTLE5_CARD_TYPE, 1..10 */
	int card_set[CARD_DECK_MAX + 1];
	int hand[CARD_HAND_MAX];
	int pile[CARD_DECK_MAX], pile_num;
	int discard[CARD_DECK_MAX], discard_num;
	int deck_ready;
	int played[CARD_HAND_MAX], played_target[CARD_HAND_MAX], played_num;
	int force_card;
	EnemySkillData eskill[ENEMY_SKILL_MAX];
	int eskill_set[ENEMY_SKILL_MAX];
} Member;

static struct {
	int mode;
	int result_size, input_size;
	int turn;
	int is_continue;
	int atkp_up;
	int shuffle;
	unsigned int rng;
	int npc_ai_num;
	int field_skillid;
	int has_end_order;
	BattleEndOrderData end_order;
	int has_help;
	HelpCardData help;
	int help_target;
	Member m[MT_MAX];
} g;

static char g_out[OUT_SIZE];
static int g_out_len;
static int g_out_cap;
static char g_rec[REC_SIZE];
static int g_rec_len;

/*---------------------------------------------------------------- output */

/* Each result starts from a blank buffer: the client reads all of it, past the first NUL too. */
static void out_reset(void)
{
	g_out_len = 0;
	memset(g_out, 0, sizeof(g_out));
	g_out_cap = (g.result_size > 1 && g.result_size < OUT_SIZE) ? g.result_size : OUT_SIZE;
}

static void out_line(const char *fmt, ...)
{
	char line[512];
	va_list ap;
	va_start(ap, fmt);
	int n = vsnprintf(line, sizeof(line), fmt, ap);
	va_end(ap);
	/* a line that no longer fits is left out whole */
	if (n < 0 || g_out_len + n + 2 > g_out_cap) {
		return;
	}
	memcpy(g_out + g_out_len, line, n);
	g_out_len += n;
	g_out[g_out_len++] = '\n';
	g_out[g_out_len] = '\0';
}

static const char *out_get(void)
{
	return g_out;
}

static void rec_line(int member, int card, int target)
{
	int cap = (g.input_size > 1 && g.input_size < REC_SIZE) ? g.input_size : REC_SIZE;
	int n = snprintf(g_rec + g_rec_len, cap - g_rec_len, "%d,%d,%d,%d,%d\n", RC_INPUT_CMD, g.turn, member, card, target);
	if (n < 0 || g_rec_len + n >= cap) {
		g_rec[g_rec_len] = '\0';
		return;
	}
	g_rec_len += n;
}

/*---------------------------------------------------------------- members */

static int is_user_type(int t) { return t >= MT_USER1 && t <= MT_USER4; }
static int is_enemy_type(int t) { return t >= MT_ENEMY1 && t <= MT_ENEMY4; }
static int valid_type(int t) { return t > MT_NONE && t < MT_MAX; }

static int live(int t)
{
	return valid_type(t) && g.m[t].set && g.m[t].hp > 0;
}

static int side_live_num(int first, int last)
{
	int n = 0;
	for (int t = first; t <= last; t++) {
		if (live(t)) n++;
	}
	return n;
}

static int users_live(void) { return side_live_num(MT_USER1, MT_USER4); }
static int enemies_live(void) { return side_live_num(MT_ENEMY1, MT_ENEMY4); }

static int first_live(int first, int last)
{
	for (int t = first; t <= last; t++) {
		if (live(t)) return t;
	}
	return MT_NONE;
}

/* The side a member attacks: users hit enemies, enemies hit users. */
static int foe_first(int t) { return is_user_type(t) ? MT_ENEMY1 : MT_USER1; }
static int foe_last(int t) { return is_user_type(t) ? MT_ENEMY4 : MT_USER4; }

static int pick_target(int attacker, int wanted)
{
	if (wanted >= foe_first(attacker) && wanted <= foe_last(attacker) && live(wanted)) {
		return wanted;
	}
	return first_live(foe_first(attacker), foe_last(attacker));
}

static unsigned int rnd(void)
{
	g.rng = g.rng * 1103515245u + 12345u;
	return (g.rng >> 16) & 0x7fff;
}

static void shuffle(int *a, int n)
{
	if (!g.shuffle) return;
	for (int i = n - 1; i > 0; i--) {
		int j = (int)(rnd() % (unsigned int)(i + 1));
		int tmp = a[i]; a[i] = a[j]; a[j] = tmp;
	}
}

static int card_valid(Member *p, int c)
{
	return c > 0 && c <= CARD_DECK_MAX && p->card_set[c] && p->cards[c].cardid > 0;
}

static int in_hand(Member *p, int c)
{
	for (int i = 0; i < CARD_HAND_MAX; i++) {
		if (p->hand[i] == c) return 1;
	}
	return 0;
}

/* The draw pile holds every card of the deck not in the hand. */
static void deck_build(Member *p)
{
	p->pile_num = 0;
	p->discard_num = 0;
	for (int c = 1; c <= CARD_DECK_MAX; c++) {
		if (card_valid(p, c) && !in_hand(p, c)) {
			p->pile[p->pile_num++] = c;
		}
	}
	shuffle(p->pile, p->pile_num);
	p->deck_ready = 1;
}

/* Draws the top card; an empty pile takes the discards back first. */
static int deck_draw(Member *p, int *reshuffled)
{
	if (p->pile_num <= 0 && p->discard_num > 0) {
		memcpy(p->pile, p->discard, sizeof(int) * p->discard_num);
		p->pile_num = p->discard_num;
		p->discard_num = 0;
		shuffle(p->pile, p->pile_num);
		*reshuffled = 1;
	}
	if (p->pile_num <= 0) return 0;
	int c = p->pile[0];
	memmove(p->pile, p->pile + 1, sizeof(int) * (p->pile_num - 1));
	p->pile_num--;
	return c;
}

static int card_cost(Member *p, int c)
{
	return card_valid(p, c) ? p->cards[c].normal_skill.skill_base.cost : 0;
}

/* A card hits with its member's attack, raised by the item rate from card_atkp_up. */
static int card_attack(Member *p)
{
	long long a = (long long)p->atkp * (100 + g.atkp_up) / 100;
	return a < 0 ? 0 : (int)a;
}

/* The played card's skill: its first role's value (a percent of the attack, 100 when unset), 10% more a skill level. */
static int skill_attack(Member *p, SkillData *s)
{
	int rate = s->skill_base.extend[0].role[0].role_param[0];
	long long a = (long long)card_attack(p) * (rate > 0 ? rate : 100) / 100;
	if (s->lv > 1) a = a * (100 + (s->lv - 1) * 10) / 100;
	return (int)a;
}

static int turn_cost(Member *p)
{
	int base = p->cost_initial > 0 ? p->cost_initial : 3;
	int c = base + g.turn - 1;
	return c > 10 ? 10 : c;
}

static int is_played(Member *p, int c)
{
	for (int i = 0; i < p->played_num; i++) {
		if (p->played[i] == c) return 1;
	}
	return 0;
}

static void play_card(int t, int c, int target)
{
	Member *p = &g.m[t];
	p->played[p->played_num] = c;
	p->played_target[p->played_num] = target;
	p->played_num++;
	out_line("%d,%d,%d,%d", RC_CARD_PLAY, t, c, target);
	rec_line(t, c, target);
}

static void clear_played_all(void)
{
	for (int t = 1; t < MT_MAX; t++) {
		g.m[t].played_num = 0;
	}
}

/* Played cards leave the hand for the discard pile once the attack is over. */
static void discard_played_all(void)
{
	for (int t = 1; t < MT_MAX; t++) {
		Member *p = &g.m[t];
		for (int i = 0; i < p->played_num; i++) {
			for (int s = 0; s < CARD_HAND_MAX; s++) {
				if (p->hand[s] == p->played[i]) {
					p->hand[s] = 0;
					if (p->discard_num < CARD_DECK_MAX) p->discard[p->discard_num++] = p->played[i];
				}
			}
		}
		p->played_num = 0;
	}
}

/* One hit: DMG,target,role_idx,damage,hp,0,attr,attr_rate,critical */
static int hit(int target, int attack, int attr)
{
	Member *q = &g.m[target];
	int dmg = attack - q->def / 2;
	if (dmg < 1) dmg = 1;
	q->hp -= dmg;
	if (q->hp < 0) q->hp = 0;
	out_line("%d,%d,0,%d,%d,0,%d,100,0", RC_DMG, target, dmg, q->hp, attr);
	return q->hp == 0;
}

static void enemy_break(int target)
{
	Member *q = &g.m[target];
	out_line("%d,%d,0,0,0,1", RC_ENEMY_BREAK, target);
	int n = q->enemy.drop_num > 3 ? 3 : q->enemy.drop_num;
	for (int i = 0; i < n; i++) {
		EnemyDropData *d = &q->enemy.drop[i];
		out_line("%d,%d,%d,%d,%d,%d", RC_ENEMY_BREAK_DROP, target, i, d->type, d->reward_typeid, d->num);
	}
}

/* CARD_SKILL,member,card,skill_id,target,skill_lv,skill_target,cutin,chain,role_id */
static void card_skill_line(int t, int c, SkillData *s, int target)
{
	out_line("%d,%d,%d,%d,%d,%d,%d,0,0,%d", RC_CARD_SKILL, t, c, s->skill_base.skillid, target,
		s->lv, s->skill_base.target, s->skill_base.extend[0].roleid);
}

static void user_card_attacks(int t)
{
	Member *p = &g.m[t];
	for (int i = 0; i < p->played_num; i++) {
		if (!live(t)) break;
		int target = pick_target(t, p->played_target[i]);
		if (target == MT_NONE) break;
		int c = p->played[i];
		SkillData *s = &p->cards[c].normal_skill;
		card_skill_line(t, c, s, target);
		if (hit(target, skill_attack(p, s), s->skill_base.attr) && g.mode != MODE_PVP) {
			enemy_break(target);
		}
	}
}

/* The story help card acts on the turns its flags name, with its card hp as its power. */
static void help_card_act(void)
{
	if (!g.has_help || g.turn < 1 || g.turn > 10 || !g.help.is_skill_exec_turn[g.turn - 1]) return;
	SkillData *s = &g.help.card.normal_skill;
	int power = g.help.card.hp > 0 ? g.help.card.hp : 1;
	if (g.help_target >= HT_ENEMY_RANDOM) {
		int wanted = g.help_target == HT_ENEMY_RANDOM ? MT_NONE : MT_ENEMY1 + (g.help_target - HT_ENEMY1);
		int target = pick_target(MT_USER1, wanted);
		if (target == MT_NONE) return;
		card_skill_line(MT_HELP_CARD, 0, s, target);
		if (hit(target, power, s->skill_base.attr)) enemy_break(target);
	} else {
		int wanted = g.help_target == HT_USER_RANDOM ? MT_NONE : MT_USER1 + (g.help_target - HT_USER1);
		int target = live(wanted) ? wanted : first_live(MT_USER1, MT_USER4);
		if (target == MT_NONE) return;
		Member *q = &g.m[target];
		int heal = power;
		if (q->hp + heal > q->hp_max) heal = q->hp_max - q->hp;
		q->hp += heal;
		card_skill_line(MT_HELP_CARD, 0, s, target);
		out_line("%d,%d,0,%d,%d", RC_HEAL, target, heal, q->hp);
	}
}

static int story_enemy_hp_reached(void)
{
	if (g.mode != MODE_STORY || !g.has_end_order || g.end_order.enemy_hp_per <= 0) return 0;
	long long hp = 0, hp_max = 0;
	for (int t = MT_ENEMY1; t <= MT_ENEMY4; t++) {
		if (!g.m[t].set) continue;
		hp += g.m[t].hp;
		hp_max += g.m[t].hp_max;
	}
	return hp_max > 0 && hp * 100 <= hp_max * g.end_order.enemy_hp_per;
}

static void user_gameover_all(void)
{
	for (int t = MT_USER1; t <= MT_USER4; t++) {
		if (g.m[t].set && !g.m[t].gameover) {
			g.m[t].gameover = 1;
			out_line("%d,%d", RC_GAME_OVER, t);
		}
	}
}

/* The user side is down: a story that ends on it ends, a battle with continue asks for it, else the enemy wins. */
static void users_down(void)
{
	if (g.mode == MODE_STORY && g.has_end_order && g.end_order.is_user_hp_zero) {
		out_line("%d", RC_STORY_END);
	} else if (g.is_continue) {
		out_line("%d", RC_CONTINUE_PHASE);
	} else {
		user_gameover_all();
		out_line("%d,%d", RC_END, END_ENEMY_WIN);
	}
}

/*---------------------------------------------------------------- shared phases */

static void battle_start(void)
{
	g.turn = 0;
	for (int t = 1; t < MT_MAX; t++) {
		Member *p = &g.m[t];
		if (p->set && p->has_deck && !p->deck_ready) deck_build(p);
		p->played_num = 0;
		p->force_card = 0;
	}
}

static void deal_member(int t)
{
	Member *p = &g.m[t];
	int reshuffled = 0;
	out_line("%d,%d,%d", RC_COST, t, turn_cost(p));
	for (int s = 0; s < CARD_HAND_MAX; s++) {
		if (p->hand[s] != 0) continue;
		int c = deck_draw(p, &reshuffled);
		if (c == 0) break;
		p->hand[s] = c;
		out_line("%d,%d,%d,%d", RC_CARD_DEAL, t, c, s);
		out_line("%d,%d,%d,%d", RC_CARD_COST, t, c, card_cost(p, c));
		out_line("%d,%d,%d,0,0,0,0,0,%d", RC_CARD_UPDATE, t, c, skill_attack(p, &p->cards[c].normal_skill));
	}
	out_line("%d,%d,%d,%d", RC_CARD_DECK, t, p->pile_num, reshuffled);
}

static void turn_phase(int pvp)
{
	if (pvp) {
		int u = users_live(), e = enemies_live();
		if (u == 0 || e == 0) {
			out_line("%d,%d", RC_END, (u == 0 && e == 0) ? END_DRAW : (u == 0 ? END_ENEMY_WIN : END_USER_WIN));
			return;
		}
	} else {
		if (users_live() == 0) {
			user_gameover_all();
			out_line("%d,%d", RC_END, END_ENEMY_WIN);
			return;
		}
		if (enemies_live() == 0) {
			out_line("%d,%d", RC_END, END_USER_WIN);
			return;
		}
		if (g.mode == MODE_STORY && g.has_end_order && g.end_order.turn > 0 && g.turn >= g.end_order.turn) {
			out_line("%d", RC_STORY_END);
			return;
		}
	}
	g.turn++;
	clear_played_all();
	out_line("%d,%d,%d", RC_TURN, g.turn, SIDE_TURN_START);
	for (int t = 1; t < MT_MAX; t++) {
		if (live(t) && g.m[t].has_deck) deal_member(t);
	}
}

static void user_phase(void)
{
	clear_played_all();
	out_line("%d,%d,%d", RC_TURN, g.turn, SIDE_USER);
}

/*---------------------------------------------------------------- exports */

API void battle5_api_init(int result_buff_size, int input_buff_size, int mode)
{
	memset(&g, 0, sizeof(g));
	g.mode = mode;
	g.result_size = result_buff_size;
	g.input_size = input_buff_size;
	g.shuffle = 1;
	g.rng = 1;
	g_rec_len = 0;
	g_rec[0] = '\0';
	out_reset();
}

API void battle5_api_final(void)
{
	memset(&g, 0, sizeof(g));
	g_rec_len = 0;
	g_rec[0] = '\0';
	out_reset();
}

API const char *battle5_api_user_set(int user_type, const UserSetData *data)
{
	out_reset();
	if (!valid_type(user_type)) return out_get();
	Member *p = &g.m[user_type];
	memset(p, 0, sizeof(*p));
	p->set = 1;
	p->has_deck = 1;
	p->user = data->user;
	p->hp_max = data->user.hp_max;
	p->hp = data->user.hp > 0 ? data->user.hp : data->user.hp_max;
	p->atkp = data->user.atkp;
	p->intp = data->user.intp;
	p->mndp = data->user.mndp;
	p->cost_initial = data->user.cost_initial;
	g.rng = (unsigned int)data->seed;
	return out_get();
}

API const char *battle5_api_user_card_set(int user_type, int card_type, const CardData *card_data)
{
	out_reset();
	if (!valid_type(user_type) || card_type < 1 || card_type > CARD_DECK_MAX) return out_get();
	Member *p = &g.m[user_type];
	p->cards[card_type] = *card_data;
	p->card_set[card_type] = 1;
	p->deck_ready = 0;
	return out_get();
}

API const char *battle5_api_enemy_set(int enemy_type, const EnemyData *enemy_data)
{
	out_reset();
	if (!valid_type(enemy_type)) return out_get();
	Member *p = &g.m[enemy_type];
	memset(p, 0, sizeof(*p));
	p->set = 1;
	p->enemy = *enemy_data;
	p->hp_max = enemy_data->hp_max;
	p->hp = enemy_data->hp > 0 ? enemy_data->hp : enemy_data->hp_max;
	p->atkp = enemy_data->atkp;
	p->intp = enemy_data->intp;
	p->mndp = enemy_data->mndp;
	p->def = enemy_data->def;
	p->mdef = enemy_data->mdef;
	p->attr = enemy_data->attr;
	p->turn_action_num = enemy_data->turn_action_num;
	return out_get();
}

API void battle5_api_enemy_clear_all(void)
{
	for (int t = MT_ENEMY1; t <= MT_ENEMY4; t++) {
		memset(&g.m[t], 0, sizeof(Member));
	}
}

API const char *battle5_api_enemy_skill_set(int enemy_type, int enemy_skill_type, const EnemySkillData *skill_data)
{
	out_reset();
	if (valid_type(enemy_type) && enemy_skill_type >= 0 && enemy_skill_type < ENEMY_SKILL_MAX) {
		g.m[enemy_type].eskill[enemy_skill_type] = *skill_data;
		g.m[enemy_type].eskill_set[enemy_skill_type] = skill_data->skill.skill_base.skillid > 0;
	}
	return out_get();
}

API const char *battle5_api_npc_ai_add(const NpcAIListData *npc_ai_list)
{
	out_reset();
	for (int i = 0; i < 10; i++) {
		if (npc_ai_list->npc_ai[i].npc_aiid > 0) g.npc_ai_num++;
	}
	return out_get();
}

API const char *battle5_api_hand_set(int user_type, HandData hand_data)
{
	out_reset();
	if (!valid_type(user_type)) return out_get();
	Member *p = &g.m[user_type];
	for (int i = 0; i < CARD_HAND_MAX; i++) {
		p->hand[i] = card_valid(p, hand_data.hand_card[i]) ? hand_data.hand_card[i] : 0;
	}
	deck_build(p);
	return out_get();
}

API const char *battle5_api_card_atkp_up(int up_per)
{
	out_reset();
	g.atkp_up = up_per;
	return out_get();
}

API const char *battle5_api_start(int enemy_type)
{
	(void)enemy_type;
	out_reset();
	battle_start();
	return out_get();
}

API const char *battle5_api_user_card_play(int user_type, const CardPlayData *play_data)
{
	out_reset();
	if (!live(user_type)) return out_get();
	Member *p = &g.m[user_type];
	for (int i = 0; i < CARD_HAND_MAX; i++) {
		int c = play_data->card_type[i];
		if (c == 0 || !in_hand(p, c) || is_played(p, c)) continue;
		play_card(user_type, c, pick_target(user_type, play_data->target[i]));
	}
	if (p->played_num == 0) {
		out_line("%d,%d", RC_CARD_PASS, user_type);
		rec_line(user_type, 0, 0);
	}
	return out_get();
}

/* The computer plays the card picked by set_card first, then hand cards in order while the turn's cost lasts. */
API const char *battle5_api_cpu_card_play(int user_type)
{
	out_reset();
	if (!live(user_type)) return out_get();
	Member *p = &g.m[user_type];
	int budget = turn_cost(p);
	for (int i = 0; i < p->played_num; i++) budget -= card_cost(p, p->played[i]);
	int target = pick_target(user_type, MT_NONE);
	if (p->force_card && in_hand(p, p->force_card) && !is_played(p, p->force_card) && card_cost(p, p->force_card) <= budget) {
		budget -= card_cost(p, p->force_card);
		play_card(user_type, p->force_card, target);
	}
	p->force_card = 0;
	for (int s = 0; s < CARD_HAND_MAX; s++) {
		int c = p->hand[s];
		if (c == 0 || is_played(p, c) || card_cost(p, c) > budget) continue;
		budget -= card_cost(p, c);
		play_card(user_type, c, target);
	}
	if (p->played_num == 0) {
		out_line("%d,%d", RC_CARD_PASS, user_type);
		rec_line(user_type, 0, 0);
	}
	return out_get();
}

API const char *battle5_api_cpu_card_play_set_card(int user_type, int card_type)
{
	out_reset();
	if (valid_type(user_type)) g.m[user_type].force_card = card_type;
	return out_get();
}

API const char *battle5_api_user_attack(void)
{
	out_reset();
	for (int t = MT_USER1; t <= MT_USER4; t++) {
		if (enemies_live() == 0) break;
		user_card_attacks(t);
	}
	if (enemies_live() > 0) help_card_act();
	discard_played_all();
	if (enemies_live() == 0) {
		out_line("%d,%d", RC_END, END_USER_WIN);
	} else if (story_enemy_hp_reached()) {
		out_line("%d", RC_STORY_END);
	}
	return out_get();
}

/* The solo and story user phase answers no lines: the client's user phase group only starts the input (its TURN
   line would empty the direction queue once more at USER_PHASE_START and play that step's NPC event again). */
API const char *battle5_api_user_phase(void)
{
	out_reset();
	clear_played_all();
	return out_get();
}

/* Every live enemy acts turn_action_num times with its first-priority skill on a user, in turn. */
API const char *battle5_api_enemy_phase(void)
{
	out_reset();
	for (int e = MT_ENEMY1; e <= MT_ENEMY4; e++) {
		if (!live(e)) continue;
		Member *p = &g.m[e];
		EnemySkillData *sk = NULL;
		for (int i = 0; i < ENEMY_SKILL_MAX; i++) {
			if (p->eskill_set[i] && (sk == NULL || p->eskill[i].priority > sk->priority)) sk = &p->eskill[i];
		}
		int actions = p->turn_action_num < 1 ? 1 : (p->turn_action_num > 5 ? 5 : p->turn_action_num);
		for (int a = 0; a < actions; a++) {
			int n = users_live();
			if (n == 0) break;
			int k = (g.turn + e + a) % n, target = MT_NONE;
			for (int t = MT_USER1; t <= MT_USER4; t++) {
				if (live(t) && k-- == 0) { target = t; break; }
			}
			if (sk != NULL) {
				out_line("%d,%d,%d,%d,%d,%d,%d", RC_SKILL, e, sk->skill.skill_base.skillid, target, sk->skill.lv,
					sk->skill.skill_base.target, sk->skill.skill_base.extend[0].roleid);
			} else {
				out_line("%d,%d,0,%d,0,0,0", RC_SKILL, e, target);
			}
			hit(target, p->atkp, sk != NULL ? sk->skill.skill_base.attr : p->attr);
		}
		if (users_live() == 0) break;
	}
	if (users_live() == 0) users_down();
	return out_get();
}

API const char *battle5_api_turn_phase(void)
{
	out_reset();
	turn_phase(0);
	return out_get();
}

/* Continue: every user member is back at full hp. */
API const char *battle5_api_continue(int user_type)
{
	out_reset();
	for (int t = MT_USER1; t <= MT_USER4; t++) {
		Member *p = &g.m[t];
		if (!p->set) continue;
		p->hp = p->hp_max;
		p->gameover = 0;
		out_line("%d,%d", RC_RIVIVE, t);
		out_line("%d,%d,%d,%d,0", RC_HP, t, p->hp_max, p->hp);
	}
	out_line("%d,%d", RC_CONTINUE, user_type);
	return out_get();
}

API const char *battle5_api_gameover(int user_type)
{
	out_reset();
	if (valid_type(user_type) && g.m[user_type].set) {
		g.m[user_type].gameover = 1;
		out_line("%d,%d", RC_GAME_OVER, user_type);
	}
	int waiting = 0;
	for (int t = MT_USER1; t <= MT_USER4; t++) {
		if (g.m[t].set && g.m[t].hp <= 0 && !g.m[t].gameover) waiting++;
	}
	if (users_live() == 0 && waiting == 0) out_line("%d,%d", RC_END, END_ENEMY_WIN);
	return out_get();
}

API const char *battle5_api_continue_set(int is_continue)
{
	out_reset();
	g.is_continue = is_continue != 0;
	return out_get();
}

/* The input record: one "INPUT_CMD,turn,member,card,target" line a card played (card 0 for a pass). */
API const char *battle5_api_input_cmd_get(void)
{
	out_reset();
	int n = g_rec_len < OUT_SIZE - 1 ? g_rec_len : OUT_SIZE - 1;
	memcpy(g_out, g_rec, n);
	g_out[n] = '\0';
	return out_get();
}

API void battle5_api_input_cmd_reset(void)
{
	g_rec_len = 0;
	g_rec[0] = '\0';
}

API const char *battle5_api_user_hp_heal(int heal_rate)
{
	out_reset();
	for (int t = MT_USER1; t <= MT_USER4; t++) {
		Member *p = &g.m[t];
		if (!live(t)) continue;
		p->hp += (int)((long long)p->hp_max * heal_rate / 100);
		if (p->hp > p->hp_max) p->hp = p->hp_max;
		out_line("%d,%d,%d,%d,0", RC_HP, t, p->hp_max, p->hp);
	}
	return out_get();
}

API const char *battle5_api_passive_skill_set(int member_type, const SkillData *skill_data)
{
	(void)member_type; (void)skill_data;
	out_reset();
	return out_get();
}

API const char *battle5_api_field_skill_set(const FieldSkillData *field_skill)
{
	out_reset();
	g.field_skillid = field_skill->field_skillid;
	return out_get();
}

API const char *battle5_api_field_skill_clear_all(void)
{
	out_reset();
	g.field_skillid = 0;
	return out_get();
}

API const char *battle5_api_resume_data_get(void)
{
	out_reset();
	out_line("%d,%d,%d", RC_RESUME_TURN, g.turn, SIDE_USER);
	for (int t = 1; t < MT_MAX; t++) {
		Member *p = &g.m[t];
		if (!p->set) continue;
		out_line("%d,%d,%d,%d,%d,%d,%d,%d,%d", RC_BATTLE_PARAM, t, p->hp, p->hp_max, p->atkp, p->intp, p->mndp, p->def, p->mdef);
		if (p->has_deck) {
			char line[256];
			int n = snprintf(line, sizeof(line), "%d,%d", RC_RESUME_CARD_HAND, t);
			for (int s = 0; s < CARD_HAND_MAX; s++) {
				n += snprintf(line + n, sizeof(line) - n, ",%d,%d", p->hand[s], p->hand[s] ? skill_attack(p, &p->cards[p->hand[s]].normal_skill) : 0);
			}
			out_line("%s", line);
		}
		if (is_enemy_type(t) && !p->has_deck) {
			out_line("%d,%d,0,0,0,0,0,%d", RC_RESUME_ENEMY, t, p->hp <= 0 ? 1 : 0);
		}
		if (is_user_type(t) && p->gameover) {
			out_line("%d,%d", RC_RESUME_GAME_OVER, t);
		}
	}
	return out_get();
}

API const char *battle5_api_story_battle_end_order(const BattleEndOrderData *end_order)
{
	out_reset();
	g.end_order = *end_order;
	g.has_end_order = 1;
	return out_get();
}

API const char *battle5_api_story_help_card_set(const HelpCardData *help_card_data, int target)
{
	out_reset();
	g.help = *help_card_data;
	g.help_target = target;
	g.has_help = help_card_data->card.cardid > 0;
	return out_get();
}

API const char *battle5_api_story_deck_shuffle_off(void)
{
	out_reset();
	g.shuffle = 0;
	return out_get();
}

API const char *battle5_api_pvp_start(void)
{
	out_reset();
	battle_start();
	return out_get();
}

/* Both parties' played cards hit, users first, then the enemy party. */
API const char *battle5_api_pvp_user_attack(void)
{
	out_reset();
	for (int t = MT_USER1; t <= MT_ENEMY4; t++) {
		if (users_live() == 0 || enemies_live() == 0) break;
		user_card_attacks(t);
	}
	discard_played_all();
	int u = users_live(), e = enemies_live();
	if (u == 0 || e == 0) {
		out_line("%d,%d", RC_END, (u == 0 && e == 0) ? END_DRAW : (u == 0 ? END_ENEMY_WIN : END_USER_WIN));
	}
	return out_get();
}

API const char *battle5_api_pvp_user_phase(void)
{
	out_reset();
	user_phase();
	return out_get();
}

API const char *battle5_api_pvp_turn_phase(void)
{
	out_reset();
	turn_phase(1);
	return out_get();
}

/* "!shuffle 0|1" turns deck shuffling off or on; other commands are taken and ignored. */
API const char *battle5_api_admin_cmd(const char *cmd_str)
{
	out_reset();
	int v;
	if (cmd_str != NULL && sscanf(cmd_str, "!shuffle %d", &v) == 1) g.shuffle = v != 0;
	return out_get();
}

/* The explanation values of a skill: the ten role params of each role of its first extend, comma-joined. */
API const char *battle5_api_get_skill_info_param(const SkillData *skill)
{
	out_reset();
	int n = 0;
	for (int r = 0; r < 5; r++) {
		for (int i = 0; i < 10; i++) {
			n += snprintf(g_out + n, OUT_SIZE - n, n ? ",%d" : "%d", skill->skill_base.extend[0].role[r].role_param[i]);
		}
	}
	return out_get();
}

static int param_calc(int lv, int love, int base, int limit, int bonus, int lv_max, int love_max)
{
	long long v = base;
	if (lv_max > 1) {
		if (lv < 1) lv = 1;
		if (lv > lv_max) lv = lv_max;
		v += (long long)(limit - base) * (lv - 1) / (lv_max - 1);
	}
	if (love_max > 0) {
		if (love < 0) love = 0;
		if (love > love_max) love = love_max;
		v += (long long)bonus * love / love_max;
	}
	return (int)v;
}

/* Level 1 gives the initial value, lv_max the limit, in a straight line; full love adds the bonus. */
API void battle5_api_card_param_calc(int lv, int love, const CardParamBaseData *b, CardParamCalcResultData *result)
{
	result->hp = param_calc(lv, love, b->hp, b->hp_limit, b->hp_love_max_bonus, b->lv_max, b->love_max);
	result->atkp = param_calc(lv, love, b->atkp, b->atkp_limit, b->atkp_love_max_bonus, b->lv_max, b->love_max);
	result->intp = param_calc(lv, love, b->intp, b->intp_limit, b->intp_love_max_bonus, b->lv_max, b->love_max);
	result->mndp = param_calc(lv, love, b->mndp, b->mndp_limit, b->mndp_love_max_bonus, b->lv_max, b->love_max);
}
