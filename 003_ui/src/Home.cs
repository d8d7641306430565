/*
 * Runs the home screen. Once navi motion data is ready, it requests home data, and the reply sets
 * up the Live2D navi model, banners, an asynchronously loaded background and a list of navi
 * behaviours chosen from notification flags. The reply then starts a callback chain: an optional
 * first-login message, the login bonus, an optional post-bonus message, quest progress and finally
 * the navi motions. Motions cycle through naviBehaviourIDList with a shared wrapping index, first
 * through firstStartLive2DMotion and then through loopLive2DMotion, repeated every
 * live2DAutoSpeakInterval seconds. The loop pauses while the web view is open or a quest check
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using scene;
using proto;
using tutorial;

public class Home : TSceneBaseBehaviourSingleton<Home> {

    /// <summary>
    /// The d5 format zero-pads the id to five digits, so id 1000 gives the folder
    /// "02_Map_Assets/Home/Home_01000/". With BACKGROUND_NAME_FORMAT it gives the name "hm_01000",
    /// and the load path is the folder followed by the name.
    /// </summary>
    private static readonly string BACKGROUND_PATH_FORMAT = "02_Map_Assets/Home/Home_{0:d5}/";
    private static readonly string BACKGROUND_NAME_FORMAT = "hm_{0:d5}";
    /// <summary>
    /// Fallback background id that OnLoadBackgoundObj loads when the id from the reply yields no
    /// object.
    /// </summary>
    private static readonly int BACKGROUND_DEFAULT_ID = 1000;
    /// <summary>
    /// Start casts the scene's page_data int to this enum, and OnHomeShowReceive and
    /// OnEndedLoginBonusProcess compare page_data to FirstLogin. The numeric values therefore have
    /// to match what the scene change passes as page data.
    /// </summary>
    public enum NaviBehaviourID
    {
        Idle = 0,
        FirstLogin,
        ReLogin,
        EventBattle,
        Friend,
        Story,
        SubStory,
        Present,
    }
    public QuestExecutor quest_executor
    {
        get
        {
            return questExecutor;
        }
    }
    [SerializeField]
    private Animation live2d_anim;
    [SerializeField]
    private GameObject[] szk;

    /// <summary>
    /// L2Dモデル
    /// </summary>
    [SerializeField]
    private LAppModel live2dModel;
    [SerializeField]
    private float live2DAutoSpeakInterval = 15f;
    /// <summary>
    /// Behaviours the navi plays in turn, filled by Start and SetupNaviBehaviourList.
    /// firstStartLive2DMotion removes one-shot login entries and adds Idle if the list empties.
    /// </summary>
    private List<NaviBehaviourID> naviBehaviourIDList = new List<NaviBehaviourID>();
    /// <summary>
    /// Position of the next behaviour to play. Both motion methods advance it and wrap it to 0 when
    /// it reaches the list count.
    /// </summary>
    private int currentNaviBehaviourIndex;
    private LoginBonusExecutor loginBonusExecutor = new LoginBonusExecutor();
    private QuestExecutor questExecutor = new QuestExecutor();
    /// <summary>
    /// Window shared by both first-login message steps; each creation overwrites it.
    /// </summary>
    private ui.home.NaviCommentWindow naviFirstMessageWindow;
    private HomeShowReceiveData homeReceiveData;
    private GameObject backgroundObject;
    private BackGroundControlManage backGroundContolManage;
    /// <summary>
    /// Toggles the background control component fetched in Awake. QuestCheckStart and QuestCheckEnd
    /// switch it off and on.
    /// </summary>
    public bool back_ground_enabled {
        get {
            return backGroundContolManage.enabled;
        }
        set {
            backGroundContolManage.enabled = value;
        }
    }
    /// <summary>
    /// Handler for the option window's navi change event, subscribed in Start and removed in
    /// OnDestroy. It re-initializes the model with the new id and plays a random "change" motion at
    /// force priority.
    /// </summary>
    public void setNaviID(int navi_id) {
        live2dModel.Initialize(navi_id);
        live2dModel.startRandomMotion("change", live2dModel.getForcePlayPriority());
    }
    /// <summary>
    /// The back key opens the exit popup only when the player check passes, and isExitPopup is set
    /// before the popup is shown.
    /// </summary>
    public override void notifyBack() {
        if (TSingleton<GlobalData>.Instance.checkPlayer())
        {
            Dbg.Log("CANDY :: touch back key!!!");
            TSingleton<GlobalData>.Instance.isExitPopup = true;
            Fenvirio.FenvirioSDK.InGameSP.showExitPopup();
        }
    }
    /// <summary>
    /// Stops the background control and the repeating navi loop while a quest check runs.
    /// QuestCheckEnd undoes both and restarts motions through firstStartLive2DMotion, which
    /// schedules the loop again.
    /// </summary>
    public void QuestCheckStart() {
        back_ground_enabled = false;
        CancelInvoke("loopLive2DMotion");
    }

    public void QuestCheckEnd() {
        back_ground_enabled = true;
        firstStartLive2DMotion();
    }

    protected override void Awake() {
        base.Awake();

        backGroundContolManage = gameObject.GetComponent<BackGroundControlManage>();
        // The home request is sent only from this callback, so it waits until the navi motion
        // container has initialized; the result flag is not checked.
        TSingleton<NaviWindowMotionContainer>.Instance.initialize((bool ret) =>
        {
            GameMgr game_mgr = GameMgr.getInstance;
            ExploreMgr explore_mgr = ServiceLocator<ExploreMgr>.Instance;

            game_mgr.HomeShowSend(OnHomeShowReceive);

            if (explore_mgr != null)
            {
                explore_mgr.exec_data = null;
            }
        });

        TSingleton<TutorialMgr>.Instance.initialize();

        // Floating menu info is requested here on scene entry, with the menu hidden first.
        requestFloatingMenuInfo();
    }
    /// <summary>
    /// フローティングメニューの表示情報を取得する
    /// 
    /// フローティングメニュー情報は重要度の遷移ページごとに
    /// 複数存在するページを切り替えて使うので
    /// 初回の最初に情報を取ってくる
    /// </summary>
    private void requestFloatingMenuInfo()
    {
        // Both SDK calls are skipped when the player check fails.
        if (TSingleton<GlobalData>.Instance.checkPlayer())
        {
            Fenvirio.FenvirioSDK.InGameSP.hideFloatingMenu();
            Fenvirio.FenvirioSDK.InGameSP.requestFloatingMenuInfo();
        }
    }

    protected override void Start() {
        base.Start();

        Application.targetFrameRate = Global.FRAME_RATE;
        // Element 0 is activated whenever it exists, and the element indexed by the model's naviID
        // is activated as well, so naviID has to be a valid index into szk.
        if (szk.Length > 0 && szk[0] != null)
        {
            szk[0].SetActive(true);
        }
        szk[live2dModel.naviID].SetActive(true);

        // Only FirstLogin and ReLogin add an entry here; any other page_data value adds nothing.
        NaviBehaviourID first_id = (NaviBehaviourID)((int)TSingleton<SimpleSceneMgr>.Instance.page_data);
        switch (first_id) {
        case NaviBehaviourID.FirstLogin:
            naviBehaviourIDList.Add(NaviBehaviourID.FirstLogin);
            break;
        case NaviBehaviourID.ReLogin:
            naviBehaviourIDList.Add(NaviBehaviourID.ReLogin);
            break;
        }

        menu.OptionWindow.OnChangeNaviIDFunc += setNaviID;
        // The background control stays disabled until OnEndedQuestProcess enables it.
        gameObject.GetComponent<BackGroundControlManage>().enabled = false;
    }

    /// <summary>
    /// フローティングメニューを表示する
    /// （feature系シーンから戻った時に呼ばれる）
    /// </summary>
    private void showFloatingMenu()
    {
        if (!TSingleton<GlobalData>.Instance.checkPlayer())
        {
            return;
        }

        Fenvirio.FenvirioSDK.InGameSP.showFloatingMenu();
    }

    /// <summary>
    /// Polled every frame. While the web view is open, a playing model is stopped and the loop
    /// cancelled. Once the view closes, a stopped model is resumed and the loop rescheduled, using
    /// the interval as both first delay and period.
    /// </summary>
    protected override void Update() {
        base.Update();
        if (TSingleton<WebMgr>.Instance.is_open) {
            if (!live2dModel.isStop()) {
                live2dModel.stop();
                CancelInvoke("loopLive2DMotion");
            }
        } else {
            if (live2dModel.isStop()) {
                live2dModel.play();
                InvokeRepeating("loopLive2DMotion", live2DAutoSpeakInterval, live2DAutoSpeakInterval);
            }
        }
    }

    /// <summary>
    /// Removes the deferred rendition callback and the option event subscription so neither calls
    /// into a destroyed object. It then releases the model and the quest executor and destroys the
    /// loaded background.
    /// </summary>
    protected override void OnDestroy() {
        TSingleton<SimpleSceneMgr>.Instance.rendition_end_callback -= firstStartLive2DMotion;
        if (live2dModel != null) {
            live2dModel.Release();
        }
        menu.OptionWindow.OnChangeNaviIDFunc -= setNaviID;
        questExecutor.Release();
        if (backgroundObject != null) {
            GameObject.Destroy(backgroundObject);
            backgroundObject = null;
        }

        hideFloatingMenu();

        base.OnDestroy();
    }

    /// <summary>
    /// フローティングメニューを非表示にする
    /// </summary>
    private void hideFloatingMenu() {
        if (!TSingleton<GlobalData>.Instance.checkPlayer()) {
            return;
        }

        Fenvirio.FenvirioSDK.InGameSP.hideFloatingMenu();
    }

    /// <summary>
    /// Starts the home flow when the server replies, keeping the data that the later login bonus
    /// and quest steps read.
    /// </summary>
    private void OnHomeShowReceive(HomeShowReceiveData receive_data) {
        homeReceiveData = receive_data;

        live2dModel.Initialize(homeReceiveData.user.navi_type);
        SetupNaviBehaviourList(GameMgr.getInstance.notification_info);

        //バナーキャッシュデータがなければ初期化
        if (TSingleton<BannerCache>.getInstance == null) { TSingleton<BannerCache>.Instance.Initialize(); }
        TSingleton<BannerCache>.getInstance.SetBannerData(receive_data);
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.SetBanner();

        // The background loads asynchronously and does not hold up the login flow below.
        string path = string.Format(BACKGROUND_PATH_FORMAT, receive_data.background);
        string name = string.Format(BACKGROUND_NAME_FORMAT, receive_data.background);
        GameObjectMgr.create3DAsync(name, path + name, null, OnLoadBackgoundObj, this);

        // First login shows the pre-bonus message window before the login bonus; every other page
        // goes straight to the login bonus.
        if ((int)TSingleton<SimpleSceneMgr>.Instance.page_data == (int)NaviBehaviourID.FirstLogin) {
            ExecFirstLoginPreProcess();
        }
        else {
            ExecLoginBonusProcess();
        }
    }
    /// <summary>
    /// パターンリストを用意
    /// </summary>
    /// <param name="notification_info">Notification info.</param>
    private void SetupNaviBehaviourList(HomeNotificationInfo notification_info) {
        // An entry is added only when its notification value is non-zero and its bit of
        // unlock_feature_flag is set. For example, is_story_main = 1 with bit 8 set (flag value
        // 256) adds Story. The order of these checks is the play order, and Idle is added if the
        // list is still empty, so the motion methods always have an entry to index.
        if (notification_info.is_boss != 0 && (notification_info.unlock_feature_flag & (1 << 14)) != 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.EventBattle);
        }
        if (notification_info.friend_request_num != 0 && (notification_info.unlock_feature_flag & (1 << 22)) != 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.Friend);
        }
        if (notification_info.is_story_main != 0 && (notification_info.unlock_feature_flag & (1 << 8)) != 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.Story);
        }
        if (notification_info.is_story_sub != 0 && (notification_info.unlock_feature_flag & (1 << 9)) != 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.SubStory);
        }
        if (notification_info.present_num != 0 && (notification_info.unlock_feature_flag & (1 << 6)) != 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.Present);
        }
        if (naviBehaviourIDList.Count == 0) {
            naviBehaviourIDList.Add(NaviBehaviourID.Idle);
        }
    }

    /// <summary>
    /// 初回ログインメッセージ表示前の処理
    /// </summary>
    private void ExecFirstLoginPreProcess() {
        // If the window cannot be created or lacks its component, the message is skipped and the
        // chain continues to the login bonus, so it never stalls.
        UIMgr.create2DAsync("Home_NaviComment", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
            if (obj == null) {
                ExecLoginBonusProcess();
                return;
            }

            naviFirstMessageWindow = obj.GetComponent<ui.home.NaviCommentWindow>();
            if (naviFirstMessageWindow == null) {
                ExecLoginBonusProcess();
                return;
            }

            // Reads HOME group 5 strings from index 0 upward until the first null or empty one,
            // adding each tag-converted string as a message. Three non-empty entries followed by
            // an empty one give three messages.
            int i = 0;
            string msg = StrTable.getString(StrTable.MAIN_ID.HOME, 5, i);

            while (!string.IsNullOrEmpty(msg)) {
                naviFirstMessageWindow.setMsg(StrTable.convTag(msg));
                ++i;
                msg = StrTable.getString(StrTable.MAIN_ID.HOME, 5, i);
            }

            // Closing the window continues the chain to the login bonus.
            naviFirstMessageWindow.OnCloseWindowDelegate += () => ExecLoginBonusProcess();
            naviFirstMessageWindow.open();
        }, this);
    }

    /// <summary>
    /// 初回ログインメッセージ表示後の処理
    /// </summary>
    private void ExecFirstLoginPostProcess() {
        // Same pattern as ExecFirstLoginPreProcess but reads group 6, and every path continues to
        // ExecQuestProcess.
        UIMgr.create2DAsync("Home_NaviComment", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
            if (obj == null) {
                ExecQuestProcess();
                return;
            }

            naviFirstMessageWindow = obj.GetComponent<ui.home.NaviCommentWindow>();
            if (naviFirstMessageWindow == null) {
                ExecQuestProcess();
                return;
            }

            int i = 0;
            string msg = StrTable.getString(StrTable.MAIN_ID.HOME, 6, i);

            while (!string.IsNullOrEmpty(msg)) {
                naviFirstMessageWindow.setMsg(StrTable.convTag(msg));
                ++i;
                msg = StrTable.getString(StrTable.MAIN_ID.HOME, 6, i);
            }

            naviFirstMessageWindow.OnCloseWindowDelegate += () => ExecQuestProcess();
            naviFirstMessageWindow.open();
        }, this);
    }

    /// <summary>
    /// ログインボーナス処理を実行
    /// </summary>
    private void ExecLoginBonusProcess() {
        // Motion data for the user's navi type is looked up once and captured by all handlers
        // below. Each handler plays the configured motion group and index at force priority when
        // its executor reaches that stage. The quest executor handlers are also wired here, before
        // ExecQuestProcess runs.
        NaviWindowMotionData motion_data = TSingleton<NaviWindowMotionContainer>.Instance.getNaviWindowMotionData(homeReceiveData.user.navi_type);
        loginBonusExecutor.OnStartBeginnerLoginBonus += () => {
            NaviWindowMotionData.MotionInfo info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.BeginnerLoginBonus);
            live2dModel.startMotionOnly(info.motion_group, info.motion_idx, live2dModel.getForcePlayPriority());
        };
        loginBonusExecutor.OnStartDailyLoginBonus += () => {
            NaviWindowMotionData.MotionInfo info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.DailyLoginBonus);
            live2dModel.startMotionOnly(info.motion_group, info.motion_idx, live2dModel.getForcePlayPriority());
        };
        loginBonusExecutor.OnStartTotalLoginBonus += () => {
            NaviWindowMotionData.MotionInfo info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.TotalLoginBonus);
            live2dModel.startMotionOnly(info.motion_group, info.motion_idx, live2dModel.getForcePlayPriority());
        };
        questExecutor.OnStartOrderQuestProcessFunc += () => {
            NaviWindowMotionData.MotionInfo info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.OrderQuest);
            live2dModel.startMotionOnly(info.motion_group, info.motion_idx, live2dModel.getForcePlayPriority());
        };
        questExecutor.OnStartClearQuestProcessFunc += () => {
            NaviWindowMotionData.MotionInfo info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.ClearQuest);
            live2dModel.startMotionOnly(info.motion_group, info.motion_idx, live2dModel.getForcePlayPriority());
        };
        loginBonusExecutor.OnEndedLoginBonusProcessFunc += OnEndedLoginBonusProcess;
        loginBonusExecutor.ExecLoginBonus(homeReceiveData);
    }

    /// <summary>
    /// ログインボーナス処理終了.
    /// </summary>
    private void OnEndedLoginBonusProcess() {
        Dbg.Log("ログインボーナス処理終了");
        // Same page_data check as OnHomeShowReceive, so a first login gets the post-bonus message
        // before quest progress.
        if ((int)TSingleton<SimpleSceneMgr>.Instance.page_data == (int)NaviBehaviourID.FirstLogin) {
            /* 初回ログイン後の処理へ */
            ExecFirstLoginPostProcess();
        }
        else {
            ExecQuestProcess();
        }
    }

    /// <summary>
    /// クエスト進捗処理を実行.
    /// </summary>
    private void ExecQuestProcess() {
        // The end handler is subscribed before the quest starts so the callback is already in
        // place; the login bonus end handler is removed afterwards.
        questExecutor.OnEndedQuestProcessFunc += OnEndedQuestProcess;
        questExecutor.ExecQuest(homeReceiveData);
        loginBonusExecutor.OnEndedLoginBonusProcessFunc -= OnEndedLoginBonusProcess;
    }

    /// <summary>
    /// クエスト進捗処理終了.
    /// </summary>
    private void OnEndedQuestProcess() {
        Dbg.Log("チュートリアル処理終了");
        //演出中はL2Dのループモーションを止める
        if (!TSingleton<SimpleSceneMgr>.Instance.step_none) {
            TSingleton<SimpleSceneMgr>.Instance.rendition_end_callback += firstStartLive2DMotion;
        }
        else {
            firstStartLive2DMotion();
        }
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenMenuItems(menu.ITEM.Home);
        //背景パララックス有効化
        gameObject.GetComponent<BackGroundControlManage>().enabled = true;

        //コラボフェス　報酬付与チェック
        if (homeReceiveData.fp_reward != null)
        {
            TSingleton<DialogMgr>.Instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.HOME,
                                 20,
                                 0),
                                 StrTable.format(StrTable.MAIN_ID.HOME,
                                 20,
                                 1,
                                 homeReceiveData.fp_reward[0].from_user_num,
                                 homeReceiveData.fp_reward[0].get_fp),
                                 StrTable.getString(StrTable.MAIN_ID.COMMON,
                                 0,
                                 2));
        }

        // Unsubscribes itself so a later quest run does not repeat this home setup.
        questExecutor.OnEndedQuestProcessFunc -= OnEndedQuestProcess;
    }

    /// <summary>
    /// If the requested background failed to load, the default id is loaded instead. If that also
    /// yields nothing, backgroundObject stays null, which OnDestroy tolerates.
    /// </summary>
    private void OnLoadBackgoundObj(GameObject obj) {
        if (obj == null) {
            string path = string.Format(BACKGROUND_PATH_FORMAT, BACKGROUND_DEFAULT_ID);
            string name = string.Format(BACKGROUND_NAME_FORMAT, BACKGROUND_DEFAULT_ID);
            GameObjectMgr.create3DAsync(name, path + name, null, (default_obj) => {
                backgroundObject = default_obj;
            }, this);
            return;
        }
        backgroundObject = obj;
    }

    /// <summary>
    /// Plays the current behaviour at force priority, then starts the repeating loop. FirstLogin
    /// and ReLogin play once and are removed. Example: the list [FirstLogin, Story] at index 0
    /// plays "game_start" and becomes [Story]; the index goes to 1, reaches Count 1 and wraps to 0,
    /// so the loop plays Story next.
    /// </summary>
    private void firstStartLive2DMotion() {

        switch (naviBehaviourIDList[currentNaviBehaviourIndex]) {
        case NaviBehaviourID.Idle:
            live2dModel.startRandomMotion("idle", 2);
            break;
        case NaviBehaviourID.FirstLogin:
            live2dModel.startRandomMotion("game_start", live2dModel.getForcePlayPriority());
            naviBehaviourIDList.Remove(NaviBehaviourID.FirstLogin);
            if (naviBehaviourIDList.Count == 0) {
                naviBehaviourIDList.Add(NaviBehaviourID.Idle);
            }
            break;
        case NaviBehaviourID.ReLogin:
            live2dModel.startRandomMotion("game_restart", live2dModel.getForcePlayPriority());
            naviBehaviourIDList.Remove(NaviBehaviourID.ReLogin);
            if (naviBehaviourIDList.Count == 0) {
                naviBehaviourIDList.Add(NaviBehaviourID.Idle);
            }
            break;
        case NaviBehaviourID.EventBattle:
            live2dModel.startMotion("navi", 3, live2dModel.getForcePlayPriority());
            break;
        case NaviBehaviourID.Friend:
            live2dModel.startMotion("navi", 6, live2dModel.getForcePlayPriority());
            break;
        case NaviBehaviourID.Story:
            live2dModel.startMotion("navi", 1, live2dModel.getForcePlayPriority());
            break;
        case NaviBehaviourID.SubStory:
            live2dModel.startMotion("navi", 5, live2dModel.getForcePlayPriority());
            break;
        case NaviBehaviourID.Present:
            live2dModel.startMotion("navi", 7, live2dModel.getForcePlayPriority());
            break;
        }
        currentNaviBehaviourIndex++;
        if (currentNaviBehaviourIndex >= naviBehaviourIDList.Count) {
            currentNaviBehaviourIndex = 0;
        }

        // The first loop call fires one interval after this motion starts.
        InvokeRepeating("loopLive2DMotion", live2DAutoSpeakInterval, live2DAutoSpeakInterval);
    }

    /// <summary>
    /// Invoked by name every interval at priority 2 rather than force priority. FirstLogin and
    /// ReLogin have no case, so while such an entry is current nothing plays, but the index still
    /// advances.
    /// </summary>
    private void loopLive2DMotion() {
        switch (naviBehaviourIDList[currentNaviBehaviourIndex]) {
        case NaviBehaviourID.Idle:
            live2dModel.startRandomMotion("idle", 2);
            break;
        case NaviBehaviourID.EventBattle:
            live2dModel.startMotion("navi", 3, 2);
            break;
        case NaviBehaviourID.Friend:
            live2dModel.startMotion("navi", 6, 2);
            break;
        case NaviBehaviourID.Story:
            live2dModel.startMotion("navi", 1, 2);
            break;
        case NaviBehaviourID.SubStory:
            live2dModel.startMotion("navi", 5, 2);
            break;
        case NaviBehaviourID.Present:
            live2dModel.startMotion("navi", 7, 2);
            break;
        }
        currentNaviBehaviourIndex++;
        if (currentNaviBehaviourIndex >= naviBehaviourIDList.Count) {
            currentNaviBehaviourIndex = 0;
        }
    }
}
