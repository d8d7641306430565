/// <summary>
/// Mission progress display modes; sizeof_MISSION_PROGRESS_SHOW_TYPE is 2, the mode count.
/// </summary>
public enum MISSION_PROGRESS_SHOW_TYPE
{
	NONE,
	NUMBER,

	sizeof_MISSION_PROGRESS_SHOW_TYPE,
}
