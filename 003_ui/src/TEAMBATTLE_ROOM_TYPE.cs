/// <summary>
/// Room types NORMAL 0 and FRIEND 1; the last member equals their count, 2.
/// </summary>
public enum TEAMBATTLE_ROOM_TYPE
{
	NORMAL,
	FRIEND,
	sizeof_TEAMBATTLE_ROOM_TYPE
}
