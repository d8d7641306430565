/*
 * Lists the crystal products from the platform store, shows the user's total crystals and a bonus
 * countdown, and starts purchases. Initialization subscribes to shop, store and user info
 * callbacks, and DoOpen asks ShopMgr to initialize the store. The store list callback then fills
 * buyCrystalInfo and sizes the lineup list. Pressing a product records it as selectedCrystalInfo
 * and asks ShopMgr to buy by index. A failed start or an unpurchased result raises
 * onBuyButtonFunc.
 */
using UnityEngine;
using System;

using ui.common;

namespace ui
{
	namespace cmn
	{
		public class CmnBuyCrystalWindow : CmnWindowBase
		{	
			public enum Mode
			{
				Editor,
				Device
			}

			[SerializeField] private UILabel crystalText;
			[SerializeField] private UILabel sqmkpText;
			[SerializeField] private UILabel sqmkpNumText;
			[SerializeField] private DynamicList lineupList;
			[SerializeField] private GameObject cancelButton;
			[SerializeField] private GameObject scrollBar;
			[SerializeField] private UILabel bonusTimeText;
			
			ShortageCrystalExecutor.CrystalInfo[] buyCrystalInfo = null;
			float elapsedTime = 0.0f;

			public event Action onBuyButtonFunc;
			public event Action onCancelButtonFunc;
			
			/// <summary>
			/// Always reports Device; the Editor value is never returned.
			/// </summary>
			public Mode mode 
			{
				get 
				{
					return Mode.Device;
				}
			}

			public ShortageCrystalExecutor.CrystalInfo selectedCrystalInfo
			{
				get;
				private set;
			}

			#region mono
			protected override void DoDestroy ()
			{
				// The subscriptions are made in InitializeMgr, so they are removed only when
				// initialization ran.
				if (isInitialized) {
					ShopMgr shop = ServiceLocator<ShopMgr>.getInstance;
					if (shop != null) {
						shop.store_list_callback -= OnReady;
					}

					StoreMgr store = ServiceLocator<StoreMgr>.getInstance;
					if (store != null) {
						store.purchase_callback -= OnPurchase;
					}

					GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
					if (game_mgr != null) {
						game_mgr.onUserInfoReceiveCallback -= OnUserInfoCoinReceive;
						game_mgr.onUserInfoCoinReceiveCallback -= OnUserInfoCoinReceive;
					}
				}
			}

			protected override bool DoInitialize ()
			{
				LabelSettings label_settings = base.gameObject.GetComponent<LabelSettings>();
				if (label_settings != null) {
					// When LabelSettings is present, subscribing waits until its labels are set.
					// DoInitialize still returns true at once.
					label_settings.setLabel(()=>{
						this.InitializeMgr();
					});
				} else {
					this.InitializeMgr();
				}
				return true;
			}

			void InitializeMgr()
			{
				lineupList.setItemCount(0);
				ServiceLocator<ShopMgr>.Instance.store_list_callback += OnReady;
				ServiceLocator<StoreMgr>.Instance.purchase_callback += OnPurchase;

				GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
				game_mgr.onUserInfoReceiveCallback += OnUserInfoCoinReceive;
				// Both user info events go to the same handler, and calling it at once shows the
				// current count before any event arrives.
				game_mgr.onUserInfoCoinReceiveCallback += OnUserInfoCoinReceive;
				OnUserInfoCoinReceive (game_mgr.user_info);

				SetBonusTime ();

				
				// The two labels are shown only when the galbelia setting is on, and the number
				// text starts empty.
				this.sqmkpText.gameObject.SetActive(TSingleton<SettingsMgr>.Instance.settings.galbelia);
				this.sqmkpNumText.gameObject.SetActive(TSingleton<SettingsMgr>.Instance.settings.galbelia);
				this.sqmkpNumText.text = string.Empty;
			}

			void Update()
			{
				this.elapsedTime += Time.deltaTime;

				if(this.elapsedTime >= 1.0f)
				{
					SetBonusTime ();
					// Subtracting only the whole seconds keeps the fraction, so 1.25 becomes 0.25
					// and the countdown stays on a one-second rhythm.
					this.elapsedTime -= (int)this.elapsedTime; 
				}
			}
			#endregion mono


			void OnReady()
			{
				int count = 0;
				StoreMgr store_mgr = ServiceLocator<StoreMgr>.Instance;
				// A null item list gives zero entries.
				count = (store_mgr.item_list == null) ? 0 : store_mgr.item_list.Count;

				buyCrystalInfo = new ShortageCrystalExecutor.CrystalInfo[count];

				Debug.Log("buyCrystalInfo:Length ["+buyCrystalInfo.Length+"]");

				for(int i=0; i<count; i++)
				{
					StoreMgr.ItemData item = store_mgr.item_list[i];
					if (item != null) {
						ShortageCrystalExecutor.CrystalInfo info = new ShortageCrystalExecutor.CrystalInfo ();
						info.name = item.title;
						info.formattedPrice = item.formattedPrice;
						info.productNum = item.product_type_num;
						info.freeProductNum = item.free_product_type_num;
						info.price = item.price;

						// A null store item leaves its slot null, while the list count still
						// includes it.
						buyCrystalInfo [i] = info;
					}
				}
				lineupList.setItemCount (count);
			}
			void OnReload()
			{
				OnReady();
			}

			void OnUserInfoCoinReceive(proto.UserInfo info) {
				if(info != null) {
					this.crystalText.text = (info.coin+info.coin_free).ToString();
				}
			}

			void SetBonusTime()
			{
				// The server time is converted to local time before it is subtracted from
				// bonus_end_time.
				TimeSpan bonus_time = TSingleton<GameMgr>.getInstance.bonus_end_time - TSingleton<SVTime>.getInstance.GetNow().ToLocalTime();

				// The largest whole unit is shown. For example, 1 day 3 hours shows Days = 1 with
				// string 0, and 5 hours 10 minutes shows Hours = 5 with string 1.
				if((bonus_time.TotalDays >= 1f)) {
					bonusTimeText.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 0, bonus_time.Days);
				}else if((bonus_time.TotalHours >= 1f)) {
					bonusTimeText.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 1, bonus_time.Hours);
				}else if((bonus_time.TotalMinutes >= 1f)) {
					bonusTimeText.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 2, bonus_time.Minutes);
				}else if((bonus_time.TotalSeconds >= 0f)) {
					bonusTimeText.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 3, bonus_time.Seconds);
				}
				else
				{
					// A negative remaining time clears the text and refreshes the list rows.
					bonusTimeText.text = string.Empty;
					lineupList.updateItems();
				}
			}

			protected override void DoOpen ()
			{
				scrollBar.SetActive (false);
				ShopMgr shop_mgr = ServiceLocator<ShopMgr>.Instance;
				shop_mgr.InitializeStore ();
			}

			protected override void DoClose ()
			{
				scrollBar.SetActive (false);
			}
			
			void OnBuyButton(int index)
			{
				// The index is the lineup row and must lie inside buyCrystalInfo. The same index
				// is passed to PurchaseCrystal.
				this.selectedCrystalInfo = buyCrystalInfo[index];
				ShopMgr shop_mgr = ServiceLocator<ShopMgr>.getInstance;
				if (shop_mgr != null) {
					// If PurchaseCrystal returns false, the selection is cleared and listeners are
					// told at once.
					if(!shop_mgr.PurchaseCrystal(index))
					{
						this.selectedCrystalInfo = null;
						if (onBuyButtonFunc != null) {
							onBuyButtonFunc ();
						}
					}
				}
			}

			void OnPurchase(StoreMgr.PurchaseItemData item) {
				if(item == null) { return; }
				
				// The buy event is raised only when the reported item is not purchased.
				if(!item.purchased && onBuyButtonFunc != null) {
					onBuyButtonFunc();
				}
			}

			void OnPurchaseGALBELIA(proto.GalbeliaPurchaseProductCompleteReceiveData data) {
				if(data == null) { return; }
				
				if(onBuyButtonFunc != null) {
					onBuyButtonFunc ();
				}
			}
			
			void OnCancelButton(GameObject button)
			{
				this.selectedCrystalInfo = null;
				if (onCancelButtonFunc != null) {
					onCancelButtonFunc ();
				}
			}

			public ShortageCrystalExecutor.CrystalInfo GetTestCrystalInfo(int index)
			{
				if(this.buyCrystalInfo == null) return null;
				// Returns null when the list is not built yet or the index is at or past its end.
				if(this.buyCrystalInfo.Length <= index) return null;
				return this.buyCrystalInfo[index];
			}

			void OnPossessionButton()
			{
				// Closes this window and hands over to the crystal detail window.
				Close ();

				TSingleton<ShortageCrystalExecutor>.Instance.OpenCrystalDetailWindow();
			}

			protected override void DoNotifyBack() {
				OnCancelButton(null);
			}
		}
	}
}
