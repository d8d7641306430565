/// <summary>
/// Outcome argument of the END result command; BattleParamMgr.setBattleEnd maps it to
/// battle.BATTLE_END_TYPE.
/// </summary>
public enum BATTLE_END
{
	STAY,
	USER_WIN,
	ENEMY_WIN,
	DRAW
}
