/// <summary>
/// Mission states RECEIVE, CLEAR and REWARD take 0 to 2, and sizeof_MISSION_STATE is 3.
/// </summary>
public enum MISSION_STATE
{
	RECEIVE,
	CLEAR,
	REWARD,

	sizeof_MISSION_STATE,
}
