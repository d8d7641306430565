/// <summary>
/// Debuff kinds for a skill role, with NULL at 0; the last member equals 21, the count of entries
/// before it.
/// </summary>
public enum SKILL_ROLE_KIND_DEBUFF
{
	NULL,
	ATK_BREAK_BY_ATK,
	ATK_BREAK_BY_INT,
	ATK_BREAK_BY_MND,
	GUARD_BREAK_BY_DEF,
	GUARD_BREAK_BY_MDEF,
	UNDERMINE,
	POISON,
	BURN,
	FREEZE,
	BLEED,
	CHARM,
	STAN,
	SILENCE,
	DAMAGE_DOWN,
	CARD_SEAL,
	ATTR_SEE,
	FIELD_ATTR_DOWN,
	FIELD_HEAL_DOWN,
	WEAKNESS,
	HEAL_REVERSE,
	sizeof_SKILL_ROLE_KIND_DEBUFF
}
