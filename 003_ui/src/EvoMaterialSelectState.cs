/*
 * Inventory state for choosing evolution materials. It animates the decision button, back button
 * and money display around the base animations. The base class excludes it from the mode-switch
 * animations.
 */
using UnityEngine;


class EvoMaterialSelectState : InventoryState
{
	public EvoMaterialSelectState() : base()
	{

	}

	public override void PlayInAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");

		base.PlayInAnimation();
	}
	
	public override void PlayOutAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");

		base.PlayOutAnimation();
	}

	/// <summary>
	/// Only defers to the base, whose UpdateInventory is empty.
	/// </summary>
	public override void UpdateInventory()
	{
		base.UpdateInventory();
	}
}
