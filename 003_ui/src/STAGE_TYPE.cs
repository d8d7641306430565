/// <summary>
/// Stage types; the weekday entries SUN to SAT take values 1 to 7.
/// </summary>
public enum STAGE_TYPE
{
	NORMAL,
	WEEKDAY_SUN,
	WEEKDAY_MON,
	WEEKDAY_TUE,
	WEEKDAY_WED,
	WEEKDAY_THU,
	WEEKDAY_FRI,
	WEEKDAY_SAT,
	GUERRILLA,
	EVENT,
	SOLO
}
