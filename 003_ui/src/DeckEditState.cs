/*
 * Inventory state for deck editing. It animates the decision and back buttons in and out, then
 * runs the base animations, which also open or close the inventory menu.
 */
using UnityEngine;


/// <summary>
/// デッキ編集時のCardInventoryState
/// </summary>

class DeckEditState : InventoryState
{
	public DeckEditState() : base()
	{

	}

	public override void PlayInAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");

		base.PlayInAnimation();
	}

	public override void PlayOutAnimation ()
	{
		inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
		inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");

		base.PlayOutAnimation();
	}
}
