/// <summary>
/// Target of a story help card, in the order StoryBattleDataContainer reads the names.
/// </summary>
public enum BATTLE5_HELP_CARD_TARGET_TYPE
{
	USER_RANDOM,
	USER1,
	USER2,
	USER3,
	USER4,
	ENEMY_RANDOM,
	ENEMY1,
	ENEMY2,
	ENEMY3,
	ENEMY4
}
