/// <summary>
/// Result code of a battle server reply; failures are negative.
/// </summary>
public enum Battle5ResCode
{
	FAILED = -1
}
