/*
 * Runs Android in-app purchases through the Pay plugin, with the game server ordering the product
 * list and delivering the items. Initialize sets m_init and may start the plugin. ProductSend asks
 * the server for products, and onGooglePlayPurchaseProductShow fills m_item_list. Purchase then
 * starts a plugin payment by product id. The plugin reports back through OnPurchaseSuccess or
 * OnPurchaseFailed. After a success, Update forwards the reshaped receipt in m_payInfo, and
 * onGooglePlayPurchaseProductComplete passes the server's answer to purchase_callback or
 * error_callback. The flags m_init, m_isPayBusy and m_isPayConmplete tie these steps together
 * across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Fenvirio.FenvirioSDK;
using proto;
using proto_cl;
using scene;


public class StoreMgr : INSMonoBehaviour
{
	// Event
	public event Action<ErrorStatus, int, string>	error_callback;
	public event Action 						product_list_callback;
	/// <summary>
	/// ProductSend assigns this event rather than adding to it, so each call drops earlier
	/// handlers. It fires before product_list_callback.
	/// </summary>
	public event Action							procuct_list_send_callback;
	public event Action<PurchaseItemData>		purchase_callback;
	public event Action<string>					purchase_cancelled_callback;

	// Enum ===============================================
	public enum InitStatus : int
	{
		ProductListAwaited = 0,						// 処理中
		AcquiredProductList,						// 商品一覧取得し、初期化成功
		GameSVCommunication,						// サーバサイドとの通信に失敗
		StoreCommunication,							// ストアとの通信に失敗

		Failure_Unknown,							// 初期化失敗
		Failure_UnsupportedPlatform,				// OSのバージョンが課金に対応していない
		Failure_NotSetAge,							// 年齢未設定（問診でOKしていない）
	}

	public enum PurchaseStatus : int
	{
		Success	= 0,								// 購入成功
		Failure_Unknown,							// 不明なエラー
		Failure_Uninitialized,						// 未初期化
		Failure_SessionOut,							// セション切断中
		Failure_FunctionalRestriction,				// 機能制限中
		Failure_Unresolved,							// 購入処理中
		Failure_CompleteWaiting,					// 課金処理中
		Failure_ConsumeWaiting,						// アイテム消費処理中
		Failure_GameSVCommunication,				// サーバサイドとの通信に失敗
		Failure_StoreCommunication,					// ストアとの通信に失敗
		Failure_NoProductList,						// 商品一覧無し
		Failure_NoItem,								// アイテム情報が無い
		Failure_NotCreditLimitSetting,				// クレジット上限額未設定
		Failure_CreditLimit,						// クレジット上限達成
		Failure_PointLimit,							// ポイント上限達成
		Failure_Cancel,								// キャンセル処理
	}
	
	public enum ErrorStatus : int {
		BillingNotSupported 	= 0,
		ProductListFailed_GameSV 	= 1,
		ProductListFailed_Store		= 2,
		PurchaseFailed_Store		= 3,
		PurchaseFailed_GameSV		= 4,
		PurchaseRestoreFailed_GameSV= 5,
		ConsumePurchaseFailed_Store	= 6,
	}

	public class ItemData 
	{
		public string 		title;
		public int 			price;
		public string		formattedPrice;
		public string 		id;
		public string		currencyCode;
		public PurchaseProductInfo info;
		public int			product_type_num;
		public int			free_product_type_num;
		
		/// <summary>
		/// Null strings print as "no data" and price always prints. The info and product type
		/// numbers are left out.
		/// </summary>
		public string ToString ()
		{
			string print_data = string.Empty;
			
			print_data += "ItemData{\n";
			print_data += string.Format("    title[{0}]\n",(title == null) ? "no data" : title);
			print_data += string.Format("    price[{0}]\n",price.ToString());
			print_data += string.Format("    formattedPrice[{0}]\n",(formattedPrice == null) ? "no data" : formattedPrice);
			print_data += string.Format("    id[{0}]\n",(id == null) ? "no data" : id);
			print_data += string.Format("    currencyCode[{0}]\n",(currencyCode == null) ? "no data" : currencyCode);
			print_data += "}\n";
			
			return print_data;
		}
	}

	/// <summary>
	/// onGooglePlayPurchaseProductComplete builds this with data_ios null and data_android set to
	/// the server reply.
	/// </summary>
	public class PurchaseItemData 
	{
		public ItemData item;
		//iOSの場合
		public AppStorePurchaseProductCompleteReceiveData data_ios;
		//Androidの場合
		public GooglePlayPurchaseProductCompleteReceiveData data_android;
		// 正常完了か否か
		public bool purchased;
	}
	
	// Private =============================================
	private System.Action<PurchaseStatus> 		m_complete_func;
	
	/// <summary>
	/// Starts true. SessionOut clears it, and SessionStart restores it from
	/// LoginMgr.Instance.is_connect.
	/// </summary>
	private bool 								m_sv_connect = true;						// セッションの状態
	private List<ItemData> 						m_item_list  = new List<ItemData>();		// 商品一覧
	//Android
	private bool								m_isPayConmplete = false;
	private string								m_payInfo;
	/// <summary>
	/// Set by Purchase before calling the plugin. Cleared by OnPurchaseSuccess, by
	/// OnPurchaseFailed, or by Purchase itself when the player check fails.
	/// </summary>
	private bool								m_isPayBusy = false;
	
	// init setting flag
	private bool 								m_init = false;
	/// <summary>
	/// When true, SessionStart clears m_init and runs Initialize again. It is reset to false on
	/// every SessionStart that gets past the connection check.
	/// </summary>
	private bool 								m_re_init = false;

	// Property ================================================
	public List<ItemData> 	item_list { get {return m_item_list;} }
	
	// Method ==================================================
	void Start() 
	{
		SimpleSceneMgr.Instance.rendition_start_callback	+= onChangeScene;
	}

	protected override void OnDestroy() 
	{
		SimpleSceneMgr.Instance.rendition_start_callback	-= onChangeScene;
		base.OnDestroy();
	}

	/// <summary>
	/// Pausing marks the session as out. Resuming runs SessionStart, which does nothing unless
	/// SessionOut ran first.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		Dbg.Log("StoreMgr.OnApplicationPause: pauseStatus["+pauseStatus+"]");
		if(pauseStatus) {
			SessionOut();
		}
		else {
			SessionStart();
		}
	}

	void Update()
	{
		// The server send waits until initialization is done and no payment is in flight. A
		// success arriving before then stays queued in m_isPayConmplete.
		if(!m_init){
			return;
		}
		
		if(m_isPayBusy){
			return;
		}
		
		if(m_isPayConmplete){
			m_isPayConmplete = false;
			//サーバーに送る
			GooglePlayPurchaseProductCompleteSend();
		}
	}

	private void CanProcess()	{
	}

	private void OnEnable()	{
	}
	
	private void OnDisable(){
	}
	
	private void onChangeScene()	{
	}

	/// <summary>
	/// Returns true as soon as the request is issued. The list itself arrives later in
	/// onGooglePlayPurchaseProductShow.
	/// </summary>
	public bool ProductSend(System.Action callback)
	{
		procuct_list_send_callback = callback;

		GooglePlayPurchaseProductShowSend();
		return true;
	}

	public void SetMonthryPurchase(MonthryPurchaseInfo info)
	{
	}
	
	/**
	 * アプリ初期化
	 */
	public InitStatus Initialize()
	{
		Dbg.Log("Initialize: ");
		
		// 初期化済みなら即リターン
		if(m_init) return InitStatus.Failure_Unknown;
		
		if (GlobalData.Instance.checkPlayer()) {
			Pay.initPay ();
		}
		
		// m_init becomes true even when the player check fails and Pay.initPay is skipped.
		// Purchase repeats that check and reports Failure_Unknown in that case.
		m_init = true;
		
		Dbg.Log("Initialize: " + InitStatus.ProductListAwaited);
		
		return InitStatus.ProductListAwaited;
	}

	/**
	 * アイテム購入
	 */
	public void Purchase(int item_idx, System.Action<PurchaseStatus> complete_func)
	{
		// コールバック関数を登録
		m_complete_func = ((PurchaseStatus a) => { return; });
		// Combining with the no-op lambda means a null complete_func still leaves a callable
		// delegate. It also replaces whatever callback an earlier purchase registered.
		m_complete_func += complete_func;
		
		Dbg.Log(String.Format("Purchase: item_idx[{0:D}]",item_idx));

		// 初期化済みか確認
		if(!m_init)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_Uninitialized + " [!init]");
			m_complete_func(PurchaseStatus.Failure_Uninitialized);
			return;
		}
		
		// 購入処理中か確認
		if(m_isPayBusy) {
			m_complete_func(PurchaseStatus.Failure_Unresolved);
			return;
		}
		
		// 商品一覧に商品があるか確認
		if(m_item_list.Count <= 0)
		{
			Dbg.Log("Purchase: " + PurchaseStatus.Failure_NoItem + " [item_list.Count <= 0]");
			m_complete_func(PurchaseStatus.Failure_NoItem);
			return;
		}
		
		m_isPayBusy = true;
		
		if (GlobalData.Instance.checkPlayer()) {
			Pay.pay (m_item_list[item_idx].id, string.Empty, "payload");
			// Success here means only that the plugin payment was started. The real outcome
			// arrives later in OnPurchaseSuccess or OnPurchaseFailed, and m_isPayBusy stays true
			// until then.
			m_complete_func (PurchaseStatus.Success);
		} else {
			m_isPayBusy = false;
			m_complete_func (PurchaseStatus.Failure_Unknown);	
		}
		
	}
	
	/**
	 * 購入成功時コールバック
	 **/
	public void OnPurchaseSuccess(string payInfo){
		
		m_payInfo = payInfo;
		m_isPayConmplete = true;
		m_isPayBusy = false;
		
		// The plugin delivers a JSON object. Only the fields copied below are forwarded to the
		// server.
		IDictionary jsonInfo = (IDictionary)Json.Deserialize(payInfo);
		
		string productID = string.Empty;
		
		// SDK가 String을 Int로 변경
		var payInfoObj = new Dictionary<string, object>();
		payInfoObj["appCode"] = (string)jsonInfo["appCode"];
		payInfoObj["trackingCode"] = (string)jsonInfo["trackingCode"];
		payInfoObj["optionResult"] = string.Empty;
		payInfoObj["orderId"] = (string)jsonInfo["orderId"];
		payInfoObj["receipt"] = (string)jsonInfo["receipt"];
		payInfoObj["productId"] = (string)jsonInfo["productId"];
		// payMarketId and isTestPay are sent as integers, so a string "1" becomes 1. optionResult
		// is always sent empty.
		payInfoObj["payMarketId"] = Convert.ToInt32(jsonInfo["payMarketId"]);
		payInfoObj["isTestPay"] = Convert.ToInt32(jsonInfo["isTestPay"]);
		
		// Update reads this on a later frame and passes it to
		// GooglePlayPurchaseProductCompleteSend.
		m_payInfo = Json.Serialize(payInfoObj);
		
		if (jsonInfo != null) {
			productID = (string)jsonInfo["productId"];
			// The purchase is reported to Adbrix only when a product id is present and
			// GlobalData.Instance.isPermission is set.
			if(!string.IsNullOrEmpty(productID) && GlobalData.Instance.isPermission){
				IgaworksUnityPluginAOS.Adbrix.buy(productID);
			}
		}
		
		Dbg.Log (String.Format ("OnPurchaseSuccess :::: productId === {0}", productID));

	}
	
	
	/**
	 * 購入失敗時コールバック
	 **/
	public void OnPurchaseFailed(string error){
		
		// Only the busy flag is cleared. The callback given to Purchase is not invoked again for
		// this failure.
		m_isPayBusy = false;
		Dbg.Log (String.Format ("OnPurchaseFailed :::: {0}", error));
	}

	public void SessionOut()
	{
		Dbg.Log("Store SessionOut: ");
		m_sv_connect = false;
	}

	/**
	 * セッション再開
	 */
	public void SessionStart()
	{
		Dbg.Log("Store SessionStart: sv_connect[" + m_sv_connect + "]");
		
		// Reconnection work runs only after SessionOut has cleared the flag.
		if(m_sv_connect) return;
		
		m_sv_connect = LoginMgr.Instance.is_connect;
		
		if(m_re_init)
		{
			Dbg.Log("Store SessionStart: 初期化を行います");
			m_init = false;
			Initialize();
		}
		
		// 初期化行わなかった場合
		m_re_init = false;
	}

	/**
	 * 課金が有効かどうかを調べるメソッド
	 */
	public void CanProcessLog()
	{
		Dbg.Log("CanProcessLog: デバッグ機能がオフになっています");
	}

	/**
	 * 指定された商品が購入できるかどうかを調べるメソッド
	 */
	public void CanPurchaseLog(int item_idx = 0)
	{
		Dbg.Log("CanPurchaseLog: デバッグ機能がオフになっています");
	}

	/**
	* ストアの購入妨害処理のスイッチ ON＝正常処理 OFF＝購入に失敗する
	*/
	public void SetCompletionProcess(bool b)
	{
		Dbg.Log("SetCompletionProcess: デバッグ機能がオフになっています");
	}

	/*
	* ストアの壁　※テストで通貨情報がどうしても取得できない時用
	* force = true で立つ
	*/
	private void SetStoreWall(bool force = false)
	{	
	}

	/**
	* アイテム情報取得
	*/ 
	private ItemData GetItemData(string id)
	{
		// Linear search that returns the first item whose id compares equal (String.CompareTo,
		// culture-sensitive), or null when none matches.
		foreach(ItemData data in m_item_list)
		{
			if(data.id.CompareTo(id) == 0)
			{
				return data;
			}
		}
		
		return null;
	}

	/**
	* 商品名に(から始まる文字があれば無視させて返す
	*/
	private string convAndroidItemName(string title)
	{
		// Cuts the title at the first ASCII '(' or full-width '（'. For example, "Gem Pack (x10)"
		// becomes "Gem Pack " with the trailing space kept, and a title that starts with a bracket
		// becomes empty.
		char[] delimiterChars = { '(', '（' };
		
		int pos = title.IndexOfAny(delimiterChars);
		if(pos != -1)
		{
			string ret_data = title.Substring(0, pos);
			Dbg.Log(string.Format("[{0}]から[{1}]に変換", title, ret_data));
			return ret_data;
		}

		return title;		
	}

    public void onAppStorePurchaseProductShow(AppStorePurchaseProductShowReceiveData data, CommonReceiveData cmndata)
	{
	}
	
	public void onAppStorePurchaseProductComplete(AppStorePurchaseProductCompleteReceiveData data, CommonReceiveData cmndata)
	{
	}
	
	/**
	 * google play 상품목록의 요청
	 * */
	private void GooglePlayPurchaseProductShowSend()
	{
		Debug.Log("GooglePlayPurchaseProductShowSend: GooglePlay 결제 상품목록 검색 전송");

		GooglePlayPurchaseProductShowSendData net_data = new GooglePlayPurchaseProductShowSendData();

		ProtoMgr.Instance.GooglePlayPurchaseProductShowSend(net_data);
	}
	
	/**
	 * google play 상품 목록 검색 응답
	 * */
	public void onGooglePlayPurchaseProductShow(GooglePlayPurchaseProductShowReceiveData data, 
	                                            proto.CommonReceiveData cmndata)
	{
		Debug.Log("onGooglePlayPurchaseProductShow: GooglePlay결제 상품목록 검색 알림");
		
		// The list is cleared before the checks below, so a failed reply leaves it empty. With
		// m_init also cleared, Purchase then returns Failure_Uninitialized until Initialize runs
		// again.
		m_item_list.Clear();	
		
		// A non-zero server code is reported as ProductListFailed_GameSV together with the
		// server's code and text, with a null text turned into an empty string.
		if(cmndata.res_code != 0) {
			m_init = false;
			if(error_callback != null) {
				string str = cmndata.res_str == null ? string.Empty : cmndata.res_str;
				error_callback(ErrorStatus.ProductListFailed_GameSV,cmndata.res_code,str);
			}
			return;
		}
		
		// data 필수검사
		if(data == null || data.products == null) {
			m_init = false;
			if(error_callback != null) {
				string str = cmndata.res_str == null ? string.Empty : cmndata.res_str;
				error_callback(ErrorStatus.ProductListFailed_GameSV,cmndata.res_code,str);
			}
			return;
		}
		
		foreach(PurchaseProductInfo pdata in data.products)
		{
			ItemData tmpdata = new ItemData();
			
			tmpdata.title		 	= pdata.product_name;
			tmpdata.price			= pdata.product_price;
			tmpdata.formattedPrice 	= pdata.product_formatted_price;
			tmpdata.id			 	= pdata.productid;
			tmpdata.product_type_num = pdata.product_type_num;
			tmpdata.free_product_type_num = pdata.free_product_type_num;
			tmpdata.info 			= pdata;
			// Concatenating with an empty string turns a null currency code into "".
			tmpdata.currencyCode  	= string.Empty + pdata.currency_code;
			
			Dbg.Log(String.Format("AddItem:{0}", data.ToString()));
			
			m_item_list.Add(tmpdata);
		}

		// The ProductSend caller's callback runs before the general list-ready event.
		if (procuct_list_send_callback != null) {
			procuct_list_send_callback ();
		}

		//リスト作成完了時
		if(product_list_callback != null) {
			product_list_callback();
		}
	}

	/**
	 * google play 购入后消耗品购入处理的请求
	* */
	private void GooglePlayPurchaseProductCompleteSend()
	{
		ProtoMgr.Instance.GooglePlayPurchaseProductCompleteSend(m_payInfo);
	}
	
	/**
	 * google play 已购商品消耗品购入处理的应答
	 * */
	public void onGooglePlayPurchaseProductComplete(GooglePlayPurchaseProductCompleteReceiveData data, 
	                                                proto.CommonReceiveData cmndata)
	{
		Debug.Log("GooglePlay결제 제품 구매에의 한 상품 제공 알림");
		
		// Both 0 and -4001 take the delivery path. Any other code becomes PurchaseFailed_GameSV.
		if(cmndata.res_code == 0 
			|| cmndata.res_code == -4001) {
			if(data == null) {
				if(error_callback != null) {
					string str = cmndata.res_str == null ? string.Empty : cmndata.res_str;
					error_callback(ErrorStatus.PurchaseFailed_GameSV,cmndata.res_code,str);
				}
				return;
			}
			
			//onAppStorePurchaseProductCompleteと呼び出しが同じだったのでここで作る
			PurchaseItemData pdata = new PurchaseItemData();
			
			pdata.data_ios = null;
			pdata.data_android = data;
			
			// purchase_callback is invoked without a null check, so a handler must be subscribed
			// before a purchase completes.
			purchase_callback(pdata);

		}
		else{
			if(error_callback != null) {
				string str = cmndata.res_str == null ? string.Empty : cmndata.res_str;
				error_callback(ErrorStatus.PurchaseFailed_GameSV,cmndata.res_code,str);
			}
		}
	}
}
