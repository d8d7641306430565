/// <summary>
/// Enemy skill target rule; csv files name it, NULL when missing.
/// </summary>
public enum ENEMY_AI_TARGET
{
	NULL,
	HATE1_OR_RANDOM
}
