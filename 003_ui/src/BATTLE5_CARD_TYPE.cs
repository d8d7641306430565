/// <summary>
/// NONE is 0 and deck cards count from CARD1 = 1 (MemberData maps type 1 to slot 0).
/// </summary>
public enum BATTLE5_CARD_TYPE
{
	NONE,
	CARD1
}
