/// <summary>
/// Explicit skill rank points rising 200, 300, 400, 450 and 500.
/// </summary>
public enum SKILL_RANK_POINT
{
	RANK1 = 200,
	RANK2 = 300,
	RANK3 = 400,
	RANK4 = 450,
	RANK5 = 500,
}
