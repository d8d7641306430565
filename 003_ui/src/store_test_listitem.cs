/*
 * List row that shows the title and formatted price of the StoreMgr item at this row's index. It
 * returns false, leaving its labels as they were, when there is no manager, the index is past the
 * list or the item is null.
 */
using System;
using UnityEngine;

public class store_test_listitem : ui.common.DynamicListItem
{
	[SerializeField]
	UILabel m_name;

	[SerializeField]
	UILabel m_price;

	protected override bool updateItem()
	{
		if (ServiceLocator<StoreMgr>.getInstance == null)
		{
			return false;
		}

		// An index equal to or beyond Count stops here before the list is indexed, so no
		// out-of-range access happens.
		if (ServiceLocator<StoreMgr>.Instance.item_list.Count <= this.index)
		{
			return false;
		}

		if (ServiceLocator<StoreMgr>.Instance.item_list[this.index] == null)
		{
			return false;
		}

		StoreMgr.ItemData data = ServiceLocator<StoreMgr>.Instance.item_list[this.index];
		this.SetName(data.title);
		this.SetPrice(data.formattedPrice);

		return true;
	}

	private void SetName(string name)
	{
		m_name.text = name;
	}

	private void SetPrice(string price)
	{
		m_price.text = price;
	}

	private void onClick()
	{

	}
}
