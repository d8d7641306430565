/// <summary>
/// カードのレアリティ (card.csv の名前; 値はスプライト/エフェクト名の番号: 3 が SR ... 6 が AR)
/// </summary>
public enum RARITY
{
	NORMAL = 1,
	HIGHNORMAL,
	RARE,
	SUPERRARE,
	ULTRARARE,
	MILLIONRARE,
	LEGEND,
}
