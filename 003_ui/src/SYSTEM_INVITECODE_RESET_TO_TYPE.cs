/// <summary>
/// Groups ALL, ALREADY_USER and NEW_USER, valued 0 to 2; the last member equals their count, 3.
/// </summary>
public enum SYSTEM_INVITECODE_RESET_TO_TYPE
{
	ALL,
	ALREADY_USER,
	NEW_USER,
	sizeof_SYSTEM_INVITECODE_RESET_TO_TYPE
}
