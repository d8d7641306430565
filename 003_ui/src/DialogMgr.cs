/*
 * Queues requests for the shared popup dialogs and builds them one at a time. Each open method
 * packs a dialog type, a layer and a setup closure into a CreateData and appends it to
 * m_create_list. update starts an asynchronous prefab load for the head of the list only while
 * m_create is false, and onCreateDialog runs the head's closure and then removes it. The closures
 * fill in texts and button handlers, keep the object across scene loads and hand it to PopupUIMgr,
 * which decides when it is shown. Error and card-limit dialogs go to the ERROR queue and the rest
 * go to NORMAL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using ui.cmn;
using proto;

/// <summary>
/// Reached as a TSingleton, so requests made from anywhere share one list and are built strictly in
/// the order they were made.
/// </summary>
public sealed class DialogMgr : TSingleton<DialogMgr>
{
	/// <summary>
	/// Selects the prefab that createDialog loads; THREE_BUTTON is shared by openThreeBtnDialog and
	/// openCardLimitErrorDialog.
	/// </summary>
	public enum DIALOG_TYPE {
		ONE_BUTTON = 0,					//! 1ボタン表示ダイアログ
		TWO_BUTTON = 1,					//! 2ボタン表示ダイアログ
		TWO_BUTTON_SCROLL = 2,			//! テキストスクロール型2ボタンダイアログ
		THREE_BUTTON = 3,				//! 3ボタン表示ダイアログ
		BELT = 4,						//! ベルト表示ダイアログ
		ERROR = 5,						//! エラー用ダイアログ
	};

	/// <summary>
	/// Chooses which of the three handler methods openErrorDialogDefault attaches; a value outside
	/// these three opens no dialog.
	/// </summary>
	public enum ERROR_DIALOG_CB {
		GOTO_TITLE = 0,		//! タイトルへ
		GOTO_HOME = 1,		//! ホームへ戻る
		CLOSE = 2,			//! 閉じる
	};

	/// <summary>
	/// One pending request: create_cb receives the loaded object or null, layer defaults to N, and
	/// err_msg and err_cb are set only for ERROR requests.
	/// </summary>
	private class CreateData {
		public DIALOG_TYPE type;
		public Action<GameObject> create_cb;
		public Global.LAYER layer = Global.LAYER.N;
		public string err_msg = string.Empty;
		public EventCallBack.callback err_cb;
	};

	/// <summary>
	/// True while a load is in flight, so update cannot start a second load before onCreateDialog
	/// has consumed the head request.
	/// </summary>
	private bool m_create;

	private List<CreateData> m_create_list = new List<CreateData>();


	public DialogMgr() {
	}
	
	public bool initialize() {
		return true;
	}
	
	public void release() {
		TSingleton<DialogMgr>.delete();
	}

	/// <summary>
	/// Starts at most one load per call. With A and B queued, the first call loads A, later calls
	/// do nothing until A's load completes, and the next call loads B.
	/// </summary>
	public void update() {
		if(!m_create) {
			if( 0 < m_create_list.Count )
			{
				createDialog();
			}
		}
	}

	// エラーダイアログを表示する
	static Action<GameObject> afl;
	public void openErrorDialog(ref CommonReceiveData cmndata, EventCallBack.callback cb)
	{
		openErrorDialog(cmndata.res_str, cb);
	}
	public void openErrorDialog( string msg, EventCallBack.callback cb)
	{
		CreateData data = new CreateData() {
			type = DIALOG_TYPE.ERROR,
			err_msg = msg,
			err_cb  = cb ,
		};
		data.create_cb = (GameObject obj) => {
			// A failed load passes null; onCreateDialog still removes the request, so no dialog
			// appears and the queue moves on.
			if(obj == null) {
				return;
			}

			GameObject dialog_obj = obj;
			ui.cmn.CmnWindow01 w = dialog_obj.GetComponent<ui.cmn.CmnWindow01>();
			EventCallBack cb_event = dialog_obj.AddComponent<EventCallBack>();
			// Message and callback come from m_create_list[0] rather than from data; this is the
			// same request because onCreateDialog runs the closure before RemoveAt(0).
			w.setMsg(m_create_list[0].err_msg);
			cb_event.setCallback(m_create_list[0].err_cb);
			cb_event.setTouchScreen( true );
			// Left hidden until PopupUIMgr.update opens it; DontDestroyOnLoad lets it survive a
			// scene change while it waits.
			dialog_obj.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad( dialog_obj );
			// The ERROR queue runs separately from NORMAL, so this can show while a normal dialog
			// is still up; with auto-delete, the object is destroyed once it is hidden.
			TSingleton<PopupUIMgr>.Instance.add(dialog_obj,PopupUIMgr.KIND.ERROR,true);
		};
		createRequestDialog(data);
	}
		
	public void openErrorDialogDefault(ref CommonReceiveData cmndata, ERROR_DIALOG_CB cb = ERROR_DIALOG_CB.GOTO_TITLE)
	{
		// Each case passes a handler method of the singleton instance, which later receives the
		// dialog GameObject.
		switch( cb )
		{
			case ERROR_DIALOG_CB.GOTO_TITLE:
				openErrorDialog( ref cmndata , TSingleton<DialogMgr>.Instance.onErrorDialogGotoTitle );
			break;
			case ERROR_DIALOG_CB.GOTO_HOME:
				openErrorDialog( ref cmndata , TSingleton<DialogMgr>.Instance.onErrorDialogGotoHome );
			break;
			case ERROR_DIALOG_CB.CLOSE:
				openErrorDialog( ref cmndata , TSingleton<DialogMgr>.Instance.onErrorDialogClose );
			break;
		}
	}

	public void openErrorDialogDefault( string msg ,  ERROR_DIALOG_CB cb = ERROR_DIALOG_CB.GOTO_TITLE)
	{
		switch( cb )
		{
			case ERROR_DIALOG_CB.GOTO_TITLE:
				openErrorDialog( msg , TSingleton<DialogMgr>.Instance.onErrorDialogGotoTitle );
				break;
			case ERROR_DIALOG_CB.GOTO_HOME:
				openErrorDialog( msg , TSingleton<DialogMgr>.Instance.onErrorDialogGotoHome );
				break;
			case ERROR_DIALOG_CB.CLOSE:
				openErrorDialog( msg , TSingleton<DialogMgr>.Instance.onErrorDialogClose );
				break;
		}
	}

	//　ボタンが一つのダイアログ
	public void openOneBtnDialog(string title, string text, string btn_text, Action btn_event = null, Action open_event = null, Action close_event = null, Action delete_event = null, Global.LAYER layer = Global.LAYER.N)
	{
		CreateData data = new CreateData() {
			type = DIALOG_TYPE.ONE_BUTTON,
			layer = layer,
		};
		data.create_cb = (GameObject obj) => {
			if(obj == null) {
				return;
			}

			CmnWindow06 w = obj.GetComponent<CmnWindow06>();
			w.SetTitleText(title);
			w.SetBodyText(text);
			w.SetCenterButtonText(btn_text);
			if(btn_event != null) {
				w.onCenterButtonFunc += btn_event;
			}
			// This is added after btn_event, so the caller's handler runs before the window
			// closes, and the button closes the dialog even when btn_event is null.
			w.onCenterButtonFunc += delegate() {
				w.Close();
			};
			if(open_event != null) {
				w.endedOpenAnimationFunc += open_event;
			}
			if(close_event != null) {
				w.endedCloseAnimationFunc += close_event;
			}
			if(delete_event != null) {
				w.destroyFunc += delete_event;
			}
			obj.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(obj);
			TSingleton<PopupUIMgr>.Instance.add(obj, PopupUIMgr.KIND.NORMAL, true);
		};
		createRequestDialog(data);
	}

	// ボタンが二つのダイアログ
	public void openTwoBtnDialog( string title, string text, string left_btn_text, string right_btn_text, Action left_btn_event, Action right_btn_event = null, Action open_event = null, Action close_event = null, bool is_autoclose = true, Global.LAYER layer = Global.LAYER.N )
	{
		CreateData data = new CreateData() {
			type = DIALOG_TYPE.TWO_BUTTON,
			layer = layer,
		};
		data.create_cb = (GameObject obj) => {
			if(obj == null) {
				return;
			}

			CmnWindow02 w = obj.GetComponent<CmnWindow02>();
			w.SetTitleText(title);
			w.SetBodyText(text);
			w.SetLeftButtonText(left_btn_text);
			w.SetRightButtonText(right_btn_text);
			// Neither button gets a Close delegate here; closing is governed only by what
			// SetAutoClose is given.
			w.SetAutoClose(is_autoclose);
			
			if(left_btn_event != null) {
				w.onLeftButtonFunc += left_btn_event;
			}
			if(right_btn_event != null) {
				w.onRightButtonFunc += right_btn_event;
			}
			if(open_event != null) {
				w.endedOpenAnimationFunc += open_event;
			}
			if(close_event != null) {
				w.endedCloseAnimationFunc += close_event;
			}
			
			obj.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(obj);
			TSingleton<PopupUIMgr>.Instance.add(obj, PopupUIMgr.KIND.NORMAL, true);
		};
		createRequestDialog(data);
	}

	// ボタンが二つのスクロールバー付きのダイアログ
	public void openTwoBtnScrollDialog( string title, string text, string left_btn_text, string right_btn_text, Action left_btn_event, Action right_btn_event, Action open_event, Action close_event )
	{
		// No layer is set, so this, the three-button, belt and card-limit dialogs use LAYER.N.
		CreateData data = new CreateData(){
			type = DIALOG_TYPE.TWO_BUTTON_SCROLL,
			create_cb = (GameObject obj)=>
			{
				if(obj==null){
					return;
				}
				CmnWindow03 w = obj.GetComponent<CmnWindow03>();
				w.SetTitleText( title );
				w.SetBodyText( text );
				w.SetLeftButtonText( left_btn_text );
				w.SetRightButtonText( right_btn_text );
				if( left_btn_event != null ) w.onLeftButtonFunc += left_btn_event;
				w.onLeftButtonFunc+=delegate()
				{
					w.Close();//　閉じる
				};
				if( right_btn_event != null ) w.onRightButtonFunc += right_btn_event;
				w.onRightButtonFunc+=delegate()
				{
					w.Close();//　閉じる
				};
				if (open_event != null) w.endedOpenAnimationFunc += open_event;
				if (close_event != null) w.endedCloseAnimationFunc += close_event;
				obj.SetActive( false );
				UnityEngine.Object.DontDestroyOnLoad( obj );
				TSingleton<PopupUIMgr>.Instance.add(obj,PopupUIMgr.KIND.NORMAL,true);
			}
		};

		createRequestDialog(data);
	}

	// ボタンが三つあるダイアログ
	public void openThreeBtnDialog( 
		string title, 
		string text, 
		string left_btn_text, 
		string center_btn_text, 
		string right_btn_text, 
		Action left_btn_event, 
		Action center_btn_event, 
		Action right_btn_event,
		Action open_event ,
		Action close_event 
		)
	{
		CreateData data = new CreateData(){
			type = DIALOG_TYPE.THREE_BUTTON,
			create_cb = (GameObject obj)=>
			{
				if(obj==null){
					return;
				}
				CmnWindow04 w = obj.GetComponent<CmnWindow04>();
				w.SetTitleText( title );
				w.SetBodyText( text );
				w.SetLeftButtonText( left_btn_text );
				w.SetCenterButtonText( center_btn_text );
				w.SetRightButtonText( right_btn_text );
				if( left_btn_event != null ) w.onLeftButtonFunc += left_btn_event;
				w.onLeftButtonFunc+=delegate()
				{
					w.Close();//　閉じる
				};
				if( center_btn_event != null ) w.onCenterButtonFunc += center_btn_event;
				w.onCenterButtonFunc+=delegate()
				{
					w.Close();
				};
				if( right_btn_event != null ) w.onRightButtonFunc += right_btn_event;
				w.onRightButtonFunc+=delegate()
				{
					w.Close();
				};
				if (open_event != null) w.endedOpenAnimationFunc += open_event;
				if (close_event != null) w.endedCloseAnimationFunc += close_event;
				obj.SetActive( false );
				UnityEngine.Object.DontDestroyOnLoad( obj );
				TSingleton<PopupUIMgr>.Instance.add(obj,PopupUIMgr.KIND.NORMAL,true);
			}
		};
		
		createRequestDialog(data);
	}

	public void openBeltDialog( string text, Action close_event = null, Action delete_event = null )
	{
		CreateData data = new CreateData(){
			type = DIALOG_TYPE.BELT,
			create_cb = (GameObject obj)=>
			{
				if(obj==null){
					return;
				}
				CmnBeltWindow w = obj.GetComponent<CmnBeltWindow>();
				w.SetText( text );
				if( close_event != null ) w.onCloseFunc += close_event;
				if( delete_event != null ) w.onDestroyFunc += delete_event;
				w.deletedWithAnimationEnd = true;
				obj.SetActive( false );
				UnityEngine.Object.DontDestroyOnLoad( obj );
				TSingleton<PopupUIMgr>.Instance.add( obj ,PopupUIMgr.KIND.NORMAL,true);
			}
		};
		
		createRequestDialog(data);
	}


	//カードのオーバー通知ダイアログ
	public void openCardLimitErrorDialog()
	{
		// Uses the three-button prefab, takes every text from StrTable and queues the dialog as
		// ERROR.
		CreateData data = new CreateData() {
			type = DIALOG_TYPE.THREE_BUTTON,
			create_cb = (GameObject obj) => {
				if(obj == null) {
					return;
				}
				
				GameObject dialog_obj = obj;
				CmnWindow04 w = dialog_obj.GetComponent<CmnWindow04>();
				UnityEngine.Object.DontDestroyOnLoad(dialog_obj);
				UserInfo info = TSingleton<GameMgr>.getInstance.user_info;
				w.SetTitleText(StrTable.getString(115, 20, 1));
				// card_num and card_max are read when the prefab finishes loading, not when the
				// request was made.
				w.SetBodyText(StrTable.format(115, 20, 2, new object[] { info.card_num, info.card_max }));
				w.SetLeftButtonText(StrTable.getString(115, 20, 3));
				w.SetCenterButtonText(StrTable.getString(115, 20, 4));
				w.SetRightButtonText(StrTable.getString(115, 20, 5));

				// Each button closes the dialog, then changes scene or opens the card extension
				// purchase, and sends a retention event only when isPermission is set.
				w.onLeftButtonFunc += delegate() {
					w.Close();
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDEXPFUSION);
					Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-강화 메뉴를 클릭 완료 시");
					if(GlobalData.Instance.isPermission)
						IgaworksUnityPluginAOS.Adbrix.retention("deck_strong");
				};
				w.onCenterButtonFunc += delegate() {
					w.Close();
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDSELL);
					Debug.Log("CANDY :: ADBRIX :: 유저가 덱설정-매각 메뉴를 클릭 완료 시");
					if(GlobalData.Instance.isPermission)
						IgaworksUnityPluginAOS.Adbrix.retention("deck_sale");
				};
				w.onRightButtonFunc += delegate() {
					w.Close();
					ExtendedPurchaseExecutor.Instance.Open(ExtendedPurchaseExecutor.Extension.Card);
					
					Debug.Log("CANDY :: ADBRIX :: 유저가 결제-카드수확장 메뉴를 클릭 완료 시");
					if(GlobalData.Instance.isPermission)
						IgaworksUnityPluginAOS.Adbrix.retention("pay_card");
				};
				// Hiding at the end of the close animation lets PopupUIMgr.update destroy the
				// object and move to the next ERROR popup.
				w.endedCloseAnimationFunc += delegate() {
					dialog_obj.SetActive(false);
				};
				// Opened here instead of being hidden for PopupUIMgr to open; when PopupUIMgr
				// later makes it current, _open skips Open if the window reports isOpen.
				w.Open();

				TSingleton<PopupUIMgr>.Instance.add(dialog_obj, PopupUIMgr.KIND.ERROR, true);
			}
		};
		createRequestDialog(data);
	}

	/// <summary>
	/// Restarts the title flow when already on the title scene and otherwise schedules it. It then
	/// clears every popup queue, destroying queued and current auto-delete popups including this
	/// dialog, and ends the store session if a StoreMgr is registered.
	/// </summary>
	public void onErrorDialogGotoTitle(GameObject obj) {
		if(scene.SimpleSceneMgr.Instance.now_scene_id == (int)scene.SCENE_ID.SCENE_TITLE) {
			TSceneBaseBehaviourSingleton<Title>.Instance.returnToStart();
		}
		else {
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TITLE);
		}
		for(int i=0; i< (int)PopupUIMgr.KIND.sizeof_KIND; i++) {
			TSingleton<PopupUIMgr>.Instance.clear((PopupUIMgr.KIND)i);
		}
		if(ServiceLocator<StoreMgr>.getInstance != null) {
			ServiceLocator<StoreMgr>.getInstance.SessionOut();
		}
	}
	/// <summary>
	/// On the home scene only this dialog is hidden; elsewhere the home scene is scheduled. Both
	/// paths then clear all popup queues.
	/// </summary>
	public void onErrorDialogGotoHome(GameObject obj) {
		if(scene.SimpleSceneMgr.Instance.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME) {
			obj.SetActive(false);
		}
		else {
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
		}
		for(int i=0; i< (int)PopupUIMgr.KIND.sizeof_KIND; i++) {
			TSingleton<PopupUIMgr>.Instance.clear((PopupUIMgr.KIND)i);
		}
	}
	/// <summary>
	/// Hiding is enough: PopupUIMgr.update destroys the auto-delete object on its next pass.
	/// </summary>
	public void onErrorDialogClose(GameObject obj) {
		obj.SetActive(false);
	}
	
	// 各ダイアログを生成
	private void createDialog( DIALOG_TYPE type,Global.LAYER layer,System.Action<GameObject> cb )
	{
		// Each type maps to one prefab, loaded at the centre anchor on the requested layer, with
		// cb called when the load finishes.
		switch( type ){
			case DIALOG_TYPE.ONE_BUTTON:
				UIMgr.create2DAsync("Cmn_Window06",Global.ANCHOR.C,layer,cb);
			break;
			case DIALOG_TYPE.TWO_BUTTON:
				UIMgr.create2DAsync("Cmn_Window02",Global.ANCHOR.C,layer,cb);
			break;
			case DIALOG_TYPE.TWO_BUTTON_SCROLL:
				UIMgr.create2DAsync("Cmn_Window03",Global.ANCHOR.C,layer,cb);
			break;
			case DIALOG_TYPE.THREE_BUTTON:
				UIMgr.create2DAsync("Cmn_Window04",Global.ANCHOR.C,layer,cb);
			break;
			case DIALOG_TYPE.BELT:
				UIMgr.create2DAsync("Cmn_Belt",Global.ANCHOR.C,layer,cb);
			break;
			case DIALOG_TYPE.ERROR:
				UIMgr.create2DAsync("Cmn_Window01",Global.ANCHOR.C,layer,cb);
			break;
		}
	}

	private void createRequestDialog(CreateData data)
	{
		m_create_list.Add(data);
	}
	
	private void createDialog()
	{
		if( m_create ) return;
		if( m_create_list.Count <= 0 ) return;
		// Set before the load so that later update calls wait; onCreateDialog clears it.
		m_create = true;
		createDialog( m_create_list[0].type , m_create_list[0].layer , onCreateDialog );
	}

	private void onCreateDialog( GameObject obj )
	{
		// Cleared first, but the head stays in the list until after its closure has run.
		m_create = false;
		m_create_list[0].create_cb( obj );
		m_create_list.RemoveAt( 0 );
	}
}
