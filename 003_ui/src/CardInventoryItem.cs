/*
 * Draws one cell of the card inventory list: the card at position index of
 * CardInventorySettings.nowCardIndexList, resolved through CardMgr.cards. Awake loads the icon
 * asynchronously; updateItem then sets the icon, mode-specific markers through SetCardIcon,
 * selectability through IsSelectable, and the grey filter tint. A click re-checks selectability,
 * passes the card to CardSelectProcess and asks inventoryUpdater to redraw the list. Hovering
 * while pressing long enough opens card info, and moving the pointer far enough cancels it. Stack
 * cards are identified by card id and other cards by unique id, and most checks branch on that.
 */
using System.Linq;
using UnityEngine;
using fusion;

public class CardInventoryItem : ui.common.DynamicListItem
{
	[SerializeField]
	protected Transform cardIconLink = null;
	/// <summary>
	/// Stays null until the icon load succeeds; updateItem returns false until then.
	/// </summary>
	private ui.common.CardIcon20_00 cardIcon = null;
	[SerializeField]
	private CardInventory inventoryInstance = null;
	[SerializeField]
	private CardInventoryUpdater inventoryUpdater = null;
	private CardMgr cardMgr = null;
	private GameObject evolutionPossibleEffect	= null;
	
	/// <summary>
	/// Result of the last selectability check, refreshed on each draw and on each click.
	/// </summary>
	private bool isSelectable = true;
	/// <summary>
	/// Set while the pointer hovers this cell during an open inventory; cleared on out, on release,
	/// after info opens, or by drag distance.
	/// </summary>
	private bool isOver = false;
	/// <summary>
	/// Pointer position when the hover began, used by notifyScroll to measure drag distance.
	/// </summary>
	private Vector3 pressPos;
	
	/// <summary>
	/// 破棄
	/// </summary>
	override protected void OnDestroy()
	{
		if( cardIcon != null )
		{
			GameObject.Destroy(cardIcon.gameObject);
			cardIcon = null;
		}
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	override protected void Awake()
	{
		base.Awake();
		
		// On load, all colliders under this item, including the icon's, are disabled, and then
		// m_boxcolider alone is re-enabled so only the item's own box receives input.
		UIMgr.create2DAsync("Card/Card20_00", cardIconLink, delegate(GameObject obj)
		{
			// 生成失敗
			if(obj == null)
			{
				return;
			}
			cardIcon = obj.GetComponentInChildren<ui.common.CardIcon20_00>();
			// 子供のBoxColliderを OFFにする
			Collider[] children = gameObject.GetComponentsInChildren<Collider>();
			
			foreach (Collider collider in children) {
				collider.enabled = false;
			}
			m_boxcolider.enabled = true;
			
			updateItem ();
		}, this);
		
		// cardMgr is assigned after the load request; updateItem returns false while it is still
		// null.
		cardMgr = ServiceLocator<CardMgr>.Instance;
	}
	
	void Update()
	{
		if(isOver == false)
		{
			return;
		}
		// A press held for 0.3 seconds or more during a hover opens info for this list index once,
		// because isOver is cleared right after.
		if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
		{
			inventoryInstance.OpenCardInfo( index );
			isOver = false;
		}
	}
	
	/// <summary>
	/// クリックされた時
	/// </summary>
	public override void notifyClick(bool is_click)
	{
		if (!is_click)
		{
			return;
		}
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		var nowCardIndexList = settingsInstance.nowCardIndexList;
		var cards = cardMgr.cards;
		var rootIndex = nowCardIndexList[index];
		// A zero uniqid means the card is addressed by its card id; for example, uniqid 0 with
		// cardid 501 gives id 501, and uniqid 9001 gives id 9001.
		var id = cards[rootIndex].uniqid == 0 ? cards[rootIndex].cardid : cards[rootIndex].uniqid;
		
		// Selectability is computed again at click time from the current mode and selections, not
		// taken from the last draw.
		isSelectable = IsSelectable(settingsInstance.inventoryMode, id);
		if( !isSelectable )
		{
			return;
		}
		
		settingsInstance.CardSelectProcess( cards[rootIndex].uniqid, cards[rootIndex].cardid );
		inventoryUpdater.OnClickItem( index );	// コールバックによってListの見かけの更新処理を行う
		return;
	}
	
	public override void notifyMouseOver()
	{
		// Hover is only tracked while the inventory is open; the start position is kept for the
		// drag check.
		if(!inventoryInstance.IsOpen)
		{
			return;
		}
		isOver = true;
		pressPos = TSingleton<InputMgr>.Instance.getLastPos ();
	}
	
	public override void notifyMouseOut()
	{
		isOver = false;
	}
	
	public override void notifyRelease(bool is_release)
	{
		isOver = false;
	}
	
	public override void notifyScroll ()
	{
		base.notifyScroll ();
		
		if (isOver && TSingleton<InputMgr>.Instance.isPush () == false)
		{
			// sqrMagnitude is compared with 100, so a move of 10 units cancels the hover; for
			// example, an offset of (6, 8) gives 36 + 64 = 100.
			var len = (TSingleton<InputMgr>.Instance.getLastPos () - pressPos).sqrMagnitude;
			if(len >= 100f)
			{
				isOver = false;
			}
		}
	}
	
	/// <summary>
	/// 項目更新
	/// </summary>
	override protected bool updateItem()
	{
		if( cardMgr == null)
		{
			return false;
		}
		if( cardIcon == null)
		{
			return false;
		}
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		var nowCardIndexList = settingsInstance.nowCardIndexList;
		// The list can shrink after filtering, so indices past its end draw nothing.
		if ( index >= nowCardIndexList.Count )
		{
			return false;
		}
		
		var cards = cardMgr.cards;
		var rootIndex = nowCardIndexList[index];
		var id = cards[rootIndex].uniqid == 0 ? cards[rootIndex].cardid : cards[rootIndex].uniqid;
		
		cardIcon.setDataFromID(id);
		
		
		SetCardIcon(id);
		
		//	選択可能か設定
		isSelectable = IsSelectable(settingsInstance.inventoryMode, id);
		cardIcon.setSelectable(isSelectable);
		
		//	フィルター結果に基づきカードのグレーの色変え
		if(isSelectable && settingsInstance.filterFitCardIndices != null)
		{
			cardIcon.setColorFilter(settingsInstance.filterFitCardIndices.Contains(nowCardIndexList[index]));
		}
		
		return true;
	}
	
	/// <summary>
	/// モードに基づいた場合のカードアイコンの表示設定
	/// </summary>
	private void SetCardIcon(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		// Each mode sets its own subset of icon markers; an unlisted mode leaves the markers as
		// they were.
		switch(settingsInstance.inventoryMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			SetExpBaseSelectIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.SellSelect:
			SetSellSelectIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.Inventory:
			SetInventoryIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.MaterialSelect:
			SetExpMaterialSelectIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			SetEvoBaseSelectIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			SetEvoMaterialSelectIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.DeckEdit:
			SetDeckAllEditIconDisplay(id);
			break;
		case CardInventorySettings.InventoryMode.DeckOneEdit:
			SetDeckOneEditIconDisplay(id);
			break;
		default:
			break;
		}
	}
	
	private void SetExpBaseSelectIconDisplay(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		cardIcon.setSameCardIconVisible(false);
		// The deck mark appears when the card is in use; otherwise the cell shows either the
		// select icon or its selection order from FindIndex.
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
		
		if(IsNowSelected(id))
		{
			cardIcon.setSelectIconVisible(true);
		}
		else
		{
			cardIcon.setSelectIconVisible(false);
			cardIcon.setSelectIndex( settingsInstance.FindIndex(id) );
		}
		
		SettingsStackCard(id);
	}
	
	private void SetExpMaterialSelectIconDisplay(long id)
	{
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		// In this mode the select icon marks the chosen experience base card, not the materials.
		cardIcon.setSelectIconVisible(IsBaseSelect(id));
		cardIcon.setSelectIndex( settingsInstance.FindIndex(id) );
		
		SettingsStackCard(id);
		
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		
		// With no base chosen (zero), the same-card marker keeps the value it already had.
		if( pool.expBaseUniqueID == 0 )
		{
			return;
		}
		
		proto.CardInfo info = cardMgr.GetCardInfoFromUniqID( pool.expBaseUniqueID );
		CardCsvData csvData = TSingleton<CardDataContainer>.getInstance.getCardCsvData( info.cardid );
		bool isSameCard = false;
		// The marker shows on a card other than the base that shares its same_cardid, but only
		// while the base's fame is below fame_max; for example, fame 3 of 5 shows it and fame 5 of
		// 5 hides it.
		if( cardIcon.info.uniqid != info.uniqid )
		{
			isSameCard = cardIcon.data.same_cardid == csvData.same_cardid;
			if( info.fame >= csvData.fame_max )
			{
				isSameCard = false;
			}
		}
		
		cardIcon.setSameCardIconVisible(isSameCard);
	}
	
	private void SetEvoBaseSelectIconDisplay(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		cardIcon.setSameCardIconVisible(false);
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
		if(IsNowSelected(id))
		{
			cardIcon.setSelectIconVisible(true);
		}
		else
		{
			cardIcon.setSelectIconVisible(false);
			cardIcon.setSelectIndex( settingsInstance.FindIndex(id) );
		}
		
		SettingsStackCard(id);
		
		// The evolution mark is removed when evolution is not possible, because cells are reused
		// for different cards.
		if( !FusionChecker.IsEvolutionPossible(id) )
		{
			if( evolutionPossibleEffect != null )
			{
				Destroy( evolutionPossibleEffect );
				evolutionPossibleEffect = null;
			}
			return;
		}
		
		if (evolutionPossibleEffect == null)
		{
			// The effect is created only once per cell; if two loads overlap, the callback keeps
			// the first effect and destroys any later one.
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_EvolutionMark00", cardIconLink, 0.0f,(GameObject effect) =>{
				if (evolutionPossibleEffect == null)
				{
					evolutionPossibleEffect = effect;
				}
				else
				{
					Destroy(effect);
				}
			});

		}

	}
	
	private void SetEvoMaterialSelectIconDisplay(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		cardIcon.setSameCardIconVisible(false);
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
		
		// A stack card never shows the select icon in this mode, even when its card id is
		// selected.
		if(IsNowSelected(id) && cardMgr.isStackCardFromID(id) == false)
		{
			cardIcon.setSelectIconVisible(true);
		}
		else
		{
			cardIcon.setSelectIconVisible(false);
			cardIcon.setSelectIndex( settingsInstance.FindIndex(id) );
		}
		
		// Clears a mark left from EvoBaseSelect, since this mode never shows it.
		if(evolutionPossibleEffect != null)
		{
			Destroy(evolutionPossibleEffect);
			evolutionPossibleEffect = null;
		}
		
		SettingsStackCard(id);
	}
	
	private void SetDeckAllEditIconDisplay(long id)
	{
		var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		proto.DeckInfo deckInfo = deckSl.GetDeckInfoProxy( deckSl.selectedArthurType, deckSl.selectedDeckIndex );
		var isStackCard = cardMgr.isStackCardFromID(id);
		var isUseCard = isStackCard ? false : DeckUtility.IsUseCardFromDeck (id, deckInfo);
			
		// This first setting is overridden below in every branch except the one that shows the
		// leader icon.
		cardIcon.setSelectIconVisible(isUseCard);
			
		cardIcon.setDeckSelectIconVisible(false);
		
		var nowSelectingUniqueIndexList = settingsInstance.selectedUniqueIDList;
		
		if(IsNowSelected(id))
		{
			// The leader is the entry of selectedUniqueIDList at
			// nowEditingDeckInfo.leader_card_idx; stack cards are never compared with it.
			if(!isStackCard && (id == nowSelectingUniqueIndexList [ (int)settingsInstance.nowEditingDeckInfo.leader_card_idx ]))
			{
				cardIcon.setLeaderIconVisible(true);
			}
			else
			{
				cardIcon.setSelectIconVisible(true);
			}
		}
		else
		{
			// The Count check keeps an empty selection from being indexed when the card is not
			// selected.
			if(!isStackCard && nowSelectingUniqueIndexList.Count != 0 && (id == nowSelectingUniqueIndexList [ (int)settingsInstance.nowEditingDeckInfo.leader_card_idx ]) )
			{
				cardIcon.setLeaderIconVisible(true);
			}
			else
			{
				cardIcon.setSelectIconVisible(false);
				cardIcon.setSelectIndex(settingsInstance.FindIndex(id));
			}
		}
		SettingsStackCard(id);
	}
	
	private void SetDeckOneEditIconDisplay(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		var isStackCard = cardMgr.isStackCardFromID(id);
		// Only non-stack cards that are in selectedUniqueIDList count as deck members here.
		var selectedEnabled = !isStackCard ? settingsInstance.selectedUniqueIDList.Contains(id) : false;
		
		if(selectedEnabled)
		{
			// The card being edited shows the leader icon or the select icon; another leader shows
			// the leader icon; other deck members show only the deck mark.
			if(id == settingsInstance.nowSelectedDeckCardUniqueID)
			{
				if(id == settingsInstance.selectedUniqueIDList[ (int)settingsInstance.nowEditingDeckInfo.leader_card_idx ])
				{
					cardIcon.setLeaderIconVisible(true);
				}
				else
				{
					cardIcon.setSelectIconVisible(true);
				}
				cardIcon.setDeckSelectIconVisible(false);
			}
			else if(id == settingsInstance.selectedUniqueIDList[ (int)settingsInstance.nowEditingDeckInfo.leader_card_idx ])
			{
				cardIcon.setLeaderIconVisible(true);
				cardIcon.setDeckSelectIconVisible(false);
			}
			else
			{
				cardIcon.setSelectIconVisible(false);
				cardIcon.setDeckSelectIconVisible(true);
			}
		}
		else
		{
			cardIcon.setSelectIconVisible(false);
			cardIcon.setDeckSelectIconVisible(false);
		}
		
		SettingsStackCard(id);
	}
	
	private void SetSellSelectIconDisplay(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		cardIcon.setSameCardIconVisible(false);
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
			
		cardIcon.setSelectIndex( settingsInstance.FindIndex(id) );
		
		SettingsStackCard(id);
	}
	
	private void SetInventoryIconDisplay(long id)
	{
		cardIcon.setSameCardIconVisible(false);
		cardIcon.setDeckSelectIconVisible(cardMgr.isUseCard(id));
		cardIcon.setSelectIconVisible( false );
		// -1 clears any selection number, since plain inventory has no selection order.
		cardIcon.setSelectIndex( -1 );
		SettingsStackCard(id);
	}
	
	/// <summary>
	/// 積まれたカードを処理.
	/// </summary>
	/// <param name="id">Identifier.</param>
	private void SettingsStackCard(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		// Stacks show how many copies they hold and how many are selected (from FindIndex); other
		// cards reset both to 0.
		if(cardMgr.isStackCardFromID(id))
		{
			cardIcon.setVisibleStackCardNum(cardMgr.GetCardNum((int)id));
			cardIcon.setVisibleStackCardSelect(settingsInstance.FindIndex(id));
		}
		else
		{
			cardIcon.setVisibleStackCardNum(0);
			cardIcon.setVisibleStackCardSelect(0);
		}
			
	}
	
	/// <summary>
	/// モードに基づいた場合に選択できるか設定
	/// </summary>
	private bool IsSelectable(CardInventorySettings.InventoryMode inventory_mode, long id)
	{
		// Inventory and any unlisted mode always allow selection.
		switch(inventory_mode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			return IsSelectableForBaseSelect(id);
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			return IsSelectableForEvoBaseSelect(id);
		case CardInventorySettings.InventoryMode.MaterialSelect:
			return IsSelectableForMaterialSelect(id);
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			return IsSelectableForEvoMaterialSelect(id);
		case CardInventorySettings.InventoryMode.DeckEdit:
			return IsSelectableForDeckEdit(id);
		case CardInventorySettings.InventoryMode.DeckOneEdit:
			return IsSelectableForDeckOneEdit(id);
		case CardInventorySettings.InventoryMode.SellSelect:
			return IsSelectableForSellSelect(id);
		case CardInventorySettings.InventoryMode.Inventory:
			return true;
		default:
			return true;
		}
	}
	
	private bool IsSelectableForBaseSelect(long id)
	{
		return FusionChecker.IsPowerupPossible(id);
	}
	
	private bool IsSelectableForEvoBaseSelect(long id)
	{
		return FusionChecker.IsExistFutureEvolutionCard(id);
	}
	
	private bool IsSelectableForMaterialSelect(long id)
	{
		// A card that is already selected stays clickable regardless of the limits below; after
		// that, the base, locked cards and a full selection are rejected.
		if(IsNowSelected(id))
		{
			return true;
		}
		
		if(IsBaseSelect(id))
		{
			return false;
		}
		
		if( cardMgr.GetCardInfoFromID(id).is_lock != 0 )
		{
			return false;
		}
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		if (settingsInstance.IsSelectedMaximum())
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsSelectableForEvoMaterialSelect(long id)
	{
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		bool is_stack = cardMgr.isStackCardFromID(id);
		// Missing pool arrays, or a select index beyond any of them, lift every restriction in
		// this mode.
		if( pool.evoMaterialUniqueIDArray == null || pool.evoMaterialCardIDArray == null || pool.evoMaterialSelectCardIDArray == null )
		{
			return true;
		}
		
		if( pool.evoMaterialUniqueIDArray.Length <= pool.evoMaterialSelectIndex || pool.evoMaterialCardIDArray.Length <= pool.evoMaterialSelectIndex || pool.evoMaterialSelectCardIDArray.Length <= pool.evoMaterialSelectIndex )
		{
			return true;
		}
		
		long jointCardId = pool.evoMaterialUniqueIDArray [ pool.evoMaterialSelectIndex ];
		// The card already placed in the current material slot stays selectable; other selected
		// non-stack cards do not.
		if( jointCardId != 0 && jointCardId == id && (is_stack == false) )
		{
			return true;
		}
		
		if(IsNowSelected(id)  && (is_stack == false) )
		{
			return false;
		}
		
		if(IsBaseSelect(id))
		{
			return false;
		}
		
		if( cardMgr.GetCardInfoFromID(id).is_lock != 0 )
		{
			return false;
		}
		
		proto.CardInfo info = cardMgr.GetCardInfoFromID(id);
		
		// Finally checked by card id rather than by the card itself, through
		// FusionChecker.IsUsableEvoMaterialCardNum.
		if( !FusionChecker.IsUsableEvoMaterialCardNum(info.cardid))
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsSelectableForDeckEdit(long id)
	{
		// Order of rules: selected cards pass, stacks fail, a second copy of an already chosen
		// card fails, and a full deck fails.
		if(IsNowSelected(id))
		{
			return true;
		}
		if(cardMgr.isStackCardFromID(id))
		{
			return false;
		}
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		//	既に同じカードしたらfalse
		if(settingsInstance.IsSameCardIDInSelectedCards(id))
		{
			return false;
		}
		
		if( settingsInstance.IsSelectedDeckCardMaximum() )
		{
			return false;
		}
		return true;
	}
	
	private bool IsSelectableForDeckOneEdit(long id)
	{
		if(cardMgr.isStackCardFromID(id))
		{
			return false;
		}
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		var originUniqueID = settingsInstance.originSelectedDeckCardUniqueID;
		
		//	元々の値と同じなら常にtrue
		if(originUniqueID != 0 && originUniqueID == id)
		{
			return true;
		}
		
		
		//	判定用
		if(originUniqueID != 0)
		{
			var originCardInfo = cardMgr.GetCardInfoFromUniqID( originUniqueID );
			var originCardCsvData = TSingleton<CardDataContainer>.getInstance.getCardCsvData( originCardInfo.cardid );
			
			var cardInfo = cardMgr.GetCardInfoFromID( id );
			var cardCsvData = TSingleton<CardDataContainer>.getInstance.getCardCsvData( cardInfo.cardid );
			
			
			if(cardCsvData.same_cardid == originCardCsvData.same_cardid)
			{
				return true;
			}
		}
		
		//	既に同じカードしたらfalse
		if(settingsInstance.IsSameCardIDInSelectedCards(id))
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsSelectableForSellSelect(long id)
	{
		// Already selected cards pass; otherwise locked cards and a full selection are rejected.
		if(IsNowSelected(id))
		{
			return true;
		}
		
		if( cardMgr.GetCardInfoFromID(id).is_lock != 0 )
		{
			return false;
		}
		
		if (ServiceLocator<CardInventorySettings>.Instance.IsSelectedMaximum())
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsBaseSelect(long id)
	{
		// Stack cards never count as the experience base; other cards are compared with the pool's
		// expBaseUniqueID.
		if(cardMgr.isStackCardFromID(id))
		{
			return false;
		}
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		return pool.expBaseUniqueID == id;
	}
	
	private bool IsNowSelected(long id)
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		
		bool isSelected = false;
		// Stacks are looked up by card id in selectedCardIDList, and other cards by unique id in
		// selectedUniqueIDList.
		if(cardMgr.isStackCardFromID(id))
		{
			isSelected = settingsInstance.selectedCardIDList.Contains((int)id);
		}
		else
		{
			isSelected = settingsInstance.selectedUniqueIDList.Contains(id);
		}
		
		return  isSelected;
	}
}
