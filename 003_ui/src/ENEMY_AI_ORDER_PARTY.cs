/// <summary>
/// Party condition of an enemy AI order; csv files name it, NULL when missing.
/// </summary>
public enum ENEMY_AI_ORDER_PARTY
{
	NULL
}
