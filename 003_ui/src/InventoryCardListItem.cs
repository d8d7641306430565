/*
 * A list row that shows the card at m_index in CardMgr.cards, and on a click with a true argument
 * selects that inventory slot in test_selectcard.
 */
using UnityEngine;

public class InventoryCardListItem : ui.common.DynamicListItem
{
	public override void notifyClick(bool b)
	{
		if (!b)
		{
			return;
		}
		TSceneBaseBehaviourSingleton<test_selectcard>.Instance.selectInventory(this.m_index);
	}

	protected override bool updateItem()
	{
		CardMgr instance = ServiceLocator<CardMgr>.Instance;
		// When cards are missing or the index is past the end, the icon is set to id -1 and the
		// row reports not updated.
		if (instance.cards == null || this.m_index >= instance.cards.Length)
		{
			this.m_icon.setDataFromID(-1);
			return false;
		}
		this.m_icon.setDataFromID(instance.cards[this.m_index].cardid);
		return true;
	}

	[SerializeField]
	private ui.common.CardIcon40_00 m_icon;
}
