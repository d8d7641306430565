/*
 * Holds the logged-in user's state for the UI as a singleton and routes server traffic for it. The
 * *Send methods build requests and hand them to ProtoMgr. The matching on* handlers take the
 * replies, check res_code where they need to, update stored fields, and raise events or a stored
 * callback. onConnect decides where startup goes next: the intro when no user exists yet or the
 * initial download is missing, otherwise a resource check that leads to the download scene, the
 * home scene or a saved-session restore. The NaviSelect and push-option callbacks are cleared
 * after each reply, while the others persist.
 */
using UnityEngine;
using System;
using proto_cl;
using proto;
using menu;
using scene;
using ui;

public class GameMgr : TSingleton<GameMgr>
{
	/// <summary>
	/// This is a fallback id, returned by user_id only while no UserInfo is stored.
	/// </summary>
	private int m_user_id;
	private proto.UserInfo m_user_info;
	private proto.HomeNotificationInfo m_notification_info;
    private Menu_LastSelectedItem m_last_sel_item = new Menu_LastSelectedItem();
    private bool m_is_user_created;
	private bool m_intro_mode;
    private DateTime m_bonus_end_time;


    public event Action<proto.UserInfo> onUserInfoReceiveCallback;    // HomeShowのコールバック

    #region Home向け連続呼出用のコールバック群
    public event Action<proto.UserInfo> onUserInfoApReceiveCallback;
    public event Action<proto.UserInfo> onUserInfoBpReceiveCallback;
    public event Action<proto.UserInfo> onUserInfoCoinReceiveCallback;
    #endregion

    public event Action<bool,proto.UserInfo> onNaviSelectReceiveCallback;   // NaviSelectし終わった時点で呼ばれる

    public event Action<proto.ShowPushOptionReceiveData> onShowPushOptionCallback;  // プッシュ通知情報を受け取った時点で呼ばれる

    public event Action<proto.CommonReceiveData> onPushOptionChangeCallback;      // プッシュ通知のオンオフを切り替え終わった時点で呼ばれる
    
    private Action<HomeShowReceiveData> onHomeShowReceiveCallback;

    /// <summary>
    /// The getter reads user_info when one is stored. The setter writes m_user_id and, if user_info
    /// exists, also its userid, so both stay equal.
    /// </summary>
    public int user_id
	{
		get{ return (user_info!=null) ? user_info.userid : m_user_id; }
		set{ 
			m_user_id = value;
			if(user_info!=null)user_info.userid = value;
		}
	}
    public String tag_name
	{
		get{ return (user_info!=null) ? user_info.tag_name : String.Empty; }
	}

	public proto.UserInfo user_info
	{
		get{ return m_user_info; }
	}

	/// <summary>
	/// Paid and free coins are added: 100 coin and 50 coin_free give 150. user_info is read without
	/// a check, so setUserInfo must have run first.
	/// </summary>
	public int coin
	{
		get{ return user_info.coin + user_info.coin_free; }
	}
	public proto.HomeNotificationInfo notification_info
	{
		get{ return m_notification_info; }
	}

    public void setArthurType(ARTHUR_TYPE type)
    {
        // Writes into the stored UserInfo, so it needs one set; the enum value is narrowed to
        // sbyte.
        user_info.first_arthur_type = (sbyte)type;
    }
    
    public bool is_user_created
	{
		get{ return m_is_user_created; }
		set{ m_is_user_created = value; }
	}

	public Menu_LastSelectedItem last_sel_item {
		get { return m_last_sel_item; }
	}

    public TeamSlStRmSetup.RoomData last_room_data { get; set; }

    // push notification info
    public proto.PushOption push_option { get; set; }
    // NaviItem
    public long navi_unlock_flag { get; set; }

    // Cool labo behavior flag
    public long cl_behavior_flag { get; set; }

    // クリスタルボーナス終了時間
    public DateTime bonus_end_time { get { return m_bonus_end_time; } }

    // クリスタルボーナスが終了していない
    public bool is_bonus_time { get { return TSingleton<SVTime>.getInstance != null && bonus_end_time > TSingleton<SVTime>.getInstance.GetNow(); } }

    // チュートリアルモード.
    public bool intro_mode
	{
		get{ return m_intro_mode; }
		set{ m_intro_mode = value; }
	}
	
	//--------------------------------------------------
	// initialize.
	//--------------------------------------------------
	public bool initialize()
	{
		// Resets only the user id and UserInfo; flags, the notification and the events keep their
		// values.
		m_user_id   = 0;
		m_user_info = null;
		return true;
	}
	//--------------------------------------------------
	// release.
	//--------------------------------------------------
	public void release()
	{
		TSingleton<GameMgr>.delete();
	}

	//======================================================
	//UserInfo
	//======================================================
	public void setUserInfo( ref proto.UserInfo user_info)
	{		
		// Keeps the reference it is given and notifies onUserInfoReceiveCallback; the AP, BP and
		// coin setters below change this same object.
		m_user_info = user_info;
        if (onUserInfoReceiveCallback != null)
            onUserInfoReceiveCallback(user_info);
    }

    //======================================================
    // AP情報
    //======================================================
    public void setUserInfoAp(int ap, int ap_max, int ap_next_sec)
    {
        // Values are ignored until a UserInfo is stored, and the BP and coin setters use the same
        // guard, so none of them fire their event before setUserInfo.
        if (m_user_info == null)
            return;

        m_user_info.ap = ap;
        m_user_info.ap_max = ap_max;
        m_user_info.ap_next_sec = ap_next_sec;

        if (onUserInfoApReceiveCallback != null)
            onUserInfoApReceiveCallback(m_user_info);
    }

    //======================================================
    // BP情報
    //======================================================
    public void setUserInfoBp(int bp,int bp_max,int bp_next_sec)
	{
		if(m_user_info == null)
			return;
		
		m_user_info.bp            = bp;
		m_user_info.bp_max        = bp_max;
		m_user_info.bp_next_sec   = bp_next_sec;
        if (onUserInfoBpReceiveCallback != null)
            onUserInfoBpReceiveCallback(m_user_info);
    }
	
    //======================================================
    // コイン情報
    //======================================================
    public void setUserInfoCoin(int coin, int coin_free)
    {
        if (m_user_info == null)
            return;

        m_user_info.coin      = coin;
        m_user_info.coin_free = coin_free;
        if (onUserInfoCoinReceiveCallback != null)
            onUserInfoCoinReceiveCallback(m_user_info);
    }

    //======================================================
    //HomeNotificationData
    //======================================================
    public void setNotificationInfo(HomeNotificationInfo info)
	{
		m_notification_info = info;

		// The menu is updated only when its instance exists; otherwise the value is just kept for
		// notification_info.
		if (menu.Menu.Instance != null)
			menu.Menu.Instance.SetNotification(m_notification_info);
    }

    public void setCrystalBonusEndTime(DateTime end_time)
    {
        m_bonus_end_time = end_time;

        if (menu.Menu.Instance != null)
            menu.Menu.Instance.SetCrystalBonusEndTime(end_time);
    }

    #region ナビのアンロック情報格納

    public void unlockNaviCharacter(RewardInfo reward_info)
    {
        // Only rewards of type NAVI_CHARACTER set a bit: reward_typeid 3 sets bit 3, value 8. This
        // method only adds bits, while onConnect replaces the whole mask.
        if (reward_info.type == (int)REWARD_TYPE.NAVI_CHARACTER)
        {
            Dbg.LogWarning("unlock navi : " + reward_info.reward_typeid);
            navi_unlock_flag |= (1L << reward_info.reward_typeid);
        }
    }

    #endregion

    public void onConnect(ref proto.ConnectReceiveData data, proto.CommonReceiveData cmndata)
    {
        // On a server error nothing is stored, and the error dialog returns the player to the
        // title.
        if (cmndata.res_code != (int)SV_ERR.NONE)
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        // Each successful connect reply replaces these three values.
        push_option = data.push_option;
        navi_unlock_flag = data.navi_unlock_flag;
        cl_behavior_flag = data.cl_behavior_flag;

        // The native push token update receives true when enable_flag is nonzero.
        NativeUtility.updateFenvirioPushToken(push_option.enable_flag != 0);

        // An is_user of 0 means the server has no user for this account; the stored
        // intro_main_step is adjusted, then the intro manager is initialized.
        if (data.is_user == 0)
        {
            Dbg.Log("Don't created UserInfo!!");
            m_is_user_created = false;
            
            if (TSingleton<KPIMgr>.getInstance != null)
            {
                TSingleton<KPIMgr>.getInstance.TutorialProgressSend(TUTORIAL_PROGRESS.GAME_START);
            }

            // A new account that had already reached INTRO_C0 resumes at INTRO_USERCREATE when the
            // initial download finished, otherwise at INTRO_C0.
            if (PlayerPrefs.GetInt("intro_main_step", 0) >= (int)IntroMgr.STEP.INTRO_C0)
            {
                if (PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), default(int)) == 1)
                {
                    PlayerPrefs.SetInt("intro_main_step", (int)IntroMgr.STEP.INTRO_USERCREATE);
                }
                else
                {
                    PlayerPrefs.SetInt("intro_main_step", (int)IntroMgr.STEP.INTRO_C0);
                }
            }

            var introMgr = ServiceLocator<IntroMgr>.Instance;
            introMgr.initialize();
        }
        else
        {
            Dbg.Log("UserInfo created Already!!");
            m_is_user_created = true;
            // useIntro is true only when the iniesta pref equals 1.
            var useIntro           = PlayerPrefs.GetInt("iniesta",0) == 1;
            var hasInitDownloaded  = PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), default(int)) == 1;

            // A Fenvirio login always takes the intro path.
            if (TSingleton<GlobalData>.Instance.isFenvirioLogin)
                useIntro = true;

            // Whenever the initial download has not completed, both branches below send the intro
            // to BRIDGE_LOGIN whatever useIntro is. Only a completed download reaches
            // ResourceCheck.
            if (useIntro && !hasInitDownloaded)
            {
                var introMgr    = ServiceLocator<IntroMgr>.Instance;
                introMgr.main_step = IntroMgr.STEP.BRIDGE_LOGIN;
                introMgr.initialize();
                return;
            }

            if(!hasInitDownloaded)
            {
                var introMgr    = ServiceLocator<IntroMgr>.Instance;
                introMgr.main_step = IntroMgr.STEP.BRIDGE_LOGIN;
                introMgr.initialize();

            }
            else ResourceCheck();
        }
    }
    
    public void HomeShowSend(Action<HomeShowReceiveData> callback)
    {
        var sender  = ProtoMgr.Instance;
		var send_data = new HomeShowSendData();
        // Only one HomeShow callback is held: a second send before the reply replaces the first,
        // and the callback stays stored after the reply.
        onHomeShowReceiveCallback = callback;
        sender.HomeShowSend( send_data );
    }

    public void onHomeShow(ref HomeShowReceiveData data, proto.CommonReceiveData cmndata)
    {
        if (cmndata.res_code != (int)SV_ERR.NONE)
        {
            // On an error reply the callback is not invoked; the error dialog returns to the title.
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        setUserInfo(ref data.user);
        // purchase_bonus_end_time is Unix time; it is converted to local time before it is stored
        // and passed to the menu.
        setCrystalBonusEndTime(Global.UnixTime.FromUnixTime(data.purchase_bonus_end_time).ToLocalTime());

        // ナビのアンロック情報取得
        if(data.login_bonus_beginner != null){
            // Only the first entry of each login-bonus array is read. For the beginner bonus, the
            // current day's reward is picked by day_num - 1, so day_num 3 reads reward[2].
            unlockNaviCharacter(data.login_bonus_beginner[0].reward[data.login_bonus_beginner[0].day_num - 1].reward);
        }
        if(data.login_bonus_daily != null){
            unlockNaviCharacter(data.login_bonus_daily[0].reward.reward);
        }
        if(data.login_bonus_total != null){
            unlockNaviCharacter(data.login_bonus_total[0].reward.reward);
        }

        if (onHomeShowReceiveCallback != null)
            onHomeShowReceiveCallback(data);
    }

    /// ナビゲーターを選択する
    public void NaviSelectSend(int navi_id)
    {
        var sender = ProtoMgr.Instance;

        NaviSelectSendData send_data = new NaviSelectSendData()
        {
            navi_type = (sbyte)navi_id,
        };

        sender.NaviSelectSend(send_data);
    }

    public void onNaviSelect(NaviSelectReceiveData receive_data, CommonReceiveData cmndata)
    {
        // Codes below NONE open a closing error dialog. Any code other than NONE reports false to
        // the callback, so a code above NONE reports false with no dialog.
        if (cmndata.res_code < (int)SV_ERR.NONE)
        {
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
        }

        if (onNaviSelectReceiveCallback != null)
        {
            // サーバーからのエラーだったらfalseを返す
            bool is_success = cmndata.res_code == (int)SV_ERR.NONE;
            onNaviSelectReceiveCallback(is_success, user_info);
        }

        // The callback is cleared after each reply, so a subscriber has to register again before
        // every NaviSelectSend.
        onNaviSelectReceiveCallback = null;
    }

    /// プッシュ通知の情報取得
    public void ShowPushOptionSend()
    {
        var sender = ProtoMgr.Instance;
        var send_data = new ShowPushOptionSendData();

        sender.ShowPushOptionSend(send_data);
    }

    public void onShowPushOption(ShowPushOptionReceiveData receive_data, CommonReceiveData cmn_data)
    {
        // The option is stored from the reply without looking at cmn_data's result code.
        push_option = receive_data.option;

        if (onShowPushOptionCallback != null)
        {
            onShowPushOptionCallback(receive_data);
        }

        onShowPushOptionCallback = null;
    }

    /// プッシュ通知の変更
    public void PushOptionChangeSend(int option_bit)
    {
        var sender = ProtoMgr.Instance;
        var send_data = new UpdPushOptionSendData();

        // option_bit goes into enable_flag unchanged, and onConnect treats any nonzero enable_flag
        // as enabled.
        send_data.option.enable_flag = option_bit;

        sender.UpdPushOptionSend(send_data);
    }

    public void onPushOptionChange(UpdPushOptionReceiveData receive_data, CommonReceiveData cmn_data)
    {
        if (onPushOptionChangeCallback != null)
        {
            onPushOptionChangeCallback(cmn_data);
        }

        // As in onNaviSelect, the callback is dropped after one reply; it receives only the common
        // result data.
        onPushOptionChangeCallback = null;
    }


    #region リソースチェック
    void ResourceCheck()
    {
        // The checker reports back through OnResourceCheckCallback, passing whether an update is
        // needed.
        TSingleton<ResourceVersionChecker>.Instance.checkResource(OnResourceCheckCallback);
    }

    void OnResourceCheckCallback(bool is_update)
    {
        App.Instance.initializeAssets();

        // The branches run in priority order. An update goes to the download scene, and with no
        // save data the home scene opens idle. Otherwise a saved session is restored, and only a
        // failed restore shows the SAVEDATA error dialog.
        if (is_update)
        {
            SimpleSceneMgr.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, 0, (int)OpenMode.NORMAL, SimpleSceneMgr.RENDITION.DEFAULT);
        }
        else if (!TSingleton<SaveDataMgr>.getInstance.isExistSaveData())
        {
            SimpleSceneMgr.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_HOME, 0, 0, (int)Home.NaviBehaviourID.Idle, SimpleSceneMgr.RENDITION.DEFAULT);
        }
        else if (!loadSaveData())
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialog(
                StrTable.format(StrTable.MAIN_ID.SAVEDATA, 0),
                onErrorLoadSaveData);
        }
    }

    #endregion

    // SaveData復旧失敗時
    public void onErrorLoadSaveData(GameObject obj)
	{
        // Deleting first means later checks no longer find the save data that failed to load.
        TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
        // 開始状態に戻す
        SimpleSceneMgr.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_HOME, 0, 0, (int)Home.NaviBehaviourID.Idle, SimpleSceneMgr.RENDITION.DEFAULT);
        // Clears every popup kind, from 0 up to but not including sizeof_KIND.
        for (int i = 0; i < (int)PopupUIMgr.KIND.sizeof_KIND; i++)
            TSingleton<PopupUIMgr>.Instance.clear((PopupUIMgr.KIND)i);
    }

    // SaveData復旧
    public bool loadSaveData()
	{
		App.Instance.initializeAssets();
        // Each recognized saved state resends the request that ends that interrupted session and
        // returns true. Any other load result returns false, which makes OnResourceCheckCallback
        // show the error dialog.
        switch (TSingleton<SaveDataMgr>.getInstance.load())
        {
            case SaveDataMgr.LOAD_RESULT.S_EXPLORE:
                ServiceLocator<ExploreMgr>.Instance.ExploreEndSend();
                break;
            case SaveDataMgr.LOAD_RESULT.S_SOLOBATTLE:
                TSingleton<ResultMgr>.getInstance.TeamBattleSoloEndSend();
                break;
            case SaveDataMgr.LOAD_RESULT.S_TEAMBATTLE:
                TSingleton<ResultMgr>.getInstance.TeamBattleResultSend();
                break;
            case SaveDataMgr.LOAD_RESULT.S_PVP:
                TSingleton<ResultMgr>.getInstance.PvPEndSend();
                break;
            default:
                return false;
        }

        return true;
	}
}
