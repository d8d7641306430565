/// <summary>
/// Kind of a reward (RewardInfo.type). Values the code relies on: 6 and 13 are the card rewards
/// (GachaResult, BattleDirection2D), 0 is the explore reward shown beside coin and BP
/// (ScriptorValueExplore).
/// </summary>
public enum REWARD_TYPE
{
	GOLD = 0,
	COIN = 1,
	FP = 2,
	ITEM = 3,
	EXP = 4,
	BP = 5,
	CARD = 6,
	COSTUME = 7,
	NAVI_CHARACTER = 8,
	FRIEND = 9,
	LOVE = 10,
	COMPLETE_ITEM = 11,
	CARD_EXP = 12,
	CARD_STACK = 13,
	ARTHUR = 14,
	ARTHUR_CARD = 15,
	SUPPORT_CARD = 16,
	TRUST_LEVEL_UP = 17
}
