/// <summary>
/// Skill targets from SELF (0) through ALL (7), including dead enemies.
/// </summary>
public enum SKILL_TARGET
{
	SELF,
	USER_ONE,
	USER_ALL,
	ENEMY_ONE,
	ENEMY_ALL,
	DEAD_ENEMY_ONE,
	DEAD_ENEMY_ALL,
	ALL
}
