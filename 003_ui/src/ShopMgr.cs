/*
 * Runs the in-game item shop and real-money crystal purchases, sending server requests and
 * managing the popup windows around them. An item lineup request sets a bit in m_gamesv_flags; its
 * response clears that bit, rebuilds m_item_shop_data_list and raises shop_list_callback.
 * ItemShopBuy checks period, stock and coin, then opens the shortage window or the confirm window,
 * whose buy button sends the buy request; that response updates coins and items, opens the success
 * window and refetches the lineup for stock-limited items. Store events subscribed in Start drive
 * product-list retries, store_list_callback and crystal-purchase dialogs. m_planning_purchase_item
 * is shared across the confirm, buy and success steps, so OpenPurchaseConfirmWindow must set it
 * before they run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ui.cmn;

public class ShopMgr : INSMonoBehaviour
{
    // エラー回数は３回まで
    private enum Common
    {
        /// <summary>
        /// Compared with a post-incremented counter in RetryInitializeStore, so counts 0, 1 and 2
        /// each allow a retry (three in total) and the fourth consecutive product-list failure
        /// reaches the error dialog.
        /// </summary>
        RetryProductListCount = 3,
    }

	// 통신 완료 체크용 플래그
	public enum GameSV
	{
		ItemShopShow = (1 << 0),
		ItemShopBuy  = (1 << 1),

		/// <summary>
		/// Bits 1 and 2 combine to 3, so is_gamesv_busy is true while either the lineup request or
		/// the buy request is still awaiting its response.
		/// </summary>
		Communication = ItemShopShow |
                        ItemShopBuy,
	}
	
	//------------------------------------------------------------
	// イベントハンドラ

	public event System.Action shop_list_callback = null;

	/// <summary>
	/// Raised by onProductList once the store product list arrives; shop_list_callback is raised by
	/// onItemShopShow after the lineup is rebuilt. Both are null-checked before invocation.
	/// </summary>
	public event System.Action store_list_callback = null;

	//------------------------------------------------------------
	// メンバ変数

	private uint m_gamesv_flags = 0;

	//------------------------------------------------------------
	// プロパティ

	public bool is_gamesv_busy { get { return IsGameSvFlags(GameSV.Communication); } }

    // ダウンロードエラー時は３回までリトライを行う
    private int m_retry_product_count = 0;

	//----
	private List<ItemShopData> m_item_shop_data_list = new List<ItemShopData>();
	/// <summary>
	/// Returns the live list, which is cleared and refilled in place on every lineup response, so
	/// indices passed to ItemShopBuy refer to the latest response.
	/// </summary>
	public List<ItemShopData> item_shop_data_list { get { return m_item_shop_data_list; } }

    //----

    // 不足ウィンドウ
    private CmnWindow02 m_shortage_window = null;

    // 購入確認ウィンドウ
    private CmnBuyCrystalConfirmWindow m_purchase_confirm_window = null;

    // 購入成功ウィンドウ
    private CmnWindow06 m_purchase_item_window = null;

    /// <summary>
    /// Lineup entry currently being bought: set when the confirm window opens, read when sending
    /// the buy request, in onItemShopBuy and by the success window text, and cleared on cancel or
    /// when the success window finishes closing.
    /// </summary>
    private proto.ItemShopLineupInfo m_planning_purchase_item = null;


    //------------------------------------------------------------
    // Behaviour methods.

    void Start()
    {
        // シーン遷移時に画面の破棄を行うため、コールバックを設定する
        TSingleton<scene.SimpleSceneMgr>.Instance.rendition_start_callback += onChangeScene;

        // ストアイベント取得用
        StoreMgr store_mgr = ServiceLocator<StoreMgr>.Instance;
        // These handlers are added once in Start; the same StoreMgr instance serves
        // InitializeStore and PurchaseCrystal, so its results come back through these four
        // callbacks.
        store_mgr.error_callback         += onError;
        store_mgr.product_list_callback  += onProductList;
        store_mgr.purchase_callback      += onPurchase;
        store_mgr.purchase_cancelled_callback += onPurchaseCancel;
    }

    /// <summary>
    /// Runs when a scene transition starts. Each window field is set back to null after destroying
    /// its object, so the next Open* call goes through create2DAsync again instead of touching a
    /// destroyed component.
    /// </summary>
    private void onChangeScene()
    {
        Loader loader = ServiceLocator<Loader>.getInstance;
        // Every create2DAsync call in this class passes this object as its last argument, and the
        // same object is passed here.
        if (null != loader) { loader.removeRequest(this); }

        if (null != m_purchase_confirm_window)
        {
            UnityEngine.Object.Destroy(m_purchase_confirm_window.gameObject);
            m_purchase_confirm_window = null;
        }

        if (null != m_purchase_item_window)
        {
            UnityEngine.Object.Destroy(m_purchase_item_window.gameObject);
            m_purchase_item_window = null;
        }

        if (null != m_shortage_window)
        {
            UnityEngine.Object.Destroy(m_shortage_window.gameObject);
            m_shortage_window = null;
        }
    }

    //------------------------------------------------------------
    // method.

	// ********************************
	// アイテムショップ
	// ********************************

	// アイテムショップ初期化
    public void InitializeShop()
    {
		// Only sends the request; m_item_shop_data_list stays as it was until onItemShopShow
		// handles the response.
		ItemShopShowSend();
    }

	//------

	public void InitializeStore()
    {
        // The outcome arrives asynchronously through onProductList on success or onError with a
        // product-list status on failure.
        ServiceLocator<StoreMgr>.Instance.Initialize();
    }

    private bool RetryInitializeStore()
    {
        // The counter grows on every call, even past the limit, and returns to 0 only in
        // onProductList.
        if (m_retry_product_count++ < (int)Common.RetryProductListCount)
        {
            // リトライ
            InitializeStore();

            return true;
        }
        else {
            return false;
        }
    }

	//------------------------------------------------------------
	// 応答メソッド

	// 指定した通信処理が実行中かどうかチェックする
	public bool IsGameSvFlags(GameSV flags)
	{
		// True if any requested bit is set. Example: with flags 2 (buy pending), asking for
		// ItemShopShow gives 2 & 1 = 0, so false, while asking for Communication gives 2 & 3 = 2,
		// so true.
		return ((m_gamesv_flags & (uint)flags) != 0);
	}

	//------------------------------------------------------------
	// 送信メソッド

	private void ItemShopShowSend()
	{
		Dbg.Log("ItemShopShowSend: アイテムショップ一覧取得");
		
		// Set before sending so is_gamesv_busy reports the request as pending until onItemShopShow
		// clears the bit.
		m_gamesv_flags |= (uint)GameSV.ItemShopShow;
		
		proto.ItemShopShowSendData send_data = new proto.ItemShopShowSendData();
		
		proto_cl.ProtoMgr.Instance.ItemShopShowSend(send_data);
	}

	public void onItemShopShow(
		proto.ItemShopShowReceiveData data, proto.CommonReceiveData cmndata)
	{
		Dbg.Log("onItemShopShow: アイテムショップ一覧取得通知");
		
		// フラグを降ろす前にクリアする
		m_gamesv_flags &= ~(uint)GameSV.ItemShopShow;
		
		//----

		m_item_shop_data_list.Clear();
		
		// Entries are appended in response order, so a list index is the position in the server
		// lineup. A null entry still adds a wrapper, because Set returns early without touching
		// its fields.
		foreach ( proto.ItemShopLineupInfo info in data.lineup ) {
			ItemShopData item_shop_data = new ItemShopData();
			item_shop_data.Set(info);

			m_item_shop_data_list.Add(item_shop_data);
		}

		if ( null != shop_list_callback ) {
			shop_list_callback();
		}
	}

	//--------

	public void ItemShopBuy(int idx)
	{
		// An index equal to or beyond the list size returns silently without any dialog.
		if (item_shop_data_list.Count <= idx) { return; }
		ItemShopData data = item_shop_data_list[idx];

		// 販売期間をサーバ時間で判定
		if (data.is_sales_period && data.sales_period <= TSingleton<SVTime>.getInstance.GetNow())
		{
			// Reached when the entry has an end time and the server's current time is at or past
			// it.
			string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 2);
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		// 売り切れ判定
		if (data.info.stock_type != 0 && data.info.stock_remain_num <= 0)
		{
			// A nonzero stock_type marks a stock-limited entry; zero or fewer remaining blocks the
			// purchase here.
			string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 3);
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		// クリスタ判定
		if (TSingleton<GameMgr>.getInstance.coin < data.info.price)
		{
			// Only strictly less coin opens the shortage window; with coin 100 and price 100 the
			// purchase proceeds to confirmation.
			OpenShortageWindow();
			return;
		}

		// No request is sent yet; the server call happens only after the confirm window's buy
		// button.
		OpenPurchaseConfirmWindow(data.info);
	}
	
	/// <summary>
	/// Reached only from onPurchaseConfirmWindowBuy; onItemShopBuy handles the response.
	/// </summary>
	private void ItemShopBuySend(int lineupid)
	{
		m_gamesv_flags |= (uint)GameSV.ItemShopBuy;
		
		proto.ItemShopBuySendData send_data = new proto.ItemShopBuySendData();
		send_data.item_shop_lineupid = lineupid;
		
		proto_cl.ProtoMgr.Instance.ItemShopBuySend(send_data);
	}
	
	public void onItemShopBuy(
		proto.ItemShopBuyReceiveData data, proto.CommonReceiveData cmndata)
	{
		// フラグを降ろす前にクリアする
		m_gamesv_flags &= ~(uint)GameSV.ItemShopBuy;

		// エラー処理
		if ( 0 != cmndata.res_code )
		{
			string err_msg = string.Empty;
			switch (cmndata.res_code)
			{
			// Server codes not listed below fall to the general buy-failure message.
			default:	err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 0); break;
			// 所持数上限エラー
			case (int)SV_ERR.ITEM_SHOP_LINEUP_BUY_LIMIT_OVER_FOR_TERM:	err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 1); break;
			// 販売期限切れ
			case (int)SV_ERR.ITEM_SHOP_LINEUP_NOT_APPEAR:	err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 2); break;
			// 在庫切れ
			case (int)SV_ERR.ITEM_SHOP_LINEUP_BUY_LIMIT_OVER_FOR_DAY:	err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 3); break;
			// クリスタ不足
			case (int)SV_ERR.USER_NOTENOUGH_COIN:	err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 200, 4); break;
			}
			
			Dbg.Log("onItemShopBuy : code[" + cmndata.res_code + "]");
			
			// A dialog is shown only when the looked-up string is non-empty; either way the method
			// returns before touching coins or items.
			if (0 < err_msg.Length)
			{
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
			return;
		}
		
		//------------------------------------------------------------
		if (null != data)
		{
			// Both balances come from the response rather than local subtraction, and the item
			// cache is refreshed from the returned items before the success window opens.
			TSingleton<GameMgr>.getInstance.setUserInfoCoin(data.coin, data.coin_free);
			ServiceLocator<ItemCache>.Instance.UpdateItemInfoCacheFromArray(data.items);
			OpenPurchaseItemWindow();
			
			// For stock-limited entries the lineup is requested again so remaining counts refresh,
			// which sets the ItemShopShow bit again.
			if (0 != m_planning_purchase_item.stock_type)
			{
				// 一覧、在庫数更新のため再度リスト取得
				ItemShopShowSend();
			}
		}
	}

	//------------------------------------------------------------
	// 課金通信

	//------

	public bool PurchaseCrystal(int index)
    {
        // Built before the purchase call so the status callback can either replace it or append a
        // formatted status to it.
        string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 10);

        StoreMgr store_mgr = ServiceLocator<StoreMgr>.getInstance;
        if (store_mgr != null)
        {
            store_mgr.Purchase(index, (status) =>
            {
                // Success, Failure_NotCreditLimitSetting and Failure_Cancel return with no dialog;
                // Failure_PointLimit replaces the message; Failure_CreditLimit and every other
                // status append the status text to the base message.
                switch(status)
                {
                    case StoreMgr.PurchaseStatus.Success:
                        return;
                    case StoreMgr.PurchaseStatus.Failure_NotCreditLimitSetting:
                        return;
                    case StoreMgr.PurchaseStatus.Failure_PointLimit:
                        err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 11);
                        break;
                    case StoreMgr.PurchaseStatus.Failure_Cancel:
                        return;
                    case StoreMgr.PurchaseStatus.Failure_CreditLimit:
                    default:
                        err_msg += string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 30, 12), status);
                        break;
                }

                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            });
        }

        // Returns true whether or not a StoreMgr instance was found; purchase results come only
        // through the callback.
        return true;
    }

    //------------------------------------------------------------
    // ストアからの応答処理

    private void onError(StoreMgr.ErrorStatus status, int err_code, string err_str)
    {
        Dbg.Log(string.Format("onError: エラーコールバック err_code[{0:D}] err_str[{1}]", err_code, err_str));

        switch (status)
        {
            // No dialog is shown for this status.
            case StoreMgr.ErrorStatus.BillingNotSupported:
                // 購入が拒否されるため通知しない
                break;
            case StoreMgr.ErrorStatus.ProductListFailed_GameSV:
                // Until the retry limit is used up, the store is reinitialized and nothing is
                // shown; after that the store's own error text is displayed.
                if (RetryInitializeStore())
                {
                    Dbg.Log("プロダクトリスト再取得実行");
                    return;
                }
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                break;
            case StoreMgr.ErrorStatus.ProductListFailed_Store:
                if (RetryInitializeStore())
                {
                    Dbg.Log("プロダクトリスト再取得実行");
                    return;
                }
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                break;
            case StoreMgr.ErrorStatus.PurchaseFailed_Store:
                {
                    // Unlike the other purchase failures, this case shows a string-table message
                    // instead of err_str.
                    string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 100, 1);
                    TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                }
                break;
            // Statuses not listed in this switch produce only the log line.
            case StoreMgr.ErrorStatus.PurchaseFailed_GameSV:
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                break;
            case StoreMgr.ErrorStatus.PurchaseRestoreFailed_GameSV:
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                break;
            case StoreMgr.ErrorStatus.ConsumePurchaseFailed_Store:
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                break;
        }
    }

    private void onProductList()
    {
        Dbg.Log("onProductList: プロダクトリスト取得完了コールバック");

        // Resets the retry budget so a later product-list failure gets the full three retries
        // again.
        m_retry_product_count = 0;

        if ( null != store_list_callback )
        {
            store_list_callback();
        }

    }

    private void onPurchase(StoreMgr.PurchaseItemData data)
    {
        Dbg.Log("onPurchase: 구매 완료 콜백");

        // Coins are updated only for a non-null result not already marked purchased; the iOS
        // payload takes precedence when both are present.
        if (data != null && !data.purchased)
        { 
            if (data.data_ios != null)
            {
                TSingleton<GameMgr>.getInstance.setUserInfoCoin(data.data_ios.coin, data.data_ios.coin_free);
            }
            else if (data.data_android != null)
            {
                TSingleton<GameMgr>.getInstance.setUserInfoCoin(data.data_android.coin, data.data_android.coin_free);
            }
        }

        // Called even for null data; the overload decides whether a dialog appears.
        OpenPurchaseCrystalWindow(data);
    }
    
    private void onPurchaseCancel(string err_str)
    {
        Dbg.Log("onPurchaseCancel: 購入キャンセルコールバック");

        string err_msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 100, 0);
        TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(err_msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
    }
    
    //------------------------------------------------------------
    // データオブジェクト
    
    public class ItemShopData
    {
        public proto.ItemShopLineupInfo info = null;

        /// <summary>
        /// Left at its default when is_sales_period is false, so it is read only after that flag is
        /// checked.
        /// </summary>
        public DateTime sales_period;
        public bool is_sales_period = false;

        public ItemShopData()
        {
        }

        public void Set(proto.ItemShopLineupInfo _info)
        {
            if (_info == null) { return; }

            info = _info;
            // An appear_end of -1 means the entry has no end time; any other value is converted
            // from Unix time to local time.
            is_sales_period = (info.appear_end != -1);
            if (is_sales_period)
            {
                sales_period = Global.UnixTime.FromUnixTime(info.appear_end).ToLocalTime();
            }
        }
    }

    //------------------------------------------------------------
    // ウィンドウ

    // 購入確認ウィンドウ

    private void OnCreatePurchaseConfirmWindow(UnityEngine.GameObject obj)
    {
        if (null == obj) { return; }

        // Handlers are attached only here, on first creation; the reuse path in
        // OpenPurchaseConfirmWindow skips this, so they are not added twice.
        m_purchase_confirm_window = obj.GetComponent<CmnBuyCrystalConfirmWindow>();
        if (null == m_purchase_confirm_window) { return; }

        m_purchase_confirm_window.onBuyButtonFunc += onPurchaseConfirmWindowBuy;
        m_purchase_confirm_window.onCancelButtonFunc += onPurchaseConfirmWindowCancel;
        OnOpenPurchaseConfirmWindow();
    }

    private void OpenPurchaseConfirmWindow(proto.ItemShopLineupInfo item)
    {
        // Stored before the window exists because creation is asynchronous and
        // OnOpenPurchaseConfirmWindow reads it once the object arrives.
        m_planning_purchase_item = item;

        if (null == m_purchase_confirm_window)
        {
            UIMgr.create2DAsync("Cmn_WindowBuyChk01", Global.ANCHOR.C, Global.LAYER.N, OnCreatePurchaseConfirmWindow, this);
        }
        else
        {
            OnOpenPurchaseConfirmWindow();
        }
    }

    private void OnOpenPurchaseConfirmWindow()
    {
        // Builds the window's display data from the stored entry's name, price and picture id on
        // every open.
        if (m_planning_purchase_item == null) { return; }

        ShortageCrystalExecutor.CrystalInfo info = new ShortageCrystalExecutor.CrystalInfo();
        info.name = m_planning_purchase_item.lineup_name;
        info.price = m_planning_purchase_item.price;
        info.pictid = m_planning_purchase_item.pictid;

        m_purchase_confirm_window.crystalInfo = info;
        m_purchase_confirm_window.Open();
    }

    private void onPurchaseConfirmWindowBuy()
    {
        // The planning entry is kept after sending because onItemShopBuy and the success window
        // still read it.
        ItemShopBuySend(m_planning_purchase_item.item_shop_lineupid);       
        m_purchase_confirm_window.Close();
    }

    private void onPurchaseConfirmWindowCancel()
    {
        m_purchase_confirm_window.Close();
        // Cancelling clears the entry so no later step uses a stale selection.
        m_planning_purchase_item = null;
    }

    // 購入成功ウィンドウ

    private void OnCreatePurchaseItemWindow(UnityEngine.GameObject obj)
    {
        if (null == obj) { return; }

        m_purchase_item_window = obj.GetComponent<CmnWindow06>();
        if (null == m_purchase_item_window) { return; }

        m_purchase_item_window.onCenterButtonFunc += onPurchaseItemWindowButton;
        // The entry is cleared only after the close animation ends, so the body text formatted
        // from it stays valid while the window is visible.
        m_purchase_item_window.endedCloseAnimationFunc += onClosePurchaseItemWindow;

        m_purchase_item_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 10));
        m_purchase_item_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

        OnOpenPurchaseItemWindow();
    }

    private void OpenPurchaseItemWindow()
    {
        if (null == m_purchase_item_window)
        {
            // Created once; later successes reuse the same window and only reset its body text and
            // open it.
            UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, OnCreatePurchaseItemWindow, this);
        }
        else
        {
            OnOpenPurchaseItemWindow();
        }
    }

    private void OnOpenPurchaseItemWindow()
    {
        // Formats the success message with the name of the entry just bought.
        string msg = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 11), m_planning_purchase_item.lineup_name);

        m_purchase_item_window.SetBodyText(msg);
        m_purchase_item_window.Open();
    }

    private void onPurchaseItemWindowButton()
    {
        m_purchase_item_window.Close();
    }

    private void onClosePurchaseItemWindow()
    {
        m_planning_purchase_item = null;
    }

    // 購入ダイアログ

    private void OpenPurchaseCrystalWindow(StoreMgr.PurchaseItemData data)
    {
        // Null data or an already-purchased result shows no dialog and goes straight to the close
        // handler.
        if (null == data || true == data.purchased)
        {
            onClosePurchaseCrystalWindow();
        }
        else
        {
            OpenPurchaseCrystalWindow();
        }
    }

    private void OpenPurchaseCrystalWindow()
    {
        // One-button dialog whose close and destroy callbacks both lead to
        // onClosePurchaseCrystalWindow.
        TSingleton<DialogMgr>.getInstance.openOneBtnDialog(
            StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 0), 
            StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 3),
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12),
            onPurchaseCrystalWindowButton, null, onClosePurchaseCrystalWindow, onDestroyPurchaseCrystalWindow, Global.LAYER.N);
    }

    private void onPurchaseCrystalWindowButton() { }

    private void onClosePurchaseCrystalWindow() { }

    private void onDestroyPurchaseCrystalWindow()
    {
        // Routes destruction through the close handler so both endings share one path.
        onClosePurchaseCrystalWindow();
    }

    // 不足ウィンドウ

    private void OnCreateShortageWindow(UnityEngine.GameObject obj)
    {
        if (null == obj) { return; }

        m_shortage_window = obj.GetComponent<CmnWindow02>();
        if (null == m_shortage_window) { return; }

        m_shortage_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 20));

        // The body string passes through StrTable.convTag before display, unlike the title and
        // button texts.
        m_shortage_window.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.SHOP, 10, 21)));

        m_shortage_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 4));
        m_shortage_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

        // Only the left button gets a handler; auto-close is set here, and the right button has
        // nothing attached in this class.
        m_shortage_window.SetAutoClose(true);

        m_shortage_window.onLeftButtonFunc += onShortageWindowButton;

        m_shortage_window.Open();
    }

    private void OpenShortageWindow()
    {
        if (null == m_shortage_window)
        {
            UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, OnCreateShortageWindow, this);
        }
        else
        {
            // On reuse the window is only reopened, because its texts and handler were set when it
            // was created.
            m_shortage_window.Open();
        }
    }

    private void onShortageWindowButton()
    {
        // The left button hands off to ShortageCrystalExecutor's shortage process.
        TSingleton<ShortageCrystalExecutor>.Instance.ExecShortageProcess();
    }

}
