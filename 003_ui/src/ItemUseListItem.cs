/*
 * A row in the item-use window's dynamic picker. On each refresh it reads the master window's
 * iteminfo_list at this row's index and shows that item's icon, name and held count. When the list
 * is empty, it instead shows a fixed picture, a string-table name and the player's coin count. The
 * icon component is looked up on dmyItem the first time and then cached.
 */
using UnityEngine;
using proto;
using ui.item;

public class ItemUseListItem : ui.common.DynamicPickerItem{

	[SerializeField]
	private ui.cmn.CmnWindowItemUse	master = null;
	[SerializeField]
	private UITexture dmyItem = null;
	[SerializeField]
	private UILabel labelItemName = null;
	[SerializeField]
	private UILabel labelHave = null;
	[SerializeField]
	private UILabel labelHaveNum = null;
	[SerializeField]
	private UILabel labelHavePice = null;
   
    private ui.common.ItemIcon10_01 m_item_icon = null; 
	/// <summary>
	/// A click is passed on to the base picker as a scroll notification.
	/// </summary>
	public override void notifyClick (bool b)
	{
		//推し
		base.notifyScroll();
	}

	protected override bool updateItem()
	{
        if (m_item_icon == null)
        {
            var item = dmyItem.gameObject;
            m_item_icon = item.GetComponent<ui.common.ItemIcon10_01>();
        }
        if (m_item_icon != null)
        {
            // An empty list takes the coin branch; otherwise index is used directly as the list
            // position.
            if (master.iteminfo_list.Count > 0)
            {
                var    iteminfo            = master.iteminfo_list[index];
                var itemCsvData = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(iteminfo.itemid);
                SetDmyItem(iteminfo.itemid);
                SetLabelItemName(itemCsvData.name);
                SetLabelHaveNum(iteminfo.num.ToString());
    		}
    		else
    		{
                m_item_icon.setImageFromPictID(10050);
    			SetLabelItemName(StrTable.getString(209, 100, 20));
    			SetLabelHaveNum(TSingleton<GameMgr>.getInstance.coin.ToString());
    		}
        }
		return true;
	}

	private void SetDmyItem(int itemID)
	{
        var itemCsvData = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(itemID);
        if(itemCsvData != null)
        {
            m_item_icon.setImageFromPictID(itemCsvData.pict_id);
        }
	}

	private void SetLabelItemName(string name)
	{
		labelItemName.text = name;
	}

	private void SetLabelHave(string text)
	{
		labelHave.text = text;
	}

	private void SetLabelHaveNum(string num)
	{
		labelHaveNum.text = num;
	}

	private void SetLabelHavePice(string text)
	{
		labelHavePice.text = text;
	}
}
