/// <summary>
/// 購入検証が完了した後に行うサービスタイプ
/// </summary>
public enum PURCHASE_SERVICE_TYPE
{
	NONE,
	CONSUMPTION,
	NON_CONSUMPTION,
	CONTINIATION,

	/// <summary>
	/// Its value, 4, counts every member above it, NONE included.
	/// </summary>
	sizeof_PURCHASE_SERVICE_TYPE,
}
