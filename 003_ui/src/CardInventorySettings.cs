/*
 * Holds the state of a card selection screen: the mode, a cap on picks, a list of unique ids and a
 * list of card ids, plus deck, filter, sort and scroll values that callers read and write.
 * CardSelectProcess handles a tap in two steps: it decides from the mode whether the card is
 * already chosen, then removes it or adds it under that mode's rules. Stacked cards have unique id
 * 0 and are told apart by card id, so several copies of one card id can sit in the lists. Deck
 * modes keep fixed slots where 0 marks an empty slot, and evolution material selection writes into
 * the slot that the fusion data pool names.
 */
using System.Collections.Generic;
using UnityEngine;
using proto;
using fusion;
using System.Linq;
using CSharpExtension;

public class CardInventorySettings : INSMonoBehaviour
{
	/// <summary>
	/// ExpBaseSelect and EvoBaseSelect keep one card, MaterialSelect and SellSelect append, and the
	/// deck modes use fixed slots. Inventory has no add case, so a tap there can remove a selection
	/// but never add one.
	/// </summary>
	public enum InventoryMode
	{
		ExpBaseSelect,
		EvoBaseSelect,
		MaterialSelect,
		EvoMaterialSelect,
		SellSelect,
		DeckEdit,
		DeckOneEdit,	//デッキ編成のカード選択で、カード１枚編成
		Inventory,
	}

	private InventoryMode _inventoryMode;
	private int _selectableNum = 1;
	/// <summary>
	/// In the append modes this runs parallel to _selectedCardIDList: index i of each list is the
	/// same pick, and a stacked card is stored as unique id 0 with its card id.
	/// </summary>
	private List<long> _selectedUniqueIDList = new List<long>();
	private List<int> _selectedCardIDList = new List<int>();

	public InventoryMode inventoryMode
	{
		get { return _inventoryMode; }
		set { _inventoryMode = value; }
	}

	public List<int> nowCardIndexList
	{
		get;
		set;
	}

	// 選択可能回数.
	public int selectableNum
	{
		get { return _selectableNum; }
		set { _selectableNum = value; }
	}

	public List<long> selectedUniqueIDList
	{
		get { return _selectedUniqueIDList; }
		set { _selectedUniqueIDList = value; }
	}

	public List<int> selectedCardIDList
	{
		get { return _selectedCardIDList; }
		set { _selectedCardIDList = value; }
	}


	public int[] filterFitCardIndices
	{
		get;
		set;
	}

	public int[] filterNotFitCardIndices
	{
		get;
		set;
	}


	// カード編成の対象となっている派遣デッキのインデックス
	public int nowSelectedDeckIndex
	{
		get;
		set;
	}

	// カード編成の対象となっているカードのユニークID
	public long nowSelectedDeckCardUniqueID
	{
		get;
		set;
	}

	// 編集開始時に選択していたユニークID
	public long originSelectedDeckCardUniqueID
	{
		get;
		set;
	}

	public int currentSelectedDeckCardIndex
	{
		get;
		set;
	}

	// 強化か再強化か?
	public bool isSelectMaterialMode
	{
		get;
		set;
	}

	//編集中のデッキ情報を保持する
	public DeckInfo nowEditingDeckInfo
	{
		get;
		set;
	}
	
	public Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> filterSortConfig
	{
		get;
		set;
	}

	public Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> matFilterSortConfig
	{
		get;
		set;
	}


	public Vector3 expBaseSelectScrollPos
	{
		get;
		set;
	}

	public Vector3 expMaterialSelectScrollPos
	{
		get;
		set;
	}


	/// <summary>
	/// A stacked card (uniqid 0) removes every selected copy of that card id from both lists at the
	/// same indices; other cards remove the entry at the unique id's index from both lists.
	/// </summary>
	private void removeSelectCard(long uniq_id, int card_id)
	{
		// 重ね合わせCardのとき
		if (uniq_id == 0)
		{
			// Walks backwards so RemoveAt does not shift entries that are still to be visited.
			// Every copy of the card id is removed, so one tap clears all selected copies.
			for (int i = selectedCardIDList.Count - 1; i >=0; --i)
			{
				if (card_id == selectedCardIDList[i])
				{
					selectedCardIDList.RemoveAt(i);
					selectedUniqueIDList.RemoveAt(i);
				}
			}
		}
		else
		{
			int removeIdx = selectedUniqueIDList.IndexOf(uniq_id);
			if (removeIdx != -1)
			{
				selectedUniqueIDList.RemoveAt(removeIdx);
			}
			// Removes at the same index only when the card list lines up with the unique list
			// there; otherwise the first matching card id is removed, so both lists still shrink
			// together.
			if (removeIdx != -1 && removeIdx < selectedCardIDList.Count && selectedCardIDList[removeIdx] == card_id)
			{
				selectedCardIDList.RemoveAt(removeIdx);
			}
			else if (selectedCardIDList.Contains(card_id))
			{
				selectedCardIDList.Remove(card_id);
			}
		}
	}

	private bool isRemoveCard(long uniq_id, int card_id)
	{
		bool isRemoveCard = false;

		// 重ね合わせCardのとき
		if (uniq_id == 0)
		{
			if (selectedCardIDList.Contains(card_id))
			{
				int maxNum = ServiceLocator<CardMgr>.Instance.GetCardNum(card_id);
				// When the selection is full, a tap on an already chosen stacked card clears it
				// instead of adding another copy.
				if ( IsSelectedMaximum() )
				{
					isRemoveCard = true;
				}
				else
				{
					// Otherwise it removes only once every owned copy is selected: with 3 owned
					// and 2 selected a tap adds a third, and the next tap clears all three.
					isRemoveCard = selectedCardIDList.FindAll(
						(int id) => { return id == card_id; }
					).Count >= maxNum;
				}
			}
		}
		else
		{
			isRemoveCard = selectedUniqueIDList.Contains(uniq_id);
		}

		return isRemoveCard;
	}


	private bool isRemoveCardEvoMaterial(long uniq_id, int card_id)
	{
		bool isRemoveCard = false;

		var mat_idx = ServiceLocator<fusion.CardFusionDataPool>.Instance.evoMaterialSelectIndex;

		// 重ね合わせカードのとき
		if (uniq_id== 0)
		{
			// The slot index comes from the fusion data pool, so selectedCardIDList must already
			// be long enough to hold that slot.
			isRemoveCard = selectedCardIDList[mat_idx] == card_id;
		}
		else
		{
			isRemoveCard = selectedUniqueIDList.Contains(uniq_id);
		}

		return isRemoveCard;
	}

	public void CardSelectProcess(long uniq_id, int card_id)
	{
		bool isRemoveCard = false;

		switch (inventoryMode)
		{
			// デッキ編成 カード１枚編成.
			case InventoryMode.DeckOneEdit:
				isRemoveCard = nowSelectedDeckCardUniqueID == uniq_id;
				break;
			// 再強化選択カード選択.
			case InventoryMode.EvoMaterialSelect:
				// 選択しているかどうか判別
				isRemoveCard = isRemoveCardEvoMaterial(uniq_id, card_id);
				break;
			// 売却選択.
			case InventoryMode.SellSelect:
			// 合成ベース順選択、合成素材選択、デッキ編成、
			case InventoryMode.DeckEdit:
			default:
				// 選択しているかどうか判別
				isRemoveCard = this.isRemoveCard(uniq_id, card_id);
				break;
		}

		if (isRemoveCard)
		{
			switch (inventoryMode)
			{
				// デッキ編成 カード１枚編成.
				case InventoryMode.DeckOneEdit:
					{
						// Blanks the edited card's slot to 0 instead of removing it, so the other
						// cards keep their deck positions.
						int removeIdx = selectedUniqueIDList.IndexOf(nowSelectedDeckCardUniqueID);
						nowSelectedDeckCardUniqueID = 0;
						if (removeIdx != -1) { selectedUniqueIDList[removeIdx] = 0; }
					}
					break;
				// デッキ編成.
				case InventoryMode.DeckEdit:
					{
						int removeIdx = selectedUniqueIDList.IndexOf(uniq_id);
						if (removeIdx != -1) { selectedUniqueIDList[removeIdx] = 0; }
					}
					break;
				// 再強化選択カード選択.
				case InventoryMode.EvoMaterialSelect:
					{
						var mat_idx = ServiceLocator<fusion.CardFusionDataPool>.Instance.evoMaterialSelectIndex;
						// Each list is zeroed only if it still holds the tapped card at the
						// material slot.
						if (selectedUniqueIDList[mat_idx] == uniq_id)
						{
							selectedUniqueIDList[mat_idx] = 0;
						}

						if (selectedCardIDList[mat_idx] == card_id)
						{
							selectedCardIDList[mat_idx] = 0;
						}
					}
					break;
				// 売却選択.
				default:
					// 選択済み解除
					removeSelectCard(uniq_id, card_id);
					break;
			}
		}
		else
		{
			switch (inventoryMode)
			{
				// 強化ベース選択.
				case InventoryMode.ExpBaseSelect:
				{
					this.ClearSelectedUniqueID();

					// Drops the new base from the experience material array so that the same card
					// is not also used as a material.
					var expMats = ServiceLocator<fusion.CardFusionDataPool>.Instance.expMaterialUniqueIDArray.ToList();
					var foundIdx = expMats.IndexOf(uniq_id);
					if (foundIdx != -1)
					{
						expMats.RemoveAt(foundIdx);
						ServiceLocator<fusion.CardFusionDataPool>.Instance.expMaterialUniqueIDArray = expMats.ToArray();
					}

					this.selectedUniqueIDList.Add(uniq_id);
				}
				break;
				// 進化ベース選択.
				case InventoryMode.EvoBaseSelect:
				{
					this.ClearSelectedUniqueID();
					this.selectedUniqueIDList.Add(uniq_id);
				}
				break;
				// 進化合成素材選択.
				case InventoryMode.EvoMaterialSelect:
					{
						selectedUniqueIDList[ServiceLocator<fusion.CardFusionDataPool>.Instance.evoMaterialSelectIndex] = uniq_id;
						int idx = ServiceLocator<fusion.CardFusionDataPool>.Instance.evoMaterialSelectIndex;
						selectedCardIDList[idx] = card_id;
					}
					break;

				// デッキ編成.
				case InventoryMode.DeckOneEdit:
					// No card is under edit here. A card not yet in the deck goes into the slot
					// being edited. A card already in another slot moves here and leaves 0 behind
					// in its old slot.
					if (nowSelectedDeckCardUniqueID == 0)
					{
						// 選択しているカードには含まれていない場合

						int selectIdx = selectedUniqueIDList.IndexOf(uniq_id);
						if (selectIdx == -1)
						{
							selectedUniqueIDList[currentSelectedDeckCardIndex] = nowSelectedDeckCardUniqueID = uniq_id;
						}
						// 選択しているカードの中に含まれている場合
						else
						{
							selectedUniqueIDList[selectIdx] = nowSelectedDeckCardUniqueID;
							selectedUniqueIDList[currentSelectedDeckCardIndex] = uniq_id;
						}
					}
					else
					{
						// 選択済みカードに含まれていない場合
						int nowSeleIdx = selectedUniqueIDList.IndexOf(nowSelectedDeckCardUniqueID);
						// The edited card is not in the list, so the tapped card is appended and
						// becomes the edited card.
						if (nowSeleIdx == -1)
						{
							selectedUniqueIDList.Add(uniq_id);
							nowSelectedDeckCardUniqueID = uniq_id;
						}
						// 選択済みカードに含まれている場合
						else
						{
							int nextSeleIdx = selectedUniqueIDList.IndexOf(uniq_id);
							if (nextSeleIdx == -1)
							{
								selectedUniqueIDList[nowSeleIdx] = nowSelectedDeckCardUniqueID = uniq_id;
							}
							else
							{
								// Both cards are in the deck, so their slots swap: with [10, 20,
								// 30] and 20 under edit, a tap on 30 gives [10, 30, 20] and 30
								// becomes the edited card.
								var nextCardId = selectedUniqueIDList[nowSeleIdx];
								selectedUniqueIDList[nowSeleIdx] = selectedUniqueIDList[nextSeleIdx];
								selectedUniqueIDList[nextSeleIdx] = nextCardId;

								nowSelectedDeckCardUniqueID = uniq_id;
							}
						}
					}
					break;
				// 合成素材選択.
				case InventoryMode.MaterialSelect:
				// 売却素材選択.
				case InventoryMode.SellSelect:
					{
						// カードに空きはあるか？
						if (IsSelectedMaximum()) { return; }

						selectedUniqueIDList.Add(uniq_id);
						selectedCardIDList.Add(card_id);
					}
					break;
				// 派遣デッキ編成画面.
				case InventoryMode.DeckEdit:
					{
						// カードに空きはあるか？
						if (IsSelectedDeckCardMaximum()) { return; }
					
						// 空きスロットにユニークIDを挿入
						var freeSpaceIdx = selectedUniqueIDList.IndexOf(0);
						// Reuses the first slot emptied by a removal so that positions stay
						// stable; the cap above counts only non-zero slots.
						if (freeSpaceIdx != -1)
						{
							selectedUniqueIDList[freeSpaceIdx] = uniq_id;
						}
						// 空きスロットがない場合追加する
						else
						{
							selectedUniqueIDList.Add(uniq_id);
						}
					}
					break;
			}
		}
	}
	
	public int FindIndex(long id)
	{
		int index = -1;

		if(ServiceLocator<CardMgr>.getInstance.isStackCardFromID(id))
		{
			if(selectedCardIDList.Contains((int)id))
			{
				// For a stacked card this is the number of selected copies, not a position: two
				// selected copies give 2. Other ids return their index in the unique list, and -1
				// means not selected.
				index = selectedCardIDList.FindAll(
					(int info) => { return info == (int)id; }
					).Count;
			}
		}
		else
		{
			if(selectedUniqueIDList.Contains(id))
			{
				index = selectedUniqueIDList.IndexOf(id);
			}
		}

		return index;
	}
	
	public bool IsSelectedMaximum()
	{
		if (selectedUniqueIDList.Count >= selectableNum)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Counts only filled slots, unlike IsSelectedMaximum: with [5, 0, 7] and selectableNum 3,
	/// IsSelectedMaximum is true but this returns false.
	/// </summary>
	public bool IsSelectedDeckCardMaximum()
	{
		if (selectedUniqueIDList.Where(uid => uid != 0).Count() >= selectableNum)
		{
			return true;
		}
		return false;
	}

	public int GetSelectedUniqueIDNum()
	{
		return selectedUniqueIDList.Count;
	}
	
	public void ClearSelectedUniqueID()
	{
		this.selectedUniqueIDList.Clear();
	}
	
	public void ClearSelectedCardID()
	{
		this.selectedCardIDList.Clear();
	}
	
	//selectedUniqueIDListに引数で与えられたidと同じidがあった場合はtrue
	//それ以外はfalse
	public bool IsSameCardIDInSelectedCards(long id)
	{
		// Compares cards by their same_cardid group, so different card ids in one group count as
		// the same card. The id itself is skipped, and selected entries with no card info are
		// ignored.
		CardMgr cardMgr     = ServiceLocator<CardMgr>.Instance;
		CardInfo cardInfo   = cardMgr.GetCardInfoFromID(id);

		//カードの情報が引けなかった場合はfalseを返す
		if(cardInfo == null) return false;

		CardCsvData cardData  = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardInfo.cardid);
		foreach(var info in selectedUniqueIDList)
		{
			//選択済みの自分自身は飛ばす
			if(info != 0 && info == id) continue;

			CardInfo selectedCardInfo = cardMgr.GetCardInfoFromUniqID(info);

			//カードの情報が引けなかった場合は飛ばす
			if(selectedCardInfo == null) continue;

			CardCsvData selectedCardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(selectedCardInfo.cardid);

			if(selectedCardData.same_cardid == cardData.same_cardid)
			{
				return true;
			}
		}

		return false;
	}
}
