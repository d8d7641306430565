/*
 * Drives an in-game web view and its bridge to the page's JavaScript. _openWeb tears down any
 * previous view and creates a WebViewObject that persists across scenes. Once the window prefab
 * has loaded, it wires CallFromJS, StartLoad, FinishLoad and ErrorLoadURL into the view and loads
 * the URL. Page commands arrive as strings in CallFromJS, which turns them into server requests,
 * and the on... reply handlers push results back into the page by evaluating JavaScript calls. The
 * code, invite and shop Send methods record themselves in m_retrydata_list so the page can replay
 * them, and their reply handlers clear that record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class WebMgr : TSingleton<WebMgr>
{
	/// <summary>
	/// Signature shared by the replayable Send methods, so that a request and its arguments can be
	/// stored and called again later.
	/// </summary>
	private delegate void WebCallFunc(params object[] values);
	
	/// <summary>
	/// One replayable request: the Send method and the exact argument array it was called with.
	/// </summary>
	private class RetryData
    {
		public WebCallFunc func;
		public object[] values;

		public RetryData(WebCallFunc func, params object[] values)
		{
			this.func = func;
			this.values = values;
		}
	}
	
	/// <summary>
	/// Optional prefix on page messages; CallFromJS strips it before matching any command.
	/// </summary>
	static readonly string COMMAND_PREFIX  = "unity:";
	static readonly string USER_AGENT = "kairisei-ma-app_android";
	static readonly string PARAM_MAINTENANCE_NAME = "maintenance";
	static readonly string PARAM_INVITE_NAME = "invite";
	static readonly string PARAM_USERID_NAME = "userid";
	static readonly string PARAM_SHOPID_NAME = "shop_id";
	static readonly string PARAM_TAGNAME_NAME = "tag_name";
	
	/// <summary>
	/// Current page URL, set when loading starts and read by FinishLoad to detect the shop page.
	/// </summary>
	string m_url;
	WebViewObject m_webview_obj;
	/// <summary>
	/// Set only after the window prefab has loaded and the URL was handed to the view, so is_open
	/// stays false while creation is still pending.
	/// </summary>
	bool m_is_open = false;
	ui.cmn.CmnWindowWebView m_webview_wnd;
	/// <summary>
	/// Holds at most one entry, since every site that records first clears the list; the page's
	/// retry command replays that entry.
	/// </summary>
	List<RetryData> m_retrydata_list = new List<RetryData>();
	/// <summary>
	/// Shop id read from the shop page URL; -1 means none, and EventShopShowSend then does nothing.
	/// </summary>
	int m_shop_id = -1;

	public string url{
		get{
			return m_url;
		}
	}
	
	public bool is_open{
		get{
			if( m_webview_obj == null ) return false;
			return m_is_open ? true : false;
		}
	}

	/// <summary>
	/// Resets to the closed state and always reports success.
	/// </summary>
	public bool initialize()
    {
        release();
		return true;
	}
	
	/// <summary>
	/// Does nothing if a view already exists. The object is kept across scene loads, so only
	/// release destroys it.
	/// </summary>
	public bool create(){
		if( m_webview_obj != null ) return true;
		m_webview_obj = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		GameObject.DontDestroyOnLoad( ((Component)m_webview_obj).gameObject );
		return true;
	}
	
	/// <summary>
	/// Destroys the view object and the window and drops any pending retry. Each part is checked
	/// for null first, so repeated calls do no harm.
	/// </summary>
	public void release(){
		m_url = null;
		if( m_webview_obj != null ){
			GameObject.Destroy( ((Component)m_webview_obj).gameObject );
			m_webview_obj = null;
		}
		m_is_open = false;
		m_retrydata_list.Clear();
		
		if( m_webview_wnd != null ){
			GameObject.Destroy( ((Component)m_webview_wnd).gameObject );
			m_webview_wnd = null;
		}
	}
	
	/// <summary>
	/// When is_fake is true the fixed USER_AGENT is sent; otherwise null is passed as the user
	/// agent.
	/// </summary>
	public void openWeb( string url, bool is_fake = true ){
		_openWeb( url, !is_fake ? null : USER_AGENT );
	}
	
	public void closeWeb(){
		_closeWeb();
	}
	
	/// <summary>
	/// Returns without opening anything when no info_url is configured; otherwise appends the query
	/// built by getWebInfoGetParam.
	/// </summary>
	public void openWebInfo( bool maintenance, bool invite ){
		string info_url = TSingleton<SettingsMgr>.getInstance.settings.info_url;
		if( string.IsNullOrEmpty( info_url ) ){
			return;
		}
		_openWeb( info_url + getWebInfoGetParam( maintenance, invite ), USER_AGENT );
	}

	// ウェブページの子コンテンツ(MyPage等)
	public void openWebInfoChild( string child_url )
	{
		string info_url = TSingleton<SettingsMgr>.getInstance.settings.info_url + child_url;
	
		if( string.IsNullOrEmpty( info_url ) )
		{
			return;
		}
		
		_openWeb( info_url + getWebInfoGetParam( false, false ), USER_AGENT );
	}

	/// <summary>
	/// values holds the lineup id as an int and the code. While HttpMgr is busy the call is dropped
	/// without recording a retry. After sending, this call replaces the stored retry entry.
	/// </summary>
	public void SerialCodeEnterSend( params object[] values )
    {
		if( TSingleton<HttpMgr>.getInstance.isBusy() ){
			return;
		}
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		proto.SerialCodeEnterSendData param = new proto.SerialCodeEnterSendData();
		param.lineupid = (int)values[0];
		param.serialcode = values[1].ToString();
		protoMgr.SerialCodeEnterSend( param );
		
		m_retrydata_list.Clear();
		m_retrydata_list.Add( new RetryData( new WebCallFunc(SerialCodeEnterSend), values ) );
	}
	
	/// <summary>
	/// On success the title is the lineup name and the body is a string-table entry chosen by
	/// whether a gift was received. On failure the server's res_str becomes the body. No retry
	/// button is offered in either case.
	/// </summary>
	public void onSerialCodeEnter( ref proto.SerialCodeEnterReceiveData data, proto.CommonReceiveData cmndata ){
		if( cmndata.res_code >= 0 )
        {
			showCodeResult(	getStatusCode(cmndata.res_code),
						data.lineup_name,
						StrTable.getString( StrTable.MAIN_ID.WEB, 1, data.gift_received == 0 ? 0 : 1 ),
						data.next_gift_count,
						false );
		}
		else
        {
			showCodeResult(	getStatusCode(cmndata.res_code),
						string.Empty,
						cmndata.res_str,
						0,
						false );
		}

		m_retrydata_list.Clear();
	}

	/// <summary>
	/// values[0] is the invite id, sent as text.
	/// </summary>
	public void InviteCodeEnterSend( params object[] values )
    {
		if( TSingleton<HttpMgr>.getInstance.isBusy() ){
			return;
		}
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		proto.InviteCodeEnterSendData param = new proto.InviteCodeEnterSendData();
		param.inviteid = values[0].ToString();
		protoMgr.InviteCodeEnterSend( param );
		
		m_retrydata_list.Clear();
		m_retrydata_list.Add( new RetryData( new WebCallFunc(InviteCodeEnterSend), values ) );
	}
	
	/// <summary>
	/// A res_code of -606 makes the page show its bridge link. Negative codes show the server text,
	/// and other codes show a fixed table string.
	/// </summary>
	public void onInviteCodeEnter( ref proto.InviteCodeEnterReceiveData data, proto.CommonReceiveData cmndata ){
		showInviteResult( 	getStatusCode(cmndata.res_code),
					 		cmndata.res_code < 0 ? cmndata.res_str : StrTable.getString( StrTable.MAIN_ID.WEB, 2, 0 ),
							isHasBridgeLink(cmndata.res_code),
							false );

		m_retrydata_list.Clear();
	}
	
	/// <summary>
	/// Requires m_shop_id from FinishLoad. The event id itself comes from values[0], which
	/// CallFromJS fills with m_shop_id.
	/// </summary>
	public void EventShopShowSend( params object[] values )
    {
		if( m_shop_id < 0 )
        {
			return;
		}
		if( TSingleton<HttpMgr>.getInstance.isBusy() ){
			return;
		}
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		proto.EventShopShowSendData param = new proto.EventShopShowSendData();
		param.eventid = (int)values[0];
		protoMgr.EventShopShowSend( param );
		
		m_retrydata_list.Clear();
		m_retrydata_list.Add( new RetryData( new WebCallFunc(EventShopShowSend), values ) );
	}
	
	/// <summary>
	/// Only the first shop of the reply is displayed; a failure shows the server text with a retry
	/// button.
	/// </summary>
	public void onEventShopShow( ref proto.EventShopShowReceiveData data, proto.CommonReceiveData cmndata ){
		if( cmndata.res_code >= 0 ){
			showEventShop(data.shops );
		}
		else
        {
			showTradeResult(	getStatusCode(cmndata.res_code),
						cmndata.res_str,
						true );
		}
		
		m_retrydata_list.Clear();
	}
	
	public void EventShopBuySend( params object[] values )
    {
		if( TSingleton<HttpMgr>.getInstance.isBusy() ){
			return;
		}
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		proto.EventShopBuySendData param = new proto.EventShopBuySendData();
		param.event_shop_lineupid = (int)values[0];
		protoMgr.EventShopBuySend( param );
		
		m_retrydata_list.Clear();
		m_retrydata_list.Add( new RetryData( new WebCallFunc(EventShopBuySend), values ) );
	}
	
	/// <summary>
	/// Status comes from data rather than cmndata. The success text formats the bought lineup's
	/// name and price, and the shop is then redrawn from the reply whether or not the purchase
	/// succeeded.
	/// </summary>
	public void onEventShopBuy( ref proto.EventShopBuyReceiveData data, proto.CommonReceiveData cmndata ){
		showTradeResult( 	getStatusCode(data.res_code),
					 		data.res_code < 0 ? data.res_str : string.Format( StrTable.getString( StrTable.MAIN_ID.WEB, 3, 30 ), data.buy_lineup_name, data.buy_price ),
							false );
		showEventShop(data.shops );

		m_retrydata_list.Clear();
	}
	
	/// <summary>
	/// On success the web view is closed before the store page opens. On failure the result is
	/// shown in the page with a retry button, and no retry entry is cleared here.
	/// </summary>
	public void onAppReview( ref proto.AppReviewReceiveData data, proto.CommonReceiveData cmndata ){
		if( cmndata.res_code >= 0 ){
			Debug.Log( "app_review_point_ok !!" );
			closeWeb();
			AppReviewURLOpen();
		}
		else {
			Dbg.LogWarning( "app_review_point_failed: " + cmndata.res_str );
			showCodeResult(	getStatusCode(cmndata.res_code),
						string.Empty,
						cmndata.res_str,
						0,
						true );
		}
		
	}
	
	/// <summary>
	/// Sends nothing while HttpMgr is busy and, unlike the code, invite and shop Send methods,
	/// records no retry entry.
	/// </summary>
	public void AppReviewSend()
    {
		if( TSingleton<HttpMgr>.getInstance.isBusy() ){
			return;
		}
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		proto.AppReviewSendData param = new proto.AppReviewSendData();
		protoMgr.AppReviewSend( param );
	}
	
	/// <summary>
	/// Picks one of two store pages by the galbelia setting, taking the second when settings are
	/// missing.
	/// </summary>
	public void AppReviewURLOpen(){
		string url = string.Empty;
		if( TSingleton<SettingsMgr>.Instance.settings != null && TSingleton<SettingsMgr>.Instance.settings.galbelia ){
			url = "http://store.example/sp/site/Page/kairisei/top?index";
		}
		else{ 
			url = "https://play.google.com/store/apps/details?id=com.example.kairisei_MA&amp;hl=ja";
		}
		Application.OpenURL( url );
	}
	
	/// <summary>
	/// Commands are matched in order, either by exact text or by prefix, and the first match
	/// returns. For example, unity:trade:12 loses its prefix and sends a purchase for lineup 12.
	/// Unknown commands are ignored.
	/// </summary>
	public void CallFromJS( string message )
    {
		if(	string.Compare( message, 0, COMMAND_PREFIX, 0, COMMAND_PREFIX.Length ) == 0 ){
			message = message.Substring( COMMAND_PREFIX.Length );
		}
		
		if( message.CompareTo( "close" ) == 0 )
        {
			closeWeb();
			return;
		}

		if( string.Compare( message, 0, "browser:", 0, "browser:".Length ) == 0 )
        {
			string url = message.Substring( "browser:".Length );
			Application.OpenURL(url);
			return;
		}

		if( string.Compare( message, 0, "code:", 0, "code:".Length ) == 0 )
        {
			// Codes entered in the page always go out with lineup id 0.
			int lineup_id = 0;
			string serial_code = message.Substring( "code:".Length );
			SerialCodeEnterSend(lineup_id,serial_code);
			return;
		}
		
		if( string.Compare( message, 0, "invite:", 0, "invite:".Length ) == 0 )
        {
			string invite_id = message.Substring( "invite:".Length );
			InviteCodeEnterSend(invite_id);
			return;
		}
				
		if( string.Compare( message, 0, "shop_item:", 0, "shop_item:".Length ) == 0 )
        {
			string cmd = message.Substring( "shop_item:".Length );
			// Only the reload subcommand is handled; any other shop_item text is ignored.
			if( string.Compare( cmd, 0, "reload", 0, "reload".Length ) == 0 )
            {
				EventShopShowSend(m_shop_id);
			}
			return;
		}
		
		if( string.Compare( message, 0, "trade:", 0, "trade:".Length ) == 0 )
        {
			int shop_lineup_id = Global.parseInt(message.Substring("trade:".Length));
			EventShopBuySend( shop_lineup_id );
			return;
		}
		
		// Replays the stored request once. The replayed Send method records itself again, so a
		// further retry stays possible.
		if( message.CompareTo( "retry" ) == 0 )
        {
			if( m_retrydata_list.Count <= 0 ) return;
			RetryData data = m_retrydata_list[0];
			m_retrydata_list.RemoveAt(0);
			if(data.func != null) {
				data.func(data.values);
			}
			return;
		}

		if( message.CompareTo( "bridge_complete" ) == 0 ) // ブリッジが完了した時に呼ばれる
		{
			// login_uuidをオーバーだったらPlayerPrefs書き換え ------------
			if( string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid)) ) ) // uuid指定がなければ（TitleSend時の処理）
			{
				// The flag is set whenever this branch runs, even if login_uuid turns out to be
				// empty and nothing else is written.
				PlayerPrefs.SetInt("iniesta", 1);

				string temp = TSingleton<SettingsMgr>.Instance.settings.login_uuid;
				if( !string.IsNullOrEmpty( temp ) )
				{
					// Both the key and the value are stored encrypted, and the key_pre_uuid entry
					// is removed at the same time.
					PlayerPrefs.SetString(AES2.EncryptRJ256( Global.key_uuid ), AES2.EncryptRJ256( TSingleton<SettingsMgr>.Instance.settings.login_uuid ));
					PlayerPrefs.DeleteKey( AES2.EncryptRJ256( Global.key_pre_uuid ));

					Title.is_bridge = false;
                    Title.setUIComponents( Title.is_bridge );

					Dbg.Log( "Saved new UUID" );
				}
			}
			else // idがあったらPlayerPrefs書き換えしない
			{
				Dbg.Log( " Saved uuid already!");
			}
			
			closeWeb();
			return;
		}
		
		// Bit 64L of unlock_feature_flag decides whether the review request is sent. Without it
		// the view closes and an error dialog opens, with different text when GameMgr is missing.
		if( string.Compare( message, "review" ) == 0 ){
			GameMgr gameMgr = TSingleton<GameMgr>.getInstance;
			bool is_success = false;
			if( gameMgr != null && ( gameMgr.notification_info.unlock_feature_flag & 64L ) != 0 ){
				is_success = true;
			}
			
			if( is_success == true ){
				AppReviewSend();
			}
			else{
				closeWeb();
				if( gameMgr != null ){
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.WEB,4,0)), DialogMgr.ERROR_DIALOG_CB.CLOSE );	
				}
				else{
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.WEB,0,4)), DialogMgr.ERROR_DIALOG_CB.CLOSE );	
				}
			}
			return;
		}
		
		// The text after scene: must match an entry of SimpleSceneMgr.SCENE_NAME exactly, and that
		// entry's index becomes the next scene id; unknown names change nothing.
		if( string.Compare( message, 0, "scene:", 0, "scene:".Length ) == 0 )
        {
			scene.SimpleSceneMgr sceneMgr = TSingleton<scene.SimpleSceneMgr>.getInstance;
			if( TSingleton<scene.SimpleSceneMgr>.getInstance != null )
            {
				string scene_name = message.Substring( "scene:".Length );
				int next_scene_id = -1;
				for( int i = 0; i < scene.SimpleSceneMgr.SCENE_NAME.Length; ++i )
                {
					if( scene.SimpleSceneMgr.SCENE_NAME[i].CompareTo( scene_name ) == 0 ){
						next_scene_id = i;
						break;
					}
				}
				if( next_scene_id != -1 ){
					sceneMgr.setNextSceneID( next_scene_id );
				}
			}
			return;
		}
	}
	
	/// <summary>
	/// Runs whenever a page starts loading. The close button is shown again here because FinishLoad
	/// may have hidden it for a bridge page.
	/// </summary>
	public void StartLoad( string message )
    {
		m_url = message;

		m_webview_wnd.showIndicator(true);
		m_webview_wnd.showCloseButton(true);
	}
	
	/// <summary>
	/// On the shop page the shop_id query value replaces m_shop_id, and a reload goes through
	/// CallFromJS so that the busy check and retry recording still apply. A missing value leaves
	/// m_shop_id at -1, and the reload then sends nothing.
	/// </summary>
	public void FinishLoad( string message ) 
    {
		m_webview_wnd.showIndicator(false);

		if( !string.IsNullOrEmpty( m_url ) ){
			string info_url = TSingleton<SettingsMgr>.getInstance.settings.info_url;
			if( !string.IsNullOrEmpty( info_url ) && m_url.Contains( info_url + StrTable.getString(StrTable.MAIN_ID.WEB,10,0) ) ){
				string shop_id = getGetParam( m_url, PARAM_SHOPID_NAME );
				m_shop_id = -1;
				if( !string.IsNullOrEmpty( shop_id ) ){
					m_shop_id = Global.parseInt( shop_id );
				}
				CallFromJS( COMMAND_PREFIX+"shop_item:reload" );
			}

			if( TSingleton<SettingsMgr>.getInstance != null ){
				// ブリッジページは、Closeボタン非表示
				if( m_url.Contains( StrTable.format(StrTable.MAIN_ID.WEB,20,0,TSingleton<SettingsMgr>.getInstance.settings.bridge_game_id) )
				||	message.Contains( StrTable.format(StrTable.MAIN_ID.WEB,20,0,TSingleton<SettingsMgr>.getInstance.settings.bridge_game_id) ) )
				{
					m_webview_wnd.showCloseButton( false );
				}
			}
		}
	}
	
	public void ErrorLoadURL( string message )
    {
		m_webview_wnd.showIndicator(false);
	}
	
	/// <summary>
	/// Only the page is told here; the request itself is replayed when the page answers through
	/// CallFromJS.
	/// </summary>
	public void notifyHttpError()
    {
		showRetryDialog();
	}
	
	/// <summary>
	/// The view object survives scene loads, so it has to be closed explicitly here.
	/// </summary>
	public void notifyChangeScene()
    {
		closeWeb();
	}
	
	/// <summary>
	/// release runs first so that a new page shares no window, URL or pending retry with the
	/// previous one.
	/// </summary>
	void _openWeb( string url, string user_agent ){
		release();
		
		if( !create() ){
			return;
		}
		
		// Paired with clearWebWall in _closeWeb.
		TSingleton<ScreenEffectMgr>.getInstance.webWall();
		
		// The window is created asynchronously and everything below runs in the callback. Until
		// the callback fires, is_open is false and closeWeb does nothing.
		UIMgr.create2DAsync( "Cmn_WindowWebView", Global.getAnchor(Global.ANCHOR.RT).transform, delegate(GameObject obj) {
			if( obj == null ) return;
			m_webview_wnd = obj.GetComponent<ui.cmn.CmnWindowWebView>();
			m_webview_wnd.open();
			m_webview_wnd.showIndicator(true);
			
			// Converts the point one window width left of the right-top anchor into Unity screen
			// coordinates. On iPhone its x sets the view size; elsewhere SCREEN_W minus x becomes
			// the right margin.
			Vector3 nguipos = Global.convNGUIScreenToUnityScreen( new Vector3( -m_webview_wnd.width, 0.0f, 0.0f ), Global.ANCHOR.RT );
			
			m_url = url;
			// The four handlers are passed positionally in this array, followed by the user agent.
			m_webview_obj.Init(
				new Action<string>[]{
					new Action<string>(CallFromJS),
					new Action<string>(StartLoad),
					new Action<string>(FinishLoad),
					new Action<string>(ErrorLoadURL)
				},
				user_agent
			);
			if( Application.platform == RuntimePlatform.IPhonePlayer )
        	{
				int w = Screen.width;
				int h = Screen.height;
				if( Screen.height > Screen.width )
            	{
					w = Screen.height;
					h = Screen.width;
				}
				m_webview_obj.SetSize( (int)nguipos.x, h );
			}
			else
        	{
				m_webview_obj.SetMargins( 0, 0, (int)(Global.SCREEN_W - nguipos.x), 0 );
			}
			m_webview_obj.LoadURL(m_url);
			m_webview_obj.SetVisibility(true);
			m_is_open = true;
		}, null );
	}
	
	/// <summary>
	/// Does nothing until _openWeb's callback has run. The wall added in _openWeb is removed before
	/// release destroys the view and the window.
	/// </summary>
	void _closeWeb()
    {
		if( !is_open ){
			return;
		}
		m_webview_wnd.close();
		TSingleton<ScreenEffectMgr>.getInstance.clearWebWall();
		release();
	}
	
	/// <summary>
	/// Starts the query with ? when o is empty and joins later pairs with &amp;; key and value are
	/// appended unchanged.
	/// </summary>
	void addGetParam( ref string o, string key, string param )
    {
		if( string.IsNullOrEmpty(o) ){
			o += "?";
		}
		else {
			o += "&";
		}
		o += key + "=" + param;
	}
	
	/// <summary>
	/// Returns the value of the first pair whose key matches exactly, or empty when the URL, key,
	/// query or match is missing. For example, ?a=1&amp;shop_id=5 with key shop_id gives 5. A pair
	/// without = gives empty, and for a=b=c only b is returned.
	/// </summary>
	string getGetParam( string url, string key )
    {
		if( string.IsNullOrEmpty(url) ){
			return string.Empty;
		}
		if( string.IsNullOrEmpty(key) ){
			return string.Empty;
		}
		
		int start_pos = url.IndexOf('?');
		if( start_pos < 0 ){
			return string.Empty;
		}
		start_pos++;
		
		string params_url = url.Substring( start_pos, url.Length - start_pos );
		string[] params_array = params_url.Split(new char[]{'&'});
		for( int i = 0; i < params_array.Length; ++i ){
			if( string.IsNullOrEmpty(params_array[i]) ){
				continue;
			}
			
			string[] str_array = params_array[i].Split(new char[]{'='});
			string item_key = str_array[0];
			string item_str = str_array.Length < 2 ? string.Empty : str_array[1];
			if( item_key.CompareTo( key ) == 0 ){
				return item_str;
			}
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// With maintenance true, invite false and a GameMgr whose user_id is 7, this gives
	/// ?maintenance=true&amp;userid=7&amp;tag_name= followed by the tag name.
	/// </summary>
	string getWebInfoGetParam( bool maintenance, bool invite )
    {
		string param = string.Empty;
		if( maintenance ){
			addGetParam( ref param, PARAM_MAINTENANCE_NAME, "true" );
		}
		if( invite ){
			addGetParam( ref param, PARAM_INVITE_NAME, "true" );
		}
		if( TSingleton<GameMgr>.getInstance != null )
        {
			addGetParam( ref param, PARAM_USERID_NAME, TSingleton<GameMgr>.getInstance.user_id.ToString() );
			addGetParam( ref param, PARAM_TAGNAME_NAME, TSingleton<GameMgr>.getInstance.tag_name );
		}
		return param;
	}

	/// <summary>
	/// Calls made before the view exists, or after release, are dropped.
	/// </summary>
	void _evaluateJS(string js)
    {
		if(m_webview_obj == null) {
			return;
		}
		m_webview_obj.EvaluateJS( js );
	}
	
	bool isHasBridgeLink( int res_code ){
		return res_code == -606 ? true : false;
	}
	
	string getStatusCode( int res_code ){
		return res_code < 0 ? "error" : "success";
	}
	
	/// <summary>
	/// Strings are single-quoted after escaping backslash, quote, CR and LF; bools become true or
	/// false; other values use ToString. For example, error, true and 3 give 'error',true,3 with
	/// the trailing comma removed. A null element throws at GetType.
	/// </summary>
	string convValuesToJSValues( params object[] values ){
		string jsvalues = string.Empty;
		for( int i = 0; i < values.Length; ++i ){
			if( values[i].GetType() == typeof(string) ){
				string escaped = values[i].ToString().Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" );
				jsvalues += ( "'" + escaped + "'" );
			}
			else if( values[i].GetType() == typeof(bool) ){
				jsvalues += ( (bool)values[i] ? "true" : "false" );
			}
			else {
				jsvalues += values[i].ToString();
			}
			jsvalues += ",";
		}

		if( jsvalues.Length > 0 ){
			jsvalues = jsvalues.Remove( jsvalues.Length - 1 );
		}
		return jsvalues;
	}
	
	/// <summary>
	/// A gift count of zero is sent as an empty string rather than 0.
	/// </summary>
	void showCodeResult( string status, string title, string body, int gift_count, bool hasRetryButton )
    {
		if( gift_count != 0 ){
			_evaluateJS( "showCodeResult("+convValuesToJSValues( status, title, body, gift_count.ToString(), hasRetryButton )+");" );
		}
		else{
			_evaluateJS( "showCodeResult("+convValuesToJSValues( status, title, body, string.Empty, hasRetryButton )+");" );
		}
	}
	
	void showInviteResult( string status, string body, bool hasBridgeLink, bool hasRetryButton ){
		_evaluateJS( "showInviteResult("+convValuesToJSValues( status, body, hasBridgeLink, hasRetryButton )+");" );
	}
	
	void setShopPoint( int point ){
		_evaluateJS( "setShopPoint("+convValuesToJSValues( point )+");" );
	}
	
	/// <summary>
	/// Each lineup becomes a MiniJSON-serialized object appended to an array literal. trade_count
	/// holds a formatted remaining count when stock is positive, is empty when stock is negative
	/// and is omitted when stock is zero. Zero stock also marks the item untradable and sets the
	/// button text. With null lineups the call is evaluated with no argument.
	/// </summary>
	void setShopItems( proto.EventShopLineupInfo[] lineups )
    {
		string items_obj = string.Empty;
		
		if( lineups != null ){
			items_obj = "[";
			for( int i = 0; i < lineups.Length; ++i ){
				proto.EventShopLineupInfo l = lineups[i];
				Dictionary<string, object> item = new Dictionary<string, object>();
				item.Add("name",l.lineup_name);
				item.Add("type","ITEM");
				item.Add("id",l.event_shop_lineupid);
				item.Add("image_url",l.image_url);
				item.Add("trade_point",l.price);
				item.Add("trade_cycle",StrTable.getString(StrTable.MAIN_ID.WEB,3, (int)l.stock_type));
				if( l.stock_remain_num > 0 ){
					item.Add("trade_count",string.Format(StrTable.getString(StrTable.MAIN_ID.WEB,3,10),l.stock_remain_num));
				}
				else if( l.stock_remain_num < 0 ){
					item.Add("trade_count",string.Empty);
				}
				item.Add("tradable",l.stock_remain_num == 0 ? false:true);
				item.Add("button_text",l.stock_remain_num == 0 ? StrTable.getString(StrTable.MAIN_ID.WEB,3,20) : string.Empty);
				item.Add("limited_layout",l.is_feature == 0 ? false:true);
				items_obj += MiniJSON.Json.Serialize(item);
				items_obj += ",";
			}
			items_obj += "]";
		}
		_evaluateJS( "setShopItems("+items_obj+");" );
	}
	
	/// <summary>
	/// Only the first shop is shown; with no shop, the point is set to 0 and setShopItems receives
	/// null.
	/// </summary>
	void showEventShop( proto.EventShopInfo[] shops )
    {
		proto.EventShopInfo shop = null;
		
		if( shops != null && shops.Length > 0 ){
			shop = shops[0];
		}
		if( shop != null ){
			setShopPoint( shop.point_item_num );
			setShopItems( shop.lineups );
		}
		else {
			setShopPoint( 0 );
			setShopItems( null );
		}
	}
	
	void showTradeResult( string status, string body, bool hasRetryButton ){
		_evaluateJS( "showTradeResult("+convValuesToJSValues( status, body, hasRetryButton )+");" );
	}

	// The page's retry dialog answers with "retry" through CallFromJS.
	void showRetryDialog(){
		_evaluateJS( "showRetryDialog();" );
	}

	public void notifyBack()
    {
		closeWeb();
	}
}
