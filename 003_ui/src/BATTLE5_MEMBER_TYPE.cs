/// <summary>
/// Battle member slots: NONE is 0, USER1-4 are 1-4 and ENEMY1-4 are 5-8 (the range checks in
/// BattleDefs and the 1 + i slot order in BattleParamMgr rely on it); the other names are the
/// first slot of a run under the name its callers count from. Members stay in value order with
/// each alias after its slot's own name, so ToString gives USERn / ENEMYn (BattleFieldSetter
/// checks the name for "USER" / "ENEMY").
/// </summary>
public enum BATTLE5_MEMBER_TYPE
{
	NONE = 0,
	USER1 = 1,
	ARTHUR = USER1,
	FRONT_CENTER = USER1,
	PLAYER_TOP = USER1,
	PLAYER1 = USER1,
	USER2 = 2,
	SIDEBACK = USER2,
	USER3 = 3,
	USER4 = 4,
	PLAYER8 = USER4,	// the last seat of a room: BattlesvMgr counts room members PLAYER1..PLAYER8
	ENEMY1 = 5,
	FRONT_CENTER_E = ENEMY1,
	ENEMY_START = ENEMY1,
	ENEMY_TOP = ENEMY1,
	OPPONENT1 = ENEMY1,
	ENEMY2 = 6,
	ENEMY3 = 7,
	ENEMY4 = 8,
	EVIL2 = ENEMY4,
	HELP_CARD = 9,
	HELPCARD1 = HELP_CARD,
	CPU = 10,
	MAX = 11,
	MAX_PARTY = MAX
}
