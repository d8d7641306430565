/// <summary>
/// Skill kinds: NULL is 0, ATTACK through SPECIAL are 1 to 7, and sizeof_SKILL_KIND is 8.
/// </summary>
public enum SKILL_KIND {

	NULL,

	ATTACK,
	SORCERY,
	RECOVERY,
	SUPPORT,
	DEFENSE,
	JAMMING,
	SPECIAL,

	sizeof_SKILL_KIND,
}
