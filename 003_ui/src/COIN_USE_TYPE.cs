/// <summary>
/// コインの使用用途 (CoinUseSendData.type; sizeof_COIN_USE_TYPE は「用途なし」の印)
/// </summary>
public enum COIN_USE_TYPE
{
	AP_HEAL_FULL = 1,
	BP_HEAL_FULL,
	CARD_MAX_EXTEND,
	FRIEND_MAX_EXTEND,
	sizeof_COIN_USE_TYPE,
}
