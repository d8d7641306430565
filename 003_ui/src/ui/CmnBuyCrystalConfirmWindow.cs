/*
 * Confirms the purchase of one crystal product. The caller sets crystalInfo before opening; DoOpen
 * copies its name and price into the labels and shows its picture. The item icon is created in the
 * background on the first open, with initialization held until it arrives, and it is reused on
 * later opens. The buy and cancel buttons only raise their events and leave closing to the
 * listener.
 */
using UnityEngine;
using System;

namespace ui {
	namespace cmn {
		public class CmnBuyCrystalConfirmWindow : CmnWindowBase { 
			[SerializeField] private GameObject linkItem;
			[SerializeField] private UILabel nameLabel;
			[SerializeField] private UILabel priceNumLabel;
			[SerializeField] private UILabel bodyText;
			[SerializeField] private GameObject buyButton;
			[SerializeField] private GameObject cancelButton;
			ui.common.ItemIcon10_01 itemIcon;


			public event Action onBuyButtonFunc;
			public event Action onCancelButtonFunc;

			public ShortageCrystalExecutor.CrystalInfo crystalInfo {
				get;
				set;
			}

			#region mono

			protected override void DoDestroy() {
				if(this.itemIcon != null) {
					UnityEngine.Object.Destroy(this.itemIcon.gameObject);
					this.itemIcon = null;
				}
			}

			protected override void DoOpen() {
				// With no info set, the labels and icon keep whatever they showed before.
				if(crystalInfo == null) { return; }
				this.priceNumLabel.text = crystalInfo.price.ToString();
				this.nameLabel.text  = crystalInfo.name;

				if(this.itemIcon == null){
					this.InitWait();
					// OnCreateItemIcon releases this wait even when the load fails.
					global::UIMgr.create2DAsync("Item/Item10_01", this.linkItem.transform, OnCreateItemIcon, this);
				}else{
					this.OnSetItemIcon();
				}
			}

			void OnCreateItemIcon(GameObject obj) {
				this.InitWaitEnd();
				if(obj == null) { return; }
				this.itemIcon = obj.GetComponent<ui.common.ItemIcon10_01>();
				if(this.itemIcon == null) { return; }
				this.OnSetItemIcon();
			}

			void OnSetItemIcon() {
				this.itemIcon.setImageFromPictID(crystalInfo.pictid);
			}
			
			#endregion // mono

			#region event function
			void OnBuyButton() {
				if(this.onBuyButtonFunc != null){
					this.onBuyButtonFunc();
				}
			}

			void OnCancelButton() {
				if(this.onCancelButtonFunc != null){
					this.onCancelButtonFunc();
				}
			}

			protected override void DoNotifyBack() {
				OnCancelButton();
			}

			#endregion // event funcion
		} // CmnBuyCrystalConfirmWindow
	} // namespace cmn
} // namespace ui
