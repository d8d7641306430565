/*
 * Inventory state for choosing the base card of an exp fusion. It animates the back button, money
 * display and level-change display. UpdateInventory recomputes the price and the level preview
 * from the first selected card and the material unique IDs and card IDs stored in
 * CardFusionDataPool.
 */
using UnityEngine;
using fusion;

using xstring = System.String;

/// <summary>
/// ECD:経験値
/// </summary>
class ExpBaseSelectState : InventoryState
{
	public ExpBaseSelectState() : base()
	{

	}

	public override void PlayInAnimation ()
	{
		inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
		inventoryUI.levelChangeObject.animation.Play("Cmn_Std_In02_00");

		base.PlayInAnimation();
	}

	public override void PlayOutAnimation ()
	{
		inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.levelChangeObject.animation.Play("Cmn_Std_Out02_00");

		base.PlayOutAnimation();
	}

	public override void UpdateInventory()
	{
		// デッキ編集状態かつベースカード選択の時の本体取得

		CardFusionDataPool fusion_pool = ServiceLocator<CardFusionDataPool>.Instance;
		// The first entry of selectedUniqueIDList is treated as the base card. An empty list gives
		// 0, which is passed unchanged to CalcExpPrice and GetCardInfoFromUniqID.
		CardInventorySettings settings = ServiceLocator<CardInventorySettings>.Instance;

		// 所持しているはずなのでそのまま検索
		long base_uniq_id = (settings.selectedUniqueIDList.Count != 0) ?
			settings.selectedUniqueIDList[0] : 0;

		// お金
		inventoryUI.moneyUpdater.UpdateMoneyDisp(
			FusionCalculator.CalcExpPrice(base_uniq_id,
			fusion_pool.expMaterialUniqueIDArray));


		// レベルアップ
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		// The level preview combines the base card's info with the exp that the pooled materials
		// would add.
		inventoryUI.levelUpdater.UpdateLevelDisplay(
			card_mgr.GetCardInfoFromUniqID(base_uniq_id),
			FusionCalculator.CalcAddExp(fusion_pool.expMaterialUniqueIDArray,fusion_pool.expMaterialCardIDArray));




		base.UpdateInventory();
	}
}
