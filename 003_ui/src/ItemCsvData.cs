/// <summary>
/// アイテム情報CSVデータ (Container/item/item.csv の1行; ItemDataContainer が埋める)
/// </summary>
public class ItemCsvData {
	public int			id;
	public string		name;
	public int			pict_id;
	public ITEM_TYPE	item_type;
	public string		description;

	/// <summary>
	/// アイテム画面から使えるか (AP/BP回復アイテムのみ)
	/// </summary>
	public bool IsUseItem() {
		return item_type == ITEM_TYPE.AP_HEAL || item_type == ITEM_TYPE.BP_HEAL;
	}
}
