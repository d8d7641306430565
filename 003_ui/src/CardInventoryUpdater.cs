/*
 * Rebuilds and redraws the card inventory list. ChangeFilterAndSort sorts every card into
 * nowCardIndexList, then filters that list with extra mode-specific filters. It stores the fit and
 * not-fit index sets and reorders nowCardIndexList. UpdateDynamicList then reapplies the view mode
 * and resizes the DynamicList. The last sort, filter and view mode are kept so that
 * RecreateCardList and later redraws reproduce them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ui.common;
using fusion;

using CardLost = CardListCreator.FILTER_CONFIG;

public class CardInventoryUpdater : INSMonoBehaviour 
{
	public delegate void OnClickItemFunc(int index);
	public event OnClickItemFunc onClickItem = null;
	private CardListCreator.SORT lastSortType = CardListCreator.SORT.CREATETIME_DOWN;
	private CardIcon20_00.ViewMode lastSelectMode = CardIcon20_00.ViewMode.Rarity;
	private List<CardListCreator.FILTER_CONFIG> lastFilterConfig = new List<CardListCreator.FILTER_CONFIG>();
	
	//	ベースはスクリプト
	[SerializeField]
	private DynamicList dynamicListScript = null;
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake ()
	{
		// Replaces any serialized reference with the DynamicList on this same object.
		dynamicListScript = gameObject.GetComponent<DynamicList>();
	}
	
	public void Initialize ( int item_count )
	{
		// The item count comes from the current nowCardIndexList.
		dynamicListScript.setItemCount( ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList.Count );
		dynamicListScript.updateItems();
	}
	
	public void ChangeViewMode ( CardIcon20_00.ViewMode mode )
	{
		// Only icons that already exist under this object are changed; UpdateDynamicList calls
		// this again so later redraws keep the mode.
		CardIcon20_00[] cardIconInfos = gameObject.GetComponentsInChildren<CardIcon20_00>();
		foreach( CardIcon20_00 chiled in cardIconInfos )
		{
			chiled.viewMode = mode;
		}
		
		lastSelectMode = mode;
	}
	
	/// <summary>
	/// 絞る.
	/// </summary>
	/// <param name="config_list">Config list.</param>
	private void Filter( List<CardListCreator.FILTER_CONFIG> config_list )
	{
		// A copy, so the mode filters added below do not alter the caller's list, which is stored
		// as lastFilterConfig.
		List<CardListCreator.FILTER_CONFIG> configList = new List<CardListCreator.FILTER_CONFIG>( config_list );
		
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
				
		switch( settingsInstance.inventoryMode )
		{
		case CardInventorySettings.InventoryMode.DeckEdit:
			case CardInventorySettings.InventoryMode.DeckOneEdit:
				configList.Add( CardLost.FRONT_DECK );
				break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			configList.Add( CardLost.EXCEPT_NOT_EVO );
			break;
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			configList.Add( CardLost.EXCEPT_NOT_EVO_MAT );
			break;
		}
		
		
		var filterResult = CardListCreator.filter( settingsInstance.nowCardIndexList, configList);
		
		var cards = ServiceLocator<CardMgr>.Instance.cards;        
		var dataContainer = TSingleton<CardDataContainer>.Instance;
		List<int> synthonList = new List<int>();
		List<int> synthonNotFitList = new List<int>();
		
		// てんこジョーカーのソートのみ別処理
		if(lastSortType == CardListCreator.SORT.SKILL_KIND_UP)
		{
			//	fit_listのてんこジョーカー要素の移動
			for (int i = filterResult.fit_list.Count - 1; i >= 0; i--)
			{
				var card = dataContainer.getCardCsvData (cards [filterResult.fit_list [i]].cardid);
				if (card.is_synthon == true)
				{
					synthonList.Insert(0, filterResult.fit_list[i]);
					filterResult.fit_list.RemoveAt(i);
				}
			}
			//	not_fit_listのてんこジョーカー要素の移動
			for (int i = filterResult.not_fit_list.Count - 1; i >= 0; i--)
			{
				var card = dataContainer.getCardCsvData (cards [filterResult.not_fit_list [i]].cardid);
				if (card.is_synthon == true)
				{
					synthonNotFitList.Insert(0, filterResult.not_fit_list[i]);
					filterResult.not_fit_list.RemoveAt(i);
				}
			}
		}
		
		// 絞り込んだものを保持
		settingsInstance.filterFitCardIndices = 
			filterResult.deck_list.Concat(filterResult.fit_list)
				.Concat(synthonList)
					.ToArray();
		
		// The final order is deck, fit, synthon fit, not fit, then synthon not fit; the fit set
		// includes the deck entries.
		settingsInstance.filterNotFitCardIndices =
			filterResult.not_fit_list.Concat(synthonNotFitList).ToArray();
		
		
		// 絞り込んで表示する物以外を省いたリストを保持
		settingsInstance.nowCardIndexList =
			filterResult.deck_list.Concat(filterResult.fit_list)
				.Concat(synthonList)
					.Concat(filterResult.not_fit_list)
						.Concat(synthonNotFitList)
							.ToList();
	}
	
	/// <summary>
	/// 並び替え.
	/// </summary>
	/// <param name="sort_type">Sort type.</param>
	private void Sort(CardListCreator.SORT sort_type )
	{
		var settingsInstance = ServiceLocator<CardInventorySettings>.Instance;
		settingsInstance.nowCardIndexList = CardListCreator.sort(CardListCreator.all(), sort_type);
	}
	
	public void ChangeFilterAndSort(List<CardListCreator.FILTER_CONFIG> config_list, CardListCreator.SORT sort_type)    
	{
		// Sort must run first because Filter reads the nowCardIndexList that Sort replaces; Sort
		// starts from all cards, so earlier filters do not pile up.
		Sort(sort_type);
		lastSortType = sort_type;
		
		Filter(config_list);
		lastFilterConfig = config_list;
		
		UpdateDynamicList();
	}
	
	public void OnClickItem(int index)
	{
		// The event runs before the redraw so that selection changes made by its handlers appear
		// in the list.
		onClickItem(index);
		UpdateDynamicList();
	}
	
	public void UpdateDynamicList()
	{
		ChangeViewMode(lastSelectMode);
		
		dynamicListScript.setItemCount(ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList.Count);
		dynamicListScript.updateItems();
	}
	
	public void RecreateCardList()
	{
		ChangeFilterAndSort(lastFilterConfig, lastSortType);
	}
	
	public CardIcon20_00.ViewMode GetLastViewMode()
	{
		return lastSelectMode;
	}
	
	//	スクロールバーのみ
	public void SetListScrollPos(Vector3 scroll_val)
	{
		dynamicListScript.setTarget(scroll_val, true, false);
	}
	
	public Vector3 GetListScrollPos()
	{
		return dynamicListScript.getScrollPos();
	}
	
	public void disableListPressFlag()
	{
		dynamicListScript.disablePressFlag();
	}
}
