/// <summary>
/// Seven execution-order conditions: NONE, then combo, random, turn bounds and HP-percent bounds.
/// </summary>
public enum SKILL_AGREE_EXEC_ORDER
{
	NONE,
	DECK_COMBO,
	RANDOM,
	TURN_OVER,
	TURN_UNDER		,
	HP_PER_OVER		,
	HP_PER_UNDER	,
}
