/*
 * Inventory state for choosing exp fusion materials. It animates the decision button, back button,
 * money display and level-change display. UpdateInventory takes the base card from
 * CardFusionDataPool and treats the current selection as the materials, the reverse of
 * ExpBaseSelectState.
 */
using UnityEngine;

using fusion;

class MaterialSelectState : InventoryState
{
	public MaterialSelectState() : base()
	{

	}

	public override void PlayInAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
		inventoryUI.levelChangeObject.animation.Play("Cmn_Std_In02_00");

		base.PlayInAnimation();
	}

	public override void PlayOutAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.levelChangeObject.animation.Play("Cmn_Std_Out02_00");

		base.PlayOutAnimation();
	}

	public override void UpdateInventory()
	{
		CardFusionDataPool fusion_pool = ServiceLocator<CardFusionDataPool>.Instance;

		// ベースを取る
		long base_uniq_id = fusion_pool.expBaseUniqueID;

		CardInventorySettings settings = ServiceLocator<CardInventorySettings>.Instance;

		// The price is recalculated from the whole current selection each time it is called.
		inventoryUI.moneyUpdater.UpdateMoneyDisp(
			FusionCalculator.CalcExpPrice(base_uniq_id, settings.selectedUniqueIDList.ToArray()));
		
		
		// レベルアップ
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		// The preview adds the selected materials' exp to the base card's info.
		inventoryUI.levelUpdater.UpdateLevelDisplay(
			card_mgr.GetCardInfoFromUniqID(base_uniq_id),
			FusionCalculator.CalcAddExp(settings.selectedUniqueIDList.ToArray(), settings.selectedCardIDList.ToArray()));
		
		
		base.UpdateInventory();
	}
}
