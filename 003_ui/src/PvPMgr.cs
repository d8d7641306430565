/*
 * Holds PvP state in a singleton and sends the show and start requests, allowing one outstanding
 * request at a time. Each send stores its end callback through setSocProtEndCallback. The matching
 * on-response method saves the received data into a public property, then socProtEndCallback
 * passes the common reply to that callback and clears it. The start request also records the
 * battle type, the player's Arthur type, a partner list built from the given partner data, and the
 * decks found for each slot. These are exposed through the mp_ properties.
 */
using proto;
using proto_cl;
using System;
using System.Collections.Generic;

//============================================================================
/// <summary>
/// PVPマネージャ.
/// </summary>
//============================================================================
public class PvPMgr : TSingleton<PvPMgr>
{
    public PvpShowReceiveData mp_pvp_show_data { get; private set; }
    public PvpStartReceiveData mp_pvp_start_data { get; private set; }
    public PVP_BATTLE_TYPE mp_pvp_battle_mode { get; private set; }
    /// <summary>
    /// Both list properties return the stored lists themselves. pvpStartSend clears and refills
    /// them, so a held reference sees each later start.
    /// </summary>
    public List<PartnerInfo> mp_select_partner_list { get { return m_select_partner_list; } }
    public List<DeckInfo> mp_select_deck_list { get { return m_select_deck_list; } }
    public sbyte mp_select_arthur_type { get; private set; }

    //---------------------------------------------------------
    /// <summary>
    /// 解放時に呼ばれる関数.
    /// </summary>
    //---------------------------------------------------------
    public void release()
    {
        // 自身の開放.
        TSingleton<PvPMgr>.delete();
    }

    //---------------------------------------------------------
    // THE☆PVP表示情報取得通信.
    //---------------------------------------------------------
    public void pvpShow(Action<CommonReceiveData> end_callback)
    {
        // A refused request returns without sending; setSocProtEndCallback covers the null and
        // busy cases.
        if (!setSocProtEndCallback(end_callback)) return;

        PvpShowSendData send_data = new PvpShowSendData();

        // 送信.
        ProtoMgr.Instance.PvpShowSend(send_data);
    }

    //---------------------------------------------------------
    // THE☆PVP開始通信.
    //---------------------------------------------------------
    public void pvpStartSend(PVP_BATTLE_TYPE pvp_type, ref TeamSlPl.PartnerData[] partnaers, Action<CommonReceiveData> end_callback)
    {
        if (!setSocProtEndCallback(end_callback)) return;

        // Partner data is copied before the deck loop, which also reads partnaers. The array needs
        // at least TEAMBATTLE_OTHER_MEMBER_MAX entries and at least ARTHUR_TYPE_MAX minus one.
        setPartnaers(ref partnaers);

        // Cleared so that the deck list holds only the decks found for this start, in slot order.
        m_select_deck_list.Clear();

        PvpStartSendData send_data = new PvpStartSendData();
        mp_pvp_battle_mode = pvp_type;
		send_data.type = (int)pvp_type;
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		send_data.pvp_my_deck = new PvpDeckInfo[Const.ARTHUR_TYPE_MAX];
		// Slot 0 is the player's own selected deck from CardMgr, and slot i takes partner i-1's
		// selection. With ARTHUR_TYPE_MAX of 3, slots 1 and 2 come from partnaers[0] and
		// partnaers[1]. One branch always overwrites the -1 defaults.
		for(int _i = 0; _i < Const.ARTHUR_TYPE_MAX; _i++) {
			sbyte type = -1;
			sbyte idx = -1;
		    if (_i == 0) {
		        type = card_mgr.select_deck_arthur_type;
				mp_select_arthur_type = type;
				idx = card_mgr.select_deck_arthur_type_idx;
			}
			else {
				TeamSlPl.PartnerData partner = partnaers[_i-1];
				type = partner.select_info.arthur_type;
				idx = partner.select_info.deck_idx;
			}
			send_data.pvp_my_deck[_i] = createPvPDeckInfo(type, idx, true);
		}

        // 送信.
        ProtoMgr.Instance.PvpStartSend(send_data);
    }
    //---------------------------------------------------------
    /// <summary>
    /// THE☆PVP表示情報取得通信応答時に呼ばれる関数.
    /// </summary>
    //---------------------------------------------------------
    public void onPvpShow(PvpShowReceiveData data, CommonReceiveData cmndata)
    {
        mp_pvp_show_data = data;
        socProtEndCallback(cmndata);
    }
    //---------------------------------------------------------
    /// <summary>
    /// THE☆PVP開始通信応答時に呼ばれる関数.
    /// </summary>
    //---------------------------------------------------------
    public void onPvpStart(PvpStartReceiveData data, CommonReceiveData cmndata)
    {
        mp_pvp_start_data = data;
        socProtEndCallback(cmndata);
    }

    //---------------------------------------------------------
    /// <summary>
    /// 疑似バトル-THE☆PVP開始通信応答時に呼ばれる関数.
    /// </summary>
    //---------------------------------------------------------
    public void onDebugPvpStart(DebugPvpStartReceiveData data, CommonReceiveData cmndata)
    {
    }

    private bool setSocProtEndCallback(Action<CommonReceiveData> end_callback)
    {
        // A null callback is refused without any reply. If a request is already pending, the new
        // callback is answered at once with null and refused, and the pending one stays in place.
        if (end_callback == null) return false;
        if (m_soc_proto_callback != null)
        {
            end_callback(null);

            return false;
        }
        m_soc_proto_callback = end_callback;

        return true;
    }
    private void socProtEndCallback(CommonReceiveData cmndata)
    {
        // The field is cleared only after the callback returns, so a request started from inside
        // the callback is refused with a null reply.
        m_soc_proto_callback(cmndata);
        m_soc_proto_callback = null;
    }
    private void setPartnaers(ref TeamSlPl.PartnerData[] partnaers)
    {
        UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;

        m_select_partner_list.Clear();

        for (int i = 0; i < Const.TEAMBATTLE_OTHER_MEMBER_MAX; i++)
        {
            PartnerInfo partner = new PartnerInfo();

            // User id, level and comment come from the local user for every entry. Only the name,
            // stats and leader card are taken from the partner data, and get_fp and is_friend are
            // fixed at 0.
            partner.userid = user_info.userid;
            partner.name = partnaers[i].name;
            partner.lv = user_info.lv;
            partner.arthur_type = partnaers[i].select_info.arthur_type;
            partner.job_type = partnaers[i].job_type;
            partner.hp = partnaers[i].hp;
            partner.atkp = partnaers[i].atkp;
            partner.intp = partnaers[i].intp;
            partner.mndp = partnaers[i].mndp;
            partner.deck_rank = partnaers[i].deck_rank;
            partner.get_fp = 0;
            partner.comment = user_info.comment;
            partner.is_friend = 0;
            partner.leader_card = new PartnerCardInfo();
            partner.leader_card.cardid = partnaers[i].leader_card.cardid;
            partner.leader_card.lv = partnaers[i].leader_card.lv;
            partner.leader_card.skill_lv = partnaers[i].leader_card.skill_lv;
            partner.leader_card.love = partnaers[i].leader_card.love;

            m_select_partner_list.Add(partner);
        }
    }

    private PvpDeckInfo createPvPDeckInfo( sbyte arthur_type, sbyte deck_idx, bool is_add)
	{
        PvpDeckInfo info = new PvpDeckInfo();

        info.arthur_type = arthur_type;
        // job_type is filled with the same value as arthur_type.
        info.job_type = arthur_type;
        info.deck_idx = deck_idx;

        DeckInfo deck = ServiceLocator<CardMgr>.getInstance.GetDeckInfo(arthur_type, deck_idx);
        // When no deck matches, the leader card index and card ids keep their defaults and nothing
        // is added to the deck list.
        if (deck != null)
        {
            info.leader_card_idx = deck.leader_card_idx;
            info.card_uniqid = deck.card_uniqid;
            if (is_add) m_select_deck_list.Add(deck);
        }

        return info;
    }

    //============================================================================
    /// メインデータ.
    //============================================================================
    private Action<CommonReceiveData> m_soc_proto_callback = null;  // 通信終了時のコールバック.

    private List<PartnerInfo>   m_select_partner_list = new List<PartnerInfo>();
    private List<DeckInfo>      m_select_deck_list = new List<DeckInfo>();
}
