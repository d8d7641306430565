/// <summary>
/// レアリティランク (CardMgr.convRarity2RarityRank)
/// </summary>
public enum CARD_RARITYRANK
{
	NONE,
	BRONZE,
	SILVER,
	GOLD,
}
