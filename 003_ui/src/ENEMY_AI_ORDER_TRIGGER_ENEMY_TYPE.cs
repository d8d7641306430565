/// <summary>
/// Enemy kind named in DEAD_COUNT and ENEMY_DEAD triggers; NULL (0) when the name is unknown.
/// </summary>
public enum ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE
{
	NULL,
	MOB,
	BOSS,
	RARE_BOSS
}
