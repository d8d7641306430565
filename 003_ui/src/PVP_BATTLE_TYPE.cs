/// <summary>
/// PvP battle types, where FREE is 0 and RANK is 1.
/// </summary>
public enum PVP_BATTLE_TYPE
{
	FREE,
	RANK,
}
