/*
 * Runs the team battle lobby's room list. Open puts up a screen wall, opens the side, back and
 * update buttons, and searches with an empty password. RoomSearch(password) clears the list and
 * sends RoomShowSend through mp_master, reopening the list when the response arrives. RoomSearch()
 * with no arguments only queues a refresh, which Update carries out once SEARCH_UPDATE_TIME
 * seconds have passed since the last update. Leaving the scene goes through the next and back
 * callbacks, and the Menu callbacks set in Start are cleared on destroy or on a menu scene change.
 */
using UnityEngine;
using System;
using scene;
using proto;
using ui.common;
using ui.cmn;
using menu;

/// <summary>
/// TeamLob.
/// チームバトルロビー.
/// </summary>
public class TeamLo : TSceneBaseBehaviourSingleton<TeamLo>
{
    [SerializeField]
    private TeamLoRoomList m_list = null;
    [SerializeField]
    private TeamLoSideBtn m_side_btn = null;
    [SerializeField]
    private TeamLoBackBtn m_back_btn = null;
    [SerializeField]
    private TeamLoUpdateBtn m_update_btn = null;

    /// <summary>
    /// Kept so that queued refreshes and RoomEnter reuse the last searched password.
    /// </summary>
    private string m_search_password = string.Empty;
    /// <summary>
    /// true from the send in RoomSearch(password) until its response, and notifyBack is ignored
    /// meanwhile.
    /// </summary>
    private bool m_is_busy = false;
    /// <summary>
    /// Refreshed on every search response and on every queued refresh, so refreshes are spaced at
    /// least 3 seconds after the last update.
    /// </summary>
    private DateTime m_last_update_time = DateTime.Now;
    private readonly float SEARCH_UPDATE_TIME = 3f;
    private bool m_update_request = false;
    private Action m_next_callback, m_back_callback;
    private static Action s_static_callback;

    /// <summary>
    /// 次のシーンへのコールバック.
    /// </summary>
    public event Action me_next_callback { add { m_next_callback += value; } remove { m_next_callback -= value; } }
    /// <summary>
    /// 1つ前のシーンに戻るコールバック.
    /// </summary>
    public event Action me_back_callback { add { m_back_callback += value; } remove { m_back_callback -= value; } }

    public bool mp_is_open { get; private set; }
    /// <summary>
    /// Must be assigned before Open, RoomSearch or RoomEnter, all of which call RoomShowSend on it.
    /// </summary>
    public TeamStSearch mp_master { get; set; }

    protected override void OnDestroy()
    {
        ResetMenuCallback();
        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();
        SetMenuCallback();
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_Deck00/Bg_Deck00", this);
    }
    protected override void Update()
    {
        base.Update();
        if (m_update_request)
        {
            TimeSpan ts = DateTime.Now - m_last_update_time;
            // For example, if the last update was 1 second before the request, the search runs
            // about 2 seconds later. If it was 5 seconds earlier, the search runs on the next
            // frame.
            if (SEARCH_UPDATE_TIME <= ts.TotalSeconds)
            {
                RoomSearch(m_search_password);
                m_update_request = false;
                m_last_update_time = DateTime.Now;

                // Removes the wait wall raised by RoomSearch() when the refresh was queued.
                TSingleton<ScreenEffectMgr>.getInstance.clearWaitWall();
            }
        }
    }

    public override void notifyBack()
    {
        if (m_is_busy) { return; }
        // Back is also ignored while a refresh is queued, so the wait wall is not left behind.
        if (m_update_request) { return; }
        if (m_back_callback != null) { m_back_callback(); }
    }

    public void notifySelectRoom(int idx)
    {
        // The room index is stored in TeamBtMgr before the next-scene callback runs, so the next
        // scene can read it.
        TSingleton<TeamBtMgr>.getInstance.SetRoomIdx(idx);
        if (m_next_callback != null) { m_next_callback(); }
    }

    public void Open()
    {
        TSingleton<ScreenEffectMgr>.getInstance.wall();
        mp_is_open = true;
        TSceneBaseBehaviourSingleton<Menu>.Instance.title.SetTitle(menu.Title.TeamLobbyFriendSearch, true);
        m_side_btn.Open(null);
        m_back_btn.Open(null);
        // The wall raised above is cleared when the update button finishes opening, not when the
        // search started below completes.
        m_update_btn.Open(() =>
        {
            TSingleton<ScreenEffectMgr>.getInstance.clearWall();
        });

        RoomSearch(string.Empty);
    }

    public void Close()
    {
        mp_is_open =false;
        // Each part is closed only if it reports itself open.
        if (m_list.is_open) { m_list.Close(null); }
        if (m_side_btn.is_open) { m_side_btn.Close(null); }
        if (m_back_btn.is_open) { m_back_btn.Close(null); }
        if (m_update_btn.is_open) { m_update_btn.Close(null); }
    }

    /// <summary>
    /// ルーム検索.
    /// </summary>
    public void RoomSearch(string password)
    {
        // The old rooms are cleared and hidden so they are not shown while the new search is in
        // flight.
        m_list.SetItemCount(0);
        m_list.Hide();
        m_search_password = password;
        m_is_busy = true;
        mp_master.RoomShowSend(0, password, () =>
        {
            m_is_busy = false;
            // A finished search restarts the refresh interval as well.
            m_last_update_time = DateTime.Now;
            m_list.Open(null);
            m_list.SetItem();
        });
    }
    /// <summary>
    /// ルーム検索.
    /// </summary>
    public void RoomSearch()
    {
        // Requests repeated while one is queued are ignored, so only one wait wall is raised per
        // refresh.
        if(m_update_request) { return; }
        m_update_request = true;
        TSingleton<ScreenEffectMgr>.getInstance.waitWall();
    }

    public void RoomEnter(Action<bool> res_callback)
    {
        // Searches again by the selected room's bossid with the last password. If at least one
        // room comes back, index 0 is selected, which fires the next-scene callback, and
        // res_callback then receives true; otherwise it receives false.
        mp_master.RoomShowSend(TSingleton<TeamBtMgr>.getInstance.mp_select_room_info.bossid, m_search_password, () =>
        {
            int rooms = 0;
            
            // Missing search data or a missing rooms array count as zero rooms.
            if (TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data == null ||TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms == null)
            {
                rooms = 0;
            }
            else
            {
                rooms = TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms.Length;

            }
                    
            var room_list = rooms;
            if (0 < room_list)
            {
                notifySelectRoom(0);
                if (res_callback != null) { res_callback(true); }
            }
            else
            {
                if (res_callback != null) { res_callback(false); }
            }
        });
    }

    private void OnMenuOpen()
    {
        // The update button is hidden while the menu is open and reopened by OnMenuClose.
        m_update_btn.Close(null);
    }

    private void OnMenuClose()
    {
        m_update_btn.Open(null);
    }

    private void OnMenuSceneChg()
    {
        // Clears the callbacks on a menu scene change so Menu stops calling into this lobby.
        ResetMenuCallback();
    }

    private void SetMenuCallback()
    {
        if (TSceneBaseBehaviourSingleton<Menu>.Instance != null)
        {
            // These are plain assignments, so they replace any callbacks already set on Menu.
            // ResetMenuCallback sets them to null whether or not they still point here.
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_open_callback = OnMenuOpen;
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_close_callback = OnMenuClose;
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_scene_change_callback = OnMenuSceneChg;
        }
    }
    private void ResetMenuCallback()
    {
        if (TSceneBaseBehaviourSingleton<Menu>.Instance != null)
        {
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_open_callback = null;
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_close_callback = null;
            TSceneBaseBehaviourSingleton<Menu>.Instance.menu_scene_change_callback = null;
        }
    }
}
