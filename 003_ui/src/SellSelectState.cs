/*
 * Inventory state for selling cards. It animates the money display around the base animations.
 * UpdateInventory shows the total sell price of the cards currently selected.
 */
using UnityEngine;


using moneytype = MoneyDisplayUpdater.PriceType;

/// <summary>
/// 売却状態のCardInventoryState
/// </summary>

class SellSelectState : InventoryState
{
	public SellSelectState() : base()
	{

	}

	public override void PlayInAnimation ()
	{
		inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");

		base.PlayInAnimation();
	}
	

	public override void PlayOutAnimation ()
	{
		inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");

		base.PlayOutAnimation();
	}

	public override void UpdateInventory()
	{
		base.UpdateInventory();

		CardInventorySettings memory = ServiceLocator<CardInventorySettings>.Instance;

		// The unique ID list and the card ID list are copied with ToArray and passed together to
		// the price calculation.
		int price = CardSellCalculator.CalcSellPrice(memory.selectedUniqueIDList.ToArray(), memory.selectedCardIDList.ToArray());
		inventoryUI.moneyUpdater.UpdateMoneyDisp(price);
	}
}
