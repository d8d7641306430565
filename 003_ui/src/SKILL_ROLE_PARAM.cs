/// <summary>
/// Parameter kinds for a skill role, from NULL (0) through DOT (10).
/// </summary>
public enum SKILL_ROLE_PARAM
{
	NULL,
	VALUE,
	SKILL_KIND,
	SKILL_KIND_BIT,
	ATTR,
	ATTR_BIT,
	SKILL_ROLE_BATTLE_PARAM,
	SKILL_PHYSICS_TYPE,
	SKILL_ROLE_KIND_DEBUFF,
	SKILL_ROLE_KIND_BUFF,
	DOT
}
