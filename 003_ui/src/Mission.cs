/*
 * Runs the mission screen. Awake subscribes to the manager's reward-result event and to both
 * toggle controls, and Start requests the mission list. The PretreatScene coroutine then waits
 * until the manager is no longer busy, plays the in-animation and selects tab index 1. Tab
 * changes, list-type changes and reward results all lead to UpdateDisplay. UpdateDisplay sizes the
 * picker from GetMissionInfos, which builds a fresh array each call by filtering the manager's
 * data on the current tab and list type. Picker items read their data through GetMissionInfo by
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using proto;
using scene;
using ui.common;
using UnityEngine;

public class Mission : SceneBaseBehaviour
{
    [SerializeField]
    private DynamicPicker missionList;
    [SerializeField]
    private ToggleGroup missionTypeToggleGroup;
    [SerializeField]
    private UILabel blankLabel;
    [SerializeField]
    private GameObject blankObject;
    [SerializeField]
    private ToggleSprite listStateChangeToggle;
    [SerializeField]
    private GameObject allReceiveButton;

    /// <summary>
    /// Shared manager singleton. OnDestroy deletes the instance, so mission data held there does
    /// not outlive this screen.
    /// </summary>
    private MissionMgr missionMgr;
    /// <summary>
    /// Collected once in Awake, so only the UI_InOut objects found at that moment take part in the
    /// in and out animations.
    /// </summary>
    private UI_InOut[] inout_list;
    private MissionDetailWindow missionDetailWindow;
    /// <summary>
    /// Starts at NotReceive, the first enum member, so the unreceived list shows until the list
    /// toggle becomes Selected.
    /// </summary>
    private ListType currentListType;
    /// <summary>
    /// Cast straight from the toggle index. Toggle indices must therefore match the tab_type ints
    /// that GetMissionInfos compares against.
    /// </summary>
    private MISSION_TAB_TYPE currentTabType;

    protected override void Awake()
    {
        base.Awake();
        this.missionMgr = TSingleton<MissionMgr>.Instance;
        this.missionMgr.OnMissionRewardReceiveFunc += this.OnMissionRewardReceive;
        this.inout_list = FindObjectsOfType<UI_InOut>();
        this.blankLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION);
        this.missionTypeToggleGroup.OnGroupStateChangeFunc += this.OnChangeToggleState;
        this.listStateChangeToggle.OnStateChangedFunc += this.OnListStateChange;
        // The detail window is created asynchronously and hidden at once. A null result leaves
        // missionDetailWindow unassigned.
        UIMgr.create2DAsync("Mission_InfoWindow", Global.ANCHOR.C, Global.LAYER.N, obj =>
        {
            if (obj == null)
            {
                return;
            }
            this.missionDetailWindow = obj.GetComponent<MissionDetailWindow>();
            obj.SetActive(false);
        }, this);
    }

    protected override void Start()
    {
        base.Start();
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_Mission00/Bg_Mission00", this);
        // The list request goes out before the coroutine starts. PretreatScene then checks the
        // manager's is_busy flag each frame before showing anything.
        this.missionMgr.MissionListShowSend();
        base.StartCoroutine(this.PretreatScene());
    }

    protected override void Update()
    {
        base.Update();
        this.missionMgr.UpdateMissionInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        TSingleton<MissionMgr>.delete();
        this.missionMgr = null;
    }

    /// <summary>
    /// Start never calls UpdateDisplay directly. The list is first filled only once a tab toggle
    /// reports the Selected state after this wait.
    /// </summary>
    private IEnumerator PretreatScene()
    {
        while (this.missionMgr.is_busy)
        {
            yield return null;
        }
        this.PlayUIAnimation(UI_InOut.ANIMATION.In);
        this.missionTypeToggleGroup.SetToggleState(1, ToggleState.Selected, true);
    }

    // プレゼントボタン
    private void OnPresentButton(GameObject button)
    {
        this.PlayUIAnimation(UI_InOut.ANIMATION.Out);
        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_PRESENT);
    }

    // ホームボタン
    private void OnHomeBackButton(GameObject button)
    {
        this.PlayUIAnimation(UI_InOut.ANIMATION.Out);
        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME);
    }

    private void PlayUIAnimation(UI_InOut.ANIMATION anim_type)
    {
        foreach (UI_InOut io in this.inout_list)
        {
            io.ChangeInOut(anim_type);
        }
    }

    private void OnChangeToggleState(ToggleBase toggle, int index)
    {
        // Only the Selected notification is handled. Any other state reported by the group returns
        // here without touching the list.
        if (toggle.toggleState != ToggleState.Selected)
        {
            return;
        }
        this.currentTabType = (MISSION_TAB_TYPE)index;
        this.UpdateDisplay((MISSION_TAB_TYPE)index, this.currentListType == ListType.Received);
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="tab_type"></param>
    /// <param name="is_received"></param>
    private void UpdateDisplay(MISSION_TAB_TYPE tab_type, bool is_received)
    {
        // The list content comes from the currentTabType and currentListType fields through
        // GetMissionInfos, so callers set those fields before calling.
        MissionInfo[] infos = this.GetMissionInfos();
        if (infos == null || infos.Length <= 0)
        {
            this.blankObject.SetActive(true);
            this.missionList.setItemCount(0);
        }
        else
        {
            this.blankObject.SetActive(false);
            this.missionList.setItemCount(infos.Length);
            this.missionList.updateItems();
            this.missionList.setItemIndex(0);
        }
        // The all-receive button is decided from missionInfos across every tab, not the filtered
        // list. For example, an empty current tab still shows the button when another tab holds a
        // mission with state 1.
        if (this.missionMgr.missionInfos == null)
        {
            return;
        }
        if (this.currentListType != ListType.NotReceive)
        {
            this.allReceiveButton.SetActive(false);
            return;
        }
        this.allReceiveButton.SetActive((from info in this.missionMgr.missionInfos
                                      select info.state).Any(state => state == 1));
    }

    /// <summary>
    /// The index counts positions in the filtered array, which is rebuilt on every call. Null comes
    /// back when there is no source array or the index is at or past its length.
    /// </summary>
    public MissionInfo GetMissionInfo(int index)
    {
        MissionInfo[] infos = this.GetMissionInfos();
        if (infos == null)
        {
            return null;
        }
        if (index >= infos.Length)
        {
            return null;
        }
        return infos[index];
    }

    private MissionInfo[] GetMissionInfos()
    {
        // Received selects the received array; NotReceive reads missionInfos.
        MissionInfo[] array = (this.currentListType != ListType.Received) ? this.missionMgr.missionInfos : this.missionMgr.receivedMissionInfos;
        if (array != null)
        {
            return (from info in ((IEnumerable<MissionInfo>)array)
                            where info.tab_type == (int)this.currentTabType
                            select info).ToArray();
        }
        return null;
    }

    private void OnListStateChange(ToggleBase toggle)
    {
        // The toggle's Selected state means the received list is being shown.
        this.currentListType = ((toggle.toggleState == ToggleState.Selected) ? ListType.Received : ListType.NotReceive);
        this.UpdateDisplay(this.currentTabType, toggle.toggleState != ToggleState.Selected);
    }

    public void OpenMissionDetailWindow(int index)
    {
        MissionInfo info = this.GetMissionInfo(index);
        if (info == null)
        {
            return;
        }
        this.missionDetailWindow.Open(info);
    }

    public void SendMissionRewardReceive(int index)
    {
        MissionInfo info = this.GetMissionInfo(index);
        if (info != null)
        {
            // Sends a one-element id array through the same request the bulk path uses.
            this.missionMgr.MissionRewardReceiveSend(new int[]
            {
                info.missionid
            });
        }
    }

    /// <summary>
    /// Collects every mission with state 1 across all tabs and caps the batch at
    /// Const.MISSION_REWARD_MULTI_RECV_MAX. For example, with a cap of 10 and 15 qualifying
    /// missions, the first 10 in array order are sent.
    /// </summary>
    private void OnMissionRewardAllReceiveSend()
    {
        MissionInfo[] missionInfos = this.missionMgr.missionInfos;
        if (missionInfos == null)
        {
            return;
        }
        IEnumerable<MissionInfo> source = (from info in ((IEnumerable<MissionInfo>)missionInfos)
                                           where info.state == 1
                                           select info).Take(Const.MISSION_REWARD_MULTI_RECV_MAX);
        // Count runs the query. When nothing qualifies, no request is sent.
        if (source.Count<MissionInfo>() <= 0)
        {
            return;
        }
        IEnumerable<int> source2 = from info in source
                                   select info.missionid;
        this.missionMgr.MissionRewardReceiveSend(source2.ToArray<int>());
    }

    // 報酬受け取り結果処理
    private void OnMissionRewardReceive(MissionRewardReceiveData receive_data)
    {
        // 表示更新
        this.UpdateDisplay(this.currentTabType, this.currentListType == ListType.Received);
        // 受け取ったメッセージダイアログ表示
        TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.MISSION, 0, 1), null, null);
    }

    /// <summary>
    /// Selects which manager array GetMissionInfos reads.
    /// </summary>
    private enum ListType
    {
        NotReceive,
        Received
    }
}
