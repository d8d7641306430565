/*
 * Drives the present screen. It waits for the present manager to finish loading, then plays the
 * panels' in-animations and shows the present box list. From there the player can switch between
 * the box and the received-history log, claim everything at once, or go home. A small state value
 * picks a per-frame function from m_updateFunctions, but only the init state ever gets one. The
 * box and log states are driven by button messages and animation callbacks instead. Panel
 * transitions count the Present_InOut objects that start animating and fire one stored callback
 * when the last of them reports back.
 */
using UnityEngine;
using System;


public class Present : SceneBaseBehaviour
{
	/// <summary>
	/// The order matters: each value below none is used as an index into m_updateFunctions, and
	/// none serves as both the array length and the idle state.
	/// </summary>
	private enum UPDATE_TYPE
	{
		init,
		show_box,
		show_log,

		none
	}

	// インスタンス.
	private static Present m_instance;

	// InOut 演出.
	private Present_InOut[]		m_inout_list;
	/// <summary>
	/// Runs once, when the last counted in/out animation of the current transition finishes; it is
	/// cleared before it runs.
	/// </summary>
	private Action 				endInoutCallback;
	/// <summary>
	/// Number of Present_InOut objects that accepted the current ChangeInOut and have not yet
	/// reported back through InoutCallback.
	/// </summary>
	private int 				change_inout_num;

	// プレゼントリスト.
	[SerializeField] private GameObject				m_present_box;
	private ui.common.DynamicPicker					m_present_box_list;

	private WidgetChildColorChange					m_present_list_color_change;			// 背景色変更用.
	protected GameObject							m_box_no_item_text;						// 表示なし.

	// プレゼント履歴リスト.
	[SerializeField] private GameObject				m_present_log;
	private ui.common.DynamicPicker					m_present_log_list;

	private WidgetChildColorChange					m_log_list_color_change;				// 背景色変更用.
	protected GameObject							m_log_no_item_text;						// 表示なし.


	// 一括受取ボタン.
	[SerializeField] private GameObject				m_btn_getall;
	private UIButtonMessage							m_btn_msg_getall;

	// 履歴をひらくボタン.
	[SerializeField] private GameObject				m_btn_log;
	private UIButtonMessage							m_btn_msg_log;
	private UISprite								m_btn_sprite_log;

	// もどるボタン.
	[SerializeField] private GameObject				m_btn_back;
	private UIButtonMessage							m_btn_msg_back;

	// 残りアイテム数
	[SerializeField] private UILabel				m_label_present_num;

	/// <summary>
	/// Starts as none so Update does nothing until Start switches to init.
	/// </summary>
	private UPDATE_TYPE								update_type = UPDATE_TYPE.none;

	// 表示更新.
	private Action[]								m_updateFunctions;

	/** インスタンス.	*/
	public static Present get_instance
	{
		get{ return m_instance; }
	}

	/** InOutリスト.	*/
	private Present_InOut[] inout_list
	{
		get 
		{
			if( m_inout_list == null )
			{
				// Searches the scene once and caches the result, even if it is empty.
				// FindObjectsOfType skips inactive objects, so Start reads this before
				// setInOutActive(false) deactivates the panels.
				m_inout_list = GameObject.FindObjectsOfType( typeof(Present_InOut) ) as Present_InOut[];
			}
			return m_inout_list;
		}
	}

	/** プレゼントリスト.	*/
	private ui.common.DynamicPicker present_box_list
	{
		get
		{
			if( m_present_box_list == null
			&&	m_present_box != null )
			{
				// GetComponentInChildren skips inactive children, which is why updatePresentBox
				// activates the panel before reading this.
				m_present_box_list = m_present_box.GetComponentInChildren<ui.common.DynamicPicker>();
			}
			return m_present_box_list;
		}
	}

	/** 背景色変更用.	*/
	private WidgetChildColorChange present_list_color_change
	{
		get
		{
			if( m_present_list_color_change == null
			&&	m_present_log	!= null )
			{
				m_present_list_color_change = m_present_log.GetComponent<WidgetChildColorChange>();
			}
			return m_present_list_color_change;
		}
	}

	/** no_item_表示.	*/
	protected GameObject box_no_item_text
	{
		get 
		{
			if( m_box_no_item_text == null
			&&	m_present_box != null )
			{
				Transform wk_trans = m_present_box.transform.FindChild("Brank");
				if( wk_trans != null )
				{
					m_box_no_item_text = wk_trans.gameObject;
				}
			}
			return m_box_no_item_text;
		}
	}

	/** プレゼント履歴リスト.	*/
	private ui.common.DynamicPicker present_log_list
	{
		get
		{
			if( m_present_log_list == null
			&&	m_present_log != null )
			{
				m_present_log_list = m_present_log.GetComponentInChildren<ui.common.DynamicPicker>();
			}
			return m_present_log_list;
		}
	}

	/** 背景色変更用.	*/
	private WidgetChildColorChange log_list_color_change
	{
		get
		{
			if( m_log_list_color_change == null
			&&	m_present_log	!= null )
			{
				m_log_list_color_change = m_present_log.GetComponent<WidgetChildColorChange>();
			}
			return m_log_list_color_change;
		}
	}

	/** no_item_表示.	*/
	protected GameObject log_no_item_text
	{
		get 
		{
			if( m_log_no_item_text == null
			&&	m_present_log != null )
			{
				Transform wk_trans = m_present_log.transform.FindChild("Brank");
				if( wk_trans != null )
				{
					m_log_no_item_text = wk_trans.gameObject;
				}
			}
			return m_log_no_item_text;
		}
	}

	/** 一括受取ボタン.	*/
	private UIButtonMessage btn_msg_getall
	{
		get
		{
			if( m_btn_msg_getall == null
			&&	m_btn_getall != null )
			{
				m_btn_msg_getall = m_btn_getall.GetComponent<UIButtonMessage>();
				if( m_btn_msg_getall != null )
				{
					// Points the button's message at this scene object, so the method named in
					// functionName is looked up on Present.
					m_btn_msg_getall.target = base.gameObject;
				}
			}
			return m_btn_msg_getall;
		}
	}

	/** 履歴をひらくボタン.	*/
	private UIButtonMessage btn_msg_log
	{
		get
		{
			if( m_btn_msg_log == null
			&&	m_btn_log != null )
			{
				m_btn_msg_log = m_btn_log.GetComponent<UIButtonMessage>();
				if( m_btn_msg_log != null )
				{
					m_btn_msg_log.target = base.gameObject;
				}
			}
			return m_btn_msg_log;
		}
	}
	/// <summary>
	/// Sprite that is swapped between the two faces of the box/log toggle button.
	/// </summary>
	private UISprite btn_sprite_log
	{
		get
		{
			if( m_btn_sprite_log == null
			&&	m_btn_log != null )
			{
				m_btn_sprite_log = m_btn_log.GetComponentInChildren<UISprite>();
			}
			return m_btn_sprite_log;
		}
	}

	/** もどるボタン.	*/
	private UIButtonMessage btn_msg_back
	{
		get
		{
			if( m_btn_msg_back == null
			&&	m_btn_back != null )
			{
				m_btn_msg_back = m_btn_back.GetComponent<UIButtonMessage>();
				if( m_btn_msg_back != null )
				{
					m_btn_msg_back.target = base.gameObject;
				}
			}
			return m_btn_msg_back;
		}
	}

	/** 更新処理.	*/
	private Action[] updateFunctions
	{
		get
		{
			if( m_updateFunctions == null )
			{
				// 状態の数だけ確保.
				m_updateFunctions = new Action[(int)UPDATE_TYPE.none];
				// All slots start empty; Start fills only the init slot.
				for( int i = 0; i < (int)UPDATE_TYPE.none; i++ )
				{
					m_updateFunctions[i] = null;
				}
			}

			return m_updateFunctions;
		}
	}

	// 初期化
	protected override void	Awake()
	{
		// 基底クラス処理.
		base.Awake();

        //インスタンスを記憶.
		m_instance = this;

		// Uses the registered manager if there is one, otherwise the Instance accessor. It
		// requests the box list unless a request is already running; UpdateInit then waits for
		// is_busy to clear.
		PresentMgr pmgr = ServiceLocator<PresentMgr>.getInstance;
		if( pmgr == null ){ pmgr = ServiceLocator<PresentMgr>.Instance; }
		if( !pmgr.is_busy )
		{ 	// プレゼントBOXリストを取得.
			pmgr.PresentBoxShowSend (null);
		}
	}

	//! 初期化.
	protected override void Start()
	{
		// 基底クラス処理.
		base.Start();

		// 背景.
		TextureMgr.loadAsyncSceneBg ("05_Image_Assets/bg/Bg_Cmn00", "Bg_Present00/Bg_Present00", this);

		// 演出は非表示.
		setInOutActive (false);

		// 更新関数登録.
		if( updateFunctions != null )
		{
			// Only init gets a per-frame function; show_box and show_log keep null slots, so
			// Update does nothing in those states.
			m_updateFunctions[(int)UPDATE_TYPE.init] = UpdateInit;
		}
		ChangeUpdate (UPDATE_TYPE.init);

	}

	/** 削除.	*/
	protected override void OnDestroy()
	{
		// Unregisters the present manager when the scene goes away; Awake obtains one again on the
		// next visit.
		ServiceLocator<PresentMgr>.delete ();
		m_instance = null;

		// 基底クラス処理.
		base.OnDestroy();
	}

	// Update is called once per frame
	protected override void Update()
	{
		// 基底クラス処理.
		base.Update();

		// 表示更新.
		if( m_updateFunctions != null
		&&	update_type < UPDATE_TYPE.none 
		&&	m_updateFunctions[(int)update_type] != null )
		{ 
			// Runs the current state's function each frame; the check against none keeps the index
			// inside the array.
			m_updateFunctions[(int)update_type](); 
		}
	}

	/** 戻り処理.	*/
	public override void notifyBack()
	{
		// The back notification takes the same path as the home button.
		returnHome();
	}

	/** 初期化の待ち処理.	*/
	private void UpdateInit()
	{
		// Keeps waiting frame by frame while the manager is busy with the list request from Awake.
		// With no manager at all, it initializes at once.
		if( ServiceLocator<PresentMgr>.getInstance != null
		&&	ServiceLocator<PresentMgr>.getInstance.is_busy )
		{
			return;
		}

		// initScene moves the state to show_box through openPresentBox, so this runs only once.
		initScene();
	} 

	/** 状態の更新変更.	*/
	private void ChangeUpdate( UPDATE_TYPE type )
	{
		update_type = type;
	}

	/** シーン状態の初期化.	*/
	public void initScene()
	{
		// 演出あり＆呼び出し先固定＆表示物固定.
		ChangeInOut (Present_InOut.INOUT_TYPE.start, UI_InOut.ANIMATION.In, null);

		// ボタン設定.
		prepHomeBtn ();

		// プレゼントBOX表示.
		openPresentBox ();
	}

	/** 演出の表示・非表示設定.	*/
	private void setInOutActive( bool is_active )
	{
		if (inout_list != null) 
		{
			foreach (Present_InOut wk in m_inout_list) 
			{
				// Toggles every cached panel, whatever types it lists.
				wk.gameObject.SetActive( is_active );
			}
		}
	}

	/** 演出のInOut切替.	*/
	private bool ChangeInOut( Present_InOut.INOUT_TYPE type, UI_InOut.ANIMATION anim, Action callback )
	{
		// The count is reset rather than added to, so starting a transition replaces the previous
		// tally.
		change_inout_num = 0;

		if (inout_list != null) 
		{
			foreach (Present_InOut wk in m_inout_list)
			{
				// InoutCallback is handed to every object, but only those whose ChangeInOut
				// returns true are counted. The stored callback therefore waits for exactly that
				// many completions.
				if( wk.ChangeInOut( type, anim, InoutCallback ) )
				{
					change_inout_num++;
				}
			}
		}

		// When no object plays the requested type, the callback is not stored and never runs, so
		// anything it would enable stays as it is.
		if (change_inout_num == 0) {
			return false;
		}

		// 呼び出し先設定.
		endInoutCallback = callback;

		return true;
	}

	/** 指定演出は非表示に.	*/
	private void ChangeHide( Present_InOut.INOUT_TYPE type )
	{
		if (inout_list != null)
		{
			foreach (Present_InOut wk in m_inout_list)
			{
				// Hiding is not counted and stores no callback, unlike ChangeInOut.
				wk.ChangeHide( type );
			}
		}
	}

	/** アニメーションコールバック.	*/
	private void InoutCallback()
	{
		// Completions beyond the counted number are ignored. Example: three objects accept, so the
		// count is 3; the third call brings it to 0 and runs the stored callback.
		if( change_inout_num > 0 )
		{
			change_inout_num--;
			if( change_inout_num == 0
			&&  endInoutCallback != null )
			{ 
				// Cleared before the call so the callback can start another transition and store
				// its own callback without having it wiped.
				Action wk_call = endInoutCallback;
				endInoutCallback = null;
				wk_call();
			}
		}
	}

	/** 一括受取ボタン 設定.	*/
	private void prepGetAllBtn()
	{
		if( btn_msg_getall != null )
		{	// 関数を指定に.
			// UIButtonMessage calls this method by name on Present, so the string must match the
			// method name exactly.
			m_btn_msg_getall.functionName = "getAll";
		}

	}

	/** 履歴をひらくボタン 設定.	*/
	private void prepLogBtn()
	{
		if( btn_msg_log != null )
		{	// 関数を指定に.
			// The same log button toggles roles: in box view it calls closePresentBox, in log view
			// closePresentLog, and its sprite is swapped to match.
			m_btn_msg_log.functionName = "closePresentBox";
		}

		// スプライト差し替え.
		if( btn_sprite_log != null )
		{	// スプライトを指定に.
			m_btn_sprite_log.spriteName = "SideBtn_GetLog_00";
		}
	}
	
	/** プレゼントをみるボタン 設定.	*/
	private void prepPresentBtn()
	{
		if( btn_msg_log != null )
		{	// 関数を指定に.
			m_btn_msg_log.functionName = "closePresentLog";
		}

		// スプライト差し替え.
		if( btn_sprite_log != null )
		{	// スプライトを指定に.
			m_btn_sprite_log.spriteName = "SideBtn_Present_00";
		}
	}

	/** ホームに戻るボタン 設定.	*/
	private void prepHomeBtn()
	{
		if( btn_msg_back != null )
		{	// 関数を指定に.
			m_btn_msg_back.functionName = "returnHome";
		}
	}

	/** 一括受取ボタンの有効設定.	*/
	private void enabledGetAllBtn( bool is_enabled )
	{
		if( btn_msg_getall != null )
		{
			m_btn_msg_getall.enabled = is_enabled;
		}
	}

	/** 履歴を開くボタンの有効設定.	*/
	private void enabledLogBtn( bool is_enabled )
	{
		if( btn_msg_log != null )
		{
			m_btn_msg_log.enabled = is_enabled;
		}
	}

	/** 戻るボタンの有効設定.	*/
	private void enabledBackBtn( bool is_enabled )
	{
		if( btn_msg_back != null )
		{
			m_btn_msg_back.enabled = is_enabled;
		}
	}

	/// <summary>
	/// Covers only the get-all and log buttons; the back button is not touched here.
	/// </summary>
	private void enableBtnAll(bool is_enabled)
	{
		enabledGetAllBtn(is_enabled);
		enabledLogBtn(is_enabled);
	}

	/** プレゼントを全て受け取る.	*/
	private void getAll()
	{
		if( ServiceLocator<PresentMgr>.getInstance != null )
		{
			// The reply is handled in getAllCallback.
			ServiceLocator<PresentMgr>.getInstance.PresentBoxRecvMultiSend( getAllCallback );
		}
	}

	private void getAllCallback(proto.PresentBoxMultiRecvReceiveData data)
	{
		// A null reply shows no message, but the list is still refreshed below.
		if( data != null)
		{
			// A non-empty presentid array means at least one present was received; a non-empty
			// failed_presentid means at least one was not.
			bool get_present = ( data.presentid != null && data.presentid.Length > 0 );
			bool failed_present = ( data.failed_presentid != null && data.failed_presentid.Length > 0 );

			CreateGetMessage( get_present, failed_present );
		}

		// プレゼント表示更新.
		updatePresentShow ();
	}

	/** プレゼントログに切替.	*/
	private void closePresentBox()
	{
		// 切替演出中は操作無効.
		enableBtnAll (false);
	
		// プレゼントボックス 演出OUT.
		ChangeHide( Present_InOut.INOUT_TYPE.box );

		// プレゼントログ 演出IN.
		openPresentLog ();
	}

	/** プレゼントログ切替開始.	*/
	private void openPresentLog()
	{
		// プレゼントログ表示.
		updatePresentLog();

		// ボタン設定.
		prepPresentBtn ();

		// プレゼントログ 演出IN.
		ChangeInOut( Present_InOut.INOUT_TYPE.log, UI_InOut.ANIMATION.In, showPresentLog );

		// タイトル更新.
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle( menu.Title.PresentLog, true );

		// 状態更新.
		ChangeUpdate (UPDATE_TYPE.show_log);
	}

	/** プレゼントログ切替終了.	*/
	private void showPresentLog()
	{
		// 操作可能にする.
		enabledLogBtn( true );
	}

	/** プレゼントボックスに切替.	*/
	private void closePresentLog()
	{
		// 切替演出中は操作無効.
		enableBtnAll (false);
		
		// プレゼントログ 演出OUT.
		ChangeHide( Present_InOut.INOUT_TYPE.log );

		// プレゼントボックス 演出IN.
		openPresentBox();
	}

	/** プレゼントボックス切替開始.	*/
	private void openPresentBox()
	{
		// プレゼントボックス表示.
		updatePresentBox();

		// ボタン設定.
		prepGetAllBtn ();
		prepLogBtn ();
		// The buttons stay disabled until showPresentBox runs after the box in-animation
		// completes.
		enableBtnAll (false);

		// プレゼントボックス 演出IN.
		ChangeInOut( Present_InOut.INOUT_TYPE.box, UI_InOut.ANIMATION.In, showPresentBox );

		// タイトル更新.
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle( menu.Title.PresentBox, true );

		// 状態更新.
		ChangeUpdate (UPDATE_TYPE.show_box);
	}

	/** プレゼントボックス切替終了.	*/
	private void showPresentBox()
	{
		// 操作可能にする.
		enableBtnAll( true );
	}

	/** ホーム戻る処理.	*/
	private void returnHome()
	{
		// 戻る系無効.
		enableBtnAll (false);

		// 演出OUT.
		ChangeInOut( Present_InOut.INOUT_TYPE.box, UI_InOut.ANIMATION.Out, null );
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.Close();

		// シーン遷移.
		if( TSingleton<scene.SimpleSceneMgr>.getInstance != null )
		{
			// Skipped when no scene manager exists; the buttons then remain disabled on this
			// screen.
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID( 1
								 , 0
								 , 0 
									 , scene.SimpleSceneMgr.RENDITION.DEFAULT
								); 
		}
	}

	/** 表示を現在の状態から更新.	*/
	public bool updatePresentShow()
	{
		// Refreshes whichever panel matches the state; in init or none nothing is refreshed and
		// false is returned.
		switch( update_type )
		{
		case UPDATE_TYPE.show_box:
			return updatePresentBox ();
		case UPDATE_TYPE.show_log:
			return updatePresentLog ();
		default:
			break;
		}
		return false;
	}

	/** プレゼントBOX表示更新.	*/
	private bool updatePresentBox()
	{
		if( m_present_box == null )
		{
			return false;
		}

		// 元の状態を保持.
		bool is_prev_active = m_present_box.activeSelf;
		// アクティブにしておく.
		m_present_box.SetActive (true);

		// The panel was activated first because the lazy picker lookup ignores inactive children.
		// On failure its original active state is restored before returning.
		if( present_box_list == null )
		{
			m_present_box.SetActive (is_prev_active);
			return false;
		}
			
		// リストデータ取得.
		proto.PresentBoxInfo[] pres_info = null;
		if( ServiceLocator<PresentMgr>.getInstance != null )
		{
			pres_info = ServiceLocator<PresentMgr>.getInstance.GetPresentList();
		}

		// リスト表示.
		if (pres_info == null) 
		{
			// With no list data the picker is emptied.
			m_present_box_list.setItemCount( 0, true );
		} 
		else 
		{
			m_present_box_list.setItemCount( pres_info.Length, true );
			m_present_box_list.updateItems();
			// Re-applies the picker's own current index after the count and items change.
			m_present_box_list.setItemIndex( m_present_box_list.item_index, false );
		}	
			
		// 表示なし.
		if (box_no_item_text != null) 
		{
			// The empty text and the get-all button depend only on whether the list is null; an
			// empty array counts as having a list.
			m_box_no_item_text.SetActive ((pres_info == null) ? true : false);
		}

		// 一括受け取り.
		if( m_btn_getall != null )
		{	// 表示.
			m_btn_getall.SetActive((pres_info != null)? true : false );
		}

		if (m_label_present_num != null) 
		{
			// Shows the count against Const.PRESENT_BOX_MAX. For example, 3 presents pass 3 and
			// the max, and a null list passes 0.
			m_label_present_num.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 0, 0, pres_info != null ? pres_info.Length : 0, Const.PRESENT_BOX_MAX );
		}

		// アクティブ設定を戻す.
		m_present_box.SetActive (is_prev_active);

		// The original active state is restored, so refreshing a hidden panel does not show it.
		return true;
	}

	/** プレゼント履歴表示更新.	*/
	private bool updatePresentLog()
	{
		if( m_present_log == null )
		{
			return false;
		}

		// 元の状態を保持.
		bool is_prev_active = m_present_log.activeSelf;
		// アクティブにしておく.
		m_present_log.SetActive (true);

		if( present_log_list == null )
		{
			m_present_log.SetActive (is_prev_active);
			return false;
		}

		// リストデータ取得.
		proto.PresentBoxInfo[] pres_hist_info = null;
		if( ServiceLocator<PresentMgr>.getInstance != null )
		{
			pres_hist_info = ServiceLocator<PresentMgr>.getInstance.GetHistoryList();
		}

		// リスト表示.
		if (pres_hist_info == null) 
		{
			m_present_log_list.setItemCount( 0, true );
		} 
		else 
		{
			m_present_log_list.setItemCount( pres_hist_info.Length, true );
			// Unlike the box, the log does not re-apply its item index and has no get-all button
			// or count label.
			m_present_log_list.updateItems();
		}	

		// 表示なし.
		if (log_no_item_text != null) 
		{
			m_log_no_item_text.SetActive ((pres_hist_info == null) ? true : false);
		}
		
		// アクティブ設定を戻す.
		m_present_log.SetActive (is_prev_active);

		return true;
	}

	/** プレゼントを受け取ったメッセージを作成.	*/
	public void CreateGetMessage( bool get_present, bool failed_present )
	{
		string wk_mes_tag = null;

		// Four cases. Some received and none failed shows a belt dialog. Some received and some
		// failed, or none received and some failed, each show a one-button dialog with its own
		// message. None received and none failed shows nothing.
		if( get_present == true )
		{	// プレゼントを受け取ることができた.
			if( failed_present == false)
			{	// インベントリがいっぱいでなかった.
				wk_mes_tag = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.PRESENT_BOX, 10, 0 ) );

				// ポップアップ表示.
				TSingleton<DialogMgr>.Instance.openBeltDialog ( wk_mes_tag, null, null );
			}
			else
			{	// all ok ではない.
				TSingleton<DialogMgr>.Instance.openOneBtnDialog (
					StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 30 ),
					StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.PRESENT_BOX, 10, 1 ) ),
					StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 2 )
					, null, null, null, null, Global.LAYER.N
				);
			}
		}
		else
		{
			if( failed_present == true )
			{	// インベントリがいっぱになるために1件も受けらなかった.
				TSingleton<DialogMgr>.Instance.openOneBtnDialog (
					StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 30 ),
					StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.PRESENT_BOX, 10, 2 ) ),
					StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 2 )
					, null, null, null, null, Global.LAYER.N
				);
			}
		}
	}
}
