/// <summary>
/// Skill role targets: a selected one, self, all friends, or all enemies.
/// </summary>
public enum SKILL_ROLE_TARGET
{
	SELECT,
	SELF,
	FRIEND_ALL,
	ENEMY_ALL
}
