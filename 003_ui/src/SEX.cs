/// <summary>
/// Sex values, running from MALE at 0 to UNKNOWN at 3.
/// </summary>
public enum SEX {
	MALE,
	FEMALE,
	INTERSEX,
	UNKNOWN,
}
