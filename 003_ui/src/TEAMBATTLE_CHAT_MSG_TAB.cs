/// <summary>
/// NONE is -1, so STRATEGY is 0 and the count member is 1.
/// </summary>
public enum TEAMBATTLE_CHAT_MSG_TAB
{
	NONE = -1,
	STRATEGY,
	sizeof_TEAMBATTLE_CHAT_MSG_TAB
}
