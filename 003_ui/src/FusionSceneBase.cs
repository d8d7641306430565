/*
 * Base for fusion scenes that open the card inventory and copy the cards picked there back into
 * CardFusionDataPool.
 */
using System.Linq;
using fusion;

public abstract class FusionSceneBase : SceneBaseBehaviour
{
	protected abstract void PlayInAnimation();
	protected abstract void PlayOutAnimation();

	protected abstract void OpenInventory(CardInventorySettings.InventoryMode inventory_mode, int selectable_num, long[] selected_uid_ary, int[] selected_cardid_ary);
	
	//--------------------------------------------------
	// インベントリーのカード選択データを反映させる
	//--------------------------------------------------
	protected void ApplyInventorySelectInfo()
	{
		var settings    = ServiceLocator<CardInventorySettings>.Instance;
		var fusion_data = ServiceLocator<CardFusionDataPool>.Instance;

		// Each inventory mode writes its own pool fields; an unlisted mode copies nothing, yet the
		// selection is still cleared below.
		switch (settings.inventoryMode) {
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			fusion_data.expBaseUniqueIDArray = settings.selectedUniqueIDList.ToArray();
			break;
		case CardInventorySettings.InventoryMode.MaterialSelect:
			fusion_data.expMaterialUniqueIDArray = settings.selectedUniqueIDList.ToArray();
			fusion_data.expMaterialCardIDArray = settings.selectedCardIDList.ToArray();
			break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			fusion_data.evoBaseUniqueIDArray = settings.selectedUniqueIDList.ToArray();
			// evoBaseUniqueID is read after the array is replaced. Zero means no base, so the
			// evolution materials are cleared. Otherwise the required material card IDs are
			// derived from the base's card ID and selectEvoFutureIndex.
			if (fusion_data.evoBaseUniqueID == 0) {
				fusion_data.ClearEvoMaterialArray();
			}
			else {
				fusion_data.evoMaterialCardIDArray = CardUtility.GetEvolutionMaterialCardIDs(
					CardUtility.GetCardIDFromUniqID(fusion_data.evoBaseUniqueID), fusion_data.selectEvoFutureIndex);
			}
			break;
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			// Only the slot at evoMaterialSelectIndex changes, and it takes the entry at that same
			// index of each selection list, so those lists must hold at least index + 1 entries.
			// An empty selection sets the slot to 0 in both arrays.
			if (settings.selectedUniqueIDList.Count != 0) {
				fusion_data.evoMaterialUniqueIDArray[fusion_data.evoMaterialSelectIndex] = settings.selectedUniqueIDList[fusion_data.evoMaterialSelectIndex];
				fusion_data.evoMaterialSelectCardIDArray[fusion_data.evoMaterialSelectIndex] = settings.selectedCardIDList[fusion_data.evoMaterialSelectIndex];
			}
			else {
				fusion_data.evoMaterialUniqueIDArray[fusion_data.evoMaterialSelectIndex] = 0;
				fusion_data.evoMaterialSelectCardIDArray[fusion_data.evoMaterialSelectIndex] = 0;
			}
			break;
		}
		// Clearing here stops one mode's selection from carrying into the next inventory open.
		settings.ClearSelectedUniqueID();
		settings.ClearSelectedCardID();
	}
}
