/// <summary>
/// 進化方向 (card_evolution.csv; 値は進化演出のマテリアル/エフェクトの番号)
/// </summary>
public enum EVOLUTION_TYPE
{
	NORMAL,
	GOD,
}
