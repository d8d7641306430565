/// <summary>
/// Story subtypes; sizeof_STORY_SUB_TYPE is 4, the count of entries before it.
/// </summary>
public enum STORY_SUB_TYPE
{
	EVENT,
	FIRST,
	SECOND,
	THIRD,
	sizeof_STORY_SUB_TYPE
}
