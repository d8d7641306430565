/*
 * Inventory state for choosing the base card of an evolution. It adds the decision button, back
 * button and money display to the base animations. The base IsChangeMode returns false for this
 * type, so the mode buttons stay put.
 */
using UnityEngine;

using fusion;

/// <summary>
/// 進化ベース選択時のCardInventoryState
/// </summary>
class EvoBaseSelectState : InventoryState
{
	public EvoBaseSelectState() : base()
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
}
