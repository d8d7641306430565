/// <summary>
/// アイテム種類 (item.csv の種類名; 0 はサーバーへの「全アイテム」指定)
/// </summary>
public enum ITEM_TYPE
{
	NULL,
	AP_HEAL,
	BP_HEAL,
	BOSS_KEY,
	EVENT_POINT,
}
