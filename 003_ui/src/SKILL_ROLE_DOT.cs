/// <summary>
/// DOT kinds from NULL at 0 to BLEED at 4; sizeof_SKILL_ROLE_DOT is 5, counting NULL.
/// </summary>
public enum SKILL_ROLE_DOT
{
	NULL = 0,
	POISON,
	BURN,
	FREEZE,
	BLEED,

	sizeof_SKILL_ROLE_DOT
}
