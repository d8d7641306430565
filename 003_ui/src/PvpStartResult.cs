/// <summary>
/// Result of the pvp start api; SUCCESS is 0.
/// </summary>
public enum PvpStartResult
{
	SUCCESS = 0
}
