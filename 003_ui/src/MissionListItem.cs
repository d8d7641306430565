/*
 * Fills one row of a mission picker from the MissionInfo that the current Mission scene holds for
 * this row's index. It sets the title, progress, clear and received marks, the receive button,
 * reward icons and a remaining-time label. Awake reuses any card or item icon already under each
 * link slot, or loads one in the background, and the load callbacks run updateItem once no icon
 * entry is null. Awake also subscribes OnUpdateLimitTimeText to MissionMgr's time-change event,
 * and OnDestroy removes it. The two buttons hand this row's index to the Mission scene.
 */
using System;
using System.Linq;
using ui.common;
using UnityEngine;
using proto;
using ui.home;

/// <summary>
/// ミッション一覧ピッカーアイテム
/// </summary>
public class MissionListItem : DynamicPickerItem {

    [SerializeField]
    private UILabel missionNameLabel = null;        // ミッション名
    [SerializeField]
    private UILabel progressLabel = null;           // 進捗ラベル

    [SerializeField]
    private GameObject[] rewardItemIconLinks = null;  // 報酬アイテム−リンク

    [SerializeField]
    private GameObject clearIcon = null;            // クリアアイコン

    [SerializeField]
    private UILabel receiveLabel = null;            // 受領済みラベル
    [SerializeField]
    private UILabel limitTimeLabel = null;          // 有効期限ラベル
    [SerializeField]
    private GameObject receiveButton = null;        // 受領ボタン

    [SerializeField]
    private Transform[] cardLinkTransArray = null;      /// カードアイコンへのリンク配列
    [SerializeField]
    private Transform[] itemLinkTransArray = null;      /// アイテムアイコンへのリンク配列
    
    CardIcon20_00[] cardIcons;              /// 報酬カードアイコンリスト
    ItemIcon10_00[] itemIcons;              /// 報酬アイテムアイコンリスト

    /// <summary>
    /// 生成時に呼ばれる
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // The loop bound is the item array's length while the card array is indexed with the same
        // i, so both link arrays must hold the same number of slots.
        cardIcons = new CardIcon20_00[cardLinkTransArray.Length];
        itemIcons = new ItemIcon10_00[itemLinkTransArray.Length];
        for (int i = 0; i < itemLinkTransArray.Length; ++i) {
            int reward_idx = i;
            Transform link_trans = cardLinkTransArray[i];
            // An icon already among the slot's children is reused, and only an empty slot starts a
            // load.
            cardIcons[reward_idx] = link_trans.gameObject.GetComponentInChildren<CardIcon20_00>();
            if (cardIcons[reward_idx] == null) {
                UIMgr.create2DAsync("Card/Card20_00", link_trans,
                    (GameObject obj) => {
                        if (obj == null) return;
                        cardIcons[reward_idx] = obj.GetComponent<CardIcon20_00>();
                        foreach (Collider collider in obj.GetComponentsInChildren<Collider>()) {
                            collider.enabled = false;
                        }

                        // Loads finish in any order, so each callback redraws the row only when
                        // neither array still holds a null, and the last arrival triggers
                        // updateItem. With 3 slots and no icons present, the first five callbacks
                        // find a null and only the sixth calls updateItem. A failed load returns
                        // before this check and leaves its entry null.
                        if(cardIcons.Any(icon=>icon == null)==false && itemIcons.Any(icon => icon == null) == false) {
                            updateItem();
                        }
                    }, this);
            }

            link_trans = itemLinkTransArray[i];
            itemIcons[reward_idx] = link_trans.gameObject.GetComponentInChildren<ItemIcon10_00>();
            if (itemIcons[reward_idx] == null) {
                UIMgr.create2DAsync("Item/Item10_00", link_trans,
                    (GameObject obj) => {
                        if (obj == null) return;
                        itemIcons[reward_idx] = obj.GetComponent<ItemIcon10_00>();
                        foreach (Collider collider in obj.GetComponentsInChildren<Collider>()) {
                            collider.enabled = false;
                        }

                        if (cardIcons.Any(icon => icon == null) == false && itemIcons.Any(icon => icon == null) == false) {
                            updateItem();
                        }
                    }, this);
            }
        }
        // Every MissionMgr time change rewrites this row's remaining-time label.
        TSingleton<MissionMgr>.getInstance.OnTimeChangeFunc += this.OnUpdateLimitTimeText;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();

        // The handler is removed only while the MissionMgr instance still exists.
        if (TSingleton<MissionMgr>.getInstance != null) {
            TSingleton<MissionMgr>.getInstance.OnTimeChangeFunc -= this.OnUpdateLimitTimeText;
        }
    }

    /// <summary>
    /// 情報を更新する
    /// </summary>
    override protected bool updateItem() {
        // Returns false without touching the row when the current scene is not a Mission or has no
        // info for this index.
        Mission missionScene = TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene as Mission;
        if (missionScene == null) return false;

        MissionInfo missionInfo = missionScene.GetMissionInfo(index);
        if (missionInfo == null) return false;

        missionNameLabel.text = missionInfo.title;  // ミッション名

        // Any state other than RECEIVE counts as cleared here, which hides the progress label and
        // shows the clear icon.
        bool isClear = (missionInfo.state != (int)MISSION_STATE.RECEIVE);  // クリア判定

        // 進捗
        if (isClear) {
            // クリア済みの場合は進捗ラベルを非表示にする
            progressLabel.gameObject.SetActive(false);
        } else {
            progressLabel.gameObject.SetActive(true);

            // A show type that is neither NONE nor NUMBER leaves whatever text the label already
            // had.
            switch ((MISSION_PROGRESS_SHOW_TYPE)missionInfo.progress_show_type) {
            case MISSION_PROGRESS_SHOW_TYPE.NONE:
                progressLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);  // 「-」
                break;
            case MISSION_PROGRESS_SHOW_TYPE.NUMBER:
                // NUMBER passes progress_now, then progress_max, as the two format arguments.
                progressLabel.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 1, new object[] { missionInfo.progress_now, missionInfo.progress_max }); //残0/1
                break;
            default:
                break;
            }
        }

        // クリアアイコン
        clearIcon.SetActive(isClear);

        // 受領済みラベル
        receiveLabel.gameObject.SetActive(missionInfo.state == (int)MISSION_STATE.REWARD);

        // 受領ボタン
        receiveButton.SetActive(missionInfo.state == (int)MISSION_STATE.CLEAR);

        // The limit label is hidden for BASIC-tab missions and for missions in REWARD state;
        // OnUpdateLimitTimeText still rewrites its text either way.
        if (missionInfo.tab_type == (int)MISSION_TAB_TYPE.BASIC || missionInfo.state == (int)MISSION_STATE.REWARD) {
            limitTimeLabel.gameObject.SetActive(false);
        } else {
            limitTimeLabel.gameObject.SetActive(true);
        }

        // Same slot rule as the detail window: slots beyond the reward count are hidden, CARD and
        // CARD_STACK show the card icon, and other types show the item icon.
        for (int i = 0; i < itemLinkTransArray.Length; ++i) {
            if (i >= missionInfo.rewards.Length) {
                cardLinkTransArray[i].gameObject.SetActive(false);
                itemLinkTransArray[i].gameObject.SetActive(false);
                continue;   // 報酬数が足りないなら
            }


            RewardInfo reward = missionInfo.rewards[i];
            RewardDispSetter.SetRewardDisp(reward, itemIcons[i], cardIcons[i], true);
            switch ((REWARD_TYPE)reward.type) {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
                cardLinkTransArray[i].gameObject.SetActive(true);
                itemLinkTransArray[i].gameObject.SetActive(false);
                break;
            default:
                itemLinkTransArray[i].gameObject.SetActive(true);
                cardLinkTransArray[i].gameObject.SetActive(false);
                break;
            }
        }

        // Refreshes the remaining time at once instead of waiting for the next MissionMgr time
        // change.
        OnUpdateLimitTimeText();

        return true;
    }


    /// <summary>
    /// ミッション情報ボタン
    /// </summary>
    private void OnMissionDetailButton(GameObject button) {
        Mission missionScene = TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene as Mission;
        if (missionScene == null) return;

        // Does nothing unless the current scene is a Mission; the scene receives only this row's
        // index.
        missionScene.OpenMissionDetailWindow(this.index);
    }

    /// <summary>
    /// ミッション報酬受領ボタン
    /// </summary>
    private void OnMissionRewardReceiveButton(GameObject button) {
        Mission missionScene = TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene as Mission;
        if (missionScene == null) return;

        // Like the detail button, this does nothing outside a Mission scene and sends only the row
        // index.
        missionScene.SendMissionRewardReceive(this.index);
    }



    /// <summary>
    /// 有効期限ラベルテキスト更新
    /// </summary>
    private void OnUpdateLimitTimeText() {
        string limitTimeStr = string.Empty;

        Mission missionScene = TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene as Mission;
        if (missionScene == null) return;

        MissionInfo missionInfo = missionScene.GetMissionInfo(index);
        if (missionInfo == null) return;

        DateTime endDate = Global.UnixTime.FromUnixTime(missionInfo.clear_limit_time);
        // Both times are converted to local time before subtracting, giving the span left until
        // clear_limit_time by SVTime's clock.
        TimeSpan lastingTimeSpan = endDate.ToLocalTime() - TSingleton<SVTime>.getInstance.GetNow().ToLocalTime();  // 残存時間

        // Picks the largest unit with at least one whole unit and truncates. For example, 1 day 5
        // hours gives 1 in the day string, 59 minutes 30 seconds gives 59 in the minute string,
        // and anything under one second, including a past deadline, gives the expired string.
        if (lastingTimeSpan.TotalDays >= 1) {
            limitTimeStr = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 10, new object[] {(int)lastingTimeSpan.TotalDays});   // "残り{0}日"
        } else if (lastingTimeSpan.TotalHours >= 1) {
            limitTimeStr = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 11, new object[] { (int)lastingTimeSpan.TotalHours });   // "残り{0}時間"
        } else if (lastingTimeSpan.TotalMinutes >= 1) {
            limitTimeStr = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 12, new object[] { (int)lastingTimeSpan.TotalMinutes });   // "残り{0}分"
        } else if (lastingTimeSpan.TotalSeconds >= 1) {
            limitTimeStr = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 13, new object[] { (int)lastingTimeSpan.TotalSeconds });   // "残り{0}秒"
        } else {
            limitTimeStr = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 14);   // "期限切れ"
        }

        limitTimeLabel.text = limitTimeStr;
    }
}
