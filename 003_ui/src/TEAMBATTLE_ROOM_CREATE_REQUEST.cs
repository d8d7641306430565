/// <summary>
/// Result code handed to a room create callback; 0 is success, as BattlesvClient's -1 on failure.
/// </summary>
public enum TEAMBATTLE_ROOM_CREATE_REQUEST
{
	FAILED = -1
}
