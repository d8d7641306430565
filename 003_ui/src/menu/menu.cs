/*
 * Keeps the shared menu overlay as a scene singleton: menu button, player status, title, menu bar,
 * dim filter and menu item manager. Start subscribes to user-info updates and to scene-transition
 * start, applies the current status, and then lets SetupScene decide which parts show for the
 * current scene. Every open and close of the main menu goes through _OpenMainMenu. It drives the
 * item manager and the filter, then fires the open or close callback according to the item
 * manager's resulting state. The home scene is treated differently throughout: the filter never
 * opens there, the status panel follows the menu bar, and notifications and the banner refresh on
 * open instead of at start. The static IsCreate decides whether a new instance is needed.
 */
using System;
using UnityEngine;

namespace menu
{
    public class Menu : TSceneBaseBehaviourSingleton<Menu>
    {
        [SerializeField]
        private GameObject m_menu_btn = null;                   // メインメニュー表示ボタン
        [SerializeField]
        private UI_InOutObject m_filter = null;                       // フィルター
        [SerializeField]
        private GameObject m_menu_bar = null;                   // メニューバー
        /// <summary>
        /// The item manager's is_open is the source of truth for whether the menu is open. The
        /// is_open accessor, SwitchMenu and _OpenMainMenu all read it.
        /// </summary>
        [SerializeField]
        private Menu_ItemMgr m_itemm_mgr = null;
        [SerializeField]
        private Menu_Status m_status = null;
        [SerializeField]
        private Menu_Title m_title = null;

        // ボタン状態
        private bool m_menu_btn_open = false;                   // メニューボタンを開いているか
        // コールバック
        private Action m_menu_open_callback;
        /// <summary>
        /// Invoked from _OpenMainMenu whenever the item manager ends up closed. That includes
        /// CloseMenu on each scene transition.
        /// </summary>
        private Action m_menu_close_callback;
        /// <summary>
        /// Runs in ChangeScene before the menu is closed.
        /// </summary>
        private Action m_menu_scene_change_callback;
        /// <summary>
        /// In onClick_Menu, a false return cancels the click: no toggle and no button sound.
        /// </summary>
        private Func<bool> m_menu_click_prev_callback;  // メニューボタンを押した先のコールバック

        // メニューウィンドウ
        private ui.friend.FriendSearchWindow m_friend_search_window;

        #region accessor

        // メニュー開閉
        public bool is_open
        {
            get
            {
                // Delegates to the item manager, so it reflects that component's state and not the
                // button or the bar.
                return m_itemm_mgr.is_open;
            }
        }

        // タイトル
        public Menu_Title title
        {
            get
            {
                return m_title;
            }
        }

        // プレイヤーステータス
        public Menu_Status status
        {
            get
            {
                return m_status;
            }
        }

        // コールバック
        public Action menu_open_callback
        {
            // Each setter replaces the stored delegate instead of adding to it, so only one
            // handler of each kind is held, and assigning null clears it.
            set
            {
                this.m_menu_open_callback = value;
            }
        }
        public Action menu_close_callback
        {
            set
            {
                this.m_menu_close_callback = value;
            }
        }
        public Action menu_scene_change_callback
        {
            set
            {
                this.m_menu_scene_change_callback = value;
            }
        }
        public Func<bool> menu_click_prev_callback
        {
            set
            {
                this.m_menu_click_prev_callback = value;
            }
        }
        #endregion accessor
        /**
         * 初期化
         */
        protected override void Start()
        {
            base.Start();

            GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
            scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.getInstance;

            // ユーザー情報取得イベント
            game_mgr.onUserInfoReceiveCallback += this.SetStatus;

            // シーンチェンジイベント
            scene_mgr.rendition_start_callback += this.ChangeScene;

            // ユーザー情報更新
            SetStatus(game_mgr.user_info);

            // Outside the home scene, notifications and the banner are applied once at start. In
            // the home scene, OpenMenuItems refreshes them each time the menu opens.
            if (scene_mgr.now_scene_id != (int)scene.SCENE_ID.SCENE_HOME)
            {
                SetNotification(game_mgr.notification_info);
                SetBanner();
            }
            // Runs after the status is set, so the status panel it may open already shows current
            // values.
            SetupScene((scene.SCENE_ID)scene_mgr.now_scene_id);
            SetCrystalBonusEndTime(game_mgr.bonus_end_time); // マジカルジェム2倍クリスタルボーナス更新
        }

        /// <summary>
        /// The friend search window is destroyed together with the menu. Both event subscriptions
        /// are removed so the singletons stop calling into this destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            // メニューウィンドウの解放
            if (this.m_friend_search_window != null)
            {
                UnityEngine.Object.Destroy(this.m_friend_search_window.gameObject);
                this.m_friend_search_window = null;
            }

            // ユーザー情報取得イベント
            if (TSingleton<GameMgr>.getInstance != null)
            {
                TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback -= this.SetStatus;
            }
            // シーンチェンジイベント
            TSingleton<scene.SimpleSceneMgr>.getInstance.rendition_start_callback -= this.ChangeScene;

            base.OnDestroy();
        }

        // プレイヤーステータスセット
        protected void SetStatus(proto.UserInfo user_info)
        {
            // A null user_info is ignored, and the previously shown status stays.
            if(user_info != null)
            {
                m_status.SetParam(user_info);
            }
        }

        // お知らせ関係セット
        public void SetNotification(proto.HomeNotificationInfo info)
        {
            m_itemm_mgr.SetNotification(info);
        }

        // マジカルジェム2倍の残り時間更新
        public void SetCrystalBonusEndTime(DateTime end_time)
        {
            m_itemm_mgr.SetCrystalBonusEndTime(end_time);
        }

        // バナー表示
        public void SetBanner()
        {
            m_itemm_mgr.SetBanner();
        }

        /// <summary>
        /// Opens button, status, main menu and title together. _OpenMenuBar(true, false) animates
        /// the bar only in the home scene; elsewhere it returns false without changing the bar.
        /// </summary>
        public void OpenMenuItems(ITEM item_type)
        {
            OpenMenuBtn();
            OpenStatus();
            OpenMainMenu(item_type);         // メニュー白背景部分は開かせる
            title.Open();
            _OpenMenuBar(true, false);
            
            // ホーム画面の場合のみメニュー開いた際にお知らせなどを更新
            if (TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME)
            {
                SetNotification(TSingleton<GameMgr>.getInstance.notification_info);
                SetBanner();
            }
        }

        /// <summary>
        /// Reverses OpenMenuItems. Closing through CloseMenu also fires the close callback.
        /// </summary>
        public void CloseMenuItems()
        {
            CloseMenuBtn();
            CloseStatus();

            CloseMenu();      
            title.Close();
            _OpenMenuBar(false, false);
        }

        // 非表示
        private void Hide()
        {
            // Deactivates the objects directly without animation, and leaves m_menu_btn_open
            // unchanged.
            m_menu_btn.SetActive(false);
            m_filter.gameObject.SetActive(false);
            m_menu_bar.SetActive(false);

            m_itemm_mgr.Hide();
        }

        // オブジェクトのOpen Close処理
        // open     開くか否か
        // obj      オブジェクト
        // 戻り値   オブジェクトが変化するか否か
        private bool OpenObj(bool open, GameObject obj)
        {
            // Adds a Menu_InOut component on first use if the object lacks one. Returns Move's
            // result, which _OpenMenuBtn uses to decide whether to record the new state.
            if (obj == null)
            {
                return false;
            }

            Menu_InOut io = obj.GetComponent<Menu_InOut>();
            if(io == null)
            {
                io = obj.AddComponent<Menu_InOut>();
            }
            if(io != null)
            {
                return io.Move(open ? UI_InOut.ANIMATION.In : UI_InOut.ANIMATION.Out, null);
            }

            return false;
        }

        // フィルター表示
        private void _OpenFilter(bool open)
        {
            // In the home scene an open request is dropped while a close still goes through. Open
            // and Close are called only when the filter's state would actually change.
            if(m_filter == null)
            {
                return;
            }

            if (TSingleton<scene.SimpleSceneMgr>.getInstance != null)
            {
                scene.SCENE_ID scene_id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id;

                if (scene_id == scene.SCENE_ID.SCENE_HOME)
                {
                    // ホーム画面では背景が暗くなると駄目というので…
                    if (open)
                    {
                        return;
                    }
                }
            }

            if (open)
            {
                if (m_filter.is_open == false)
                {
                    m_filter.Open();
                }
            }
            else
            {
                if (m_filter.is_open == true)
                {
                    m_filter.Close();
                }
            }
        }

        // メニューバー表示
        // first    初期化処理か
        private bool _OpenMenuBar(bool open, bool first)
        {
            // The rules by case: in the home scene the status panel follows the bar and the bar
            // animates. Outside home, the bar animates only when first is true; otherwise the
            // method returns false and the bar is left as is. Without a scene manager instance,
            // the bar animates regardless.
            if(m_menu_bar == null)
            {
                return false;
            }

            if(TSingleton<scene.SimpleSceneMgr>.getInstance != null)
            {
                scene.SCENE_ID scene_id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id;

                if(scene_id == scene.SCENE_ID.SCENE_HOME)
                {
                    _OpenStatus(open);  // ホーム画面だったらステータス表示
                }
                else
                {
                    if(first == false)
                    {
                        // 初期化処理以外ならホーム画面以外は非表示
                        return false;
                    }
                }
            }

            return OpenObj(open, m_menu_bar);
        }

        // メニューボタン表示
        private bool _OpenMenuBtn(bool open)
        {
            if(m_menu_btn == null)
            {
                return false;
            }

            bool ret = OpenObj(open, m_menu_btn);
            // The flag changes only when Move reports a change, so it follows what the button
            // actually shows.
            if(ret)
            {
                m_menu_btn_open = open;
            }

            return ret;
        }
        // メニューボタン開く
        public bool OpenMenuBtn()
        {
            return _OpenMenuBtn(true);
        }

        // メニューボタン閉じる
        public bool CloseMenuBtn()
        {
            return _OpenMenuBtn(false);
        }

        // メニュー閉じる
        public void CloseMenu()
        {
            // ITEM.sizeof_ITEM is passed only because the signature needs a value; the close
            // branch never reads it.
            _OpenMainMenu(false, ITEM.sizeof_ITEM);
        }

        // メニュー開くか閉じるか
        public void SwitchMenu()
        {
            // The direction comes from the item manager's current state, so repeated calls
            // alternate between open and close.
            bool open = (m_itemm_mgr.is_open == false);

            _OpenMenuBar(open, false);

            // タイトル
            if (open)
            {
                if(TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME)
                {
                    m_title.SetTitle(Title.Home);
                }
                else
                {
                    m_title.SetTitle(Title.Menu);
                }
            }
            else
            {
                // On close, the home scene closes the title. Other scenes restore the previous
                // title if there is one. Otherwise an open title is closed, or a closed one has
                // its previous title set again with false.
                if (TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME)
                {
                    // メニュー閉じたら非表示
                    if(m_title.is_open)
                    {
                        m_title.Close();
                    }
                }
                else if(m_title.is_prev_open)
                {
                    // 戻り先があるならそっち表示
                    m_title.SetPrevTitle();
                }
                else
                {
                    if (m_title.is_open)
                    {
                        // 戻り先がないなら非表示
                        m_title.ClosePrevTitle();
                    }
                    else
                    {
                        // 閉じてるのに戻り先が無いならもう一度セット
                        m_title.SetPrevTitle(false);
                    }                    
                }
            }

            // Runs after the bar and title updates, so the open or close callback sees those
            // already applied.
            _OpenMainMenu(open, ITEM.sizeof_ITEM);
        }

        private void _OpenMainMenu(bool open, ITEM open_sub_menu)
        {
            if(open)
            {
                m_itemm_mgr.Open(open_sub_menu);
            }
            else
            {
                m_itemm_mgr.Close();
            }

            _OpenFilter(open);

            // The callback is chosen from the item manager's state after Open or Close, not from
            // the requested direction.
            if(m_itemm_mgr.is_open)
            {
                if(m_menu_open_callback != null)
                {
                    m_menu_open_callback();
                }
            }
            else
            {
                if (m_menu_close_callback != null)
                {
                    m_menu_close_callback();
                }
            }
           
        }
        // 指定したメニュータブを表示
        public void OpenMainMenu(ITEM open_sub_menu)
        {
            // Always opens and selects the given sub-menu; the filter and the open callback follow
            // as in _OpenMainMenu.
            _OpenMainMenu(true, open_sub_menu);
        }

        // 閉じたり開いたり
        private void _OpenStatus(bool open)
        {
            // Calls Open or Close without checking the current state, unlike the filter and button
            // helpers.
            if(open)
            {
                m_status.Open();
            }
            else
            {
                m_status.Close();
            }
        }
        // ステータスを開く
        public void OpenStatus()
        {
            _OpenStatus(true);
        }
        // ステータスを閉じる
        public void CloseStatus()
        {
            _OpenStatus(false);
        }

        /// <summary>
        /// フレンド検索ウィンドウ生成コールバック
        /// </summary>
        /// <param name="window"></param>
        private void OnCreateFriendSearchWindow(GameObject window)
        {
            // A null window or a missing component leaves the field null, so the next
            // OpenFriendSearchWindow call starts a new creation.
            if (window == null)
            {
                return;
            }

            // コンポーネント取得
            this.m_friend_search_window = window.GetComponent<ui.friend.FriendSearchWindow>();
            if (this.m_friend_search_window == null)
            {
                return;
            }

            OnOpenFriendSearchWindow();
        }

        /// <summary>
        /// フレンド検索ウィンドウを開く
        /// </summary>
        public void OpenFriendSearchWindow()
        {
            // The window is created on first request and then reused; later requests only call
            // Open.
            if (this.m_friend_search_window == null)
            {
                // 同期で生成完了するが、挙動を扱うために非同期で生成
                UIMgr.create2DAsync("Cmn_WindowSearch01",
                                    Global.ANCHOR.C,
                                    Global.LAYER.N,
                                    this.OnCreateFriendSearchWindow,
                                    this);
            }
            else
            {
                OnOpenFriendSearchWindow();
            }
        }

        // フレンド検索ウィンドウを開いた時の処理
        private void OnOpenFriendSearchWindow()
        {
            this.m_friend_search_window.Open();
        }

        /// <summary>
        /// The previous-click callback runs first and can veto the click. When it allows the click,
        /// the menu toggles and then the decide sound plays.
        /// </summary>
        private void onClick_Menu()
        {
            // 呼ばれる前にtrueにしているのでfalseにする必要がある
            if (m_menu_click_prev_callback != null)
            {
                if (m_menu_click_prev_callback() == false)
                {
                    return;
                }
            }

            SwitchMenu();

            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);

        }

        // シーンチェンジ
        private void ChangeScene()
        {
            // Reached through rendition_start_callback, subscribed in Start. The scene-change
            // callback runs first, and then the menu closes, firing the close callback.
            if (m_menu_scene_change_callback != null)
            {
                m_menu_scene_change_callback();
            }
            CloseMenu();
        }

        /**
         * シーンセットアップ
         */
        public void SetupScene(scene.SCENE_ID scene_id)
        {
            // シーンによって開いている状態を決めないといけない
            switch (scene_id)
            {
                // Scenes not listed lose button, filter, bar and item manager through Hide.
                default:
                    // デフォルトは消す
                    Hide();
                    break;

                // The home scene is left untouched here; a comment in the code says the home page
                // scene opens the menu bar itself.
                case scene.SCENE_ID.SCENE_HOME:
                    // ホーム画面はマイページシーンがメニューバーを開かせるので開かせない

                    break;

                // These scenes get the menu button, the status panel and the menu bar. Button and
                // status open only if not already open. first is true, so the bar opens even
                // though the scene is not home.
                case scene.SCENE_ID.SCENE_STORY_SELECT:
                case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
                case scene.SCENE_ID.SCENE_FRIEND:
                case scene.SCENE_ID.SCENE_PROFILE_BG:
                case scene.SCENE_ID.SCENE_SHOP:
                case scene.SCENE_ID.SCENE_ITEMINVENTORY:
                case scene.SCENE_ID.SCENE_PRESENT:
                case scene.SCENE_ID.SCENE_TEAM_START_ONE:
                case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
                case scene.SCENE_ID.SCENE_PVP_START_NPC:
                case scene.SCENE_ID.SCENE_MISSION:
                case scene.SCENE_ID.SCENE_MENU:
                case scene.SCENE_ID.SCENE_PROFILE:
                case scene.SCENE_ID.SCENE_TEAMLOBBY:
                    // ステータスを表示
                    if(m_menu_btn_open == false)
                    {
                        OpenMenuBtn();
                    }
                    if(m_status.is_open == false)
                    {
                        OpenStatus();
                    }
                    // メニュー開かせる
                    _OpenMenuBar(true, true);
                    break;

                // These scenes get the button and the bar but not the status panel.
                case scene.SCENE_ID.SCENE_DECK:
                case scene.SCENE_ID.SCENE_CARDEXPFUSION:
                case scene.SCENE_ID.SCENE_CARDEVOFUSION:
                case scene.SCENE_ID.SCENE_CARDSELL:
                case scene.SCENE_ID.SCENE_CARDCL:
                case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
                case scene.SCENE_ID.SCENE_GACHA:
                    // メニューを開かせる
                    if(m_menu_btn_open == false)
                    {
                        OpenMenuBtn();
                    }                    
                    _OpenMenuBar(true, true);

                    break;

            }

            // The title is set up for every scene, including ones that were hidden by default.
            m_title.SetupScene(scene_id);
        }

        // 表示する必要があるかチェック（シーン遷移済みとかの問題で）
        public static bool IsCreate()
        {
            // 既に生成済みの場合は生成しない
            if(Menu.Instance != null)
            {
                // An existing instance means no new one is needed. A true result also needs a
                // scene manager and a scene in this list. SCENE_RESULT is listed here but falls to
                // SetupScene's default case, so a menu created there is hidden.
                return false;
            }

            if(TSingleton<scene.SimpleSceneMgr>.getInstance == null)
            {
                return false;
            }

            scene.SCENE_ID scene_id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id;
            switch (scene_id)
            {
                case scene.SCENE_ID.SCENE_HOME:
                case scene.SCENE_ID.SCENE_STORY_SELECT:
                case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
                case scene.SCENE_ID.SCENE_RESULT:
                case scene.SCENE_ID.SCENE_DECK:
                case scene.SCENE_ID.SCENE_CARDEXPFUSION:
                case scene.SCENE_ID.SCENE_CARDEVOFUSION:
                case scene.SCENE_ID.SCENE_CARDSELL:
                case scene.SCENE_ID.SCENE_FRIEND:
                case scene.SCENE_ID.SCENE_PROFILE_BG:
                case scene.SCENE_ID.SCENE_CARDCL:
                case scene.SCENE_ID.SCENE_SHOP:
                case scene.SCENE_ID.SCENE_ITEMINVENTORY:
                case scene.SCENE_ID.SCENE_PRESENT:
                case scene.SCENE_ID.SCENE_TEAM_START_ONE:
                case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
                case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
                case scene.SCENE_ID.SCENE_PVP_START_NPC:
                case scene.SCENE_ID.SCENE_MISSION:
                case scene.SCENE_ID.SCENE_MENU:
                case scene.SCENE_ID.SCENE_GACHA:
                case scene.SCENE_ID.SCENE_PROFILE:
                case scene.SCENE_ID.SCENE_TEAMLOBBY:
                    return true;
            }

            return false;
        }
    }
}
