/*
 * Runs the options screen: an on/off sound switch with per-category volume sliders, a
 * push-notification switch sent to the server, a choice among unlocked navis, a full sound
 * download, and buttons for a web linking page, a help page and logout. DoInitialize loads four
 * helper windows in the background, each bracketed by InitWait and InitWaitEnd, and keeps them
 * hidden until needed. DoOpen reads saved settings from PlayerPrefs and GameMgr, fills the
 * controls and subscribes the toggle and picker handlers, and DoClose removes those same handlers.
 * A server change first replaces any earlier response handler on GameMgr, then sends the request.
 * Slider values are written to PlayerPrefs only by the close path.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using proto;

namespace menu
{
    public class OptionWindow : ui.cmn.CmnWindowBase {
        /// <summary> 音量 </summary>
        public enum Volume {
            On,
            Off,
        }

        /// <summary> プッシュ通知 </summary>
        public enum PushNotice {
            On,
            Off,
        }

        [SerializeField]
        private UISlider seVolumeSlider = null;
        [SerializeField]
        private UISlider voiceVolumeSlider = null;
        [SerializeField]
        private UISlider bgmVolumeSlider = null;

        [SerializeField]
        private ui.common.ToggleGroup volumeButtonGroup = null;     // 音量ボタングループ
        [SerializeField]
        private ui.common.ToggleGroup pushNoticeButtonGroup = null; // プッシュ通知ボタングループ

        [SerializeField]
        private UIButton soundsDownloadButton = null;               // ダウンロードボタン
        [SerializeField]
        private ui.common.SpriteLabelColorChange soundsDownloadButtonChange = null;

        [SerializeField]
        private UIButton openBridgeWebButton = null;

        [SerializeField]
        private UILabel selectedNaviLabel = null;   // 選択中のナビ名

        private ui.cmn.CmnWindow02 soundDownloadConfirmWindow = null;   // 全サウンドダウンロードの確認ウィンドウ
        private ui.cmn.CmnWindow06 naviChangeErrorWindow = null;        // ナビ変更エラーウィンドウ
        private ui.cmn.CmnWindow02 bridgeOpenConfirmWindow = null;      // Web連携を開くときの確認ウィンドウ
        private ui.cmn.CmnTextPickerWindow naviSelectWindow = null;     // 獲得しているナビ選択ウィンドウ

        /// <summary>
        /// False while the sound switch is Off; the slider handlers then leave SoundMgr's category
        /// volumes where OnChangeVolume put them.
        /// </summary>
        private bool isEnableSound = true;

        /// <summary>
        /// An index into unlockNaviIDArray, not a navi ID; DoOpen falls back to 0 when the current
        /// navi is not unlocked or has no data.
        /// </summary>
        private int selectedNaviIndex = 0;  // 選択中のナビのindex
        /// <summary>
        /// Navi IDs whose bit is set in the unlock flag, in ascending order, rebuilt on each
        /// DoOpen.
        /// </summary>
        private int[] unlockNaviIDArray;    // 入手しているナビのID配列

        private SoundMgr soundMgr;//サウンド管理

        /// <summary>
        /// The response handlers last added to GameMgr, taken off again before the next change adds
        /// its own, so one response runs only the latest change's handler.
        /// </summary>
        private Action<proto.CommonReceiveData> pushOptionChangeCallback;
        private Action<bool, UserInfo> naviSelectReceiveCallback;

        /// <summary>
        /// ナビ変更時に呼び出されるコールバック関数
        /// @param[in] navi_type 変更後のナビID
        /// </summary>
        public static event Action<Int32> OnChangeNaviIDFunc;

        /* ------------------------------------------------------------------------------------------------------ */
        /* methods                                                                                                */
        /* ------------------------------------------------------------------------------------------------------ */

        /// <summary>
        /// 初期化
        /// </summary>
        protected override bool DoInitialize() {
            this.soundMgr = ServiceLocator<SoundMgr>.Instance;
            //全DL確認ウィンドウ
            {
                // Each InitWait here is paired with exactly one InitWaitEnd in its callback,
                // whether or not the load succeeds.
                this.InitWait();
                UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N_TOP, (GameObject obj) => {
                    if (obj == null) {
                        this.InitWaitEnd();
                        return;
                    }

                    this.soundDownloadConfirmWindow = obj.GetComponent<ui.cmn.CmnWindow02>();
                    if (this.soundDownloadConfirmWindow != null) {
                        this.soundDownloadConfirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 1));               //「確認」
                        this.soundDownloadConfirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));           //「はい」
                        this.soundDownloadConfirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));         //「いいえ」

                        // Yes prepares SoundMgr's update and then switches to the download scene
                        // through pushNowAndChange.
                        this.soundDownloadConfirmWindow.onLeftButtonFunc += () => {
                            //サウンドダウンロード！
                            this.soundMgr.preparateUpdate();
                            TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0);
                        };

                        this.soundDownloadConfirmWindow.onRightButtonFunc += () => {
                            this.soundDownloadConfirmWindow.Close();
                        };
                    }

                    // The loaded window is hidden right away and shown later through its own Open.
                    obj.SetActive(false);
                    this.InitWaitEnd();
                }, this);
            }
            //ナビー変更エラーウィンドウ
            {
                this.InitWait();
                UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N_TOP, (GameObject obj) => {
                    if (obj == null) {
                        this.InitWaitEnd();
                        return;
                    }

                    this.naviChangeErrorWindow = obj.GetComponent<ui.cmn.CmnWindow06>();
                    if (this.naviChangeErrorWindow != null) {
                        this.naviChangeErrorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));					                    // 「からだ変更」
                        this.naviChangeErrorWindow.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 0)));   // 「からだが1つしかありません！
                                                                                                                                                // からだを変更することができないよ」
                        this.naviChangeErrorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));			        // 「OK」

                        this.naviChangeErrorWindow.onCenterButtonFunc += () => {
                            this.naviChangeErrorWindow.Close();
                        };
                    }
                    obj.SetActive(false);
                    this.InitWaitEnd();
                }, this);
            }

            //Web連携を開くときの確認ウィンドウ
            {
                this.InitWait();
                UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N_TOP, (GameObject obj) => {
                    if (obj == null) {
                        this.InitWaitEnd();
                        return;
                    }

                    this.bridgeOpenConfirmWindow = obj.GetComponent<ui.cmn.CmnWindow02>();
                    if (this.bridgeOpenConfirmWindow != null) {
                        this.bridgeOpenConfirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));				    // 「Web連携」
                        this.bridgeOpenConfirmWindow.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 10)));     // 「ゲーム外でもアカウント情報に
                                                                                                                                                    // アクセスできるWeb連携サービスを開きます。」
                        this.bridgeOpenConfirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));			            // 「OK」
                        this.bridgeOpenConfirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11));			        // 「キャンセル」

                        // OK goes to OnBridgeOpenConfirmOK, which opens the page only on the
                        // platforms it checks.
                        this.bridgeOpenConfirmWindow.onLeftButtonFunc += this.OnBridgeOpenConfirmOK;
                        this.bridgeOpenConfirmWindow.onRightButtonFunc += () => {
                            this.bridgeOpenConfirmWindow.Close();
                        };
                    }
                    obj.SetActive(false);
                    this.InitWaitEnd();
                }, this);
            }

            // ナビー選択ウィンドウ
            {
                this.InitWait();
                UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, (GameObject obj) => {
                    if (obj == null) {
                        this.InitWaitEnd();
                        return;
                    }
                    // Only the component is kept; DoOpen and DoClose add and remove
                    // OnDecisionNaviSelect on it each time this screen opens and closes.
                    this.naviSelectWindow = obj.GetComponent<ui.cmn.CmnTextPickerWindow>();
                    obj.SetActive(false);
                    this.InitWaitEnd();
                }, this);
            }

            return true;
        }

        /// <summary> 破棄 </summary>
        protected override void DoDestroy() {
            // Clearing the static event drops every outside subscriber, since the event is shared
            // across all instances.
            OnChangeNaviIDFunc = null;

            GameObject.Destroy(this.soundDownloadConfirmWindow.gameObject);
            GameObject.Destroy(this.naviChangeErrorWindow.gameObject);
            GameObject.Destroy(this.bridgeOpenConfirmWindow.gameObject);
        }


        /// <summary> 画面生成開始 </summary>
        protected override void DoOpen() {
            // A missing "Volume" key reads as On (0), and the stored int is also the index
            // selected in the volume group.
            int preefsVolume = PlayerPrefs.GetInt("Volume", (int)Volume.On);
            this.isEnableSound = (preefsVolume == (int)Volume.On) ? true : false;
            this.volumeButtonGroup.SetToggleState(preefsVolume, ui.common.ToggleState.Selected, false);

            //ナビー情報セッティング
            GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
            this.unlockNaviIDArray = CreateUnlockNaviIDArray(game_mgr.navi_unlock_flag);
            // Finds where the user's current navi_type sits among the unlocked IDs; -1 means it is
            // not unlocked and index 0 is used. For example, flag 0b1010 gives [1, 3], and
            // navi_type 3 gives index 1.
            this.selectedNaviIndex = Array.FindIndex(this.unlockNaviIDArray, (int id) => {
                return id == game_mgr.user_info.navi_type;
            });
            if (this.selectedNaviIndex == -1) {
                this.selectedNaviIndex = 0;
            }

            // ナビー情報取得
            NaviCsvData navi_data = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]);
            // If the selected navi has no data entry, the first unlocked navi is tried instead.
            if (navi_data == null) {
                this.selectedNaviIndex = 0;
                navi_data = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]);
            }
            this.selectedNaviLabel.text = navi_data.name;
            // ナビー情報セッティング

            int pushNotice = (game_mgr.push_option.enable_flag != 0) ? (int)PushNotice.On : (int)PushNotice.Off;
            // Any non-zero enable_flag selects On, and zero selects Off.
            this.pushNoticeButtonGroup.SetToggleState(pushNotice, ui.common.ToggleState.Selected, false);

            // グループのイベント登録
            this.volumeButtonGroup.OnGroupStateChangeFunc += this.OnChangeVolume;
            // Both handlers are subscribed after the initial SetToggleState calls, so those calls
            // cannot reach them; DoClose removes both.
            this.pushNoticeButtonGroup.OnGroupStateChangeFunc += this.OnChangePushNotice;

            // ピッカーのイベント登録
            this.naviSelectWindow.OnDecisionButtonFunc += this.OnDecisionNaviSelect;

            // Slider positions come from PlayerPrefs with full volume (1) as the default, and
            // OnCloseButton writes them back.
            seVolumeSlider.sliderValue = PlayerPrefs.GetFloat("SEVolume", 1f);
            voiceVolumeSlider.sliderValue = PlayerPrefs.GetFloat("VoiceVolume", 1f);
            bgmVolumeSlider.sliderValue = PlayerPrefs.GetFloat("BGMVolume", 1f);

            SoundMgr sm = ServiceLocator<SoundMgr>.Instance;
            // The download button and its look are enabled only while isUpdateSoundCpk returns
            // true.
            soundsDownloadButton.isEnabled = sm.isUpdateSoundCpk();
            if (soundsDownloadButton.isEnabled) {
                this.soundsDownloadButtonChange.widgetState = ui.common.WidgetState.Enabled;
            } else {
                this.soundsDownloadButtonChange.widgetState = ui.common.WidgetState.Disabled;
            }

            //ファイルサイズ（３Ｇ・ＷｉＦｉ）
            List<string> nameList = sm.getDownloadCandidateNameList(SoundMgr.DOWNLOAD_SOUND_MODE.ALL);
            float total_size = sm.getDownloadSoundFileSize(nameList);
            // The confirm text gets the 3G and Wi-Fi estimates for all candidate sound files, each
            // divided by 60 and rounded up, so 130 and 45 become 3 and 1.
            this.soundDownloadConfirmWindow.SetBodyText(StrTable.format(StrTable.MAIN_ID.OPTION, 0, 2, new object[] { Math.Ceiling(DownloadMgr.Reference3GTime(total_size) / 60), Math.Ceiling(DownloadMgr.ReferenceWifiTime(total_size) / 60) }));
        }

        /// <summary> 画面破棄開始 </summary>
        protected override void DoClose() {
            this.volumeButtonGroup.OnGroupStateChangeFunc -= this.OnChangeVolume;
            this.pushNoticeButtonGroup.OnGroupStateChangeFunc -= this.OnChangePushNotice;

            this.naviSelectWindow.OnDecisionButtonFunc -= this.OnDecisionNaviSelect;
        }

        /// <summary> 戻るボタン押下 </summary>
        protected override void DoNotifyBack() {
            // Back goes through the close-button path, so slider values are saved and the web view
            // is closed here too.
            this.OnCloseButton(null);
        }

        /// <summary> SE音量変更 </summary>
        /// <param name="volume">変更後音量</param>
        private void OnSEVolumeChange(float volume){
            // With the switch Off, slider moves are not sent to SoundMgr but the slider keeps its
            // value, which OnChangeVolume applies when sound is switched back On.
            if (this.isEnableSound == true) {
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.SE, volume);
            }
        }

        /// <summary> ボイス音量変更 </summary>
        /// <param name="volume">変更後音量</param>
        private void OnVoiceVolumeChange(float volume) {
            if (this.isEnableSound == true) {
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, volume);
            }
        }

        /// <summary> BGM音量変更 </summary>
        /// <param name="volume">変更後音量</param>
        private void OnBGMVolumeChange(float volume) {
            if (this.isEnableSound == true) {
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.BGM, volume);
            }
        }

        /// <summary>
        /// 閉じるボタン押下時
        /// </summary>
        /// <param name="button"></param>
        private void OnCloseButton(GameObject button) {
            // Slider values are saved only here; both the close button and back reach this method.
            PlayerPrefs.SetFloat("SEVolume", this.seVolumeSlider.sliderValue);
            PlayerPrefs.SetFloat("VoiceVolume", this.voiceVolumeSlider.sliderValue);
            PlayerPrefs.SetFloat("BGMVolume", this.bgmVolumeSlider.sliderValue);

            TSingleton<WebMgr>.getInstance.closeWeb();

            this.Close();
        }

        /// <summary>
        /// ボリュームの切り替えボタンの方向切り替え
        /// </summary>
        private void OnChangeVolume(ui.common.ToggleBase toggle, int index) {
            // The toggle index is stored as is under "Volume", where DoOpen reads it back.
            PlayerPrefs.SetInt("Volume", index);
            this.isEnableSound = (index == (int)Volume.On) ? true : false;
            // On restores each category from its slider, while Off sets all three to 0 without
            // moving the sliders.
            if (this.isEnableSound == true) {
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.SE, this.seVolumeSlider.sliderValue);
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, this.voiceVolumeSlider.sliderValue);
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.BGM, this.bgmVolumeSlider.sliderValue);
            } else {
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.SE, 0f);
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, 0f);
                this.soundMgr.setCategoryVolume(Sound.SOUND_CATEGORY.BGM, 0f);
            }
        }

        /// <summary>
        /// プッシュ通知の切り替えボタンの方向切り替え
        /// </summary>
        private void OnChangePushNotice(ui.common.ToggleBase toggle, int index) {

            // Off sends 0 and On sends POP_NOTICE_FLAG_ON; prev_push_notice holds the opposite
            // choice, used to put the toggle back if the server rejects the change.
            int push_enable_bit = 0;
            PushNotice prev_push_notice = PushNotice.On;
            // 有効化 or 無効化
            switch ((PushNotice)index) {
            case PushNotice.On:
                push_enable_bit = (int)pop_not_bit.POP_NOTICE_FLAG_ON;
                prev_push_notice = PushNotice.Off;
                break;
            case PushNotice.Off:
                push_enable_bit = 0;
                prev_push_notice = PushNotice.On;
                break;
            default:
                break;
            }

            // レスポンスコールバック指定
            TSingleton<GameMgr>.getInstance.onPushOptionChangeCallback -= this.pushOptionChangeCallback;
            // On an error response, the toggle returns to the previous choice and an error dialog
            // opens. On success, GameMgr's enable_flag takes the sent bit, which DoOpen reads on
            // the next open.
            this.pushOptionChangeCallback = (proto.CommonReceiveData cmn_data) => {
                if (cmn_data.res_code != (int)SV_ERR.NONE) {
                    //通信エラー
                    this.pushNoticeButtonGroup.SetToggleState((int)prev_push_notice, ui.common.ToggleState.Selected, true);
                    TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmn_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                    return;
                }

                TSingleton<GameMgr>.getInstance.push_option.enable_flag = push_enable_bit;

                return;
            };
            TSingleton<GameMgr>.getInstance.onPushOptionChangeCallback += this.pushOptionChangeCallback;

            // The native side is told the new on/off state at once, before the server answers.
            NativeUtility.updateFenvirioPushToken(push_enable_bit == 0 ? false : true);
            TSingleton<GameMgr>.getInstance.PushOptionChangeSend(push_enable_bit);
        }

        /// <summary>
        /// ナビー選択ウィンドウ 開く
        /// </summary>
        /// <param name="button"></param>
        private void OnOpenNaviSelect(GameObject button) {
            // ナビーが1つしかない時はエラーウィンドウ表示
            if (this.unlockNaviIDArray.Length <= 1) {
                // With one or no unlocked navi there is nothing to switch to, so the error window
                // opens instead of the picker.
                this.naviChangeErrorWindow.Open();
                return;
            }

            // IDs with no data entry are skipped when building the name list, and
            // selectedNaviIndex is passed as the picker's starting position.
            List<string> naviNameList = new List<string>();
            foreach (int id in this.unlockNaviIDArray) {
                NaviCsvData data = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(id);
                if(data == null) {
                    continue;
                }
                naviNameList.Add(data.name);
            }

            this.naviSelectWindow.OpenWithTextsAndIndex(naviNameList.ToArray(), selectedNaviIndex);
        }

        /// <summary>
        /// 取得しているナビの中から決定されたときのコールバック関数
        /// @param[in] index 使用するナビのインデックス
        /// </summary>
        private void OnDecisionNaviSelect(int index) {
            // 現在設定してるナビーと違っていたら送信 
            if (selectedNaviIndex == index) {
                // Picking the navi already in use sends nothing.
                return;
            }

            GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
            // The handler of an earlier selection still waiting for its response is taken off first.
            game_mgr.onNaviSelectReceiveCallback -= this.naviSelectReceiveCallback;
            // On failure the label is reset to the still-selected navi. On success
            // selectedNaviIndex moves to the picked index, the label and user_info.navi_type
            // follow, and OnChangeNaviIDFunc subscribers get the new ID.
            this.naviSelectReceiveCallback = (bool is_success, UserInfo user_info) => {
                if (is_success == false) {
                    this.selectedNaviLabel.text = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]).name;
                    return;
                }

                this.selectedNaviIndex = index;
                this.selectedNaviLabel.text = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]).name;
                // navi_type is an SByte, so the int ID from unlockNaviIDArray is narrowed to fit.
                user_info.navi_type = (SByte)this.unlockNaviIDArray[this.selectedNaviIndex];

                if (OnChangeNaviIDFunc != null) {
                    OnChangeNaviIDFunc((Int32)user_info.navi_type);
                }
            };
            game_mgr.onNaviSelectReceiveCallback += this.naviSelectReceiveCallback;
            // The ID sent is the unlocked navi at the position chosen in the picker.
            game_mgr.NaviSelectSend(this.unlockNaviIDArray[index]);
        }

        /// <summary>
        /// すべてのサウンドのダウンロードボタン
        /// </summary>
        /// <param name="button"></param>
        private void OnDownloadSounds(GameObject button) {
            this.soundDownloadConfirmWindow.Open();
        }

        //	Web連携を開くとき
        private void OnOpenBridgeWeb(GameObject button) {
            this.bridgeOpenConfirmWindow.Open();
        }

        //	Web連携を開く「はい」ボタンが押されたとき
        private void OnBridgeOpenConfirmOK() {

            //Web連携ページ起動!
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.OSXPlayer) {
                // Only iPhone, Android and the macOS editor or player open the page; any other
                // platform logs a warning and nothing opens.
                TSingleton<WebMgr>.getInstance.openWeb(Global.DALTALOR_BRIDGE_URL, false);
                return;
            }

            Dbg.LogWarning("WebMgr::initialize: error! un support platform");
        }

        /// <summary>
        /// ヘルプwebページを開く
        /// </summary>
        /// <param name="button"></param>
        private void OnOpenHelpPage(GameObject button) {
            // The help page address comes from the WEB string table entry for MYPAGE with sub
            // index 10.
            TSingleton<WebMgr>.getInstance.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, (int)TsnWebInfoChildIdx.MYPAGE, 10));
        }

        /// <summary>
        /// ログアウトボタン
        /// </summary>
        /// <param name="button"></param>
        private void OnLogout(GameObject button) {
            // ログアウト処理
            Global.Logout();
        }

        /// <summary> 削除処理 </summary>
        protected override void OnDestroy() {
            // アクション解除
            OnChangeNaviIDFunc = null;

            // The static event is cleared here as well, before the base teardown runs.
            base.OnDestroy();
        }

        /// <summary> ナビー解禁フラグからIDの数列を作成 </summary>
        /// <param name="unlock_flag">ナビーの入手フラグ</param>
        private int[] CreateUnlockNaviIDArray(Int64 unlock_flag) {
            // Each set bit i below MAX_NAVI_TYPE adds ID i, lowest first, so flag 0b10101 gives
            // [0, 2, 4] and flag 0 gives an empty array.
            List<int> list = new List<int>();
            for (Int32 i = 0; i < (Int32)TB_CONST.MAX_NAVI_TYPE; ++i) {
                // 1L keeps the shift 64-bit so that bits above 31 of the Int64 flag are tested.
                if ((unlock_flag & (1L << i)) != 0) {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

    }

}
