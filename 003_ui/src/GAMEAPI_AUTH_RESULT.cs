/// <summary>
/// Result code of a battle server comeback; NONE (0) is success.
/// </summary>
public enum GAMEAPI_AUTH_RESULT
{
	NONE = 0,
	NG = -1
}
