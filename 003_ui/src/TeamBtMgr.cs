/*
 * Holds client-side team battle state and drives the request and reply exchange with the game
 * server and a separate battle server. Each ProtoMgr send stores the caller's callback in one
 * shared field, and the matching on... handler stores reply data only when res_code is SV_ERR.NONE
 * and then runs that stored callback, so a second request sent before the first reply replaces the
 * first callback. Show replies rebuild the per-type boss lists, the selection setters pick a type,
 * group and difficulty within them, and later sends read that selection. For room play, a create
 * or enter reply supplies battle server details used by BattleSvConnect and the battle server room
 * requests. Initialize must run first, since it creates the boss lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using proto_cl;
using System.Runtime.CompilerServices;

public class TeamBtMgr : TSingleton<TeamBtMgr>
{
    /// <summary>
    /// SOLO makes BattleSvConnect fail at once and picks the solo battle mode in GoToBattleScene;
    /// both room modes pick the multi battle mode.
    /// </summary>
    public enum PLAY_MODE
    {
        SOLO,
        ROOM_CREATE,
        ROOM_ENTER
    }
    public PLAY_MODE mp_play_mode { get; private set; }

    /// <summary>
    /// sizeof_BOSS_TYPE is a count, not a type: it sizes m_boss_list and bounds every loop over
    /// boss types, so a new type must be added before it.
    /// </summary>
    public enum BOSS_TYPE
    {
        NORMAL,
        EVENT,

        sizeof_BOSS_TYPE,
    }
    public BOSS_TYPE mp_boss_type { get; private set; }

    /// <summary>
    /// One list per BOSS_TYPE, indexed by the enum value; the slots stay null until Initialize
    /// fills them.
    /// </summary>
    private List<TeamBtBossData>[] m_boss_list = new List<TeamBtBossData>[(int)BOSS_TYPE.sizeof_BOSS_TYPE];
    /// <summary>
    /// Returns only the list of the current type, so every index-based lookup works within that
    /// type.
    /// </summary>
    public List<TeamBtBossData> mp_boss_list { get { return m_boss_list[(int)mp_boss_type]; } }

    /// <summary>
    /// The group and difficulty indexes point into mp_boss_list and the two objects below are
    /// resolved from them; the objects are null after a type change or when an index is out of
    /// range.
    /// </summary>
    public int mp_select_boss_group_index { get; private set; }
    public int mp_select_boss_diff_index { get; private set; }
    public TeamBattleBossGroupInfo mp_select_boss_group { get; private set; }
    public TeamBattleBossInfo mp_select_boss_info { get; private set; }

    /// <summary>
    /// Filled by TeamBattleSoloStartSend in slot order, one entry per partner slot.
    /// </summary>
    private List<PartnerInfo> m_select_partner_list = new List<PartnerInfo>();
    public List<PartnerInfo> mp_select_partner_list { get { return m_select_partner_list; } }

    private Action m_boss_data_update_callback;
    /// <summary>
    /// Raised by Update when at least one boss entry reports a change; the synchronized accessors
    /// lock on this instance while a handler is added or removed.
    /// </summary>
    public event Action me_boss_data_update_callback
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.m_boss_data_update_callback += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.m_boss_data_update_callback -= value; }
    }

    /// <summary>
    /// Set by SetRoomIdx from the last search reply; its roomid is used by both room enter
    /// requests.
    /// </summary>
    public TeamBattleRoomInfo mp_select_room_info { get; private set; }

    public long mp_room_id { get; set; }
    /// <summary>
    /// These room settings feed both room create requests; SetRoomIdx overwrites the limits and
    /// comment with those of a searched room, and a room search overwrites the password.
    /// </summary>
    public string mp_password { get; set; }
    public TEAMBATTLE_ROOM_TYPE mp_room_type { get; set; }
    public DECK_RANK mp_room_deck_rank_limit { get; set; }
    public int mp_room_hp { get; set; }
    public int mp_room_fame { get; set; }
    public string mp_room_comment { get; set; }

    /// <summary>
    /// Remembered by TeamBattleMultiRoomSearchSend and reused by both room enter requests, so a
    /// search has to come before entering a room.
    /// </summary>
    private sbyte m_deck_arthur_type;
    private sbyte m_deck_arthur_type_idx;

    public TeamBattleSoloShowReceiveData mp_solo_show_data { get; private set; }
    public TeamBattleSoloStartReceiveData mp_solo_start_data { get; private set; }
    public TeamBattleSoloEndReceiveData mp_solo_end_data { get; private set; }

    public TeamBattleMultiShowReceiveData mp_multi_show_data { get; private set; }
    public TeamBattleMultiRoomSearchReceiveData mp_multi_search_data { get; private set; }
    /// <summary>
    /// Host, port, auth token and signature from a room create or enter reply; BattleSvConnect and
    /// the battle server requests read it.
    /// </summary>
    private BattleSvInfo mp_battlesv { get; set; }
    /// <summary>
    /// Each busy flag is set when its request goes out and cleared in the matching reply handler.
    /// </summary>
    public bool mp_is_busy_multi_enter { get; private set; }
    public bool mp_is_busy_room_enter_req { get; private set; }
    public bool mp_is_busy_multi_room_create_req { get; private set; }

    /// <summary>
    /// Continue allowances copied from a solo start, room create or room enter reply; the remaining
    /// count is also refreshed by a continue reply.
    /// </summary>
    public bool mp_is_unlimited_free_continue { get; private set; }
    public int mp_unlimited_free_continue_lv { get; private set; }
    public int mp_free_continue_remain { get; set; }

    public bool mp_is_busy_connect { get; private set; }
    /// <summary>
    /// Single slot shared by all ProtoMgr requests here, so only the latest caller's callback runs
    /// when a reply arrives.
    /// </summary>
    private Action<CommonReceiveData> m_recv_callback;
    /// <summary>
    /// Holds the connect callback; the string variant below holds the battle server room request
    /// callback.
    /// </summary>
    private Action<bool> m_res_callback;
    private Action<int, string> m_res_str_callback;

    /// <summary>
    /// Resets mode, boss type, some room settings and two busy flags, and replaces both boss lists
    /// with empty ones; it returns true in every case. The selection, mp_room_hp, mp_room_fame and
    /// the room request busy flags keep their values.
    /// </summary>
    public bool Initialize(PLAY_MODE mode)
    {
        this.mp_play_mode = mode;

        this.mp_boss_type = BOSS_TYPE.NORMAL;

        this.mp_password = string.Empty;
        this.mp_room_type = TEAMBATTLE_ROOM_TYPE.NORMAL;
        this.mp_room_deck_rank_limit = DECK_RANK.F;

        this.mp_is_busy_multi_enter = false;
        this.mp_is_busy_connect = false;

        this.mp_room_comment = string.Empty;

        // A fresh list per type drops any boss data left from a previous session.
        for (BOSS_TYPE boss_type = BOSS_TYPE.NORMAL; boss_type < BOSS_TYPE.sizeof_BOSS_TYPE; ++boss_type)
        {
            this.m_boss_list[(int)boss_type] = new List<TeamBtBossData>();
        }

        return true;
    }

    /// <summary>
    /// Calls Update on every entry of the current type's list without stopping at the first change,
    /// then raises the update event once if any call returned true; an empty list raises nothing.
    /// </summary>
    public void Update()
    {
        int count = 0;
        foreach (TeamBtBossData data in this.mp_boss_list)
        {
            if (data.Update())
            {
                count++;
            }
        }

        if (0 < count && this.m_boss_data_update_callback != null)
        {
            this.m_boss_data_update_callback();
        }

    }

    // ボスタイプ切り替え
    public void SetBossType(BOSS_TYPE boss_type)
    {
        // The selection goes back to group 0, difficulty 0 with null objects, since indexes from
        // the old type mean nothing in the new list; Update then runs over the new type's entries.
        this.mp_boss_type = boss_type;

        // 選択されているボスグループ情報をリセット
        this.mp_select_boss_group_index = 0;
        this.mp_select_boss_diff_index = 0;
        this.mp_select_boss_group = null;
        this.mp_select_boss_info = null;

        Update();
    }

    // グループイコン選択
    public void SetBossSelectGroupIndex(int idx)
    {
        // Choosing a group resets the difficulty to 0 and leaves the boss null until
        // SetBossSelectDiffIndex runs; the group is null when idx is at or past the list count.
        this.mp_select_boss_group_index = idx;
        this.mp_select_boss_diff_index = 0;
        this.mp_select_boss_info = null;

        this.mp_select_boss_group = GetBossGroupSelectIdx(this.mp_select_boss_group_index);
    }

    // 難易度選択
    public void SetBossSelectDiffIndex(int idx)
    {
        // Resolves through the stored group index, so SetBossSelectGroupIndex must come first:
        // group 1 with idx 2 reads mp_boss_list[1].mp_group_info.bosses[2], or null when either
        // index is too large.
        this.mp_select_boss_diff_index = idx;

        this.mp_select_boss_info = GetBossInfo(this.mp_select_boss_group_index, this.mp_select_boss_diff_index);
    }

    // 選択部屋決定
    public void SetRoomIdx(int idx)
    {
        // Reads the last room search reply, so idx must be within its rooms array. The room's
        // first boss becomes the selected boss and its requirements replace the local room
        // settings; the group and difficulty indexes are left unchanged.
        this.mp_select_room_info = TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms[idx];

        this.mp_select_boss_group = this.mp_select_room_info.boss_group;
        this.mp_select_boss_info = this.mp_select_room_info.boss_group.bosses[0];
        this.mp_room_deck_rank_limit = (DECK_RANK)this.mp_select_room_info.need_deck_rank;
        this.mp_room_hp = this.mp_select_room_info.need_hp;
        this.mp_room_fame = this.mp_select_room_info.need_fame;
        this.mp_room_comment = this.mp_select_room_info.comment;
    }

    /// <summary>
    /// Scans types in enum order, then groups in list order, and selects the first group whose
    /// boss_groupid matches, leaving the difficulty at 0 with no boss chosen; with no match it
    /// returns false and the selection is unchanged.
    /// </summary>
    public bool SearchBossGroupID(int group_id)
    {
        for (BOSS_TYPE boss_type = BOSS_TYPE.NORMAL; boss_type < BOSS_TYPE.sizeof_BOSS_TYPE; ++boss_type)
        {
            List<TeamBtBossData> boss_list = this.m_boss_list[(int)boss_type];

            for (int i = 0, max = boss_list.Count; i < max; i++)
            {
                TeamBattleBossGroupInfo group_info = boss_list[i].mp_group_info;
                if (group_info.boss_groupid == group_id)
                {
                    this.SetBossType(boss_type);
                    this.SetBossSelectGroupIndex(i);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Matches bossid at the difficulty level; on a hit type, group and difficulty are set in that
    /// order, because each setter resets or reads what the one before it set.
    /// </summary>
    public bool SearchBossID(int boss_id)
    {
        for (BOSS_TYPE boss_type = BOSS_TYPE.NORMAL; boss_type < BOSS_TYPE.sizeof_BOSS_TYPE; ++boss_type)
        {
            List<TeamBtBossData> boss_list = this.m_boss_list[(int)boss_type];

            for (int i = 0, max = boss_list.Count; i < max; i++)
            {
                TeamBattleBossGroupInfo group_info = boss_list[i].mp_group_info;
                for (int j = 0, d_max = group_info.bosses.Length; j < d_max; j++)
                {
                    TeamBattleBossInfo diff_info = group_info.bosses[j];
                    if (diff_info.bossid == boss_id)
                    {
                        this.SetBossType(boss_type);
                        this.SetBossSelectGroupIndex(i);
                        this.SetBossSelectDiffIndex(j);

                        return true;
                    }
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------------
    //ソロ Start
    //--------------------------------------------------------------------------------
    public void TeamBattleSoloShowSend(Action<CommonReceiveData> callback)
    {
        // The show request has no fields; the reply arrives in onTeamBattleSoloShow.
        this.m_recv_callback = callback;

        TeamBattleSoloShowSendData data = new TeamBattleSoloShowSendData();

        ProtoMgr.Instance.TeamBattleSoloShowSend(data);
    }

    /// <summary>
    /// On success stores the reply and rebuilds both boss lists; the callback runs on failure too,
    /// so callers must check res_code.
    /// </summary>
    public void onTeamBattleSoloShow(ref TeamBattleSoloShowReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            this.mp_solo_show_data = data;

            //--- ボス情報設定
            this.SetBossInfo(ref data.normal_groups, ref data.event_groups);
        }

        this.m_recv_callback(cmndata);
    }

    /// <summary>
    /// partnaers needs at least Const.TEAMBATTLE_OTHER_MEMBER_MAX entries, and a boss must already
    /// be selected, since its bossid is sent.
    /// </summary>
    public void TeamBattleSoloStartSend(
        sbyte deck_arthur_type
        , sbyte deck_arthur_type_idx
        , ref TeamSlPl.PartnerData[] partnaers
        , Action<CommonReceiveData> callback
        )
    {
        this.m_recv_callback = callback;

        // Each slot's selection info is sent as it is, whether the slot holds a friend or a
        // helper.
        PartnerDeckSelectInfo[] partner_deck_selects = new PartnerDeckSelectInfo[Const.TEAMBATTLE_OTHER_MEMBER_MAX];
        int i = 0;
        for (; i < Const.TEAMBATTLE_OTHER_MEMBER_MAX; i++)
        {
            partner_deck_selects[i] = partnaers[i].select_info;
        }

        // Rebuilt on every start so the list matches the slots sent in this request.
        this.m_select_partner_list.Clear();
        for (i = 0; i < Const.TEAMBATTLE_OTHER_MEMBER_MAX; i++)
        {
            if (partnaers[i].partner != null)
            {
                // フレンド
                this.m_select_partner_list.Add(partnaers[i].partner);
            }
            else
            {
                // ヘルパー
                UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
                // A slot without a partner becomes a PartnerInfo built from the slot's own stats
                // plus the local user's id, level and comment, marked FRIEND_STATE.OTHER with
                // get_fp 0.
                PartnerInfo partner_info = new PartnerInfo();

                partner_info.userid = user_info.userid;
                partner_info.name  = partnaers[i].name;
                partner_info.lv = user_info.lv;
                partner_info.arthur_type = partnaers[i].select_info.arthur_type;
                partner_info.job_type = partnaers[i].job_type;
                partner_info.hp = partnaers[i].hp;
                partner_info.atkp = partnaers[i].atkp;
                partner_info.intp = partnaers[i].intp;
                partner_info.mndp = partnaers[i].mndp;
                partner_info.deck_rank = partnaers[i].deck_rank;
                partner_info.get_fp = 0;
                partner_info.comment = user_info.comment;
                partner_info.is_friend = (sbyte)FRIEND_STATE.OTHER;

                partner_info.leader_card = new PartnerCardInfo();
                partner_info.leader_card.cardid = partnaers[i].leader_card.cardid;
                partner_info.leader_card.lv = partnaers[i].leader_card.lv;
                partner_info.leader_card.skill_lv = partnaers[i].leader_card.skill_lv;
                partner_info.leader_card.love = partnaers[i].leader_card.love;

                this.m_select_partner_list.Add(partner_info);
            }
        }

        TeamBattleSoloStartSendData data = new TeamBattleSoloStartSendData();

        data.bossid = this.mp_select_boss_info.bossid;
        data.deck_arthur_type = deck_arthur_type;
        data.deck_arthur_type_idx = deck_arthur_type_idx;
        data.partner_deck_selects = partner_deck_selects;

        ProtoMgr.Instance.TeamBattleSoloStartSend(data);
    }

    /// <summary>
    /// On success fills in partner user ids, keeps the reply and copies the continue allowances,
    /// then always calls back.
    /// </summary>
    public void onTeamBattleSoloStart(ref TeamBattleSoloStartReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            // For each partner deck in the reply, only the first list entry with the same
            // arthur_type takes its userid.
            foreach (PartnerDeckInfo deck_info in data.partner_deck)
            {
                int size = this.m_select_partner_list.Count;

                for (int i = 0; i < size; i++)
                {
                    if (deck_info.arthur_type == this.m_select_partner_list[i].arthur_type)
                    {
                        // userid設定
                        this.m_select_partner_list[i].userid = deck_info.userid;

                        break;
                    }
                }
            }

            this.mp_solo_start_data = data;

            // Any nonzero value in the reply means unlimited free continues.
            this.mp_is_unlimited_free_continue = (data.is_unlimited_free_continue != 0);
            this.mp_unlimited_free_continue_lv = data.unlimited_free_continue_lv;
            this.mp_free_continue_remain = data.free_continue_remain;
        }

        this.m_recv_callback(cmndata);
    }


    // コンティニュー
    public void TeamBattleSoloContinueSend(Action<CommonReceiveData> callback)
    {
        this.m_recv_callback = callback;

        // A free continue sends nothing: the callback gets a locally built success at once, and
        // onTeamBattleSoloContinue does not run, so coins and the remaining count stay as they
        // were.
        if (TSingleton<battle.BattleMgr>.getInstance.continue_mode == battle.CONTINUE_MODE.FREE)
        {
            if (this.m_recv_callback != null)
            {
                CommonReceiveData data = new CommonReceiveData();

                data.res_code = (int)SV_ERR.NONE;
                data.res_str = string.Empty;

                this.m_recv_callback(data);
            }

            return;
        }


        TeamBattleSoloContinueSendData send_data = new TeamBattleSoloContinueSendData();

        // A paid continue sends the next battle index (battle_idx + 1, so 2 when at index 1), the
        // input commands and the enemy dead bits from BattleMgr.
        send_data.pay_type = (sbyte)PAY_TYPE.COIN;
        send_data.progress = TSingleton<battle.BattleMgr>.getInstance.battle_idx + 1;
        send_data.input_cmd = TSingleton<battle.BattleMgr>.getInstance.function.getInputCmds();
        send_data.enemy_dead_bit = TSingleton<battle.BattleMgr>.getInstance.function.getEnemyDeadBits();

        ProtoMgr.Instance.ignore_network_error = true;

        ProtoMgr.Instance.TeamBattleSoloContinueSend(send_data);
    }

    /// <summary>
    /// On success updates the coin balances and remaining free continues and has BattleMgr
    /// recompute its continue mode; the callback runs either way.
    /// </summary>
    public void onTeamBattleSoloContinue(ref TeamBattleSoloContinueReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            TSingleton<GameMgr>.getInstance.setUserInfoCoin(data.coin, data.coin_free);

            this.mp_free_continue_remain = data.free_continue_remain;

            TSingleton<battle.BattleMgr>.getInstance.function.updateContinueMode();
        }

        this.m_recv_callback(cmndata);
    }

    //--------------------------------------------------------------------------------
    //マルチ Start
    //--------------------------------------------------------------------------------
    // マルチ表示情報
    public void TeamBattleMultiShowSend(Action<CommonReceiveData> callback)
    {
        // Same shape as the solo show request; the reply arrives in onTeamBattleMultiShow.
        this.m_recv_callback = callback;

        TeamBattleMultiShowSendData data = new TeamBattleMultiShowSendData();

        ProtoMgr.Instance.TeamBattleMultiShowSend(data);
    }

    /// <summary>
    /// On success stores the reply and rebuilds both boss lists, then always calls back.
    /// </summary>
    public void onTeamBattleMultiShow(ref TeamBattleMultiShowReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            this.mp_multi_show_data = data;

            //--- ボス情報設定
            this.SetBossInfo(ref data.normal_groups, ref data.event_groups);
        }

        this.m_recv_callback(cmndata);
    }

    // ルーム作成
    public void TeamBattleMultiRoomCreateSend(
        sbyte deck_arthur_type
        , sbyte deck_arthur_type_idx
        , Action<CommonReceiveData> callback
        )
    {
        // Needs a selected boss; fame is narrowed to short and type and deck rank to sbyte, so in
        // unchecked code a fame of 40000 is sent as -25536.
        this.m_recv_callback = callback;

        TeamBattleMultiRoomCreateSendData data = new TeamBattleMultiRoomCreateSendData();

        data.bossid = this.mp_select_boss_info.bossid;
        data.deck_arthur_type = deck_arthur_type;
        data.deck_arthur_type_idx = deck_arthur_type_idx;

        data.room_type = (sbyte)this.mp_room_type;
        data.pass = this.mp_password;
        data.deck_rank = (sbyte)this.mp_room_deck_rank_limit;
        data.hp = this.mp_room_hp;
        data.fame = (short)this.mp_room_fame;
        data.comment = this.mp_room_comment;

        ProtoMgr.Instance.TeamBattleMultiRoomCreateSend(data);
    }

    public void onTeamBattleMultiRoomCreate(ref TeamBattleMultiRoomCreateReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            // Battle server details kept for BattleSvConnect and the battle server room create
            // request.
            this.mp_battlesv = data.battlesv;

            this.mp_is_unlimited_free_continue = (data.is_unlimited_free_continue != 0);
            this.mp_unlimited_free_continue_lv = data.unlimited_free_continue_lv;
            this.mp_free_continue_remain = data.free_continue_remain;
        }

        this.m_recv_callback(cmndata);
    }

    // ルーム情報取得
    public void TeamBattleMultiRoomSearchSend(
        sbyte deck_arthur_type
        , sbyte deck_arthur_type_idx
        , int bossid
        , string pass
        , Action<CommonReceiveData> callback
        )
    {
        this.m_recv_callback = callback;

        TeamBattleMultiRoomSearchSendData data = new TeamBattleMultiRoomSearchSendData();

        // The chained assignments send the values and also remember the deck choice and password
        // for the later room enter requests.
        data.deck_arthur_type = this.m_deck_arthur_type = deck_arthur_type;
        data.deck_arthur_type_idx = this.m_deck_arthur_type_idx = deck_arthur_type_idx;
        data.bossid = bossid;
        data.pass = this.mp_password = pass;

        ProtoMgr.Instance.TeamBattleMultiRoomSearchSend(data);
    }

    public void onTeamBattleMultiRoomSearch(ref TeamBattleMultiRoomSearchReceiveData data, CommonReceiveData cmndata)
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            // Kept so SetRoomIdx can index into its rooms.
            this.mp_multi_search_data = data;
        }

        this.m_recv_callback(cmndata);
    }

    // ルーム参加
    public void TeamBattleMultiRoomEnterSend(Action<CommonReceiveData> callback)
    {
        this.m_recv_callback = callback;

        // Stays true until onTeamBattleMultiRoomEnter clears it, which happens before the result
        // code is checked.
        this.mp_is_busy_multi_enter = true;

        TeamBattleMultiRoomEnterSendData data = new TeamBattleMultiRoomEnterSendData();

        // Uses the room picked by SetRoomIdx and the deck choice remembered by the last room
        // search.
        data.roomid = this.mp_select_room_info.roomid;
        data.deck_arthur_type = this.m_deck_arthur_type;
        data.deck_arthur_type_idx = this.m_deck_arthur_type_idx;

        ProtoMgr.Instance.TeamBattleMultiRoomEnterSend(data);
    }

    public void onTeamBattleMultiRoomEnter(ref TeamBattleMultiRoomEnterReceiveData data, CommonReceiveData cmndata)
    {
        this.mp_is_busy_multi_enter = false;

        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            this.mp_battlesv = data.battlesv;

            this.mp_is_unlimited_free_continue = (data.is_unlimited_free_continue != 0);
            this.mp_unlimited_free_continue_lv = data.unlimited_free_continue_lv;
            this.mp_free_continue_remain = data.free_continue_remain;
        }

        this.m_recv_callback(cmndata);
    }
    
    // サーバ接続
    public void BattleSvConnect(Action<bool> callback)
    {
        // Solo play has no battle server, so the callback gets false at once and the stored
        // connect callback is left unchanged.
        if(this.mp_play_mode == PLAY_MODE.SOLO)
        {
            callback(false);
            return;
        }

        this.m_res_callback = callback;

        this.mp_is_busy_connect = true;

        // Connect returning -1 is an immediate failure reported through callback; otherwise the
        // result comes later through onBattleSvConnect.
        BattlesvMgr battlesv_mgr = TSingleton<BattlesvMgr>.Instance.Initialize();

        if (battlesv_mgr.mp_battlesv_client.Connect(this.mp_battlesv.host, this.mp_battlesv.port) == -1)
        {
            this.mp_is_busy_connect = false;

            callback(false);
        }
    }

    /// <summary>
    /// Reports the client's connection state at that moment to the callback stored by
    /// BattleSvConnect.
    /// </summary>
    public void onBattleSvConnect()
    {
        this.mp_is_busy_connect = false;

        this.m_res_callback(TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.IsConnected());
    }

    // ルーム作成
    public void BattleSvRoomCreateRequest(Action<int, string> callback)
    {
        // When not connected, the caller gets FAILED with an empty string and an error dialog
        // leading to the title opens; the busy flag is not set.
        if (!TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.IsConnected())
        {
            callback((int)TEAMBATTLE_ROOM_CREATE_REQUEST.FAILED, string.Empty);

            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault("ERROR", DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);

            return;
        }

        this.mp_is_busy_multi_room_create_req = true;

        this.m_res_str_callback = callback;

        // Sends the user id, the selected boss, the room settings and the auth token and signature
        // taken from the game server reply.
        TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomCreateRequest(
            TSingleton<GameMgr>.getInstance.user_info.userid
            , this.mp_select_boss_info.bossid
            , (sbyte)this.mp_room_type
            , this.mp_password
            , (int)this.mp_room_deck_rank_limit
            , this.mp_room_hp
            , this.mp_room_fame
            , this.mp_battlesv.auth_token
            , this.mp_battlesv.signature
            );
    }

    public void onBattleSvRoomCreateRequest(int res_code, string res_str)
    {
        // The busy flag is cleared before the callback runs, so the callback sees it false.
        this.mp_is_busy_multi_room_create_req = false;

        this.m_res_str_callback(res_code, res_str);
    }

    // ルーム参加
    public void BattleSvRoomEnterRequest(Action<int, string> callback)
    {
        // Unlike room create, a disconnected client only opens the error dialog: the callback is
        // never called and the stored one stays in place.
        if (!TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.IsConnected())
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault("ERROR", DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);

            return;
        }

        this.m_res_str_callback = callback;

        this.mp_is_busy_room_enter_req = true;

        // Sends the remembered deck arthur type, without its index, along with the password kept
        // from the last search.
        TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomEnterRequest(
            TSingleton<GameMgr>.getInstance.user_info.userid
            , this.mp_select_room_info.roomid
            , this.m_deck_arthur_type
            , this.mp_password
            , this.mp_battlesv.auth_token
            , this.mp_battlesv.signature
            );
    }

    public void onBattleSvRoomEnterRequest(int res_code, string res_str)
    {
        this.mp_is_busy_room_enter_req = false;

        this.m_res_str_callback(res_code, res_str);
    }


    // 騎士団スキル:復活
    public void UserBuffExecSend(int buff_id, Action<CommonReceiveData> callback)
    {
        // Shares the single receive callback with the other ProtoMgr requests; the reply arrives
        // in onUserBuffExec.
        this.m_recv_callback = callback;

        UserBuffExecSendData data = new UserBuffExecSendData();

        data.user_buff_id = buff_id;

        ProtoMgr.Instance.UserBuffExecSend(data);
    }
    /// <summary>
    /// On success, the returned bosses replace matching entries in both boss lists and updated
    /// items go to the item cache; this handler also checks the callback for null before calling
    /// it.
    /// </summary>
    public void onUserBuffExec(
       UserBuffExecReceiveData data
       , CommonReceiveData cmndata
       )
    {
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            this.UpdateBossInfo(data.unlock_bosses);

            ServiceLocator<ItemCache>.Instance.UpdateItemInfoCacheFromArray(data.update_items);
        }

        if (this.m_recv_callback != null)
        {
            this.m_recv_callback(cmndata);
        }
    }


    //--------------------------------------------------------------------------------
    //シーン移動
    //--------------------------------------------------------------------------------
    public void GoToBattleScene()
    {
        BATTLE5_MODE mode = (this.mp_play_mode == PLAY_MODE.SOLO)
            ? BATTLE5_MODE.TEAMBATTLE_SOLO
            : BATTLE5_MODE.TEAMBATTLE_MULTI
            ;

        // Low spec is 1 when the selected boss has is_model 0 or system memory is low, otherwise
        // 0; a boss must be selected before this runs.
        int low_spec = (this.mp_select_boss_info.is_model == 0 || Global.CheckSystemMemoryLow())
            ? 1
            : 0
            ;

        TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
            (int)scene.SCENE_ID.SCENE_BATTLE
            , (int)mode
            , low_spec
            , scene.SimpleSceneMgr.RENDITION.ONEWAY
            );
    }

    //--------------------------------------------------------------------------------
    //ボス情報取得
    //--------------------------------------------------------------------------------
    private void SetBossInfo(ref TeamBattleBossGroupInfo[] normal_groups, ref TeamBattleBossGroupInfo[] event_groups)
    {
        // Clears each type's list and refills it from its array, skipping null groups and any
        // group whose SetInfo returns false; a null array leaves that type empty. The selection
        // indexes are not touched, so afterwards they may point at different groups.
        for (BOSS_TYPE boss_type = BOSS_TYPE.NORMAL; boss_type < BOSS_TYPE.sizeof_BOSS_TYPE; ++boss_type)
        {
            List<TeamBtBossData> boss_list = this.m_boss_list[(int)boss_type];
            boss_list.Clear();

            switch (boss_type)
            {
                case BOSS_TYPE.NORMAL:
                    if (normal_groups != null)
                    {
                        foreach (TeamBattleBossGroupInfo group_info in normal_groups)
                        {
                            if (group_info != null)
                            {
                                TeamBtBossData data = new TeamBtBossData();

                                if (data.SetInfo(group_info))
                                {
                                    boss_list.Add(data);
                                }
                            }
                        }
                    }
                    break;

                case BOSS_TYPE.EVENT:
                    if (event_groups != null)
                    {
                        foreach (TeamBattleBossGroupInfo group_info in event_groups)
                        {
                            if (group_info != null)
                            {
                                TeamBtBossData data = new TeamBtBossData();

                                if (data.SetInfo(group_info))
                                {
                                    boss_list.Add(data);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    private void UpdateBossInfo(TeamBattleBossInfo[] boss_infos)
    {
        // A null array changes nothing.
        if(boss_infos == null)
        {
            return;
        }

        // Each returned boss is matched by bossid against every difficulty of every group in both
        // types; a hit replaces that entry in place and recomputes the group's lock state, so an
        // id present in several groups updates all of them.
        foreach (TeamBattleBossInfo info in boss_infos)
        {
            //スキル取得でアンロックしたボスを再チェックする
            foreach (List<TeamBtBossData> boss_data in m_boss_list)
            {
                foreach (TeamBtBossData boss_group in boss_data)
                {
                    for (int i = 0; i < boss_group.mp_group_info.bosses.Length; i++)
                    {
                        if (boss_group.mp_group_info.bosses[i].bossid == info.bossid)
                        {
                            //グループ情報更新
                            boss_group.mp_group_info.bosses[i] = info;
                            //アンロック状態更新
                            boss_group.UpdateLockInfo();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Performs the same search and selection as SearchBossID, returning false and leaving the
    /// selection alone when no difficulty matches.
    /// </summary>
    private bool SetBossData(int bossid)
    {
        for (BOSS_TYPE boss_type = BOSS_TYPE.NORMAL; boss_type < BOSS_TYPE.sizeof_BOSS_TYPE; ++boss_type)
        {
            List<TeamBtBossData> boss_list = this.m_boss_list[(int)boss_type];

            for (int i = 0, max = boss_list.Count; i < max; i++)
            {
                TeamBattleBossGroupInfo group_info = boss_list[i].mp_group_info;
                for (int j = 0, d_max = group_info.bosses.Length; j < d_max; j++)
                {
                    TeamBattleBossInfo diff_info = group_info.bosses[j];
                    if (diff_info.bossid == bossid)
                    {
                        this.SetBossType(boss_type);
                        this.SetBossSelectGroupIndex(i);
                        this.SetBossSelectDiffIndex(j);

                        return true;
                    }
                }
            }
        }

        return false;
    }

    // グループ情報取得
    private TeamBattleBossGroupInfo GetBossGroupSelectIdx(int group_idx)
    {
        // Returns null for an index at or past the count of the current type's list: with 3
        // groups, index 3 gives null.
        if (this.mp_boss_list.Count <= group_idx)
        {
            return null;
        }

        return this.mp_boss_list[group_idx].mp_group_info;
    }

    // グループと難易度からボス情報取得
    private TeamBattleBossInfo GetBossInfo(int group_idx, int diff_idx)
    {
        // Both levels are range-checked: with 2 groups and group 0 holding 3 difficulties, (0, 2)
        // returns bosses[2], while (0, 3) or (2, 0) return null.
        if (this.mp_boss_list.Count <= group_idx)
        {
            return null;
        }

        if (this.mp_boss_list[group_idx].mp_group_info.bosses.Length <= diff_idx)
        {
            return null;
        }

        return this.mp_boss_list[group_idx].mp_group_info.bosses[diff_idx];
    }

}
