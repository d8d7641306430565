/// <summary>
/// XXX is -1, so SUN starts at 0 and SAT is 6; the last member is 7, the day count.
/// </summary>
public enum WEEKDAY
{
	XXX = -1,
	SUN,
	MON,
	TUE,
	WED,
	THU,
	FRI,
	SAT,
	sizeof_WEEKDAY
}
