/*
 * Shows an item exchange: the owned item and count in one icon and the reward and its count in
 * another. DoInitialize loads both icons in the background, each with its own InitWait released on
 * every path of its callback. SetExchangeItemInfo needs both icons, so it should only be called
 * after initialization finishes. The exchange and close buttons only raise their events, and the
 * back action takes the close path.
 */
using UnityEngine;
using System;

namespace ui {
	namespace cmn {
		public class CmnItemExchangeWindow : CmnWindowBase { 
			[SerializeField] private UILabel bodyLabel;
			[SerializeField] private Transform beforeItemLink;
			[SerializeField] private Transform afterItemLink;
			ui.common.ItemIcon10_00 beforeItemIcon;
			ui.common.ItemIcon10_00 afterItemIcon;

			#region public
			public event Action OnExchangeButtonFunc;
			public event Action OnCloseButtonFunc;
			#endregion // public

			#region mono 
			protected override bool DoInitialize() {
				// Each of the two loads holds its own wait, so initialization ends only after both
				// callbacks have run.
				this.InitWait();
				global::UIMgr.create2DAsync(
					"Item/Item10_00",
					this.beforeItemLink,
					delegate(GameObject obj) {
						// If a load fails, the wait is still released and that icon stays null.
						if(obj == null) {
							this.InitWaitEnd();
							return;
						}
						
						this.beforeItemIcon = obj.GetComponent<ui.common.ItemIcon10_00>();
						this.InitWaitEnd();
						return;
					},
					this);

				this.InitWait();
				global::UIMgr.create2DAsync(
					"Item/Item10_00",
					this.afterItemLink,
					delegate(GameObject obj) {
						if(obj == null) {
							this.InitWaitEnd();
							return;
						}
						
						this.afterItemIcon = obj.GetComponent<ui.common.ItemIcon10_00>();
						this.InitWaitEnd();
						return;
					},
					this);
				return true;
			}

			protected override void DoDestroy() {
				if(this.beforeItemIcon != null) {
					// The icons were created under the link transforms, and they are destroyed
					// here with this window.
					UnityEngine.Object.Destroy(this.beforeItemIcon.gameObject);
					this.beforeItemIcon = null;
				}
				if(this.afterItemIcon != null) {
					UnityEngine.Object.Destroy(this.afterItemIcon.gameObject);
					this.afterItemIcon = null;
				}
			}
			#endregion // mono 

			#region public
			/// <summary>
			/// 交換アイテム情報設定
			/// </summary>
			public void SetExchangeItemInfo(proto.ItemInfo item_info) {
				// The left icon shows the item id and count from item_info. The right icon shows
				// the exchange reward's type id and count.
				this.beforeItemIcon.setDataFromID(item_info.itemid);
				this.beforeItemIcon.setNum(item_info.num);
				this.afterItemIcon.setDataFromID(item_info.exchange.reward.reward_typeid);
				this.afterItemIcon.setNum(item_info.exchange.reward.num);
			}

			/// <summary>
			/// 本文章設定
			/// </summary>
			/// <param name="text">本文</param>
			public void SetBodyText(string text) {
				this.bodyLabel.text = text;
			}
			#endregion // public

			#region private
			/// <summary>
			/// 交換ボタンコールバック
			/// </summary>
			private void OnExchangeButton() {
				if(this.OnExchangeButtonFunc != null) { this.OnExchangeButtonFunc(); }
			}
			/// <summary>
			/// 閉じるボタンコールバック
			/// </summary>
			private void OnCloseButton() {
				if(this.OnCloseButtonFunc != null) { this.OnCloseButtonFunc(); }
			}

			protected override void DoNotifyBack() {
				this.OnCloseButton();
			}
			#endregion // private
		} // CmnItemExchangeWindow
	} // namespace cmn
} // namespace ui
