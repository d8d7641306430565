/// <summary>
/// Twenty NPC AI situations covering HP drops, turns, skill selection, hate rank, buffs and
/// debuffs; sizeof_NPC_AI_SITUATION equals 20.
/// </summary>
public enum NPC_AI_SITUATION
{
	SELF_HP_DOWN,
	SELF_HP_DOWN_PER,
	OTHER_MEMBER_HP_DOWN,
	OTHER_MEMBER_HP_DOWN_PER,
	MULTI_MEMBER_HP_DOWN,
	MULTI_MEMBER_HP_DOWN_PER,
	ENEMY_HP_DOWN,
	ENEMY_HP_DOWN_PER,
	TURN,
	ANYTIME,
	SELECT_SKILL_ROLE_ATTACK,
	SELECT_SKILL_HATE_RATE_OVER,
	SELF_HATE_RANK_OVER,
	SELF_HATE_RANK_UNDER,
	SELF_BUFF,
	OTHER_MEMBER_BUFF,
	MULTI_MEMBER_MEMBER_BUFF,
	SELF_DEBUFF,
	OTHER_MEMBER_DEBUFF,
	MULTI_MEMBER_MEMBER_DEBUFF,

	sizeof_NPC_AI_SITUATION,
}
