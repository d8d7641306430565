/// <summary>
/// Per-user present states: unreceived 0, received 1, receive failed 2.
/// </summary>
public enum SYSTEM_PRESENT_BOX_PERSONAL_STATE
{
	UNRECEIVED,
	RECEIVED,
	RECEIVE_FAILED
}
