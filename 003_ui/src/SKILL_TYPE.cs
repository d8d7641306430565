/// <summary>
/// Five skill types; sizeof_SKILL_TYPE equals 5, the count of entries before it.
/// </summary>
public enum SKILL_TYPE
{
	NORMAL,
	PASSIVE,
	EVENT,
	FIELD_NORMAL,
	FIELD_PASSIVE,
	sizeof_SKILL_TYPE
}
