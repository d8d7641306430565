/// <summary>
/// Battle parameters from HP at 0 to MDEF at 6; sizeof_SKILL_ROLE_BATTLE_PARAM is 7.
/// </summary>
public enum SKILL_ROLE_BATTLE_PARAM
{
	HP = 0,
	MAX_HP,
	ATK,
	INT,
	MND,
	DEF,
	MDEF,

	sizeof_SKILL_ROLE_BATTLE_PARAM,
}
