/// <summary>
/// Parameter kinds for NPC AI situations, with NULL fixed at zero.
/// </summary>
public enum NPC_AI_SITUATION_PARAM
{
	NULL = 0,
	VALUE,
	SKILL_PHYSICS_TYPE,
	SKILL_ROLE_KIND_BUFF,
	SKILL_ROLE_KIND_DEBUFF,
}
