/*
 * Builds and runs the party selection screen. The SetArthurPartnerInfo methods fill one
 * PartnerDataList per arthur type, either from server partner data or from the user's own complete
 * decks. Selecting a member slot loads that type's list into the list view, and choosing an entry
 * writes it into the slot. onNext fires next_callback with the partner data of every slot, or
 * first asks for confirmation when the member check fails. Open and Close show and hide the
 * panels, and m_is_open keeps Close from running twice.
 */
using System;
using System.Collections.Generic;
using proto;
using UnityEngine;

public class TeamSlPl : TSceneBaseBehaviourSingleton<TeamSlPl>
{
    /// <summary>
    /// One selectable entry, built either from another user's partner info or from one of the
    /// user's own decks; select_info collects what identifies the choice.
    /// </summary>
    public class PartnerData
    {
        public proto.PartnerInfo partner;
        public proto.DeckInfo deck = null;

        public string name;
        public int costume_id;
        public sbyte deck_rank;
        public sbyte job_type;

        public int hp;
        public int atkp;
        public int intp;
        public int mndp;

        public proto.CardInfo leader_card;

        public proto.PartnerDeckSelectInfo select_info = new PartnerDeckSelectInfo();

        /// <summary>
        /// A null argument leaves the entry unchanged; otherwise the user id and arthur type in
        /// select_info are taken from the partner.
        /// </summary>
        public void SetPartnerData(proto.PartnerInfo partner_info)
        {
            if (partner_info == null)
            {
                return;
            }

            partner = partner_info;

            select_info.userid      = partner.userid;
            select_info.arthur_type = partner_info.arthur_type;
        }

        /// <summary>
        /// Fills the display and stat fields from one of the user's decks; if the deck or the
        /// current user info is missing, nothing is set. Here select_info gets the current user's
        /// id rather than a partner's.
        /// </summary>
        public void SetDeckData(proto.DeckInfo deck_info)
        {
            proto.UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;

            if (deck_info == null)
            {
                return;
            }

            if (user_info == null)
            {
                return;
            }

            deck = deck_info;
            
            select_info.arthur_type = deck.arthur_type;
            select_info.deck_idx    = deck.idx;
            select_info.userid      = user_info.userid;

            CardMgr instance = ServiceLocator<CardMgr>.Instance;

            // The deck index is zero-based, so deck 0 is shown with the number 1.
            name        = string.Format(StrTable.getString(StrTable.MAIN_ID.DECK, 200, 1), deck.idx + 1);
            // Avatar slots are offset by one from the arthur type, so type 1 reads avatars[0].
            costume_id  = instance.avatars[deck.arthur_type - 1].costumeid;
            deck_rank   = deck.deck_rank;
            job_type    = deck.job_type;

            hp   = instance.GetDeckHp ( deck );
            atkp = instance.GetDeckAtk( deck );
            intp = instance.GetDeckInt( deck );
            mndp = instance.GetDeckMnd( deck );

            // The leader card is looked up by the unique id stored at the leader's position in the
            // deck.
            leader_card = instance.GetCardInfoFromUniqID(deck.card_uniqid[deck.leader_card_idx]);
        }

    }

    /// <summary>
    /// Candidates for one arthur type.
    /// </summary>
    public class PartnerDataList
    {
        public ARTHUR_TYPE type;
        public List<PartnerData> data = new List<PartnerData>();
    }

    public enum MODE
    {
        QUEST,
        PVP,

        sizeof_MODE,
    }

    public enum NEXT
    {
        QUEST,
        PVP_RANK,
        PVP_FREE,
    }

    [SerializeField]
    private TeamSlPlMember m_member;
    public TeamSlPlMember member
    {
        get { return m_member; }
    }

    [SerializeField]
    private TeamSlPlList m_list;
    public TeamSlPlList list
    {
        get { return m_list; }
    }


    [SerializeField]
    private TeamSlPlSideBtn m_sidebtn;

    [SerializeField]
    private TeamSlPlBackBtn m_backbtn;

    [SerializeField]
    private TeamSlPlRank m_rank;

    List<PartnerDataList>   m_partners_list = new List<PartnerDataList>();
    public List<PartnerDataList> partners_list
    {
        get { return m_partners_list; }
    }

    private PartnerDataList m_partners;
    public PartnerDataList partners
    {
        get { return m_partners; }
    }


    /// <summary>
    /// Receives one PartnerData per member slot together with the chosen next step.
    /// </summary>
    private Action<PartnerData[] ,NEXT> m_next_callback = null;
    public event Action<PartnerData[], NEXT> next_callback
    {
        add { this.m_next_callback += value; }
        remove { this.m_next_callback -= value; }
    }

    private Action m_return_callback = null;
    public event Action return_callback
    {
        add { this.m_return_callback += value; }
        remove { this.m_return_callback -= value; }
    }


    /// <summary>
    /// Set by Open and cleared by Close, so repeated Close calls do nothing.
    /// </summary>
    private bool m_is_open = false;
    private ui.cmn.CmnWindow02 m_window = null;


    /// <summary>
    /// Both the side buttons and the rank display follow the mode.
    /// </summary>
    public void setMode(MODE mode)
    {
        m_sidebtn.setMode( mode );
        m_rank.setMode(mode);
    }

    /// <summary>
    /// Returns the first list of the given type, or null when none was built.
    /// </summary>
    public PartnerDataList GetArthurPartnerList(ARTHUR_TYPE type)
    {
        foreach (PartnerDataList list in m_partners_list)
        {
            if( list.type == type )
            {
                return list;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the lists from the user's own decks, one list per type from MERCENARY up to
    /// sizeof_ARTHUR_TYPE, even when a type has no usable deck. A deck qualifies only when every
    /// card unique id is non-zero, so a deck with ids 5, 0, 7 is skipped.
    /// </summary>
    public void SetArthurPartnerInfoMyDeckOnly()
    {
        CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;

        m_partners_list.Clear();
        m_member.Clear();

        for (ARTHUR_TYPE type = ARTHUR_TYPE.MERCENARY; type < ARTHUR_TYPE.sizeof_ARTHUR_TYPE; ++type)
        {
            PartnerDataList datalist = new PartnerDataList();
            datalist.type = type;

            for (int i = 0, size = card_mgr.decks.Length; i < size; ++i)
            {
                var deck = card_mgr.decks[i];
                if (deck.arthur_type == (int)type)
                {
                    bool all_set = true;
                    foreach (var uniqid in deck.card_uniqid)
                    {
                        if (uniqid == 0)
                        {
                            all_set = false;
                            break;
                        }
                    }

                    if (all_set)
                    {

                        PartnerData data = new PartnerData();
                        data.SetDeckData(deck);

                        datalist.data.Add(data);
                    }
                }
            }

            m_partners_list.Add(datalist);
        }
    }

    /// <summary>
    /// Rebuilds one list per server entry, in the given order. With is_only_my_deck false the
    /// entries are the server partners; with true they are the user's own complete decks of that
    /// type, using the same non-zero card rule as SetArthurPartnerInfoMyDeckOnly.
    /// </summary>
    public void SetArthurPartnerInfo(ref proto.ArthurPartnerInfo[] arthurs, bool is_only_my_deck)
    {
        CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;

        m_partners_list.Clear();
        m_member.Clear();

        foreach (proto.ArthurPartnerInfo temp_arthur in arthurs)
        {
            PartnerDataList datalist = new PartnerDataList();

            datalist.type = (ARTHUR_TYPE)temp_arthur.arthur_type;

            if (!is_only_my_deck)
            {
                foreach (PartnerInfo partner_info in temp_arthur.partners)
                {
                    PartnerData data = new PartnerData();

                    data.SetPartnerData(partner_info);

                    datalist.data.Add(data);
                }
            }
            if (is_only_my_deck)
            {
                for (int i = 0, size = card_mgr.decks.Length;i < size;++i )
                {
                    var deck = card_mgr.decks[i];
                    if (deck.arthur_type == temp_arthur.arthur_type)
                    {
                        bool all_set = true;
                        foreach (var uniqid in deck.card_uniqid)
                        {
                            if (uniqid == 0)
                            {
                                all_set = false;
                                break;
                            }
                        }

                        if (all_set)
                        {

                            PartnerData data = new PartnerData();
                            data.SetDeckData(deck);

                            datalist.data.Add(data);
                        }
                    }
                }
            }

            m_partners_list.Add( datalist );
        }

    }

    /// <summary>
    /// The screen wall set here is cleared by the back button callback. The first member slot is
    /// filled from the currently selected deck, and the cursor is placed on it.
    /// </summary>
    public void Open()
    {
        TSingleton<ScreenEffectMgr>.getInstance.wall();

        menu.Menu.Instance.title.SetTitle(menu.Title.BattleSelectParty,true);
        m_rank.Open();
        m_member.Open();
        m_list.Open();
        m_sidebtn.Open();

        m_backbtn.Open(() =>
        {
            TSingleton<ScreenEffectMgr>.getInstance.clearWall();
                
        });

        PartnerData player = new PartnerData();
        player.SetDeckData(ServiceLocator<CardMgr>.Instance.select_deck);

        member.SetPlayerArthur(player);
        member.MoveCursorMember(0);

        PvPMgr pvpMgr = TSingleton<PvPMgr>.getInstance;

        // The rank display shows PvP points only when PvP show data is present.
        if (pvpMgr != null && pvpMgr.mp_pvp_show_data != null)
        {
            m_rank.setRank(pvpMgr.mp_pvp_show_data.pvp_point); 
        }

        m_is_open = true;
    }

    public void Close()
    {
        if (!m_is_open)
        {
            return;
        }
        m_rank.Close();
        m_member.Close();
        m_list.Close();
        m_sidebtn.Close();
        m_backbtn.Close();

        m_is_open = false;
    }

    protected override void OnDestroy()
    {
        if (m_window != null)
        {
            UnityEngine.Object.Destroy(m_window.gameObject);
            m_window = null;
        }

        base.OnDestroy();

    }
    protected override void Start()
    {
        base.Start();

        {
            TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_TeamSlPl00/Bg_TeamSlPl00", this);

        }

        // When no rank container exists yet, one is initialized with null through Instance.
        if (TSingleton<PvPRankContainer>.getInstance == null)
        {
            TSingleton<PvPRankContainer>.Instance.initialize(null);
        }
    }

    /// <summary>
    /// The list view is first emptied with count 0 and selection -1, so a null member or a type
    /// with no built list leaves it empty. Otherwise it gets the list size and the member's current
    /// partner index.
    /// </summary>
    public void onMemberSelection(TeamSlPlInfo member)
    {
        m_partners = null;

        m_list.ArthurSelectionChange( 0, -1 );

        if( member != null )
        {
            m_partners = GetArthurPartnerList(member.arthur_type);
            if (m_partners != null)
            {
                m_list.ArthurSelectionChange(m_partners.data.Count, member.partner_info_idx);
                m_list.Open();
            }
        }
    }

    /// <summary>
    /// idx indexes the list chosen by the last onMemberSelection, which must have found one.
    /// </summary>
    public void onMembersDecision(int idx)
    {
        member.SetSelectMemberInfo(partners.data[idx], idx);
    }

    /// <summary>
    /// A failed member check opens a confirmation instead of moving on.
    /// </summary>
    public void onNext(NEXT next_type)
    {
        if (member.MemberSelectionExitConfirmation() == false)
        {
            confirmationWindowOpen(next_type);
            return;
        }

        next(next_type);
    }

    /// <summary>
    /// Nothing is built when no handler is subscribed; otherwise the array has member_num entries,
    /// one per member slot, in slot order.
    /// </summary>
    private void next(NEXT next_type)
    {
        if (m_next_callback != null)
        {
            PartnerData[] player_datas = new PartnerData[member.member_num];

            for (int i = 0, size = member.member_num; i < size; ++i)
            {
                player_datas[i] = member.GetMemberInfo(i).partner_info;
            }

            m_next_callback(player_datas, next_type);
        }
    }

    public void onRecommended()
    {
        m_member.Recommended();
    }

    public void onDisplaySwitch()
    {
        m_list.DisplaySwitch();
    }

    public void onReturn()
    {
        if (m_return_callback != null)
        {
            m_return_callback();
        }
    }

    /// <summary>
    /// The dialog callback runs the member recommendation and then proceeds to the chosen next
    /// step.
    /// </summary>
    private void confirmationWindowOpen( NEXT next_type )
    {
        TSingleton<DialogMgr>.getInstance.openTwoBtnDialog(
        // 確認
        StrTable.getString(StrTable.MAIN_ID.COMMON,         0,  13),
        // メンバーが足りていませんが出撃しますか？
        StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 2)),
        // OK
        StrTable.getString(StrTable.MAIN_ID.COMMON,         0,  0),
        // キャンセル
        StrTable.getString(StrTable.MAIN_ID.COMMON,         0,  10),
        ()=> {
            m_member.Recommended();
            next(next_type);
        }
        );

    }
}
