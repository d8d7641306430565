/// <summary>
/// Room states in order from INITIALIZE (0) to DELETE (5); the last member is 6, their count.
/// </summary>
public enum TEAMBATTLE_ROOM_STATE
{
	INITIALIZE,
	MATCHING,
	COUNTDOWN,
	START,
	END,
	DELETE,
	sizeof_TEAMBATTLE_ROOM_STATE
}
