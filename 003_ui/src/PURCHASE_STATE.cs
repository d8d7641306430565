/// <summary>
/// Purchase states, from UNPURCHASE at 0 through REFUND at 4.
/// </summary>
public enum PURCHASE_STATE
{
	UNPURCHASE,
	CONSUME,
	UNCONSUME,
	CANCEL,
	REFUND,
}
