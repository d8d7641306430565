/// <summary>
/// Purchase product types; with one member, sizeof_PURCHASE_PRODUCT_TYPE is 1.
/// </summary>
public enum PURCHASE_PRODUCT_TYPE
{
	CRISTAL,

	sizeof_PURCHASE_PRODUCT_TYPE,
}
