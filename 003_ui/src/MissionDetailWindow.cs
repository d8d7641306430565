/*
 * Shows one mission's title, description and rewards, and offers a challenge button that runs the
 * mission's command string. DoInitialize starts a background load of a card icon and an item icon
 * into every link slot. Open then fills the labels and, for each slot, shows either the card or
 * the item icon for that reward. The challenge handler reads the MissionInfo kept by Open, so Open
 * must run first.
 */
using ui.common;
using UnityEngine;
using proto;
using ui.home;

/// <summary>
/// ミッション詳細ウィンドウ
/// </summary>
public class MissionDetailWindow : ui.cmn.CmnWindowBase {

    [SerializeField]
    private UILabel titleLabel = null;         /// タイトルテキスト
    [SerializeField]
    private UILabel descriptLabel = null;      /// 説明テキスト
    [SerializeField]
    private UILabel rewardLabel = null;        /// 報酬ラベル

    [SerializeField]
    private GameObject challengeButton = null; ///　挑戦ボタンのゲームオブジェクト

    [SerializeField]
    private Transform[] cardLinkTransArray = null;     /// カードアイコンへのリンク配列
    [SerializeField]
    private Transform[] itemLinkTransArray = null;     /// アイテムアイコンへのリンク配列
    
    CardIcon20_00[] cardIcons;              /// 報酬カードアイコンリスト
    ItemIcon10_00[] itemIcons;              /// 報酬アイテムアイコンリスト

    private MissionInfo missionInfo;        /// ミッション情報  

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    protected override bool DoInitialize() {

        rewardLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 1, 0);//報酬

        // Both icon arrays are sized from their own link arrays, but the loop runs over the card
        // array's length and indexes the item array with the same i, so the two link arrays must
        // be the same length.
        cardIcons = new CardIcon20_00[cardLinkTransArray.Length];
        itemIcons = new ItemIcon10_00[itemLinkTransArray.Length];
        for (int i = 0; i < cardLinkTransArray.Length; ++i) {
            // Copied on each pass so each load callback writes into its own slot rather than the
            // loop's final index.
            int reward_idx = i;
            Transform link_trans = cardLinkTransArray[reward_idx];
            UIMgr.create2DAsync("Card/Card20_00", link_trans,
                (GameObject obj) => {
                    // A failed load returns here and leaves that array entry null.
                    if (obj == null) return;
                    cardIcons[reward_idx] = obj.GetComponent<CardIcon20_00>();
                    // Switching off every collider under the loaded icon keeps it from taking
                    // touch input.
                    foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
                        collider.enabled = false;
                }, this);

            link_trans = itemLinkTransArray[reward_idx];
            UIMgr.create2DAsync("Item/Item10_00", link_trans,
                (GameObject obj) => {
                    if (obj == null) return;
                    itemIcons[reward_idx] = obj.GetComponent<ItemIcon10_00>();
                    foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
                        collider.enabled = false;
                }, this);
        }

        return true;
    }

    /// <summary>
    /// オープン
    /// </summary>
    public void Open(MissionInfo mission_info) {

        missionInfo = mission_info;

        titleLabel.text = missionInfo.title;                    // タイトル
        descriptLabel.text = StrTable.convTag(missionInfo.description);              // 説明

        for (int i = 0; i < cardLinkTransArray.Length; ++i) {
            // Slots past the reward count hide both icons; with 2 rewards and 3 slots, slot 2 is
            // hidden entirely.
            if (i >= missionInfo.rewards.Length) {
                cardLinkTransArray[i].gameObject.SetActive(false);
                itemLinkTransArray[i].gameObject.SetActive(false);
                continue;   // 報酬数が足りないなら
            }

            RewardInfo reward = missionInfo.rewards[i];
            //報酬(カード・アイテム)
            RewardDispSetter.SetRewardDisp(reward, itemIcons[i], cardIcons[i], true);
            // CARD and CARD_STACK rewards show the slot's card icon and hide its item icon; every
            // other type does the reverse.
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

        // 未クリアか
        if (missionInfo.state != (int)MISSION_STATE.RECEIVE || string.IsNullOrEmpty(missionInfo.open_url)) {
            // The button appears only for a mission still in RECEIVE state whose open_url is
            // non-empty, since open_url is what the challenge handler runs.
            challengeButton.SetActive(false);
        } else {
            challengeButton.SetActive(true);
        }

        // The base Open runs only after every label and slot has been set.
        Open();
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    /// <param name="button"></param>
    private void OnCloseButton(GameObject button) {
        this.Close();
    }

    /// <summary>
    /// ミッションへ挑戦する
    /// </summary>
    /// <param name="button"></param>
    private void OnChallengeMissionButton(GameObject button) {
        // Uses the MissionInfo stored by the last Open, and the window closes right after the
        // command is issued.
        CommandExecutor.ExecCommand(missionInfo.open_url);
        this.Close();
    }
}
