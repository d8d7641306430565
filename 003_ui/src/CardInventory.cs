/*
 * Drives a card inventory screen whose behaviour depends on the inventory mode held in the shared
 * CardInventorySettings. Initialize builds the card index list, creates a state object for the
 * current mode, and wires the list click, the filter/sort window and coin notifications. Open and
 * Close play in/out animations through that state and restore or save list scroll positions for
 * some modes. Filter and sort choices are stored in two slots, one for the knight list and one for
 * the material list, and isSelectMaterialMode picks the slot. SideLayout is a separate helper that
 * animates a sell button between two layouts. Initialize must run before the other public methods,
 * because they all use inventorySettings and inventoryState.
 */
using UnityEngine;
using System.Collections;
using proto;

/// <summary>
/// Toggles a sell button between two layouts. Each method takes a MonoBehaviour because this plain
/// serializable class cannot start coroutines itself.
/// </summary>
[System.Serializable]
public class SideLayout
{
	public enum LayoutMode
	{
		Inventory,
		Sell
	}

	[SerializeField]
	private GameObject sellButton;

	/// <summary>
	/// Starts as Inventory, the enum's first value, so the first ChangeLayout call switches to
	/// Sell.
	/// </summary>
	private LayoutMode nowLayoutMode;

	/// <summary>
	/// Only Sell mode animates here; in Inventory mode the sell button is left as it is.
	/// </summary>
	public void PlayInAnimation(MonoBehaviour mono_instance)
	{
		switch(nowLayoutMode)
		{
		case LayoutMode.Inventory:
			break;
		case LayoutMode.Sell:
			mono_instance.StartCoroutine(AnimationEndWithUpdate("Cmn_Std_In02_00"));
			break;
		}
	}

	public void PlayOutAnimation(MonoBehaviour mono_instance)
	{
		switch(nowLayoutMode)
		{
		case LayoutMode.Inventory:
			break;
		case LayoutMode.Sell:
			mono_instance.StartCoroutine(AnimationEndWithUpdate("Cmn_Std_Out02_00"));
			break;
		}
	}

	/// <summary>
	/// The mode is flipped before the switch, so the clip matches the new mode: entering Sell plays
	/// the in clip and returning to Inventory plays the out clip.
	/// </summary>
	public void ChangeLayout(MonoBehaviour mono_instance)
	{
		nowLayoutMode = (nowLayoutMode == LayoutMode.Inventory) ? LayoutMode.Sell : LayoutMode.Inventory;
		switch(nowLayoutMode)
		{
		case LayoutMode.Inventory:
			mono_instance.StartCoroutine(AnimationEndWithUpdate("Cmn_Std_Out02_00"));
			break;
		case LayoutMode.Sell:
			mono_instance.StartCoroutine(AnimationEndWithUpdate("Cmn_Std_In02_00"));
			break;
		}
	}

	/// <summary>
	/// Requires sellButton to have an Animation and a WidgetChildColorChange in its hierarchy. The
	/// colour component is enabled only while the clip plays, and the button is polled once per
	/// frame until the clip stops.
	/// </summary>
	private IEnumerator AnimationEndWithUpdate(string animation_name)
	{
		WidgetChildColorChange color_change = sellButton.GetComponentInChildren<WidgetChildColorChange>();
		color_change.enabled = true;
		sellButton.animation.Play(animation_name);
		while(sellButton.animation.isPlaying)
		{
			yield return null;
		}
		color_change.enabled = false;
	}
}

public class CardInventory : SceneBaseBehaviour 
{
	[SerializeField]
	private InventoryUI inventoryUI;

	/// <summary>
	/// Replaced by ChangeStateInstance on every mode change and null until Initialize runs.
	/// </summary>
	private InventoryState inventoryState;
	private CardInventorySettings inventorySettings;
	private CardInventorySettings.InventoryMode currentInventoryMode;

	/// <summary>
	/// Mirrors inventorySettings.inventoryMode and is re-read in Open and UpdateInventory, so a
	/// mode written to the settings elsewhere takes effect on the next of those calls.
	/// </summary>
	public CardInventorySettings.InventoryMode CurrentInventoryMode
	{
		get { return currentInventoryMode; }
		private set { currentInventoryMode = value; }
	}

	/// <summary>
	/// Set true only by WaitInAnimationEnd after the list's in animation stops. Initialize and
	/// Close set it false at once, and OpenCardInfo ignores taps while it is false.
	/// </summary>
	public bool IsOpen { get; private set; }

	public event System.Action OnInventoryDecisionFunc;
	public event System.Action OnInventoryBackFunc;
	public event System.Action<int> OnClickInventoryItemFunc;

	/// <summary>
	/// Holds the scroll position of whichever list, knight or material, is not shown;
	/// OnChangeViewMode swaps it with the current position.
	/// </summary>
	private Vector3 m_save_pos = Vector3.zero;

	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInfo", true));
	}

	/// <summary>
	/// Order matters: settings are fetched and nowCardIndexList is built before the list updater is
	/// sized from its count, and the state exists before UpdateInventory uses it. When getInstance
	/// reports no BattlePluginMgr, Instance is used to initialize one, which OnDestroy later
	/// releases.
	/// </summary>
	public void Initialize()
	{
		if (TSingleton<battle.BattlePluginMgr>.getInstance == null) {
			TSingleton<battle.BattlePluginMgr>.Instance.initialize(BATTLE5_MODE.TEAMBATTLE);
		}

		inventorySettings = ServiceLocator<CardInventorySettings>.Instance;
		CurrentInventoryMode = inventorySettings.inventoryMode;

		// Drops selections from a previous visit and starts on the knight list.
		inventorySettings.selectedUniqueIDList.Clear();
		inventorySettings.nowCardIndexList = CardListCreator.all();
		inventorySettings.isSelectMaterialMode = false;

		inventoryUI.listUpdater.Initialize(inventorySettings.nowCardIndexList.Count);
		ChangeStateInstance(CurrentInventoryMode);

		inventoryUI.listUpdater.onClickItem += OnClickInventoryItem;

		InitializeFilterSortWindowSetting();

		UpdateInventory();
		TSingleton<CoinCache>.Instance.OnUseCoinFunc += OnNotifyCoinUsed;
		IsOpen = false;
	}

	/// <summary>
	/// Sort precedence: a sort saved in PlayerPrefs wins if it is a defined SORT member, and -1 is
	/// read when the key is missing. Otherwise DeckEdit and DeckOneEdit default to SKILL_KIND_UP
	/// and every other mode defaults to LV_DOWN. All five knight-type filters start active. The
	/// material slot is reset on every call to ARTHUR_OTHER only with RARITY_DOWN.
	/// </summary>
	private void InitializeFilterSortWindowSetting()
	{
		inventoryUI.filterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;

		// ソートタイプによって、リストのソート設定を切り替える.
		int force_sort_type = PlayerPrefs.GetInt(ui.card.FilterSortMenuWindow.SortTypeKey, -1);
		if(System.Enum.IsDefined(typeof(CardListCreator.SORT), force_sort_type))
		{
			inventoryUI.filterSortWindow.SetActiveSort((CardListCreator.SORT)force_sort_type);
		}
		else
		{
			switch(CurrentInventoryMode)
			{
			case CardInventorySettings.InventoryMode.DeckEdit:
			case CardInventorySettings.InventoryMode.DeckOneEdit:
				inventoryUI.filterSortWindow.SetActiveSort(CardListCreator.SORT.SKILL_KIND_UP);
				break;

			default:
				inventoryUI.filterSortWindow.SetActiveSort(CardListCreator.SORT.LV_DOWN);
				break;
			}
		}

		inventoryUI.filterSortWindow.SetActiveFilter(new System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>
		{
			CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY,
			CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE,
			CardListCreator.FILTER_CONFIG.ARTHUR_THIEF,
			CardListCreator.FILTER_CONFIG.ARTHUR_SINGER,
			CardListCreator.FILTER_CONFIG.ARTHUR_OTHER
		});

		// The knight slot is seeded only when empty, so a config already kept in the shared
		// settings survives re-initialization.
		var inventory_filter_sort = inventoryUI.filterSortWindow.GetFilterAndSort();
		if(inventorySettings.filterSortConfig == null)
		{
			inventorySettings.filterSortConfig = inventory_filter_sort;
		}

		// 素材の場合は、騎士タイプがすべて含まれていたとしても作れる合成の素材にならない
		// 強制的に騎士をはずす
		inventorySettings.matFilterSortConfig = new CSharpExtension.Tuple<System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT>(
			new System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>{ CardListCreator.FILTER_CONFIG.ARTHUR_OTHER },
			CardListCreator.SORT.RARITY_DOWN
		);


	}

	/// <summary>
	/// Undoes the subscriptions made in Initialize and clears outside listeners. getInstance is
	/// checked so that no manager is touched when none exists.
	/// </summary>
	protected override void OnDestroy()
	{
		inventoryUI.listUpdater.onClickItem -= OnClickInventoryItem;
		OnInventoryDecisionFunc = null;
		OnInventoryBackFunc = null;

		if(TSingleton<battle.BattlePluginMgr>.getInstance != null)
		{
			TSingleton<battle.BattlePluginMgr>.getInstance.release();
		}

		if(TSingleton<CoinCache>.getInstance != null)
		{
			TSingleton<CoinCache>.getInstance.OnUseCoinFunc -= OnNotifyCoinUsed;
		}

		base.OnDestroy();
	}

    /// <summary>
    /// Forces the knight list and reapplies the saved knight filter and sort. Scroll is restored
    /// for the two exp modes, reset to the top for the two evo modes, and left unchanged for the
    /// other modes. IsOpen becomes true later, when the in animation ends.
    /// </summary>
    public void Open()
    {
        CurrentInventoryMode = inventorySettings.inventoryMode;
        ChangeStateInstance(CurrentInventoryMode);

        inventorySettings.isSelectMaterialMode = false;
        var restore_filter_sort = inventorySettings.filterSortConfig;
        // filterSortConfig is non-null here only because Initialize seeds it.
        OnDecisionFilterAndSort(restore_filter_sort.first, restore_filter_sort.second);

        // Opening always shows the knight list as selected.
        changeSwitchBtnSprite(inventoryUI.knightButton, true);
        changeSwitchBtnSprite(inventoryUI.materialButton, false);

        inventoryState.SetInformationText(CurrentInventoryMode, inventorySettings.isSelectMaterialMode);
        inventoryState.UpdateInventory();

        switch(CurrentInventoryMode)
        {
        case CardInventorySettings.InventoryMode.ExpBaseSelect:
            inventoryUI.listUpdater.SetListScrollPos(inventorySettings.expBaseSelectScrollPos);
            break;

        case CardInventorySettings.InventoryMode.MaterialSelect:
            inventoryUI.listUpdater.SetListScrollPos(inventorySettings.expMaterialSelectScrollPos);
            break;
        case CardInventorySettings.InventoryMode.EvoBaseSelect:
        case CardInventorySettings.InventoryMode.EvoMaterialSelect:
            inventoryUI.listUpdater.SetListScrollPos(Vector3.zero);
            break;
        }

        PlayInAnimation();
    }

	private void ChangeStateInstance(CardInventorySettings.InventoryMode mode)
	{
		inventoryState = CreateInventoryState(inventoryState, mode);
	}

	/// <summary>
	/// Builds a fresh state for the mode and passes on the previous state's isOpen, so an open menu
	/// stays open across a mode switch. Fusion and evo modes use the Fusion price type; sell, deck
	/// edit and plain inventory use Sell. A mode with no case returns null.
	/// </summary>
	private InventoryState CreateInventoryState(InventoryState now_state, CardInventorySettings.InventoryMode inventory_mode)
	{
		switch(inventory_mode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			ExpBaseSelectState exp_base_state = new ExpBaseSelectState();
			exp_base_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Fusion,
				(now_state != null) ? now_state.isOpen : false
			);
			return exp_base_state;

		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			EvoBaseSelectState evo_base_state = new EvoBaseSelectState();
			evo_base_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Fusion,
				(now_state != null) ? now_state.isOpen : false
			);
			return evo_base_state;

		case CardInventorySettings.InventoryMode.MaterialSelect:
			MaterialSelectState material_state = new MaterialSelectState();
			material_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Fusion,
				(now_state != null) ? now_state.isOpen : false
			);
			return material_state;

		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			EvoMaterialSelectState evo_material_state = new EvoMaterialSelectState();
			evo_material_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Fusion,
				(now_state != null) ? now_state.isOpen : false
			);
			return evo_material_state;

		case CardInventorySettings.InventoryMode.SellSelect:
			SellSelectState sell_state = new SellSelectState();
			sell_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Sell,
				(now_state != null) ? now_state.isOpen : false);
			return sell_state;

		case CardInventorySettings.InventoryMode.DeckEdit:
		case CardInventorySettings.InventoryMode.DeckOneEdit:
			DeckEditState deck_state = new DeckEditState();
			deck_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Sell,
				(now_state != null) ? now_state.isOpen : false);
			return deck_state;

		case CardInventorySettings.InventoryMode.Inventory:
			InventoryState inventory_state = new InventoryState();
			inventory_state.Initialize(
				inventoryUI,
				MoneyDisplayUpdater.PriceType.Sell,
				(now_state != null) ? now_state.isOpen : false);
			return inventory_state;

		}
		return null;
	}

	/// <summary>
	/// Keeps the sprite name up to its first underscore and appends a two-digit index: 00 when
	/// disabled, 01 when enabled. For example, "tab_00" with enable true becomes "tab_01". The name
	/// must contain an underscore, or Remove gets -1 and throws.
	/// </summary>
	private void changeSwitchBtnSprite(GameObject btn, bool enable)
	{
		UISprite sprite_comp = btn.GetComponentInChildren<UISprite>();
		if(sprite_comp == null) return;

		string btn_baseName = sprite_comp.spriteName;
		btn_baseName = btn_baseName.Remove(btn_baseName.IndexOf("_")) + "_{0:d2}";

		sprite_comp.spriteName = string.Format(btn_baseName, System.Convert.ToInt32(enable));
	}

    /// <summary>
    /// Saves the scroll position only for the two modes that Open restores. IsOpen drops at once,
    /// without waiting for the out animation.
    /// </summary>
    public void Close()
    {
        PlayOutAnimation();
        inventoryState.CloseSortAndFilterWindow();

        switch(CurrentInventoryMode)
        {
        case CardInventorySettings.InventoryMode.ExpBaseSelect:
            inventorySettings.expBaseSelectScrollPos = inventoryUI.listUpdater.GetListScrollPos();
            break;

        case CardInventorySettings.InventoryMode.MaterialSelect:
            inventorySettings.expMaterialSelectScrollPos = inventoryUI.listUpdater.GetListScrollPos();
            break;
        }

        IsOpen = false;
    }

	/// <summary>
	/// Writes the new mode to both the shared settings and the local copy, and clears both
	/// selection lists before the new state refreshes. The money panel slides in for SellSelect and
	/// out for Inventory; other modes leave it where it is.
	/// </summary>
	public void ChangeInventoryMode(CardInventorySettings.InventoryMode mode)
	{
		inventorySettings = ServiceLocator<CardInventorySettings>.Instance;

		CardInventorySettings.InventoryMode change_mode = mode;
		inventorySettings.inventoryMode = change_mode;
		CurrentInventoryMode = change_mode;

		inventorySettings.ClearSelectedUniqueID();
		inventorySettings.ClearSelectedCardID();
		ChangeStateInstance(CurrentInventoryMode);

		UpdateInventory();

		switch(CurrentInventoryMode)
		{
		case CardInventorySettings.InventoryMode.SellSelect:
			inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
			break;

		case CardInventorySettings.InventoryMode.Inventory:
			inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
			break;
		}
	}

	private void PlayInAnimation()
	{
		inventoryState.PlayInAnimation();
		// Started by name, which Unity requires when a coroutine is to be stopped by that name.
		StartCoroutine("WaitInAnimationEnd");
	}

	private void PlayOutAnimation()
	{
		inventoryState.PlayOutAnimation();
		StartCoroutine("WaitOutAnimationEnd");
	}

	/// <summary>
	/// Polls the card list animation once per frame and then marks the inventory open.
	/// </summary>
	private IEnumerator WaitInAnimationEnd()
	{
		while(inventoryUI.cardListBaseObject.animation.isPlaying)
		{
			yield return null;
		}
		IsOpen = true;
	}

	/// <summary>
	/// Only waits for the out animation; it has no side effect.
	/// </summary>
	private IEnumerator WaitOutAnimationEnd()
	{
		while(inventoryUI.cardListBaseObject.animation.isPlaying)
		{
			yield return null;
		}
	}


	private void OnOpenFilterSortWindow(GameObject button)
	{
		if(inventoryUI.filterSortWindow.isOpen)
		{
			inventoryUI.filterSortWindow.Close();
		}
		else
		{
			// Settings are applied before Open so the window shows the current list's filter and
			// sort.
			OpenFilterSortWindowSetting();
			inventoryUI.filterSortWindow.Open();
		}
	}

	/// <summary>
	/// In material mode the sort is not saved, no filter buttons are enabled, and the material slot
	/// is shown. Otherwise the five knight filters are enabled and the knight slot is shown.
	/// </summary>
	private void OpenFilterSortWindowSetting()
	{
		bool isMat = inventorySettings.isSelectMaterialMode;

		inventoryUI.filterSortWindow.SetSaveSort(isMat == false);

		// 素材モードの場合はフィルタを初期化して、騎士種類のフィルタを無効
		inventoryUI.filterSortWindow.EnableFilterBtn(
			isMat
			? new System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>()
			: new System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>
			{
				CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY,
				CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE,
				CardListCreator.FILTER_CONFIG.ARTHUR_THIEF,
				CardListCreator.FILTER_CONFIG.ARTHUR_SINGER,
				CardListCreator.FILTER_CONFIG.ARTHUR_OTHER
			}
		);
		inventoryUI.filterSortWindow.SetActiveFilter(inventorySettings.isSelectMaterialMode ? inventorySettings.matFilterSortConfig.first : inventorySettings.filterSortConfig.first);
		inventoryUI.filterSortWindow.SetActiveSort(inventorySettings.isSelectMaterialMode ? inventorySettings.matFilterSortConfig.second : inventorySettings.filterSortConfig.second);

		// 2047 has bits 0 to 10 set. XOR with 512 clears bit 9 in material mode, leaving 1535.
		int canEnable = 2047;
		if (isMat)
		{
			canEnable ^= 512;
		}
		inventoryUI.filterSortWindow.EnableSortBtn(canEnable);
	}

	/// <summary>
	/// Three sorts share the level view. Any sort without a case throws, so a new SORT member needs
	/// a case here or OnDecisionFilterAndSort will fail.
	/// </summary>
	private ui.common.CardIcon20_00.ViewMode ConvertToViewMode(CardListCreator.SORT sort_type)
	{
		switch(sort_type)
		{
		case CardListCreator.SORT.CREATETIME_DOWN:
		case CardListCreator.SORT.ATTR_UP:
		case CardListCreator.SORT.LV_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Level;

		case CardListCreator.SORT.SKILL_KIND_UP:
			return ui.common.CardIcon20_00.ViewMode.Skill;

		case CardListCreator.SORT.RARITY_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Rarity;

		case CardListCreator.SORT.ATK_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Atk;

		case CardListCreator.SORT.HP_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Hp;

		case CardListCreator.SORT.INT_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Int;

		case CardListCreator.SORT.MND_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Mnd;

		case CardListCreator.SORT.FAME_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Fame;

		case CardListCreator.SORT.COST_DOWN:
			return ui.common.CardIcon20_00.ViewMode.Cost;

		default:
			throw new UndefinedEnumValueException(sort_type + " is CardListCreator.SORT to CardIcon20_00.ViewMode convert faild.");
		}
	}

	/// <summary>
	/// Applies the filter and sort to the list, the icon view and the sort label, then stores them
	/// in the slot chosen by isSelectMaterialMode at call time. OnChangeViewMode therefore sets the
	/// flag before calling this.
	/// </summary>
	private void OnDecisionFilterAndSort(System.Collections.Generic.List<CardListCreator.FILTER_CONFIG> filter_config_list, CardListCreator.SORT sort_type)
	{
		inventoryUI.listUpdater.ChangeFilterAndSort(filter_config_list, sort_type);
		inventoryUI.listUpdater.ChangeViewMode(ConvertToViewMode(sort_type));

		inventoryUI.nowSortLabel.text = StrTable.getString(
			StrTable.MAIN_ID.CARD_FUSION,
			60,
			ui.card.FilterSortMenuWindow.ConvertToIndex(sort_type));

		// filterを保存
		if(inventorySettings.isSelectMaterialMode)
		{
			inventorySettings.matFilterSortConfig = new CSharpExtension.Tuple<System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT>(
				filter_config_list,
				sort_type
			);
		}
		else
		{
			inventorySettings.filterSortConfig = new CSharpExtension.Tuple<System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT>(
				filter_config_list,
				sort_type
			);
		}


	}

	/// <summary>
	/// Raises the event only when it has subscribers.
	/// </summary>
	private void OnDecisionButton(GameObject button)
	{
		if(OnInventoryDecisionFunc != null)
		{
			OnInventoryDecisionFunc();
		}
	}

	private void OnBackButton(GameObject button)
	{
		if(OnInventoryBackFunc != null)
		{
			OnInventoryBackFunc();
		}
	}

	/// <summary>
	/// Refreshes per mode before forwarding the index. EvoBaseSelect prices the first selected
	/// unique ID, or 0 when nothing is selected, together with the fusion pool's evo future index.
	/// SellSelect prices every selected card. Deck and plain inventory modes skip the refresh.
	/// </summary>
	private void OnClickInventoryItem(int index)
	{
		switch(CurrentInventoryMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
		case CardInventorySettings.InventoryMode.MaterialSelect:
			inventoryState.UpdateInventory();
			break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			inventoryUI.moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcEvoPrice(inventorySettings.selectedUniqueIDList.Count != 0 ? inventorySettings.selectedUniqueIDList[0] : 0L, ServiceLocator<fusion.CardFusionDataPool>.getInstance.selectEvoFutureIndex));
			break;
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			inventoryState.UpdateInventory();
			break;
		case CardInventorySettings.InventoryMode.SellSelect:
			inventoryUI.moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(
				inventorySettings.selectedUniqueIDList.ToArray(),
				inventorySettings.selectedCardIDList.ToArray()));
			break;
		}

		if(OnClickInventoryItemFunc != null)
		{
			OnClickInventoryItemFunc(index);
		}
	}

	/// <summary>
	/// Refreshes only for coin use of type 2; other types are ignored.
	/// </summary>
	private void OnNotifyCoinUsed(CoinUseReceiveData coin_data, CommonReceiveData cmn_data)
	{
		if(coin_data.type == 2)
		{
			UpdateInventory();
		}
	}

	/// <summary>
	/// Chooses between two label strings by capacity. For example, 95 cards with a maximum of 100
	/// uses entry 10, while 100 of 100 uses entry 11.
	/// </summary>
	public void UpdateInventory()
	{
		CurrentInventoryMode = inventorySettings.inventoryMode;

		int now_retention = ServiceLocator<CardMgr>.Instance.GetAllCardNum();
		UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
		if(now_retention < user_info.card_max)
		{
			inventoryUI.retentionLabel.text = StrTable.format(210, 50, 10, now_retention, user_info.card_max);
		}
		else
		{
			inventoryUI.retentionLabel.text = StrTable.format(210, 50, 11, now_retention, user_info.card_max);
		}

		inventoryUI.listUpdater.UpdateDynamicList();
		inventoryState.UpdateInventory();
		inventoryState.SetInformationText(CurrentInventoryMode, inventorySettings.isSelectMaterialMode);
	}

	public void RecreateCardIndexList()
	{
		inventoryUI.listUpdater.RecreateCardList();
	}

	public void OpenInventoryMenu()
	{
		inventoryState.OpenInventoryMenu();
	}

	public void CloseInventoryMenu()
	{
		inventoryState.CloseInventoryMenu();
	}

	/// <summary>
	/// Ignored while the detail window is showing or before the in animation has finished. index is
	/// a list position, mapped through nowCardIndexList to an index into CardMgr's cards. When
	/// DeckSl is absent, both deck types pass as 0.
	/// </summary>
	public void OpenCardInfo(int index)
	{
		if(!CardDetail.Instance.is_hide) return;
		if(!IsOpen) return;

		int card_index = inventorySettings.nowCardIndexList[index];
		CardDetail.Instance.set_window_close_callback = OnCloseCardInfo;

		int a_type = (DeckSl.Instance != null) ? (int) DeckSl.Instance.selectedArthurType : 0;
		int j_type = (DeckSl.Instance != null) ? (int) DeckSl.Instance.selectedJobType : 0;
		CardDetail.Instance.setParam(ServiceLocator<CardMgr>.Instance.cards[card_index], false, (ARTHUR_TYPE)a_type, (JOB_TYPE)j_type);
		CardDetail.Instance.openWindow(CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return);

		// Clears the list's pressed state after the detail window opens.
		inventoryUI.listUpdater.disableListPressFlag();
	}

	/// <summary>
	/// In MaterialSelect and SellSelect, a card that was locked in the detail view is dropped from
	/// the selection, so a locked card cannot stay selected.
	/// </summary>
	public void OnCloseCardInfo()
	{
		switch(inventorySettings.inventoryMode)
		{
		case CardInventorySettings.InventoryMode.MaterialSelect:
		case CardInventorySettings.InventoryMode.SellSelect:
			if(CardDetail.Instance.card_info.is_lock != 0)
			{
				inventorySettings.selectedUniqueIDList.Remove(CardDetail.Instance.card_info.uniqid);
				inventoryState.UpdateInventory();
			}
			break;
		}

		inventoryUI.listUpdater.UpdateDynamicList();
	}

	/// <summary>
	/// A button named "Material" selects the material list and any other name selects the knight
	/// list. Pressing the already active one does nothing. The count label is hidden in material
	/// mode.
	/// </summary>
	public void OnChangeViewMode(GameObject btn)
	{
		bool enable = (btn.name == "Material");

		if(enable != inventorySettings.isSelectMaterialMode)
		{
			inventorySettings.isSelectMaterialMode = enable;
			changeSwitchBtnSprite(inventoryUI.knightButton, !enable);
			changeSwitchBtnSprite(inventoryUI.materialButton, enable);

			inventoryState.SetInformationText(CurrentInventoryMode, inventorySettings.isSelectMaterialMode);

			inventoryUI.numLabel.SetActive(!inventorySettings.isSelectMaterialMode);

			var filter_sort = new System.Collections.Generic.List<CardListCreator.FILTER_CONFIG>();
			// This starting value is always replaced by the branch below.
			CardListCreator.SORT sort = CardListCreator.SORT.ATTR_UP;

			if(inventorySettings.isSelectMaterialMode)
			{
				filter_sort = inventorySettings.matFilterSortConfig.first;
				sort = inventorySettings.matFilterSortConfig.second;
			}
			else
			{
				filter_sort = inventorySettings.filterSortConfig.first;
				sort = inventorySettings.filterSortConfig.second;
			}

			OnDecisionFilterAndSort(filter_sort, sort);
			// An open filter window is refreshed to match the newly selected list.
			if(inventoryUI.filterSortWindow.isOpen)
			{
				OpenFilterSortWindowSetting();
			}

            // スクロール値をリストチェンジの際に保存
            var scroll = inventoryUI.listUpdater.GetListScrollPos();
            // Swaps scroll positions: if the knight list sits at 300 and m_save_pos is 0,
            // switching to material shows 0 and stores 300, and switching back restores 300.
            inventoryUI.listUpdater.SetListScrollPos(m_save_pos);
            m_save_pos = scroll;
        }
	}
}
