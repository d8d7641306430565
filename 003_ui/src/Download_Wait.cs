/*
 * Shows a download-wait screen in one of three modes, chosen from the page data the scene manager
 * passes in, and leaves the scene once the work is done. Awake builds the mode object and
 * subscribes onDownloadComplete to the completion event. Start loads the background, starts the
 * mode, builds the message belt asynchronously and starts the DownloadMgr requests. Each frame,
 * Update drives the mode's display; once the mode reports completion, it invokes the completion
 * handlers and then sets the event to null. A download error clears the event instead. Closing
 * either pops the scene or, in patch-check mode, clears the cache first.
 */
using System.Collections;
using UnityEngine;

public class Download_Wait : SceneBaseBehaviour
{
    /// <summary>
    /// Panel shared by NormalMode and PatchCheckMode; they scale its Anm_Bar child as the progress
    /// bar and write status text into its UILabel.
    /// </summary>
    [SerializeField] private GameObject m_dl_info;
    [SerializeField] private GameObject m_mainte_info;
    /// <summary>
    /// Hidden in Awake and shown only by onDownloadComplete, so the user cannot close the screen
    /// before completion.
    /// </summary>
    [SerializeField] private GameObject m_close_button;
    /// <summary>
    /// Turned off, along with the swipe button, only when the download background fails to load.
    /// </summary>
    [SerializeField] private GameObject m_char_info;
    [SerializeField] private GameObject m_swip_button;

    /// <summary>
    /// Set from page_data in makeDetailMode; MAINTENANCE suppresses the finish belt in dispFinBand,
    /// and PATCH_CHECK changes what OnCloseButton does.
    /// </summary>
    private OpenMode m_mode;

    /// <summary>
    /// Stays null until the asynchronous create in setMessageBelt calls back with an object; while
    /// it is null, notifyBack will not leave the scene.
    /// </summary>
    private ui.cmn.CmnBeltWindow msg_belt;

    private DownloadDetailBase m_detail;

    /// <summary>
    /// Non-null while clearCacheObject is polling a cache clear, which stops OnCloseButton from
    /// starting a second clear.
    /// </summary>
    protected AsyncOperation m_async_operation = null;

    /// <summary>
    /// Multicast list of handlers that Update invokes once the mode reports completion; setting it
    /// to null after the call keeps the handlers from running again on later frames.
    /// </summary>
    public event System.Action OnDownloadCompleteFunc;

    /// <summary>
    /// Strategy for one mode: awake runs from Awake, start from Start, and update every frame.
    /// isDownloadComplete gates both the completion handlers and the back action.
    /// </summary>
    private interface DownloadDetailBase
    {
        void awake();

        void start();

        void update();

        bool isDownloadComplete();
    }

    private class MaintenanceMode : DownloadDetailBase
    {
        private GameObject obj;

        private UILabel mainte_text;

        public MaintenanceMode(GameObject _obj)
        {
            obj = _obj;
        }

        public void awake()
        {
        }

        public void start()
        {
            obj.SetActive(true);

            // The label is looked up and filled only on the first start, so repeated starts keep
            // the cached reference.
            if (mainte_text == null)
            {
                mainte_text = obj.GetComponentInChildren<UILabel>();
                mainte_text.text = StrTable.format(218, 0, 4); // メンテナンス中
            }
        }

        public void update()
        {
        }

        public bool isDownloadComplete()
        {
            // Nothing is downloaded in this mode, so the completion handlers run on the first
            // Update and the close button appears at once.
            return true;
        }
    }

    private class NormalMode : DownloadDetailBase
    {
        private GameObject obj;

        private Transform dl_bar;

        private UILabel dl_text;

        public NormalMode(GameObject _obj)
        {
            obj = _obj;
        }

        public void awake()
        {
        }

        public void start()
        {
            obj.SetActive(true);

            // Child lookups are cached; if Anm_Bar is missing, update skips all of its work,
            // including toggling the panel's visibility.
            if (dl_bar == null)
            {
                dl_bar = obj.transform.FindChild("Anm_Bar");
            }

            if (dl_text == null)
            {
                dl_text = obj.GetComponentInChildren<UILabel>();
            }

            ServiceLocator<SoundMgr>.Instance.startSoundCpkDownload();
        }

        public void update()
        {
            if (dl_bar != null)
            {
                // ダウンロード率
                float progress = getProgress();
                // Example: progress 0.427 while busy gives a bar x-scale of 0.427 and per = 42,
                // because the cast truncates. Once progress reaches 1 or the manager is idle, the
                // bar is drawn full and the ready text is shown.
                if (progress < 1.0f && DownloadMgr.Instance.is_busy)
                {
                    dl_bar.localScale = new Vector3(progress, 1.0f, 1.0f);

                    int per = (int)(progress * 100.0f);

                    if (dl_text != null)
                    {
                        dl_text.text = StrTable.format(218, 0, 0) // ダウンロード中
                                     + StrTable.format(218, 0, 1, per); // per% 完了
                    }
                }
                else
                {
                    dl_bar.localScale = Vector3.one;

                    if (dl_text != null)
                    {
                        dl_text.text = StrTable.format(218, 0, 3); // 準備完了しました。
                    }
                }

                // The panel stays visible only while DownloadMgr is busy; in the frame it becomes
                // idle, the ready text is written and the panel is hidden.
                if (!DownloadMgr.Instance.is_busy)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }

        private float getProgress()
        {
            return DownloadMgr.Instance.getProgress();
        }

        public bool isDownloadComplete()
        {
            // Completion depends only on the busy flag, not on the progress value, so an idle
            // manager counts as complete whatever its progress reads.
            if (DownloadMgr.Instance.is_busy)
            {
                return false;
            }

            return true;
        }
    }

    //パッチチェック用
    private class PatchCheckMode : DownloadDetailBase
    {
        /// <summary>
        /// Its per-frame display and completion test are the same as NormalMode's; the patch-check
        /// behaviour comes from OnCloseButton, which clears the cache instead of popping the scene.
        /// </summary>
        private GameObject obj;

        private Transform dl_bar;

        private UILabel dl_text;

        public PatchCheckMode(GameObject _obj)
        {
            obj = _obj;
        }

        public void awake()
        {
        }

        public void start()
        {
            obj.SetActive(true);

            if (dl_bar == null)
            {
                dl_bar = obj.transform.FindChild("Anm_Bar");
            }

            if (dl_text == null)
            {
                dl_text = obj.GetComponentInChildren<UILabel>();
            }

            ServiceLocator<SoundMgr>.Instance.startSoundCpkDownload();
        }

        public void update()
        {
            if (dl_bar != null)
            {
                // ダウンロード率
                float progress = getProgress();
                if (progress < 1.0f && DownloadMgr.Instance.is_busy)
                {
                    dl_bar.localScale = new Vector3(progress, 1.0f, 1.0f);

                    int per = (int)(progress * 100.0f);

                    if (dl_text != null)
                    {
                        dl_text.text = StrTable.format(218, 0, 0) // ダウンロード中
                                     + StrTable.format(218, 0, 1, per); // per% 完了
                    }
                }
                else
                {
                    dl_bar.localScale = Vector3.one;

                    if (dl_text != null)
                    {
                        dl_text.text = StrTable.format(218, 0, 3); // 準備完了しました。
                    }
                }

                if (!DownloadMgr.Instance.is_busy)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }

        private float getProgress()
        {
            return DownloadMgr.Instance.getProgress();
        }

        public bool isDownloadComplete()
        {
            if (DownloadMgr.Instance.is_busy)
            {
                return false;
            }

            return true;
        }
    }

    protected override void Awake()
    {
        // makeDetailMode must run before m_detail is used here and in Start. onDownloadComplete is
        // subscribed first, so it runs before handlers added later, such as dispFinBand.
        base.Awake();

        // モード作成
        makeDetailMode();
        m_detail.awake();

        m_close_button.SetActive(false);

        OnDownloadCompleteFunc += onDownloadComplete;
    }

    protected override void Start()
    {
        base.Start();

        // 背景
        try
        {
            // If the load throws, a fallback image is requested and the character and swipe-button
            // objects are hidden.
            TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Download00", "Bg_Download00/Bg_Download00", this);
        }
        catch (System.Exception e)
        {
            Debug.LogError("BG_Load_Failed --- Bg_Download00: " + e.Message);
            TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Download00/Bg_Download00", this);

            // キャラクター表示オフ
            m_char_info.SetActive(false);

            // スワイプボタンオフ
            m_swip_button.SetActive(false);
        }

        // モード始め
        m_detail.start();

        // msg_belt is normally null on the first Start, so the belt is created. Otherwise
        // dispFinBand is added only when the event has no handlers.
        if (msg_belt == null)
        {
            setMessageBelt();
        }
        else
        {
            if (OnDownloadCompleteFunc == null)
            {
                OnDownloadCompleteFunc += dispFinBand;
            }
        }

        // The Loader's pending callback is handed to DownloadMgr and then cleared on the Loader,
        // so it is not passed on again.
        DownloadMgr.Instance.startRequests(ServiceLocator<Loader>.Instance.download_complete_cb);
        ServiceLocator<Loader>.Instance.download_complete_cb = null;

        // ダウンロードエラー時は完了処理を行わない
        DownloadMgr.Instance.m_download_error_callback += delegate (string error_str)
        {
            // Removes every completion handler, so after an error neither the close button nor the
            // finish belt appears.
            OnDownloadCompleteFunc = null;
        };

        // クリア用オブジェクトのセット
        m_async_operation = null;
    }

    protected override void Update()
    {
        base.Update();
        m_detail.update();
        // Until the mode reports completion, only its display is updated.
        if (!m_detail.isDownloadComplete())
        {
            return;
        }

        if (null != OnDownloadCompleteFunc)
        {
            // Handlers subscribed after this call, such as dispFinBand from a late belt callback,
            // run on a later frame if the mode still reports completion.
            OnDownloadCompleteFunc();
            OnDownloadCompleteFunc = null;
        }
    }

    protected override void registAddScenes()
    {
        base.registAddScenes();
    }

    /// <summary>
    /// メッセージバンド設定
    /// </summary>
    private void setMessageBelt()
    {
        // 生成
        UIMgr.create2DAsync("Cmn_Belt", Global.getAnchor(Global.ANCHOR.C).transform, delegate (GameObject go)
        {
            // With no object, msg_belt stays null, the finish belt never shows and notifyBack
            // never pops.
            if (go == null)
            {
                return;
            }

            msg_belt = go.GetComponent<ui.cmn.CmnBeltWindow>();

            ui.common.AtlasSettings atlas = go.GetComponentInChildren<ui.common.AtlasSettings>();
            // When the belt has AtlasSettings, its text is set only after the atlas and then the
            // label are ready. Otherwise it is set immediately. In both paths the belt starts
            // hidden until dispFinBand shows it.
            if (atlas != null)
            {
                atlas.setAtlas(delegate ()
                {
                    ui.common.LabelSettings label = go.GetComponentInChildren<ui.common.LabelSettings>();
                    if (label != null)
                    {
                        label.setLabel(delegate ()
                        {
                            if (msg_belt != null)
                            {
                                // メッセージ設定
                                msg_belt.SetText(StrTable.getString(500, 0, 0));

                                // いったん閉じる
                                (msg_belt).gameObject.SetActive(false);

                                OnDownloadCompleteFunc += dispFinBand;
                            }
                        });
                    }
                });
            }
            else
            {
                // メッセージ設定
                msg_belt.SetText(StrTable.getString(500, 0, 0));

                // いったん閉じる
                (msg_belt).gameObject.SetActive(false);

                OnDownloadCompleteFunc += dispFinBand;
            }

        }, null);
    }

    /// <summary>
    /// 終わりましたバンドの表示
    /// </summary>
    private void dispFinBand()
    {
        // Shows and animates the belt in every mode except MAINTENANCE, and closes any open web
        // view at the same time.
        if (msg_belt != null && m_mode != OpenMode.MAINTENANCE)
        {
            (msg_belt).gameObject.SetActive(true);
            (msg_belt).animation.Play();

            if (TSingleton<WebMgr>.getInstance != null)
            {
                TSingleton<WebMgr>.getInstance.closeWeb();
            }
        }
    }

    /// <summary>
    /// モード作成
    /// </summary>
    private void makeDetailMode()
    {
        // page_data is cast to OpenMode; any unlisted value falls to the default case and gets
        // NormalMode.
        m_mode = (OpenMode)scene.SimpleSceneMgr.Instance.page_data;

        switch (m_mode)
        {
            case OpenMode.NORMAL:
                m_detail = new NormalMode(m_dl_info);
                break;

            case OpenMode.MAINTENANCE:
                m_detail = new MaintenanceMode(m_mainte_info);
                break;

            case OpenMode.PATCH_CHECK:
                m_detail = new PatchCheckMode(m_dl_info);
                break;

            default:
                m_detail = new NormalMode(m_dl_info);
                break;
        }
    }

    /// <summary>
    /// アプリケーション一時停止時に呼ばれる
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        Dbg.Log("OnApplication_Pasuse:" + pauseStatus);

        // Runs only on resume (pauseStatus false); pausing does nothing, and resuming hands the
        // current scene to pushNowAndChange with these arguments.
        if (!pauseStatus)
        {
            scene.SimpleSceneMgr.Instance.pushNowAndChange(
                0, 0, 0, 0,
                scene.SimpleSceneMgr.RENDITION.DEFAULT);
        }
    }

    /// <summary>
    /// インフォメーション表示
    /// </summary>
    public void onInfomationWeb()
    {
        // The information web view opens only on Android, iPhone and macOS editor or player; on
        // other platforms this does nothing.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            TSingleton<WebMgr>.getInstance.openWebInfo(true, false);
        }
    }

    /// <summary>
    /// 閉じるボタンを押した際の処理
    /// </summary>
    /// <param name="button"></param>
    private void OnCloseButton(GameObject button)
    {
        // NORMAL, MAINTENANCE and any other mode reinitialise assets and pop the scene.
        // PATCH_CHECK starts the cache clear unless one is already running.
        switch (m_mode)
        {
            default:
                TMonoBehaviourSingleton<App>.Instance.initializeAssets();
                scene.SimpleSceneMgr.Instance.pop(true);
                break;
            case OpenMode.PATCH_CHECK:
                if (m_async_operation == null)
                {
                    StartCoroutine(clearCacheObject());
                }
                break;
        }

    }

    /// <summary>
    /// キャッシュオブジェクトをクリア
    /// </summary>
    /// <returns></returns>
    private IEnumerator clearCacheObject()
    {
        // The operation is polled once per frame until isDone is set.
        m_async_operation = ServiceLocator<Loader>.getInstance.clearAllCache();
        while (!m_async_operation.isDone)
        {
            yield return null;
        }

        // After the clear, the next scene is chosen from save data: with no save data a fixed
        // scene id is set; otherwise the save is loaded, and a failed load opens an error dialog
        // handled by GameMgr.
        DataContainer.ClearRequest();

        // 初期化処理
        TMonoBehaviourSingleton<App>.Instance.initializeAssets();

        // クリア用オブジェクトのクリア
        m_async_operation = null;

        // ネクストシーンをセットする
        if (!TSingleton<SaveDataMgr>.getInstance.isExistSaveData())
        {
            scene.SimpleSceneMgr.Instance.setNextSceneID(1, 0, 2, scene.SimpleSceneMgr.RENDITION.DEFAULT);
        }
        else
        {
            if (!TSingleton<GameMgr>.getInstance.loadSaveData())
            {
                TSingleton<DialogMgr>.getInstance.openErrorDialog(
                    StrTable.format(StrTable.MAIN_ID.SAVEDATA, 0, 0), new ui.common.EventCallBack.callback(TSingleton<GameMgr>.getInstance.onErrorLoadSaveData));
            }
        }

        yield break;
    }

    protected override void OnDestroy()
    {
        // Closes any web view and unsubscribes onDownloadComplete; the unsubscribe has no effect
        // if Update or the error handler already cleared the event.
        base.OnDestroy();

        if (TSingleton<WebMgr>.getInstance != null)
        {
            TSingleton<WebMgr>.getInstance.closeWeb();
        }

        OnDownloadCompleteFunc -= onDownloadComplete;
    }

    /// <summary>
    /// First completion handler: closes the web view and reveals the close button.
    /// </summary>
    private void onDownloadComplete()
    {
        // web閉じる
        TSingleton<WebMgr>.getInstance.closeWeb();

        // 閉じるボタン出す
        m_close_button.SetActive(true);
    }

    public override void notifyBack()
    {
        // Back is ignored until the mode reports completion and the belt exists; after that it
        // takes the same path as the default close.
        if (!m_detail.isDownloadComplete())
        {
            return;
        }

        if(msg_belt == null)
        {
            return;
        }

        TMonoBehaviourSingleton<App>.Instance.initializeAssets();
        scene.SimpleSceneMgr.Instance.pop(true);
    }
}
