/// <summary>
/// Bad status named in BAD_STATUS triggers, in the order of the enemy resist rates; NULL (0) when
/// the name is unknown.
/// </summary>
public enum BAD_STATUS
{
	NULL,
	STAN,
	SILENCE,
	CHARM,
	POISON,
	BURN,
	FREEZE,
	BLEED,
	UNDER_MINE,
	WEAKNESS
}
