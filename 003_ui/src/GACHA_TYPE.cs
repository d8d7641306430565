/// <summary>
/// ガチャの種類 (GachaInfo.gacha_type; 1 がノーマル)
/// </summary>
public enum GACHA_TYPE
{
	NORMAL = 1,
	PREMIUM,
	EVENT,
	FRIEND,
}
