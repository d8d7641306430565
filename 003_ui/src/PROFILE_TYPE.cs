/// <summary>
/// Profile fields; NULL takes 0, so SEX through TAG take 1 to 8.
/// </summary>
public enum PROFILE_TYPE
{
	NULL,

	SEX,
	BUST,
	WAIST,
	HIP,
	HEIGHT,
	WEIGHT,
	HAND,
	TAG,

	sizeof_PROFILE_TYPE,
}
