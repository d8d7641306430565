/// <summary>
/// What a gacha play is paid with (1 coin, 2 points, 3 item); GachaExecutor reads pay_type - 2 as
/// a string sub-id.
/// </summary>
public enum PAY_TYPE
{
	COIN = 1,
	FP = 2,
	ITEM = 3
}
