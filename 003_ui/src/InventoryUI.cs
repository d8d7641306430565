/*
 * Holds no logic, only a serializable set of references to the inventory screen's parts: updater
 * components, plain GameObjects and labels. Being [System.Serializable] lets the inspector fill
 * every field inside whichever component holds it.
 */
using UnityEngine;

/// <summary>
/// カードインベントリ画面の部品 (CardInventory のインスペクタで設定; InventoryState が操作する)
/// </summary>
[System.Serializable]
public class InventoryUI
{
	public CardInventoryUpdater				listUpdater;
	public ui.card.FilterSortMenuWindow		filterSortWindow;
	public MoneyDisplayUpdater				moneyUpdater;
	public LevelDisplayUpdater				levelUpdater;

	public GameObject	cardListBaseObject;
	public GameObject	infoLabelObject;
	public GameObject	moneyObject;
	public GameObject	levelChangeObject;
	public GameObject	numLabel;
	public GameObject	sortButton;
	public GameObject	knightButton;
	public GameObject	materialButton;
	public GameObject	dicisionButton;
	public GameObject	backButton;

	public UILabel		infoLabel;
	public UILabel		retentionLabel;
	public UILabel		nowSortLabel;
}
