/// <summary>
/// Result of the pvp show api; SUCCESS is 0, errors are negative string table numbers.
/// </summary>
public enum PvpShowResult
{
	SUCCESS = 0
}
