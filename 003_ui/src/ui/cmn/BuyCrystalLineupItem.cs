/*
 * Fills one row of the crystal purchase list from the data its window holds for this row's index,
 * and forwards the row's buy button to that window.
 */
using UnityEngine;
using ui.common;

namespace ui.cmn
{
	public class BuyCrystalLineupItem : DynamicListItem 
	{
		#region Inspector

		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UILabel priceNumLabel;
		[SerializeField]
		private UILabel numLabel;
		
		[SerializeField]
		private UISprite purchaseBtn;
		[SerializeField]
		private UnityEngine.BoxCollider purchaseBtnBox;

		[SerializeField]
		private UILabel[] purchaseBtnLabel;

		[SerializeField]
		private CmnBuyCrystalWindow buyCrystalWindow;

		#endregion
		#region Mono functions

		protected void Start()
		{
		}

		protected override void OnDestroy() 
		{
		    base.OnDestroy();
		}

		#endregion

		#region Public functions

		protected override bool updateItem()
		{
			// Returns false when the window has no entry for this index, leaving the labels
			// unchanged.
			ShortageCrystalExecutor.CrystalInfo info = this.buyCrystalWindow.GetTestCrystalInfo(index);

			if( null == info )
			{
				return false;
			}

			GameMgr gm = TSingleton<GameMgr>.getInstance;

			// Device mode shows the product name and store-formatted price; the other mode shows
			// the numeric price and count. During bonus time the free count includes
			// freeBonusProductNum, so 10 free plus 5 bonus shows 15.
			if(this.buyCrystalWindow.mode == CmnBuyCrystalWindow.Mode.Device)
			{
				nameLabel.text = info.name;
				priceNumLabel.text = info.formattedPrice;

				if( gm.is_bonus_time )
				{
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), info.productNum, info.freeProductNum + info.freeBonusProductNum);
				}
				else
				{
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), info.productNum, info.freeProductNum);
				}
			}
			else
			{
				priceNumLabel.text = info.price.ToString();

				if( gm.is_bonus_time )
				{
					nameLabel.text = info.bonusTimeNum.ToString();
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), info.productNum, info.freeProductNum + info.freeBonusProductNum);
				}
				else
				{
					nameLabel.text = info.num.ToString();
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), info.productNum, info.freeProductNum);
				}
			}

			return true;
		}
		
        void OnBuyButton(GameObject button)
		{
			// Passes this row's index to the window's OnBuyButton; no error is raised if the
			// window has no such receiver.
			this.buyCrystalWindow.SendMessage("OnBuyButton", this.index, SendMessageOptions.DontRequireReceiver);
        }

		#endregion
	}
}
