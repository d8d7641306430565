/*
 * Defines the base inventory screen state and an exception type. InventoryState keeps the
 * InventoryUI given to Initialize, which must run first because every other method dereferences
 * it. The PlayIn/PlayOut animation methods play the shared panel animations and then open or close
 * the menu. The open flag turns repeated opens or closes into no-ops. Subclasses add their own
 * widgets' animations and UpdateInventory logic, and IsChangeMode picks the behaviour by runtime
 * type.
 */
using UnityEngine;

class UndefinedEnumValueException : System.Exception
{
	public UndefinedEnumValueException() : base() { }
	public UndefinedEnumValueException(string message) : base(message) { }
	public UndefinedEnumValueException(string message, System.Exception inner) : base(message,inner) { }
}

/// <summary>
/// 親のクラス
/// </summary>
class InventoryState
{
	/// <summary>
	/// Set only by Initialize; null until then.
	/// </summary>
	protected InventoryUI	inventoryUI;
	protected bool			isOpenInventoryMenu; // そもそも開いているか

	public InventoryState()
	{

	}

	public bool isOpen
	{
		get
		{
			return isOpenInventoryMenu;
		}
	}

	/// <summary>
	/// is_open seeds the open flag. Passing true makes the first PlayInAnimation skip the
	/// menu-opening animations. The price type is stored on the money updater before any price is
	/// displayed.
	/// </summary>
	public virtual bool Initialize(InventoryUI ui, MoneyDisplayUpdater.PriceType price_type, bool is_open = false)
	{
		inventoryUI = ui;
		inventoryUI.moneyUpdater.priceType = price_type;
		isOpenInventoryMenu = is_open;

		return true;
	}

	public virtual void PlayInAnimation()
	{
	 	// When the menu was closed, OpenInventoryMenu then plays the same clips again on
	 	// infoLabelObject and numLabel.
	 	inventoryUI.cardListBaseObject.animation.Play("Cmn_Std_In01_00");
		inventoryUI.infoLabelObject.animation.Play("Cmn_Std_In01_00");
		inventoryUI.numLabel.animation.Play("Cmn_Std_In02_00");

		OpenInventoryMenu();
	}
	
	public virtual void PlayOutAnimation()
	{
		inventoryUI.cardListBaseObject.animation.Play("Cmn_Std_Out01_00");
		inventoryUI.infoLabelObject.animation.Play("Cmn_Std_Out01_00");
		inventoryUI.numLabel.animation.Play("Cmn_Std_Out02_00");

		CloseInventoryMenu();
	}

	public virtual void OpenInventoryMenu()
	{
		// Guards against replaying the in animations on a menu that is already open.
		if(isOpenInventoryMenu == true)
		{
			// すでに開いている
			return;
		}

		// The knight and material mode buttons animate only when IsChangeMode is true.
		inventoryUI.sortButton.animation.Play("Cmn_Std_In03_00");
		inventoryUI.infoLabelObject.animation.Play("Cmn_Std_In01_00");
		inventoryUI.numLabel.animation.Play("Cmn_Std_In02_00");

		// モードを切り替えれる状態の時は、切り替えアニメーションをいれる
		if (IsChangeMode())
		{
			inventoryUI.knightButton.animation.Play("Cmn_Std_In03_00");
			inventoryUI.materialButton.animation.Play("Cmn_Std_In03_00");
		}

		isOpenInventoryMenu = true;
	}

	public virtual void CloseInventoryMenu()
	{
		if(isOpenInventoryMenu == false)
		{
			// すでに閉じている
			return;
		}
		
		// Mirrors OpenInventoryMenu. It also closes any open sort and filter window before
		// clearing the flag.
		inventoryUI.sortButton.animation.Play("Cmn_Std_Out03_00");
		inventoryUI.infoLabelObject.animation.Play("Cmn_Std_Out01_00");
		inventoryUI.numLabel.animation.Play("Cmn_Std_Out02_00");

		// モードを切り替えれる状態の時は、切り替えアニメーションをいれる
		if (IsChangeMode())
		{
			inventoryUI.knightButton.animation.Play("Cmn_Std_Out03_00");
			inventoryUI.materialButton.animation.Play("Cmn_Std_Out03_00");
		}

		// ソート＆フィルター項目が開いている場合は閉じる
		CloseSortAndFilterWindow();

		isOpenInventoryMenu = false;
	}


	/// <summary>
	/// ソート＆フィルター項目が開いている場合は閉じる
	/// </summary>
	public virtual void CloseSortAndFilterWindow()
	{
		if(inventoryUI.filterSortWindow.isOpen)
		{
			inventoryUI.filterSortWindow.Close();
		}
	}

	/// <summary>
	/// Empty hooks that subclasses override as needed.
	/// </summary>
	public virtual void OnClickInventoryItem(int index)
	{

	}

	public virtual void UpdateInventory()
	{

	}
	
	/// <summary>
	/// Informationの文章を変更する
	/// </summary>
	public virtual void SetInformationText(CardInventorySettings.InventoryMode inventory_mode, bool is_material_mode)
	{
		CardInventorySettings.InventoryMode mode = inventory_mode;

		// Every mode uses row 50 of CARD_FUSION. A mode not listed leaves the label text
		// unchanged.
		switch(mode)
		{
			case CardInventorySettings.InventoryMode.ExpBaseSelect:
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION, 50, 0);	// 魂結合ナイト表示
				break;

			case CardInventorySettings.InventoryMode.EvoBaseSelect:
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION, 50, 2);	// 三位一体ナイト表示
				break;

			case CardInventorySettings.InventoryMode.MaterialSelect:
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION,50, 1);	// 魂結合／三位一体の素材をえらんでください
				break;

			case CardInventorySettings.InventoryMode.SellSelect:
				// For example, SellSelect uses entry 3 in normal mode and entry 6 in material
				// mode.
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION, 50, is_material_mode == false ? 3 : 6);	// 売却ナイト表示
				break;

			case CardInventorySettings.InventoryMode.Inventory:
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION, 50, is_material_mode == false ? 4 : 7);	// インベントリ表示
				break;
				
			case CardInventorySettings.InventoryMode.DeckEdit:
			case CardInventorySettings.InventoryMode.DeckOneEdit:
				inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.CARD_FUSION, 50, 5);	// デッキ編集ナイト表示
				break;
		}
	}

	/// <summary>
	/// Uses runtime type tests, so subclasses of the four listed states also return false.
	/// MaterialSelectState, SellSelectState and the base class return true.
	/// </summary>
	public virtual bool IsChangeMode()
	{
		if (this is ExpBaseSelectState)
		{
			return false;
		}
		if (this is EvoBaseSelectState)
		{
			return false;
		}
		if (this is EvoMaterialSelectState)
		{
			return false;
		}
		if (this is DeckEditState)
		{
			return false;
		}

		return true;
	}
}
