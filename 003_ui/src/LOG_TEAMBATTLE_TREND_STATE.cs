/// <summary>
/// The same two states for team battle logs, with TRY as 0 and CLEAR as 1.
/// </summary>
public enum LOG_TEAMBATTLE_TREND_STATE
{
	TRY,
	CLEAR,
}
