/// <summary>
/// Trend states for exploration logs, with TRY as 0 and CLEAR as 1.
/// </summary>
public enum LOG_EXPLORE_TREND_STATE
{
	TRY,
	CLEAR,
}
