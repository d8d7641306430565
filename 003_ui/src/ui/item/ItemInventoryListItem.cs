/*
 * One row of the item inventory list. Its icon is taken from a child of iconLink or, if none is
 * found, loaded asynchronously, and the row refreshes once it arrives. updateItem gets this row's
 * ItemInfo through the static OnGetItemDataFunc, looks up the item's data, fills the icon and
 * labels, and picks which button to show. If the icon, the provider or the info is missing, it
 * hides the labels and buttons and returns false. Button presses are sent with the row index to an
 * ItemInventory found in the scene.
 */
using UnityEngine;
using proto;
using System;
using ui.common;

namespace ui.item
{
	public class ItemInventoryListItem : ui.common.DynamicPickerItem
	{
		[SerializeField]
		private Transform iconLink = null;
		[SerializeField]
		private UILabel nameLabel = null;
		[SerializeField]
		private UILabel haveLabel = null;
		[SerializeField]
		private UILabel haveNumLabel = null;
		[SerializeField]
		private UILabel descriptionLabel = null;
		[SerializeField]
		private GameObject useButton = null;
		[SerializeField]
		private GameObject exchangeButton = null;

		/// <summary>
		/// Static, so one provider serves every row; until it is set, rows show the error display.
		/// </summary>
		public static event Func<int, ItemInfo> OnGetItemDataFunc;

		private ItemIcon10_01 itemIcon;

		public ItemInventory itemInventory;
		private ItemDataContainer itemContainer;

		protected override void OnDestroy()
		{
			if (itemIcon != null)
			{
				GameObject.Destroy(itemIcon.gameObject);
				itemIcon = null;
			}
			base.OnDestroy();
		}

		protected override void Awake()
		{
			base.Awake();
			if (itemInventory == null)
			{
				itemInventory = UnityEngine.Object.FindObjectOfType<ItemInventory>();
			}
			if (itemContainer == null)
			{
				itemContainer = TSingleton<ItemDataContainer>.getInstance;
			}

			itemIcon = iconLink.GetComponentInChildren<ItemIcon10_01>();
			if(itemIcon == null)
			{
				UIMgr.create2DAsync("Item/Item10_01", iconLink, obj => {
					if (obj == null)
					{
						return;
					}

					itemIcon = obj.GetComponent<ItemIcon10_01>();
					// Refreshes here because an earlier updateItem call found no icon and showed
					// the error display.
					this.updateItem();
				}, this);
			}
		}

		protected override bool updateItem()
		{
			if (itemIcon == null)
			{
				this.SetErrorDisplay();
				return false;
			}

			if (OnGetItemDataFunc == null)
			{
				this.SetErrorDisplay();
				return false;
			}
			var itemInfo = OnGetItemDataFunc(index);
			if (itemInfo == null)
			{
				this.SetErrorDisplay();
				return false;
			}

			this.SetActiveLabels();

			var data = itemContainer.getItemCsvData(itemInfo.itemid);

			itemIcon.gameObject.SetActive(true);
			itemIcon.setData(data);

			nameLabel.text               = data.name;
			haveNumLabel.text            = itemInfo.num.ToString();
			descriptionLabel.text        = data.description;

			// A nonzero exchange event id shows only the exchange button. Otherwise the use button
			// appears only for usable items, and neither button appears for the rest.
			if (itemInfo.exchange.eventid != 0)
			{	//	キャラ助っ人交換イベント
				useButton.SetActive(false);
				exchangeButton.SetActive(true);
			}
			else
			{
				if (data.IsUseItem())
				{
					useButton.SetActive(true);
					exchangeButton.SetActive(false);
				}
				else 
				{
					useButton.SetActive(false);
					exchangeButton.SetActive(false);
				}
			}
			
			return true;
		}

		private void OnUseButton(GameObject button)
		{
			// With DontRequireReceiver, no error is raised if nothing on the inventory handles the
			// message.
			itemInventory.SendMessage("OnUseButton",index, SendMessageOptions.DontRequireReceiver);
		}

		private void OnExchangeButton(GameObject button)
		{
			itemInventory.SendMessage("OnExchangeButton",index, SendMessageOptions.DontRequireReceiver);
		}

		private void SetActiveLabels()
		{
			nameLabel.gameObject.SetActive(true);
			haveLabel.gameObject.SetActive(true);
			haveNumLabel.gameObject.SetActive(true);
			descriptionLabel.gameObject.SetActive(true);
		}

		private void SetErrorDisplay()
		{
			nameLabel.gameObject.SetActive(false);
			haveLabel.gameObject.SetActive(false);
			haveNumLabel.gameObject.SetActive(false);
			descriptionLabel.gameObject.SetActive(false);
			useButton.SetActive(false);
			exchangeButton.SetActive(false);
		}
	}
}
