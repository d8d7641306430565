/// <summary>
/// Prize kinds, where SINGLE is 0 and REPEAT is 1.
/// </summary>
public enum PRIZE_TYPE
{
	SINGLE,
	REPEAT,
}
