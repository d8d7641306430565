/// <summary>
/// Phase of a turn as the TURN result command reports it (second argument).
/// </summary>
public enum BATTLE_SIDE
{
	TURN_START,
	USER
}
