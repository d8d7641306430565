/*
 * Drives the title screen from the first version request to the hand-off to the game connection,
 * keeping one status value that Update polls every frame and that the login, download and restart
 * helpers rewrite. A device with a saved UUID goes straight to the title image; one without plays
 * the logo chain first, where each skip method hides one logo and starts the next. A touch on the
 * title leads through the agreement and login to onLogin, which on success starts the patch
 * download; Update then hands over to StartConnect once the loader is idle. Several steps wait on
 * GlobalData flags that this class only reads and clears, and saved progress lives in PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Collections;
using proto;

/// <summary>
/// Title scene state machine: a version check, then logos in order DALTALOR, FENVIRIO GAMES, VELVILIX,
/// CRI, LIVE2D, then title, agreement, login, patch download and connect. Update polls status each
/// frame and OnClick lets a tap skip the current logo.
/// </summary>
public class Title : TSceneBaseBehaviourSingleton<Title> {

	#region SerializeField

	/// <summary>
	/// チュートリアルをスキップするかどうかのフラグ　※Debugのみ
	/// </summary>
	[SerializeField]
	bool	skip_tutorial  = false;

	/// <summary>
	/// デバッグ中にパッチのダウンロードをスキップして常に行う
	/// </summary>
	[SerializeField]
	bool	force_patch_download = false;

	//Title シーン上にある　Title  該当 Image を　Title_Logo01～07に入れるよう
	[SerializeField]
	GameObject Title_Logo01;
	[SerializeField]
	GameObject Title_Logo02;
	[SerializeField]
	GameObject Title_Logo04;
	[SerializeField]
	GameObject Title_Logo05;
	[SerializeField]
	GameObject Title_Logo06;
	[SerializeField]
	GameObject Title_Logo07;
	[SerializeField]
	GameObject Title_Connect;
	[SerializeField]
	GameObject Title_TitleBase;
	[SerializeField]
	GameObject Title_Touch_Screen;
	[SerializeField]
	GameObject Title_Btn_Bridge;

	/// <summary>
	/// setTouchScreen gives this the same flag as the touch prompt, so it is visible exactly when
	/// the prompt is.
	/// </summary>
	[SerializeField]
	private GameObject resource_repair_btn = null;

	#endregion

	/// <summary>
	/// Static copy of Title_Btn_Bridge, made in Start so that OnDestroy can destroy the button and
	/// clear the reference.
	/// </summary>
	public static GameObject s_Title_Btn_Bridge;

#region 変数

	//アクトズのwebログイン画面
	public static bool is_bridge;
	
	public GameObject Title_Btn_DebugLogin = null;
	
	public GameObject Title_Btn_Login = null;
	public GameObject Title_Btn_GuestLogin = null;
	
	private bool is_new_game = false;
	private bool is_save_uuid = false;
	/// <summary>
	/// Update and OnClick switch on this value; VERSION_CHECK makes both do nothing until the
	/// version reply or TitleStart moves it on.
	/// </summary>
	private TitleStatus status = TitleStatus.VERSION_CHECK;
	public string Guid = string.Empty;
	
	private enum TitleStatus{
		VERSION_CHECK,	// バージョンチェック
		LOADING,		// ローディング中
		LOGO_FENVIRIO_GAMES,	// ロゴ表示中ACTOZロゴ
		LOGO_DALTALOR,		// ロゴ表示中SQEXロゴ
		LOGO_VELVILIX,// ロゴ表示中VELVILIXロゴ
		LOGO_CRI,		// ロゴ表示中CRIロゴ
		LOGO_LIVE2D,	// ロゴ表示中Live2Dロゴ
		TITLE,			// タイトル待ち
		GAME_AGREEMENT,	// 画面タッチ後アグリーメント
		GAME_LOGIN,		// 画面タッチ後
		GAME_LOGIN_FENVIRIO,// ログイン　＊ｔｉｍｅｒ
		DOWNLOAD_DATA,	// ダウンロード＊ｔｉｍｅｒ
		CONNECT,		// 結合　＊ｔｉｍｅｒ
		BRIDGE_LOGIN	// アクトズゲームズwebログイン画面（ブリッジ）
	};

#endregion

	// アプリに移動するためのURL (ストアへ)
	public string APP_URL {
		// Opened by onLogin's -8 branch when the player accepts the store dialog.
		get {
			return "market://details?id=com.lorvatia.ksmaen";
		}
	}

	/// <summary>
	/// パッチ全削除ウィンドウ
	/// </summary>
	ui.cmn.CmnWindow02 patch_all_delete_window = null;

	/// <summary>
	/// パッチ全削除中ウィンドウ
	/// </summary>
	ui.cmn.CmnWindow01 patch_all_deleting_window = null;

#region  Unity Life Cycle Functions

	/// <summary>
	/// Runs before Start: the optional platform movie, the debug button removal and the cached
	/// agreement value are set up here, so OnTouchScreen can read agreement later.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		StartGooglePlayLogo();

		// デバッグ用のログインボタン デフォルトは非表示
		setActiveDbgLoginBtn(true);
		
		//画像を保持のため表示、画像かきこみ、その後非表示
		Title_Logo02.SetActive(true);
		// GetComponentInChildren skips inactive children by default, so each logo is switched on
		// just long enough for its WidgetChildColorChange to rebuild its widget list, then hidden
		// again until its turn in the chain.
		Title_Logo02.GetComponentInChildren<WidgetChildColorChange>().updateWidgetList();
		Title_Logo02.SetActive(false);
		Title_Logo04.SetActive(true);
		Title_Logo04.GetComponentInChildren<WidgetChildColorChange>().updateWidgetList();
		Title_Logo04.SetActive(false);

		// 0 is the default when the key was never saved; OnTouchScreen treats 0 as not yet agreed
		// and shows the agreement first.
		TSingleton<GlobalData>.Instance.agreement = PlayerPrefs.GetInt("fenvirio_agreement", 0);
	}

	private void StartGooglePlayLogo() {

		// The movie and every FenvirioSDK call in this class are guarded by checkPlayer, so they only
		// run when it returns true.
		if (!TSingleton<GlobalData>.Instance.checkPlayer()) return;

		Handheld.PlayFullScreenMovie("google_logo.mp4", Color.black, FullScreenMovieControlMode.Hidden);
	}

	/// <summary>
	/// Resets LoginMgr, hides every logo except Title_Logo06 along with the connect indicator, then
	/// either sends the version request or, if it already ran in this process, goes straight to
	/// TitleStart.
	/// </summary>
	protected override void Start() {
		base.Start();
		TSingleton<LoginMgr>.Instance.clear();

		Title_Logo01.SetActive(false);
		Title_Logo02.SetActive(false);
		Title_Logo04.SetActive(false);
		Title_Logo05.SetActive(false);
		Title_Logo06.SetActive(true);
		Title_Logo07.SetActive(false);
		Title_Connect.SetActive(false);
		s_Title_Btn_Bridge = Title_Btn_Bridge;
		setTouchScreen((false));

		// A loader still flagged as downloading while DownloadMgr is idle means a download was cut
		// off. The progress bar and IntroMgr are then torn down, the table text and download state
		// are rewritten, and the saved intro step is set to INTRO_DOWNLOAD_C0.
		var dlm = TSingleton < global::DownloadMgr >.getInstance;
		if(dlm != null && !dlm.is_busy) {
			var loader = ServiceLocator<Loader>.getInstance;
			if(loader.isDownloading) {
				if(ServiceLocator<IntroMgr>.getInstance != null) {
					ServiceLocator<IntroMgr>.getInstance.destroyProgressBar();
					ServiceLocator<IntroMgr>.delete();
				}
				loader.writeTableText();
				loader.refleshDwondloadState();
				PlayerPrefs.SetInt("intro_main_step",(int)IntroMgr.STEP.INTRO_DOWNLOAD_C0);
			}
		}

		//WEBビューが出ていたら閉じておく
		if(TSingleton<WebMgr>.getInstance != null) TSingleton<WebMgr>.getInstance.closeWeb();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		hideFloatingMenu();

		// Only in debug builds: with patch downloading off, the intro step is saved as INTRO_END;
		// with it on, the skip flag is turned off instead and a warning logged.
		if(Debug.isDebugBuild && skip_tutorial) {
			if(!TSingleton<SettingsMgr>.getInstance.settings.download_patch) {
				PlayerPrefs.SetInt("intro_main_step", (int)IntroMgr.STEP.INTRO_END);
			} else {
				Debug.LogWarning("skip_tutorial Flag Exchanged False!!");
				skip_tutorial = false;
			}
		}

		// isVersionCheck lives in GlobalData, so the request is sent once per run; returning to
		// this scene later skips it.
		if(!TSingleton<GlobalData>.Instance.isVersionCheck) {
			VersionCheck();
		} else {
			status = TitleStatus.LOADING;
			TitleStart();
		}
	}

	private void hideFloatingMenu() {

		if (!TSingleton<GlobalData>.Instance.checkPlayer()) return;

		Fenvirio.FenvirioSDK.InGameSP.hideFloatingMenu();
	}

	// アプリバージョンのチェック
	private void VersionCheck()
	{
		HttpMgr.RequestData data = new HttpMgr.RequestData("80", false);

		Dictionary< string , object > packet  = new Dictionary< string , object >();
		string senddata = string.Empty;
		var settings = TSingleton<SettingsMgr>.Instance.settings;

		// The request body is one JSON object holding only the client version, e.g. {"clver":
		// <login_clver>}; host, root and port come from GlobalData and the settings.
		packet.Add("clver"	, settings.login_clver);
		senddata = MiniJSON.Json.Serialize(packet);

		data.host = TSingleton<GlobalData>.Instance .getHostURL();
		data.root = settings.version_php_root;
		data.port = settings.login_php_port;

		// onVersionCheck runs when the reply arrives; status stays VERSION_CHECK until then, so
		// Update and taps do nothing.
		TSingleton<HttpMgr>.Instance.send(senddata, null, onVersionCheck, false, data);
	}

	public int onVersionCheck(string jsonstr) {
		var deserialize = (IDictionary)MiniJSON.Json.Deserialize(jsonstr);

		// Only the exact value "review" marks a non-live build; any other result sets
		// isLiveVersion to true.
		var result = (string)deserialize ["result"];

		if (result == "review") {
			TSingleton<GlobalData>.Instance.isLiveVersion = false;
		} else {
			TSingleton<GlobalData>.Instance.isLiveVersion = true;
		}

		// SDK setup and the isVersionCheck flag come before TitleStart, because TitleStart may
		// call returnToStart, which sends VersionCheck again while the flag is still false.
		FenvirioSDKAndroidManager.instance.setFenvirioSDK_Android();

		initFenvirioSDK();

		//VersionCheckを一回させるためのフラグ
		TSingleton<GlobalData>.Instance.isVersionCheck = true;
		status = TitleStatus.LOADING;
		TitleStart();

		return 0;
	}

	void initFenvirioSDK() {

		if (!TSingleton<GlobalData>.Instance.checkPlayer()) return;

		Fenvirio.FenvirioSDK.Core.initCore();
		Fenvirio.FenvirioSDK.Auth.initAuth();
		Fenvirio.FenvirioSDK.Push.registerPush(Global.GOOGLE_APP_CODE);
		Fenvirio.FenvirioSDK.InGameSP.initFloatingMenu(0, 64);
		Fenvirio.FenvirioSDK.InGameSP.sendLogForOfferWall (1);
		Fenvirio.FenvirioSDK.InGameSP.initExitPopup ();

		Fenvirio.FenvirioSDK.InGameSP.requestExitPopupInfo ();
	}

	/// <summary>
	/// Polls the current status once per frame. A logo state advances when that logo's display
	/// animation stops, through the same skip method a tap calls in OnClick.
	/// </summary>
	protected override void Update () {
		base.Update();

		switch (status)
		{
		case TitleStatus.VERSION_CHECK:
			break;
		case TitleStatus.LOADING:
			// Retries TitleStart once SoundMgr reports standby.
			if (isAppStandby()) {
				TitleStart();
			}
			break;
		case TitleStatus.LOGO_FENVIRIO_GAMES:
			if(!Title_Logo05.animation.IsPlaying("Title_Logo_Disp_00")) skipACTOZGAMES();
			break;
		
		case TitleStatus.LOGO_DALTALOR:
			if(!Title_Logo01.animation.IsPlaying("Title_Logo_Disp_00"))	skipDALTALOR();
			break;
		
		case TitleStatus.LOGO_VELVILIX:
			if(!Title_Logo02.animation.IsPlaying("Title_Logo_Disp_00"))	skipVELVILIX();
			break;
			
		case TitleStatus.LOGO_CRI:
			if(!Title_Logo04.animation.IsPlaying("Title_Logo_Disp_00"))	skipCRI();
			break;
		
		case TitleStatus.LOGO_LIVE2D:
			// Like a tap in OnClick, the end of the last logo also brings up the touch prompt.
			if(!Title_Logo07.animation.IsPlaying("Title_Logo_Disp_00")) {
				skipLIVE2D();
				setTouchScreen((true));
				setUIComponents(is_bridge);	
			}
			break;
		
		case TitleStatus.TITLE:
			if(!Title_TitleBase.animation.IsPlaying("Title_MainLogo_In_00")) {
			}
			break;
		
		case TitleStatus.GAME_LOGIN:
			// The Fenvirio login result arrives through GlobalData flags set elsewhere. A failure
			// restores the touch prompt, and a success starts the game login only when an ST token
			// is present.
			if (TSingleton<GlobalData>.Instance.isFenvirioLoginFail) {
				//Actozログイン失敗
				TSingleton<GlobalData>.Instance.isFenvirioLoginFail = false;
				setTouchScreen((true));
				Title_Connect.animation.Stop();
				Title_Connect.SetActive(false);
			} else if (TSingleton<GlobalData>.Instance.isFenvirioLogin) {
				//Actoz自動ログインから来た時
				if (string.IsNullOrEmpty(TSingleton<GlobalData>.Instance.ST)) {
					Dbg.Log("isFenvirioLogin = true , ST NULL");
					TSingleton<GlobalData>.Instance.isFenvirioLogin = false;
					// The flag is cleared even without a token, so a later success must set
					// isFenvirioLogin again.
					return;
				} else {
					// The buttons are hidden and the status is moved off GAME_LOGIN before the
					// login call, so this branch cannot start a second login on the next frame;
					// onLogin receives the result.
					Title_Btn_Login.gameObject.SetActive(false);
					Title_Btn_GuestLogin.gameObject.SetActive(false);
					status = TitleStatus.GAME_LOGIN_FENVIRIO;
					TSingleton<LoginMgr>.Instance.login(
		    				new LoginMgr.onLoginListener(onLogin)
		    				, true, true);
					TSingleton<GlobalData>.Instance.isFenvirioLogin = false;
				}
			}
			break;
			
		case TitleStatus.DOWNLOAD_DATA:
			{
				var loader = ServiceLocator<Loader>.getInstance;
				// Waits until both the loader and DownloadMgr are idle; a clean finish moves on to
				// StartConnect, whose CONNECT status ends this polling.
				if(!loader.isDownloading && !TSingleton<DownloadMgr>.Instance.is_busy) {
					if(!loader.isDLFailed && !loader.is_install_error) {
						StartConnect();
					} else {
						// After a failed download or install the screen goes back to TITLE with
						// the bridge flag set. The loader's error state is reset, so the next
						// touch can try again from a clean state.
						status = TitleStatus.TITLE;
						setTouchScreen((true));
						is_bridge = true;
						setUIComponents(is_bridge);
						setActiveDbgLoginBtn(false);
						Title_Connect.animation.Stop();
						Title_Connect.SetActive(false);
						loader._error_rest();
						loader.is_install_error = false;
					}
				}
			}
			break;
		case TitleStatus.GAME_AGREEMENT:
			//Agreeモードチェックがtrueの時にStartLoginする
			if (TSingleton<GlobalData>.Instance.isLoginStart) {
				TSingleton<GlobalData>.Instance.isLoginStart = false;
				StartLogin();
			}
		break;
		}
	}

	// OSボタンが押された
	public override void notifyBack() {
		// Marks the exit popup as open in GlobalData before asking the SDK to show it.
		TSingleton<GlobalData>.Instance.isExitPopup = true;
		// 終了ポップアップ表示
		Fenvirio.FenvirioSDK.InGameSP.showExitPopup();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// Destroys the button copied in Start and clears the static reference, so a later load of
		// this scene starts without one.
		if(s_Title_Btn_Bridge != null) {
			UnityEngine.Object.Destroy(s_Title_Btn_Bridge);
			s_Title_Btn_Bridge = null;
		}
	}

#endregion

#region public Functions
	
	public void returnToStart()
	{
		// Without a finished version check the request is sent instead; its reply calls
		// TitleStart, which comes back here.
		if(!TSingleton<GlobalData>.Instance.isVersionCheck) {
			VersionCheck();
			return;
		}

		// The bridge flag is true only when no UUID is saved; called from TitleStart with a saved
		// UUID, it is false.
		restart(TitleStatus.TITLE, string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid))) ? true : false);
	}

#endregion

#region private Function

	// クリックされた時
	private void OnClick()
	{
		// Every tap plays the click sound, even in states where the switch below then does
		// nothing.
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
		if (sound_mgr != null)
			sound_mgr.playSE(1001000, 1.0f);
		switch (status)
		{
		case TitleStatus.LOGO_FENVIRIO_GAMES:
			skipACTOZGAMES();
			break;
		
		case TitleStatus.LOGO_DALTALOR:
			skipDALTALOR();
			break;
			
		case TitleStatus.LOGO_VELVILIX:
			skipVELVILIX();
			break;
			
		case TitleStatus.LOGO_CRI:
			skipCRI();
			break;
			
		case TitleStatus.LOGO_LIVE2D:
			skipLIVE2D();
			setTouchScreen((true));
			setUIComponents(is_bridge);	
			break;
		
		case TitleStatus.TITLE:
			break;
		
		case TitleStatus.GAME_LOGIN:
			break;

		case TitleStatus.GAME_LOGIN_FENVIRIO:
			break;
		
		case TitleStatus.DOWNLOAD_DATA:
			break;

		case TitleStatus.CONNECT:
			break;

		case TitleStatus.BRIDGE_LOGIN:
			break;
		}

	}
	
	/// <summary>
	/// Each skip method stops and hides one logo, sets the next status, then activates and plays
	/// the next logo. Calling them in order walks the whole chain.
	/// </summary>
	private void skipDALTALOR()
	{
		Title_Logo01.animation.Stop();
		Title_Logo01.SetActive(false);
		status = TitleStatus.LOGO_FENVIRIO_GAMES;
		Title_Logo05.SetActive(true);
		Title_Logo05.animation.Play();
	}

	private void skipACTOZGAMES()
	{
		Title_Logo05.animation.Stop();
		Title_Logo05.SetActive(false);
		status = TitleStatus.LOGO_VELVILIX;
		Title_Logo02.SetActive(true);
		Title_Logo02.animation.Play();
	}
	
	private void skipVELVILIX()
	{
		Title_Logo02.animation.Stop();
		Title_Logo02.SetActive(false);
		status = TitleStatus.LOGO_CRI;
		Title_Logo04.SetActive(true);
		Title_Logo04.animation.Play();
	}
	
	private void skipCRI()
	{
		Title_Logo04.animation.Stop();
		Title_Logo04.SetActive(false);
		status = TitleStatus.LOGO_LIVE2D;
		Title_Logo07.SetActive(true);
		Title_Logo07.animation.Play();
	}
	
	/// <summary>
	/// Ends the logo chain: TITLE has no automatic step in Update, so from here the screen waits
	/// for OnTouchScreen.
	/// </summary>
	private void skipLIVE2D()
	{
		Title_Logo07.animation.Stop();
		Title_Logo07.SetActive(false);
		status = TitleStatus.TITLE;
		Title_TitleBase.SetActive(true);
		Title_TitleBase.animation.Play();
		setActiveDbgLoginBtn(true);
	}
	
	private void OnOpenBridgeWeb(GameObject button)
	{
	}
	
	/**
	 * 画面タッチ時
	 */
	public void OnTouchScreen()
	{
		// agreement 0 means the player has not agreed yet; GAME_AGREEMENT then waits in Update for
		// isLoginStart before calling StartLogin.
		if (TSingleton<GlobalData>.Instance.agreement == 0) {
			status = TitleStatus.GAME_AGREEMENT;
			Fenvirio.FenvirioSDK.InGameSP.showAgreement();
		} else {
			// With the login UI enabled, StartLogin may first show the login and guest buttons;
			// otherwise the login starts at once.
			if (TSingleton<GlobalData>.Instance.isShowLoginUI) StartLogin();
			else OnStartLogin();
		}
	}
	
	/**
	 * ログイン開始
	 */
	private void StartLogin()
	{
		// With isGuestButton set, the two buttons are shown and nothing else happens until one is
		// pressed; without it the login starts immediately.
		if (TSingleton<GlobalData>.Instance.isGuestButton) {			
			Title_Btn_Login.gameObject.SetActive(true);
			Title_Btn_GuestLogin.gameObject.SetActive(true);
		}
		else OnStartLogin();
	}

	/**
	 * UCCログイン　本記
	 */
	public void OnStartLogin()
	{
		// GAME_LOGIN makes Update poll isFenvirioLoginFail and isFenvirioLogin. Without the login
		// view, the connect animation plays and the touch prompt is hidden while checkAutoLogin
		// runs.
		status = TitleStatus.GAME_LOGIN;
		if (TSingleton<GlobalData>.Instance.isShowLoginUI) Fenvirio.FenvirioSDK.Auth.showLoginView();
		else {
			Title_Connect.SetActive(true);
			Title_Connect.animation.Play("Title_Connect_Loop_00");
			setTouchScreen((false));
			Fenvirio.FenvirioSDK.Auth.checkAutoLogin();
		}
	}
	
	/// <summary>
	/// Only switches to GAME_LOGIN so that Update starts polling the login flags; no login call is
	/// made here.
	/// </summary>
	public void OnClickGuestLogin() {
		status = TitleStatus.GAME_LOGIN;
	}

	/**
	 * UUIDログイン
	 */
	public void UUIDLogin()
	{
		// Sends the login with onLogin as the callback; the last flag is false here, while
		// Update's GAME_LOGIN branch passes true.
		TSingleton<LoginMgr>.Instance.login(
	    	new LoginMgr.onLoginListener(onLogin)
	    	, true, false);
	}

	/**
	 * DBGログイン
	 */
	public void DbgLogin()
	{
	}
	
	/**
	 * 結合
	 */
	public void StartConnect()
	{
		// GameMgr.onConnect receives the connect result. Neither Update nor OnClick acts in
		// CONNECT, so the title flow stops advancing.
		TSingleton<LoginMgr>.Instance.connect(
			new LoginMgr.onConnectListener( TSingleton<GameMgr>.getInstance.onConnect )
		);
		status = TitleStatus.CONNECT;
	}
		
	/**
	 * ログイン
	 * <param name="status"></param>
	 */
	public void onLogin(int res_code)
	{
		// LoginMgr.is_uuid picks the UUID branch, otherwise the other branch runs. Negative codes
		// show an error and restart; any code of 0 or more continues to the patch download below.
		// Messages are looked up with -res_code, e.g. code -6 reads entry 6 of the login table.
		var sceneMgr = TSingleton<scene.SimpleSceneMgr>.Instance;
		if(TSingleton<LoginMgr>.Instance.is_uuid) {
			// UUID
			if( res_code < 0 ) {
				switch(res_code) {
				case -5:
					// ダウンロードが完了していた場合はそのままアプリを起動出来るようにする
					if(PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == (int)Global.DOWNLOAD_COMPLETE.COMPLETE) {
						TMonoBehaviourSingleton<App>.Instance.initializeAssets();
						TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(
							21, 
							0, 
							0, 
							1,
							scene.SimpleSceneMgr.RENDITION.DEFAULT
						);
					}else{
						DialogManager.Instance.SetLabel(
							StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
							StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
							StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12)
							);
						// エラー表示（タイトルに戻る）
						DialogManager.Instance.ShowSubmitDialog(StrTable.getString(StrTable.MAIN_ID.LOGIN,1,-res_code), result =>
						{
							Dbg.Log(StrTable.getString(StrTable.MAIN_ID.LOGIN,1,-res_code));
						});
						setTouchScreen((false));
						restart(TitleStatus.TITLE, false);
						setActiveDbgLoginBtn(false);
						return;
					}
					return;
				case -6:
					// エラー表示（タイトルに戻る）
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
					restart(TitleStatus.TITLE, false);
					return;
				case -8:
					// ストアへの移動確認
					DialogManager.Instance.ShowSubmitDialog(string.Empty, StrTable.format(StrTable.MAIN_ID.SYSTEM, 10, 2), result => {
						if (result) {
							Application.OpenURL(APP_URL);
							if(PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) != (int)Global.DOWNLOAD_COMPLETE.COMPLETE) {
								PlayerPrefs.DeleteKey("intro_main_step");
							}
						}
						restart(TitleStatus.TITLE, false);
					});
					return;
				}

				// エラー表示（ロゴから再開）
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
				restart(TitleStatus.LOGO_DALTALOR, false);
				return;
			}
			// UUIDを保存する
			saveUUID();
			if(TSingleton<WebMgr>.getInstance != null)
				TSingleton<WebMgr>.getInstance.closeWeb();
		} else {
			// DALTALOR
			if( res_code < 0 ) {
				// A failed login outside the UUID path shows the same labelled dialog as the -5
				// case and returns to the title.
				DialogManager.Instance.SetLabel(
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12)
				);

				// エラー表示（タイトルに戻る）
				DialogManager.Instance.ShowSubmitDialog(StrTable.getString(StrTable.MAIN_ID.LOGIN,1,-res_code), result =>
				{
					Dbg.Log(StrTable.getString(StrTable.MAIN_ID.LOGIN,1,-res_code));
				});
				setTouchScreen((false));
				restart(TitleStatus.TITLE, false);
				setActiveDbgLoginBtn(false);
				return;
			}
		}
		// UUIDを保存してもよかったが、UUIDが保存されていない場合は初回ログインになるのでSQEXログイン失敗は検知できない。
		// データダウンロードまで成功したら保存するのが無難
		
		// 画像を戻して楕円カーソル
		Title_Connect.SetActive(true);
		Title_Connect.animation.Play("Title_Connect_Loop_00");
		
		setTouchScreen((false));
		setUIComponents(false);

		// Actoz既存ユーザーログイン（Actoz新規ログインはactozPlayer側でdownload_Patch済み）
		var loader = ServiceLocator<Loader>.getInstance;
		// Both successful paths reach this point. The patch download starts, DOWNLOAD_DATA makes
		// Update wait for it, and the user type and auto-login flag are saved for later starts.
		loader.download_Patch (Loader.PATCH_NUMBER.READY, null, null);
		status = TitleStatus.DOWNLOAD_DATA;
		PlayerPrefs.SetInt("fenvirio_utype", TSingleton<GlobalData>.Instance.Utype);
		PlayerPrefs.SetInt("fenvirio_auto_login", 1);
		PlayerPrefs.Save();

	}
	
	/**
	 * Debug用ログイン切り替え
	 */
	public void changeDebugLogin()
	{

	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		Dbg.Log("Title Focus :" + focusStatus);
	 
	    if ( focusStatus )
	    {
			// When the app regains focus with the iniesta preference at 1, the UUID is saved and
			// the touch prompt comes back. OnApplicationPause does the same on resume, and a
			// second saveUUID after a successful one only logs that the UUID is already saved.
			bool bRetVal = (PlayerPrefs.GetInt("iniesta" ,0) == 1)? true : false ;
			if ( bRetVal ) {
				saveUUID();
				setTouchScreen((true));
				setUIComponents(is_bridge);
			}
		}
	}

	void OnApplicationPause(bool pauseStatus) {
	    Dbg.Log("OnApplicationPause :" + pauseStatus);
	    if ( !pauseStatus )
	    {
			bool bRetVal = (PlayerPrefs.GetInt("iniesta" ,0) == 1)? true : false ; 
			if ( bRetVal ) {
				saveUUID();
				setTouchScreen((true));
				setUIComponents(is_bridge);
			}

		}
	}

	private void TitleStart() {
		// UUIDを消失している場合、処理を分ける
		bool has_uuid = (!string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid))) && PlayerPrefs.HasKey(AES2.EncryptRJ256(Global.key_uuid)));
		
		// Without a UUID the full logo chain plays from the first logo with the bridge flag set;
		// with one, returnToStart goes straight to the title image.
		if(!has_uuid) {
			is_save_uuid = false;
			Title_Logo01.SetActive(true);
			Title_Logo01.animation.Play();
			status = TitleStatus.LOGO_DALTALOR;
			is_bridge = true;
			setTouchScreen((false));
			setUIComponents(false);
			//パーティクルでタッチが無効になってることがあるのでfallThroughで受け取るように通過させる
			UICamera.fallThrough = this.gameObject;
			setActiveDbgLoginBtn(false);
		} else {
			is_save_uuid = true;
			returnToStart();
			setActiveDbgLoginBtn(true);
		}
	}

	/// <summary>
	/// The parameter shadows the field, so this.status is the value stored. Only the two logo
	/// states and TITLE change what is shown; any other value just sets the status. Every path
	/// clears LoginMgr, shows the touch prompt and hides the connect indicator, e.g. restart(TITLE,
	/// false) leaves the title image playing with the prompt on.
	/// </summary>
	private void restart(TitleStatus status, bool set_is_bridge)
	{
		TSingleton<LoginMgr>.Instance.clear();
		this.status = status;
		switch (this.status)
		{
		case TitleStatus.LOGO_DALTALOR:
			Title_Logo01.SetActive(true);
			Title_Logo01.animation.Play();
			Title_TitleBase.SetActive(false);
				break;
		case TitleStatus.LOGO_FENVIRIO_GAMES:
			Title_Logo05.SetActive(true);
			Title_Logo05.animation.Play();
			Title_TitleBase.SetActive(false);
				break;
		case TitleStatus.TITLE:
			Title_TitleBase.SetActive(true);
			Title_TitleBase.animation.Play();
				break;
		}

		is_bridge = set_is_bridge;
		setTouchScreen((true));
		setUIComponents(is_bridge);
		Title_Connect.SetActive(false);
	}

	private bool isAppStandby()
	{
		// SoundMgrが起動しているか確認
		if (!ServiceLocator<SoundMgr>.Instance.isStandBy())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drops both the saved and the pending UUID and creates a new one in the settings. The new
	/// value is stored encrypted under the pending key, and saveUUID later moves it to the saved
	/// key.
	/// </summary>
	private void resetUUID()
	{
		if(PlayerPrefs.HasKey(AES2.EncryptRJ256(Global.key_pre_uuid))) PlayerPrefs.DeleteKey(AES2.EncryptRJ256(Global.key_pre_uuid));
		if(PlayerPrefs.HasKey(AES2.EncryptRJ256(Global.key_uuid))) PlayerPrefs.DeleteKey(AES2.EncryptRJ256(Global.key_uuid));
		TSingleton<SettingsMgr>.Instance.settings.login_uuid = System.Guid.NewGuid().ToString();
		PlayerPrefs.SetString(AES2.EncryptRJ256(Global.key_pre_uuid), AES2.EncryptRJ256(TSingleton<SettingsMgr>.Instance.settings.login_uuid));
	}

	private void saveUUID()
	{
		// Runs only while no UUID is saved: the settings UUID is stored encrypted, the pending
		// copy is removed and the bridge flag cleared; an empty settings UUID saves nothing. Key
		// names pass through AES2.EncryptRJ256 here, as in TitleStart and returnToStart, so every
		// lookup must do the same.
		if(string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid)))) {
			string tmp = TSingleton<SettingsMgr>.Instance.settings.login_uuid;
			if (!string.IsNullOrEmpty(tmp))
			{
				PlayerPrefs.SetString(AES2.EncryptRJ256(Global.key_uuid), AES2.EncryptRJ256(TSingleton<SettingsMgr>.Instance.settings.login_uuid));
				PlayerPrefs.DeleteKey(AES2.EncryptRJ256(Global.key_pre_uuid));
				is_bridge = false;
				Dbg.Log("Saved new UUID");
			}
		}else{
			Dbg.Log(" Saved uuid already!");
		}
	}

	private void setActiveDbgLoginBtn(bool is_active) {

		// Whatever is_active says, the first call destroys the debug login button and clears the
		// field, so every later call does nothing.
		if(Title_Btn_DebugLogin != null) {
			UnityEngine.Object.Destroy(Title_Btn_DebugLogin);
			Title_Btn_DebugLogin = null;
		}
	}

	private void setTouchScreen(bool flag) {
		if(flag) {
			Title_Touch_Screen.SetActive(true);
			Title_Touch_Screen.animation.Play();
		}else{
			Title_Touch_Screen.SetActive(false);
			Title_Touch_Screen.animation.Stop();
		}

		resource_repair_btn.SetActive(flag);
	}

	/// <summary>
	/// パッチ全削除ボタン
	/// </summary>
	/// <param name="button">Button.</param>
	/// 全削除ウィンドウ
	void OnPatchDeleteAll(GameObject button)
	{
		// The confirmation window is built once and reused. Its button handlers are attached only
		// at creation, so reopening it does not add them twice.
		if (patch_all_delete_window == null) {
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N,
			                    delegate(GameObject obj) {
				if (obj == null) return;
				patch_all_delete_window = obj.GetComponent< ui.cmn.CmnWindow02 >();
				if (patch_all_delete_window == null) return;
				{ // テキスト設定
					patch_all_delete_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TITLE, 0, 0));
					patch_all_delete_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.TITLE, 0, 1));					
					patch_all_delete_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));
					patch_all_delete_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11));
				}
				{ // ボタン押下時の処理設定
					// The left button confirms the deletion; the right one only closes the window.
					patch_all_delete_window.onLeftButtonFunc += OnDecitionPatchDeleteAll;
					patch_all_delete_window.onRightButtonFunc += delegate() {
						patch_all_delete_window.Close();
					};
				}
				patch_all_delete_window.Open();
			}, this
			);
		} else {
			patch_all_delete_window.Open();
		}
	}
	/// <summary>
	/// パッチ削除決定コールバック
	/// </summary>
	void OnDecitionPatchDeleteAll()
	{
		patch_all_delete_window.Close();
		// A new progress window is created for every confirmation and destroyed after its close
		// animation.
		UIMgr.create2DAsync("Cmn_Window01", Global.ANCHOR.C, Global.LAYER.N, 
		                    delegate(GameObject obj) {
			if (obj == null) return;
			patch_all_deleting_window = obj.GetComponent< ui.cmn.CmnWindow01 >();
			patch_all_deleting_window.setMsg(StrTable.getString(StrTable.MAIN_ID.TITLE, 0, 10));
			
			// The deletion runs only once the open animation has finished.
			patch_all_deleting_window.endedOpenAnimationFunc += delegate() {
				ServiceLocator<SoundMgr>.Instance.deleteAllCpkFile();
				// 先にファイナライズする
				ServiceLocator<Loader>.getInstance.finalize();
				// キャッシュ削除
				Loader.deleteLocalCache();
				
				// The patch folder is recreated if it is missing before the loader is initialised
				// again.
				if (!Directory.Exists(Loader.PATCH_LOCATION)) {
					Directory.CreateDirectory(Loader.PATCH_LOCATION);
				}
				
				// もう一度初期化する
				ServiceLocator< Loader >.Instance.initialize();
				
				// ダウンロードフラグの削除
				PlayerPrefs.DeleteKey(AES2.EncryptRJ256("init_dl_complete"));
				// チュートリアルフラグの削除
				PlayerPrefs.DeleteKey("intro_main_step");

				// 終了時の挙動設定
				patch_all_deleting_window.endedCloseAnimationFunc	+= delegate() {
					Destroy(patch_all_deleting_window.gameObject);
					patch_all_deleting_window	= null;
				};
				patch_all_deleting_window.Close();
				// ゲームを終了する
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.TITLE, 0, 11), DialogMgr.ERROR_DIALOG_CB.CLOSE);
				
			};
			patch_all_deleting_window.Open();
		}, this
		);
	}

#endregion

	public static void setUIComponents(bool flag = true) {
	}
}
