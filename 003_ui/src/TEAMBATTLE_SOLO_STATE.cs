/// <summary>
/// Solo states NOT_START, START and END as 0 to 2; the last member is 3, their count.
/// </summary>
public enum TEAMBATTLE_SOLO_STATE
{
	NOT_START,
	START,
	END,
	sizeof_TEAMBATTLE_SOLO_STATE
}
