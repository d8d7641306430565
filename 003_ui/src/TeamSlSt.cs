/*
 * Drives the team-battle boss selection screen: a page state steps from HOME to a list of boss
 * groups (LARGE_ITEM) and then to a list of difficulties (MIDDLE_ITEM). Selections are written
 * into the TeamBtMgr singleton, and later calls read the chosen group and boss back from it.
 * SetType and SetPage are the central steps: they reset the lists, background, back button and
 * tutorial scripts. Choosing a difficulty either fires me_next_callback or opens a key, BP or
 * error window. The popup windows are created asynchronously on first use and then cached in
 * fields for reuse.
 */
using System;
using proto;
using UnityEngine;
using tutorial;

public class TeamSlSt : TSceneBaseBehaviourSingleton<TeamSlSt>
{
    [SerializeField]
    private TeamSlStBackBtn m_back_btn;
    [SerializeField]
    private TeamSlStSwitchBtn m_siwtch_btn;
    [SerializeField]
    private TeamSlStLItemList m_large_item_list;
    [SerializeField]
    private TeamSlStMItemList m_middle_item_list;
    [SerializeField]
    private TeamSlStBackground m_bg = new TeamSlStBackground();

    /// <summary>
    /// Raised from NotifySelectMiddleItem when an unlocked boss is clicked and the current BP
    /// covers its cost.
    /// </summary>
    public event Action me_next_callback;
    /// <summary>
    /// Raised only when SetPage reaches PAGE.HOME, for example by notifyBack from the group list.
    /// </summary>
    public event Action me_back_callback;

    //-- Property ------------------------------------------
    public TeamSlSt.PAGE mp_page { get; private set; }

    //-- Field ---------------------------------------------
    private TeamSlStDropInfoWindow m_stage_info_window;
    private ui.cmn.CmnWindowItemUse m_item_use_window;
    private ui.cmn.CmnWindow02 m_boss_key_use_window;
    private ui.cmn.CmnWindow06 m_boss_key_not_have_window;
    /// <summary>
    /// List positions that SetPage passes to the lists when opening them. Initialize sets them only
    /// for a jump to a stage and resets them to 0 afterwards.
    /// </summary>
    private int m_start_large_idx = 0;
    private int m_start_middle_idx = 0;
    /// <summary>
    /// Group index whose background is currently shown. The value -1 forces the next
    /// NotifySelectLargeItem to redraw the background; SetType resets it to -1 after a type change.
    /// </summary>
    private int m_middle_item_idx = -1;
    /// <summary>
    /// Buff chosen by NotifySelectMiddleItem for a locked boss. The key windows and OnUnlockButton
    /// read it.
    /// </summary>
    private UserBuffCsvData m_select_buff_data = null;
    private Scriptor m_stage_select_scriptor;
    private Scriptor m_floor_select_scriptor;

    /// <summary>
    /// Destroys the cached stage-info and item-use windows. It resumes each tutorial script with
    /// pause(false) before releasing it and clearing the field.
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_stage_info_window != null)
        {
            GameObject.Destroy(m_stage_info_window.gameObject);
            m_stage_info_window = null;
        }
        if (m_item_use_window != null)
        {
            GameObject.Destroy(m_item_use_window.gameObject);
            m_item_use_window = null;
        }
        if (m_stage_select_scriptor != null)
        {
            m_stage_select_scriptor.pause(false);
            m_stage_select_scriptor.release();
            m_stage_select_scriptor = null;
        }
        if (m_floor_select_scriptor != null)
        {
            m_floor_select_scriptor.pause(false);
            m_floor_select_scriptor.release();
            m_floor_select_scriptor = null;
        }
        base.OnDestroy();
    }

    //-- Public --------------------------------------------
    public void Initialize()
    {
        SetType(TSingleton<TeamBtMgr>.getInstance.mp_boss_type);
        SetPage(TeamSlSt.PAGE.LARGE_ITEM, true);

        // A non-zero now_page_id from the scene manager is a stage to jump to. The search calls
        // below also store the found group and difficulty in TeamBtMgr.
        int go_to_stage_id = TSingleton<scene.SimpleSceneMgr>.getInstance.now_page_id;
        if (go_to_stage_id != 0)
        {
            long go_to = TSingleton<scene.SimpleSceneMgr>.getInstance.page_data;
            // The id names a boss group. The screen opens the difficulty list only when page_data
            // is 1; otherwise it stays on the group list with that group selected.
            if (TSingleton<TeamBtMgr>.getInstance.SearchBossGroupID(go_to_stage_id))
            {
                m_start_large_idx = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group_index;
                // The start index is set before SetType because SetType calls SetPage(LARGE_ITEM),
                // which opens the group list at m_start_large_idx.
                SetType(TSingleton<TeamBtMgr>.getInstance.mp_boss_type);
                NotifySelectLargeItem(m_start_large_idx, (go_to == 1));
            }
            else if (TSingleton<TeamBtMgr>.getInstance.SearchBossID(go_to_stage_id))
            {
                m_start_large_idx = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group_index;
                m_start_middle_idx = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_diff_index;
                SetType(TSingleton<TeamBtMgr>.getInstance.mp_boss_type);
                // The id names a single boss. Passing true moves to MIDDLE_ITEM, where SetPage
                // opens the difficulty list at m_start_middle_idx.
                NotifySelectLargeItem(m_start_large_idx, true);
            }
            // Indices go back to 0 so that later page changes open each list at its first entry,
            // not at the jump target.
            m_start_large_idx = 0;
            m_start_middle_idx = 0;
        }
    }

    public void ChangeType()
    {
        // Toggles the boss type: NORMAL becomes EVENT, and any other value becomes NORMAL.
        var type = (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
            ? TeamBtMgr.BOSS_TYPE.EVENT
            : TeamBtMgr.BOSS_TYPE.NORMAL;
        SetType(type);
    }

    public void Open()
    {
        // The screen wall is cleared only in the back button's open callback, so it stays up until
        // that button has finished opening.
        TSingleton<ScreenEffectMgr>.Instance.wall();

        m_bg.Open();
        m_back_btn.Open(() =>
        {
            TSingleton<ScreenEffectMgr>.Instance.clearWall();
        });

        // The switch button opens only when the feature bit tested here is set in the unlock
        // flags. Otherwise it stays closed.
        if ((TSingleton<GameMgr>.Instance.notification_info.unlock_feature_flag & 16384L) != 0L)
        {
            m_siwtch_btn.Open(null);
        }

        if (mp_page == TeamSlSt.PAGE.LARGE_ITEM)
        {
            m_large_item_list.Open(null);
        }
        else if (mp_page == TeamSlSt.PAGE.MIDDLE_ITEM)
        {
            m_middle_item_list.Open(null);
        }

        SetMenuTitle();
    }

    public void Close()
    {
        // On HOME the background is left as it is. Every other part is closed only if it reports
        // itself open.
        if (mp_page != TeamSlSt.PAGE.HOME)
        {
            m_bg.Close();
        }

        if (m_back_btn.is_open)
        {
            m_back_btn.Close(null);
        }
        if (m_siwtch_btn.is_open)
        {
            m_siwtch_btn.Close(null);
        }
        if (m_large_item_list.is_open)
        {
            m_large_item_list.Close(null);
        }
        if (m_middle_item_list.is_open)
        {
            m_middle_item_list.Close(null);
        }

        // Paused tutorial scripts are resumed here, so none stays halted after the screen closes.
        if (m_stage_select_scriptor != null)
        {
            m_stage_select_scriptor.pause(false);
        }
        if (m_floor_select_scriptor != null)
        {
            m_floor_select_scriptor.pause(false);
        }
    }

    public void NotifySelectLargeItem(int idx, bool is_click)
    {
        // Calls made while another page is shown are ignored, so list callbacks cannot change the
        // group selection from the wrong page.
        if (mp_page != TeamSlSt.PAGE.LARGE_ITEM)
        {
            return;
        }

        TSingleton<TeamBtMgr>.getInstance.SetBossSelectGroupIndex(idx);

        // The background is redrawn only when the group changes, using the group's first boss. For
        // example, selecting group 2 twice redraws once. bosses[0] requires the group to have at
        // least one boss.
        if (m_middle_item_idx != idx)
        {
            TeamBattleBossInfo boss_info = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group.bosses[0];
            if (TSingleton<TeamBtMgr>.Instance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
            {
                // NORMAL shows a stage background from bg_num; EVENT shows the enemy picture from
                // pictid.
                m_bg.bg_st.SetStage(boss_info.bg_num);
            }
            else 
            {
                m_bg.bg_en.SetEnemy(boss_info.pictid);
            }
            m_middle_item_idx = idx;
        }

        if (is_click)
        {
            SetPage(TeamSlSt.PAGE.MIDDLE_ITEM, true);
        }
    }

    public void NotifySelectMiddleItem(int idx, bool is_click)
    {
        if (mp_page != TeamSlSt.PAGE.MIDDLE_ITEM)
        {
            return;
        }

        // The difficulty index is stored on every call. Only a click goes on to the lock and BP
        // checks below.
        TSingleton<TeamBtMgr>.getInstance.SetBossSelectDiffIndex(idx);

        if (!is_click)
        {
            return;
        }

        TeamBattleBossInfo boss_info = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_info;
        // For a locked boss, the loop keeps the first buff that has data and whose required item
        // count the user owns.
        if (boss_info.IsLock())
        {
            m_select_buff_data = null;

            foreach (int buff_id in boss_info.user_buff_id)
            {
                UserBuffCsvData buff_data = TSingleton<UserBuffDataContainer>.getInstance.getUserBuffCsvData(buff_id);
                if (buff_data == null)
                {
                    continue;
                }

                int have_num = ServiceLocator<ItemCache>.Instance.GetHaveItemNumFromID(buff_data.itemid);
                if (have_num < buff_data.require_num)
                {
                    continue;
                }
                
                m_select_buff_data = buff_data;
                break;
            }

            if (m_select_buff_data == null)
            {
                // No affordable buff was found, so the first listed buff supplies the not-enough
                // text. This needs user_buff_id to have at least one entry.
                m_select_buff_data = TSingleton<UserBuffDataContainer>.getInstance.getUserBuffCsvData(boss_info.user_buff_id[0]);

                if (m_boss_key_not_have_window == null)
                {
                    // The wall covers the asynchronous load. The callback clears it before
                    // checking the result, so a failed load does not leave it up.
                    TSingleton<ScreenEffectMgr>.Instance.createWall();

                    UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
                    {
                        TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

                        if (obj == null)
                        {
                            return;
                        }

                        m_boss_key_not_have_window = obj.GetComponent<ui.cmn.CmnWindow06>();
                        if (m_boss_key_not_have_window != null)
                        {
                            OnOpenNotHaveBossKeyWindow();
                        }
                    }, this);
                }
                else
                {
                    OnOpenNotHaveBossKeyWindow();
                }
            }
            else
            {
                if (m_boss_key_use_window == null)
                {
                    TSingleton<ScreenEffectMgr>.Instance.createWall();

                    UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
                    {
                        TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

                        if (obj == null)
                        {
                            return;
                        }

                        m_boss_key_use_window = obj.GetComponent<ui.cmn.CmnWindow02>();
                        // The new window is hidden at once, so it does not show before
                        // OnOpenLockInfoWindow sets its texts and handlers and opens it.
                        obj.SetActive(false);

                        if (m_boss_key_use_window == null)
                        {
                            return;
                        }

                        OnOpenLockInfoWindow();
                    }, this);
                }
                else
                {
                    OnOpenLockInfoWindow();
                }
            }
        }
        else
        {
            int need_bp = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_info.bp_use;
            // Three BP cases. If bp_max is below the cost, the boss can never be afforded and an
            // error shows (max 10, cost 12). If current BP covers the cost, the screen moves on.
            // Otherwise the BP-heal item window opens (bp 5, max 10, cost 8).
            if (TSingleton<GameMgr>.Instance.user_info.bp_max < need_bp)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.getString(215, 500, 14), DialogMgr.ERROR_DIALOG_CB.CLOSE);
            }
            else if (TSingleton<GameMgr>.Instance.user_info.bp >= need_bp)
            {
                if (me_next_callback != null)
                {
                    me_next_callback();
                }
            }
            else if (m_item_use_window == null)
            {
                TSingleton<ScreenEffectMgr>.Instance.createWall();

                UIMgr.create2DAsync("Cmn_WindowItemUse", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
                {
                    TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

                    if (obj == null)
                    {
                        return;
                    }

                    m_item_use_window = obj.GetComponent<ui.cmn.CmnWindowItemUse>();
                    if (m_item_use_window != null)
                    {
                        m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
                    }
                }, this);
            }
            else
            {
                m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
            }
        }
    }

    public override void notifyBack()
    {
        // Steps back one page. From LARGE_ITEM this reaches HOME, where SetPage fires
        // me_back_callback; on HOME nothing happens.
        if (mp_page > TeamSlSt.PAGE.HOME)
        {
            SetPage(mp_page - 1, false);
        }
    }

    public void OpenStageInfoWindow(TeamBattleBossInfo boss_info)
    {
        // The stage-info window is created once, behind the wall, and reused on later calls.
        if (m_stage_info_window == null)
        {
            TSingleton<ScreenEffectMgr>.Instance.createWall();

            UIMgr.create2DAsync("TeamSlSt_StageInfo", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
            {
                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

                if (obj == null)
                {
                    return;
                }
                m_stage_info_window = obj.GetComponent<TeamSlStDropInfoWindow>();
                if (m_stage_info_window == null)
                {
                    return;
                }
                OnOpenStageInfoWindow(boss_info);
            }, this);
        }
        else
        {
            OnOpenStageInfoWindow(boss_info);
        }
    }

    //-- Private / Protected -------------------------------
    private void SetType(TeamBtMgr.BOSS_TYPE type)
    {
        // Resetting to -1 makes the next group selection redraw the background for the new type.
        m_middle_item_idx = -1;
        TSingleton<TeamBtMgr>.getInstance.SetBossType(type);
        m_bg.SetType();
        m_back_btn.SetType();
        m_siwtch_btn.SetType();
        m_large_item_list.SetType();
        m_middle_item_list.SetType();
        // Every type change returns the screen to the group list.
        SetPage(TeamSlSt.PAGE.LARGE_ITEM, true);

        if (m_stage_select_scriptor != null)
        {
            m_stage_select_scriptor.pause(false);
        }
        if (m_floor_select_scriptor != null)
        {
            m_floor_select_scriptor.pause(false);
        }
    }

    private void SetPage(TeamSlSt.PAGE next_page, bool is_first_page)
    {
        // Clamps the page into HOME..MIDDLE_ITEM, so a computed value such as mp_page - 1 cannot
        // leave the enum range.
        if (next_page < PAGE.HOME)
        {
            next_page = PAGE.HOME;
        }
        if (next_page > PAGE.MIDDLE_ITEM)
        {
            next_page = PAGE.MIDDLE_ITEM;
        }
        mp_page = next_page;

        // Paused tutorial scripts resume on every page change. A script that signals ScriptPause
        // is halted by OnScriptPause until the next page change, SetType or Close.
        if (m_stage_select_scriptor != null)
        {
            m_stage_select_scriptor.pause(false);
        }
        if (m_floor_select_scriptor != null)
        {
            m_floor_select_scriptor.pause(false);
        }

        switch (next_page)
        {
            case TeamSlSt.PAGE.HOME:
                if (me_back_callback != null)
                {
                    me_back_callback();
                }
                break;

            case TeamSlSt.PAGE.LARGE_ITEM:
                SetMenuTitle();
                m_back_btn.SetBtnSprite(TeamSlStBackBtn.TYPE.HOME);
                // The group list opens at m_start_large_idx and the difficulty list is hidden. For
                // NORMAL bosses the stage background zooms out.
                m_large_item_list.Open(m_start_large_idx, is_first_page);
                m_middle_item_list.Hide();

                if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
                {
                    m_bg.bg_st.ZoomOut(true);
                }

                // In solo mode the stage-select tutorial is started once and cached. runScript may
                // return null, so the handler is registered only on a returned script.
                if (TSingleton<TeamBtMgr>.Instance.mp_play_mode == TeamBtMgr.PLAY_MODE.SOLO)
                {
                    if (m_stage_select_scriptor == null)
                    {
                        m_stage_select_scriptor = TSingleton<TutorialMgr>.Instance.runScript(TutorialKind.TeamBt_SingleStageSelect);
                    }
                    if (m_stage_select_scriptor != null)
                    {
                        m_stage_select_scriptor.AddSignalFunc("ScriptPause", new ScriptorBase.SignalFunc(OnScriptPause));
                    }
                    if (m_floor_select_scriptor != null)
                    {
                        m_floor_select_scriptor.pause(false);
                    }
                }
                break;

            case TeamSlSt.PAGE.MIDDLE_ITEM:
                SetMenuTitle();
                m_back_btn.SetBtnSprite(TeamSlStBackBtn.TYPE.BACK);
                m_large_item_list.Hide();
                // The difficulty list opens at m_start_middle_idx. For NORMAL bosses the stage
                // background zooms in, the reverse of the group page.
                m_middle_item_list.Open(m_start_middle_idx);

                if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
                {
                    m_bg.bg_st.ZoomIn(true);
                }

                if (TSingleton<TeamBtMgr>.Instance.mp_play_mode == TeamBtMgr.PLAY_MODE.SOLO)
                {
                    if (m_floor_select_scriptor == null)
                    {
                        m_floor_select_scriptor = TSingleton<TutorialMgr>.Instance.runScript(TutorialKind.TeamBt_SingleFloorSelect);
                    }
                    if (m_floor_select_scriptor != null)
                    {
                        m_floor_select_scriptor.AddSignalFunc("ScriptPause", new ScriptorBase.SignalFunc(OnScriptPause));
                    }
                    if (m_stage_select_scriptor != null)
                    {
                        m_stage_select_scriptor.pause(false);
                    }
                }
                break;
        }
    }

    private void SetMenuTitle()
    {
        // On HOME no case matches, so the title stays None and the menu title is not changed.
        menu.Title title = menu.Title.None;
        switch (mp_page)
        {
            case TeamSlSt.PAGE.LARGE_ITEM:
                if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
                {
                    title = menu.Title.StageSelect_Normal;
                }
                else
                {
                    title = menu.Title.TeamSelectEnemy;
                }
                break;

            case TeamSlSt.PAGE.MIDDLE_ITEM:
                if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL)
                {
                    title = menu.Title.FloorSelect_Normal;
                }
                else
                {
                    title = menu.Title.TeamSelectEnemyDiff;
                }
                break;
        }

        if (title != menu.Title.None)
        {
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(title, true);
        }
    }

    private void OnOpenStageInfoWindow(TeamBattleBossInfo boss_info)
    {
        m_stage_info_window.gameObject.SetActive(true);
        // The stage name comes from the group selected in TeamBtMgr; floor, hint and reward cards
        // come from the boss passed in.
        m_stage_info_window.SetStageText(TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group.name);
        m_stage_info_window.SetFloorText(boss_info.difficulty);
        m_stage_info_window.SetNaviCommentText(boss_info.hint);
        m_stage_info_window.SetRewardCardID(ref boss_info.reward_cardids);
        m_stage_info_window.Open();
    }

    private void OnOpenLockInfoWindow()
    {
        ItemCsvData item_data = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(m_select_buff_data.itemid);
        m_boss_key_use_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 32));
        // buff_time_sec / 60 is integer division, so 5400 s shows as 90 minutes and 90 s shows as
        // 1. The body text also lists the item name, the required count and the owned count.
        m_boss_key_use_window.SetBodyText(StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 33, new object[] { m_select_buff_data.buff_time_sec / 60, item_data.name, m_select_buff_data.require_num , ServiceLocator<ItemCache>.Instance.GetHaveItemNumFromID(m_select_buff_data.itemid) }));
        m_boss_key_use_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 34));
        m_boss_key_use_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11));
        // Handlers are added on each open and removed by either button through
        // ClearLockInfoWindowEvents, so repeated opens do not stack them.
        m_boss_key_use_window.onLeftButtonFunc += OnUnlockButton;
        m_boss_key_use_window.onRightButtonFunc += OnCancelUnlockButton;
        m_boss_key_use_window.Open();
    }

    private void OnUnlockButton()
    {
        ClearLockInfoWindowEvents();
        // The window closes right after the request is sent, without waiting for a reply. On
        // success both lists refresh, and a negative res_code shows an error dialog.
        TSingleton<TeamBtMgr>.getInstance.UserBuffExecSend(m_select_buff_data.id, (data) =>
        {
            if (data.res_code < 0)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            }
            else
            {
                m_large_item_list.UpdateListItems();
                m_middle_item_list.UpdateListItems();
            }
        });
        m_boss_key_use_window.Close();
    }

    private void OnCancelUnlockButton()
    {
        ClearLockInfoWindowEvents();
        m_boss_key_use_window.Close();
    }

    private void ClearLockInfoWindowEvents()
    {
        m_boss_key_use_window.onLeftButtonFunc -= OnUnlockButton;
        m_boss_key_use_window.onRightButtonFunc -= OnCancelUnlockButton;
    }

    private void OnOpenNotHaveBossKeyWindow()
    {
        m_boss_key_not_have_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 30));
        m_boss_key_not_have_window.SetBodyText(StrTable.convTag(m_select_buff_data.not_enough_error_text));
        m_boss_key_not_have_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
        m_boss_key_not_have_window.onCenterButtonFunc += OnDecisionNotHaveBossKey;
        m_boss_key_not_have_window.Open();
    }

    private void OnDecisionNotHaveBossKey()
    {
        // The handler is removed before closing, so the next OnOpenNotHaveBossKeyWindow adds a
        // single subscription again.
        m_boss_key_not_have_window.onCenterButtonFunc -= OnDecisionNotHaveBossKey;
        m_boss_key_not_have_window.Close();
    }

    private void OnScriptPause(ScriptorBase scriptor)
    {
        // Halts the tutorial script that signalled. SetPage, SetType or Close resume it with
        // pause(false).
        scriptor.pause(true);
    }

    /// <summary>
    /// The order matters: notifyBack subtracts 1 from the page, and SetPage clamps to the
    /// HOME..MIDDLE_ITEM range.
    /// </summary>
    public enum PAGE
    {
        HOME = 0,
        LARGE_ITEM,
        MIDDLE_ITEM,
    };
}
