/*
 * Holds the client-side copy of the player's cards, decks and deck avatars, filled from the
 * server's card-show replies and changed afterward by add, update and remove calls. Stackable
 * cards are kept twice: one representative CardInfo sits in m_cards, and m_stack_cards holds how
 * many of that cardid are owned, so counting and lookup code branches on isStackCard. Decks are
 * found by the pair arthur_type and idx, and their card_uniqid slots are resolved to CardInfo
 * entries by uniqid. Deck stats start from the job's base value and add each card's value, with
 * the leader slot scaled by the leader bonus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using proto;

/// <summary>
/// Scene component that owns card, deck and avatar state; the selected deck pair (arthur_type, idx)
/// feeds the select_deck accessors.
/// </summary>
public class CardMgr : INSMonoBehaviour
{
    // デッキ構築時の、リーダースキルのパラメータボーナス
    public static readonly int DECK_LEADER_CARD_BONUS = 150;

    //----------------------------
    // カードマネージャーのデータ
    //----------------------------
    List<CardInfo>          m_cards;                            //! カード情報配列

    /// <summary>
    /// Replaced whole by each card-show reply, deck-set reply, restoration or replaceDeckInfos;
    /// entries are matched by arthur_type and idx, not by array position.
    /// </summary>
    DeckInfo[]              m_decks;                            // デッキ情報配列
    /// <summary>
    /// Indexed by arthur_type minus one, so arthur_type 1 reads slot 0.
    /// </summary>
    AvatarInfo[]            m_avatars;                          // デッキアバター配列

    //-----------------------------
    // カードマネージャーのアクセサ
    //-----------------------------
    public CardInfo[] cards { get { return (m_cards == null) ? null : m_cards.ToArray(); } }

    /// <summary>
    /// Returns the stored array itself, so edits to its entries change the manager's state.
    /// </summary>
    public DeckInfo[] decks { get { return m_decks; } }

    public AvatarInfo[] avatars { get { return m_avatars; } }

    /// <summary>
    /// Zero is treated by the card-show handlers as no selection, which makes them pick a rental
    /// deck.
    /// </summary>
    sbyte m_select_deck_arthur_type = 0;    // デッキ選択アーサー種類
    public sbyte select_deck_arthur_type { get { return m_select_deck_arthur_type; } set { m_select_deck_arthur_type = value; } }

    sbyte m_select_deck_arthur_type_idx = 0;    // デッキ選択アーサー種類内デッキインデックス
    public sbyte select_deck_arthur_type_idx { get { return m_select_deck_arthur_type_idx; } set { m_select_deck_arthur_type_idx = value; } }

    public proto.DeckInfo select_deck { get { return GetDeckInfo(select_deck_arthur_type, select_deck_arthur_type_idx); } }

    //! 現在の選択しているリーダーカードの情報を取得
    public proto.CardInfo select_deck_leader_card { get { return GetLeaderCardInfo(select_deck_arthur_type, select_deck_arthur_type_idx); } }
    //! 現在の選択しているデッキのカード配列
    public proto.CardInfo[] select_deck_card_ary { get { return GetDeckCardInfoArray(select_deck_arthur_type, select_deck_arthur_type_idx); } }

    /// <summary>
    /// Counts every stored deck across all arthur types, not the decks per type.
    /// </summary>
    public int max_deck_count { get { return (m_decks == null) ? 0 : m_decks.Length; } }

    /// <summary>
    /// onCardDeckSet clears this event after one call, so a listener must subscribe again before
    /// each deck send.
    /// </summary>
    public event System.Action< CardDeckSetReceiveData, proto.CommonReceiveData > OnCardDeckSetFunc;
    /// <summary>
    /// Receives true only when the card-show reply's res_code is exactly zero.
    /// </summary>
    public event System.Action< bool > notify_show_recv;

    //! 「cardid」を持ったカード数を保持
    private Dictionary<int, int> m_stack_cards = new Dictionary<int, int>();

    /// <summary>
    /// Set by CardShowSend and cleared by the card-show and deck-set handlers.
    /// </summary>
    bool m_is_busy = false;

    public bool is_busy { get { return m_is_busy; } }

    void Awake()
    {
        // The card CSV container is set up here because isStackCard reads its is_stack column.
        CardDataContainer.Instance.initialize(null);
    }

    //! 指定したデッキ情報を返す
    //! arthur_type はデッキ種別、 idx がデッキ番号
    public DeckInfo GetDeckInfo(sbyte arthur_type, sbyte idx)
    {
        // Linear search; the first deck matching both arthur_type and idx wins, and null comes
        // back when m_decks is unset or nothing matches.
        if (m_decks != null)
        {
            for (int i = 0; i < m_decks.Length; ++i)
            {
                if (m_decks[i].arthur_type == arthur_type && m_decks[i].idx == idx)
                {
                    return m_decks[i];
                }
            }
        }
        return null;
    }
    
    //! 指定したデッキ種別で有効なデッキ情報を返す
    public proto.DeckInfo GetValidDeckInfo(sbyte arthur_type)
    {
        // Returns the first usable deck for indexes 0 up to deck_max_per_arthur minus one; if none
        // is usable, the lookup from the last index is returned, which may be an unusable deck or
        // null, and with a limit of 0 the result is null.
        DeckInfo info = null;
        int max_deck_count = GameMgr.getInstance.user_info.deck_max_per_arthur;
        for (sbyte i = 0; i < max_deck_count; ++i)
        {
            info = GetDeckInfo(arthur_type, i);
            if (isValidDeckInfo(info))
            {
                break;
            }
        }
        return info;
    }

    //! 指定したデッキ種別のアバター情報を返す
    public proto.AvatarInfo GetAvatarDataInfo(sbyte arthur_type) 
    {
        if (m_avatars == null) { return null; }
        // The NULL arthur type has no avatar slot, so it is rejected before the minus-one offset.
        if (arthur_type == (sbyte)ARTHUR_TYPE.NULL) { return null; }
        var idx = arthur_type - 1;
        if (m_avatars.Length <= idx) { return null; }
        return m_avatars[idx];
    }

    //! デッキ情報をセット
    public void SetDeckInfo(proto.DeckInfo deck)
    {
        // Only replaces existing entries with the same arthur_type and idx; a deck with no match
        // is not added.
        if (m_decks != null)
        {
            for (int i = 0; i < m_decks.Length; ++i)
            {
                if (m_decks[i].arthur_type == deck.arthur_type && m_decks[i].idx == deck.idx)
                {
                    m_decks[i] = deck;
                }
            }
        }
    }

    // 変更したデッキ情報を送る
    public bool SendDeckInfo(proto.DeckInfo[] deck_infos)
    {
        // Decks not yet stored locally count as changes, and stored decks are kept only when
        // DeckChecker finds them different.
        var vaildDeckInfos = new List<DeckInfo>();
        // 空のデッキ、変更がないデッキは除外する
        foreach (var deckInfo in deck_infos)
        {
            var _deckInfo = GetDeckInfo(deckInfo.arthur_type, deckInfo.idx);
            if (_deckInfo == null)
            {
                vaildDeckInfos.Add(deckInfo);
            }
            else if (DeckChecker.IsEqualDeckInfo(_deckInfo, deckInfo) == false)
            {
                vaildDeckInfos.Add(deckInfo);
            }
        }
        // False tells the caller nothing was sent, so no deck-set reply should be expected.
        if (vaildDeckInfos.Count == 0)
        {
            return false;
        }
        {
            // The reply arrives as CardDeckSetReceiveData, which onCardDeckSet uses to replace
            // m_decks.
            CardDeckSetSendData reqestData = new CardDeckSetSendData();
            reqestData.decks = vaildDeckInfos.ToArray();
            proto_cl.ProtoMgr.Instance.CardDeckSetSend(reqestData);
            return true;
        }
    }

    //! 指定したデッキ情報をクローンで返す
    public DeckInfo CloneDeckInfo(sbyte arthur_type, sbyte idx)
    {
        if (m_decks != null)
        {
            for (int i = 0; i < m_decks.Length; ++i)
            {
                if (m_decks[i].arthur_type == arthur_type && m_decks[i].idx == idx)
                {
                    // The clone lets deck editing change slots without touching the stored deck
                    // until it is sent or set.
                    DeckInfo clone = new DeckInfo();
                    clone.arthur_type = m_decks[i].arthur_type;
                    clone.idx = m_decks[i].idx;
                    clone.job_type = m_decks[i].job_type;
                    clone.leader_card_idx = m_decks[i].leader_card_idx;
                    // The card_uniqid array is copied, so the clone has its own slot storage.
                    clone.card_uniqid = (m_decks[i].card_uniqid == null) ? null : (long[])m_decks[i].card_uniqid.Clone();
                    clone.name = m_decks[i].name;
                    clone.is_active = m_decks[i].is_active;
                    clone.is_rental = m_decks[i].is_rental;
                    return clone;
                }
            }
        }
        return null;
    }

    //! 指定したデッキ情報が、使用可能かどうか
    public bool isValidDeckInfo(DeckInfo deck_info)
    {
        if (deck_info == null) { return false; }
        // A deck is usable only when each of its first DECK_CARD_MAX slots holds a positive
        // uniqid; one empty slot makes the whole deck unusable.
        for (int i = 0; i < Const.DECK_CARD_MAX; ++i)
        {
            if (deck_info.card_uniqid[i] <= 0)
            {
                return false;
            }
        }
        return true;
    }

    // 指定したデッキ情報が、使用可能かどうか
    public bool isValidDeckInfo(sbyte arthur_type, sbyte idx)
    {
        return isValidDeckInfo(this.GetDeckInfo(arthur_type, idx));
    }

    // 指定したデッキ情報に、指定したID群がセットされているかどうか
    public bool isEqualDeckInfo(sbyte arthur_type, sbyte idx, long[] card_uniqid)
    {
        // Compares slot by slot over the stored deck's length, so card_uniqid must have at least
        // that many entries.
        var info = this.GetDeckInfo(arthur_type, idx);
        for (int i=0;i < info.card_uniqid.Length; ++i)
        {
            if (info.card_uniqid[i] != card_uniqid[i])
            {
                return false;
            }
        }
        return true;
    }
    //------------

    //! cardid のカード情報を取得
    //!  複数一致した時、若いカード情報を返す
    public CardInfo GetCardInfo(int cardid)
    {
        if (m_cards != null)
        {
            // FirstOrDefault returns the earliest entry in list order when several cards share the
            // cardid.
            return m_cards.FirstOrDefault(card_info => card_info.cardid == cardid);
        }
        return null;
    }

    //! cardid のカード情報配列を取得
    public CardInfo[] GetCardInfoArray(int cardid)
    {
        // Returns every owned card instance with this cardid; a stacked cardid yields just its one
        // representative entry.
        return m_cards.Where(card_info => card_info.cardid == cardid).ToArray();
    }

    //! 指定したユニークIDのアイテム獲得
    public CardInfo GetCardInfoFromUniqID(long uniqid)
    {
        if (m_cards == null) { return null; }
        // A uniqid of 0 marks an empty slot, so it never matches a card.
        if (uniqid == 0) { return null; }
        return m_cards.FirstOrDefault(card_info => card_info.uniqid == uniqid);
    }

    //! 指定したユニークIDのアイテム獲得配列
    public CardInfo[] GetCardInfoArrayFromUniqIDArray(long[] uniqids)
    {
        if (m_cards == null) { return null; }

        // Empty slots and uniqids with no owned card are skipped, so the result may be shorter
        // than the input while keeping its order.
        List<CardInfo> cards = new List<CardInfo>();
        for (int i=0; i < uniqids.Length; ++i)
        {
            if (uniqids[i] == 0) { continue; }
            CardInfo info = this.GetCardInfoFromUniqID(uniqids[i]);
            if (info == null) { continue; }
            cards.Add(info);
        }
        return cards.ToArray();
    }

    //! 指定したデッキカード情報配列を取得
    public CardInfo[] GetDeckCardInfoArray(sbyte arthur_type, sbyte deck_idx)
    {
        var deck_info = this.GetDeckInfo(arthur_type, deck_idx);
        if (deck_info == null) { return null; }
        return this.GetCardInfoArrayFromUniqIDArray(deck_info.card_uniqid);
    }

    //! 指定したデッキリーダーカード情報を取得
    public CardInfo GetLeaderCardInfo(sbyte arthur_type, sbyte deck_idx)
    {
        var deck_info = this.GetDeckInfo(arthur_type, deck_idx);
        if (deck_info == null) { return null; }
        // leader_card_idx is a slot index into card_uniqid; the uniqid stored there is resolved to
        // the leader's CardInfo.
        return this.GetCardInfoFromUniqID(deck_info.card_uniqid[deck_info.leader_card_idx]);
    }

    //! ID
    public CardInfo GetCardInfoFromID(long id)
    {
        CardInfo info = null;
        if (m_cards == null) { return info; }
        // The same id is read as a cardid for stacked cards and as a uniqid otherwise, because
        // stacked cards have no per-instance uniqid lookup.
        if (this.isStackCard((int)id)) { info = this.GetCardInfo((int)id); }
        else { info = this.GetCardInfoFromUniqID(id); }
        return info;
    }

    //! 所持カード（重複等含む）の総数取得
    public int GetAllCardNum()
    {
        int num = 0;
        if (m_cards == null) { return num; }

        for (int i = 0, max = m_cards.Count; i < max; ++i)
        {
            // Stacked representatives are left out, so the total counts only individually held
            // cards.
            if (this.isStackCard(m_cards[i].cardid)) { continue; }
            num += 1;
        }
        return num;
    }

    //! 指定した cardid の所持数を取得
    public int GetCardNum(int cardid)
    {
        int num = 0;
        if (m_cards == null) { return num; }

        if (this.isStackCard(cardid))
        {
            // For stacked cards the owned count comes from the dictionary, not from the number of
            // list entries.
            num = this.m_stack_cards[cardid];
        }
        else
        {
            var info_array = this.GetCardInfoArray(cardid);
            num = info_array.Length;
        }
        return num;
    }

    //! デッキ内カード情報から HP の値を計算
    public int GetDeckHp(DeckInfo deck_info)
    {
        if (deck_info == null) { return 0; }

        // Sum starts from the job's base value and adds each resolved card; for example job hp
        // 100, leader hp 200 becoming 300, and one other card with hp 80 gives 480.
        UserInfo userInfo = GameMgr.getInstance.user_info;
        CardInfo[] card_info_array = this.GetCardInfoArrayFromUniqIDArray(deck_info.card_uniqid);        
        // NOTE: ジョブ要素が追加される場合はここに加算
        int value = userInfo.jobs[deck_info.job_type].hp;
        for (var i = 0; i < card_info_array.Length; i++)
        {
            // NOTE: カード要素が加算される場合はここに加算しようそうしよう
            var cardInfo = card_info_array[i];
            // The leader is matched by the uniqid in the leader slot of card_uniqid, since the
            // filtered array skips empty and unknown uniqids.
            if (cardInfo.uniqid == deck_info.card_uniqid[deck_info.leader_card_idx])
            {
                value += calcLeaderCardParamBonus(cardInfo.hp);
            }
            else
            {
                value += cardInfo.hp;
            }                
        }
        return value;
    }

    //! arthur_type, idx から 指定したデッキ情報から HP の値を計算
    public int GetDeckHp(sbyte arthur_type, sbyte idx)
    {
        return this.GetDeckHp(this.GetDeckInfo(arthur_type, idx));
    }

    //! デッキ内カード情報から ATK の値を計算
    public int GetDeckAtk(DeckInfo deck_info)
    {
        if (deck_info == null) { return 0; }

        // Same sum as GetDeckHp using atkp: the job's base plus each card, with the leader's value
        // raised by calcLeaderCardParamBonus.
        UserInfo userInfo = GameMgr.getInstance.user_info;
        CardInfo[] card_info_array = this.GetCardInfoArrayFromUniqIDArray(deck_info.card_uniqid);
        // NOTE: ジョブ要素が追加される場合はここに加算
        int value = userInfo.jobs[deck_info.job_type].atkp;
        for (var i = 0; i < card_info_array.Length; i++)
        {
            // NOTE: カード要素が加算される場合はここに加算しようそうしよう
            var cardInfo = card_info_array[i];
            if (cardInfo.uniqid == deck_info.card_uniqid[deck_info.leader_card_idx])
            {
                value += calcLeaderCardParamBonus(cardInfo.atkp);
            }
            else
            {
                value += cardInfo.atkp;
            }            
        }
        return value;
    }

    //! arthur_type, idx から 指定したデッキ情報から ATK の値を計算
    public int GetDeckAtk(sbyte arthur_type, sbyte idx)
    {
        return this.GetDeckAtk(this.GetDeckInfo(arthur_type, idx));
    }

    //! デッキ内カード情報から INT の値を計算
    public int GetDeckInt(DeckInfo deck_info)
    {
        if (deck_info == null) { return 0; }

        // Same sum as GetDeckHp using intp, with the leader slot scaled by the leader bonus.
        UserInfo userInfo = GameMgr.getInstance.user_info;
        CardInfo[] card_info_array = this.GetCardInfoArrayFromUniqIDArray(deck_info.card_uniqid);
        // NOTE: ジョブ要素が追加される場合はここに加算
        int value = userInfo.jobs[deck_info.job_type].intp;
        for (var i = 0; i < card_info_array.Length; i++)
        {
            // NOTE: カード要素が加算される場合はここに加算しようそうしよう
            var cardInfo = card_info_array[i];
            if (cardInfo.uniqid == deck_info.card_uniqid[deck_info.leader_card_idx])
            {
                value += calcLeaderCardParamBonus(cardInfo.intp);
            }
            else
            {
                value += cardInfo.intp;
            }                
        }
        return value;
    }

    //! arthur_type, idx から 指定したデッキ情報から INT の値を計算
    public int GetDeckInt(sbyte arthur_type, sbyte idx)
    {
        return this.GetDeckInt(this.GetDeckInfo(arthur_type, idx));
    }

    //! デッキ内カード情報から MND の値を計算
    public int GetDeckMnd(DeckInfo deck_info)
    {
        if (deck_info == null) { return 0; }

        // Same sum as GetDeckHp using mndp, with the leader slot scaled by the leader bonus.
        UserInfo userInfo = GameMgr.getInstance.user_info;
        CardInfo[] card_info_array = this.GetCardInfoArrayFromUniqIDArray(deck_info.card_uniqid);                
        // NOTE: ジョブ要素が追加される場合はここに加算
        int value = userInfo.jobs[deck_info.job_type].mndp;
        for (var i = 0; i < card_info_array.Length; i++)
        {
            // NOTE: カード要素が加算される場合はここに加算しようそうしよう
            var cardInfo = card_info_array[i];
            if (cardInfo.uniqid == deck_info.card_uniqid[deck_info.leader_card_idx])
            {
                value += calcLeaderCardParamBonus(cardInfo.mndp);
            }
            else
            {
                value += cardInfo.mndp;
            }            
        }
        return value;
    }

    //! arthur_type, idx から 指定したデッキ情報から MND の値を計算
    public int GetDeckMnd(sbyte arthur_type, sbyte idx)
    {
        return this.GetDeckMnd(this.GetDeckInfo(arthur_type, idx));
    }

    //! 指定したデッキの空きスロット数を取得
    public int GetDeckEmptyCount(sbyte arthur_type, sbyte idx)
    {
        int num = 0;
        if (m_decks != null)
        {
            for (int i = 0; i < m_decks.Length; ++i)
            {
                if (m_decks[i].arthur_type == arthur_type && m_decks[i].idx == idx)
                {
                    // Counts slots equal to 0 within the first DECK_CARD_MAX, added up over every
                    // deck that matches the pair.
                    for (int j = 0; j < Const.DECK_CARD_MAX; ++j)
                    {
                        if (m_decks[i].card_uniqid[j] == 0) { ++num; }
                    }
                }
            }
        }
        return num;
    }

    //! カード情報更新
    public bool updateCardInfo(CardInfo new_info)
    {
        if (new_info == null) { return false; }
        if (m_cards == null) { return false; }

        // Only a card already held with the same uniqid is updated, and its fields are copied into
        // the existing object so references held elsewhere see the change.
        CardInfo old_info = this.GetCardInfoFromUniqID(new_info.uniqid);
        if (old_info == null) { return false; }
        CardUtility.CopyCardInfo(new_info, old_info);

        return true;
    }

    //! カード情報追加
    public void addCardInfo(CardInfo add_info)
    {
        if (add_info == null) { return; }

        if (m_cards == null) { m_cards = new List<CardInfo>(); }
        m_cards.Add(add_info);
    }

    //! カード情報追加
    public void addCardInfo(CardInfo[] add_infos)
    {
        if (add_infos == null) { return; }

        if (m_cards == null) { m_cards = new List<CardInfo>(); }
        // Appends the batch at the end, keeping list order for the first-match lookups.
        m_cards.InsertRange(m_cards.Count, add_infos.ToList());
    }

    //! カードスタック情報追加
    public void addCardStackInfo(CardStackInfo add_info)
    {
        if (add_info == null) { return; }

        if (m_cards == null) { m_cards = new List<CardInfo>(); }
        var cardid = add_info.cardid;

        // A cardid already stacked only gains count; its representative CardInfo is created once.
        if (m_stack_cards.ContainsKey(cardid) == true)
        {
            m_stack_cards[cardid] += add_info.num;
        }
        else
        {
            // If conversion yields null, neither list nor count is recorded, so the cardid stays
            // non-stacked.
            CardInfo card_info = CardUtility.ConvCardStackInfoToCardInfo(add_info);
            if (card_info == null) { return; }
            m_cards.Add(card_info);
            m_stack_cards.Add(card_info.cardid, add_info.num);
        }
    }

    //! カードスタック情報追加
    public void addCardStackInfo(CardStackInfo[] add_infos)
    {
        if (add_infos == null) { return; }

        if (m_cards == null) { m_cards = new List<CardInfo>(); }

        for (int i = 0, max = add_infos.Length; i < max; ++i)
        {
            this.addCardStackInfo(add_infos[i]);
        }
    }

    //! カード情報削除
    public bool removeCardData(long uniqid)
    {
        if (uniqid == 0) { return false; }
        // Removes the individually held card with this uniqid; stacked cards go through the cardid
        // overload.
        return m_cards.Remove(GetCardInfoFromUniqID(uniqid));
    }

    //! カード情報削除(スタックカード)
    public bool removeCardData(int cardid, int num)
    {
        if (this.isStackCard(cardid) == false) { return false; }

        // For example a count of 3 minus 2 leaves 1 and returns true; minus 3 drops to 0, so the
        // representative and the count entry are both removed.
        m_stack_cards[cardid] -= num;

        if (m_stack_cards[cardid] <= 0)
        {
            var info = m_cards.Find(info_data => info_data.cardid == cardid);
            if (info != null) { m_cards.Remove(info); }
            return m_stack_cards.Remove(cardid);
        }
        return true;
    }

    //! クライアント情報を再設定
    public void restoration(ref CardInfo[] card_infos, ref DeckInfo[] deck_infos, sbyte deck_arthur_type, sbyte deck_idx)
    {
        if (m_cards == null) { m_cards = new List<CardInfo>(); }
        // Card list and deck selection are replaced from the given data; stack counts and avatars
        // are left as they were.
        m_cards.Clear();

        for (int i = 0; i < card_infos.Length; i++)
        {
            m_cards.Add(card_infos[i]);
        }
        m_decks = deck_infos;
        this.select_deck_arthur_type = deck_arthur_type;
        this.select_deck_arthur_type_idx = deck_idx;
    }

    //! デッキ情報を再設定
    public void replaceDeckInfos(DeckInfo[] deck_infos)
    {
        m_decks = deck_infos;
    }

    //! 指定したユニークIDのカードがデッキに装着しているかどうか
    public bool isUseCard(long id)
    {
        if (m_decks == null) { return false; }
        if (id == 0) { return false; }
        // Stacked cards are not tracked by uniqid in decks, so they never report as in use.
        if (this.isStackCardFromID(id)) { return false; }

        foreach (var deck in m_decks)
        {
            // Searches every deck of every arthur type, so a card in any deck counts as in use.
            if (deck.card_uniqid.Contains(id)) { return true; }
        }
        return false;
    }

    //! 指定したユニークIDのカードがデッキに装着しているかどうか
    public bool isUseCardFromDeck(long uniqid, sbyte arthur_type, sbyte deck_idx)
    {
        if (m_decks == null) { return false; }
        var deck_info = this.GetDeckInfo(arthur_type, deck_idx);
        if (deck_info == null) { return false; }

        foreach (var id in deck_info.card_uniqid)
        {
            if (id == uniqid) { return true; }
        }
        return false;
    }

    //! 指定したcardidが重複したらまとめて所持するカードかどうか
    public bool isStackCard(int cardid)
    {        
        // A card counts as stacked only if it has a count entry and its CSV row has is_stack equal
        // to 1.
        if (m_stack_cards.ContainsKey(cardid) == false) { return false; }
        return CardDataContainer.getInstance.getCardCsvData(cardid).is_stack == 1;
    }

    //! 指定したIDが重複したらまとめて所持するカードかどうか
    public bool isStackCardFromID(long id)
    {
        return this.isStackCard((int)id);
    }

    //! 指定したカードの強化数が最大に達しているかどうか
    static public bool isLvMax(proto.CardInfo info)
    {
        // True once lv reaches or passes lv_max.
        return (info.lv >= info.lv_max) ? true : false;
    }

    //! 指定したカードの秘める力が最大に達しているかどうか
    static public bool isLoveMax(proto.CardInfo info, CardCsvData data)
    {
        // The cap comes from the card's CSV row, not from the CardInfo.
        return (info.love >= data.love_max) ? true : false;
    }

    //! RARITY データを CARD_RARITYRANK へ変換
    static public CARD_RARITYRANK convRarity2RarityRank(RARITY rarity)
    {
        // SUPERRARE and anything ranked above it are GOLD, RARE alone is SILVER, other values at
        // or above NORMAL are BRONZE, and the rest are NONE.
        if (rarity >= RARITY.SUPERRARE)
        {
            return CARD_RARITYRANK.GOLD;
        }
        else if (rarity == RARITY.RARE)
        {
            return CARD_RARITYRANK.SILVER;
        }
        else if (rarity >= RARITY.NORMAL)
        {
            return CARD_RARITYRANK.BRONZE;
        }
        return CARD_RARITYRANK.NONE;
    }

    public void CardShowSend()
    {
        var mgr = proto_cl.ProtoMgr.Instance;
        var reqestData = new CardShow2SendData();
        // Busy stays set until a card-show handler runs and clears it.
        this.m_is_busy = true;
        mgr.CardShow2Send(reqestData);
    }

    //! 通信 カードショー
    public void onCardShow(ref CardShowReceiveData data, CommonReceiveData cmndata)
    {
        this.m_is_busy = false;
        // On a negative res_code the listener gets false, state is left unchanged, and the error
        // dialog returns to the title.
        if (cmndata.res_code < 0)
        {
            if (this.notify_show_recv != null)
            {
                this.notify_show_recv(cmndata.res_code == 0);
            }
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        // m_cards is replaced before the stack counts are cleared and rebuilt, because
        // addCardStackInfo appends stacked representatives to this new list.
        m_cards = (data.cards == null) ? new List<CardInfo>() : data.cards.ToList<CardInfo>();
        m_decks = data.decks;
        m_stack_cards.Clear();
        this.addCardStackInfo(data.stack_cards);

        // With no deck selected yet, the first deck whose is_rental is nonzero becomes the
        // selection.
        if (this.select_deck_arthur_type == 0)
        {
            var deck = data.decks.Where(info => info.is_rental != 0).ToArray()[0];
            this.select_deck_arthur_type = deck.arthur_type;
            this.select_deck_arthur_type_idx = deck.idx;
        }

        if (this.notify_show_recv != null)
        {
            this.notify_show_recv(cmndata.res_code == 0);
        }
    }

    //! 通信 カードショー2
    public void onCardShow2(ref proto.CardShow2ReceiveData data, proto.CommonReceiveData cmndata)
    {
        // Same flow as onCardShow, with avatars also replaced from the reply.
        this.m_is_busy = false;
        if (cmndata.res_code < 0)
        {
            if (this.notify_show_recv != null)
            {
                this.notify_show_recv(cmndata.res_code == 0);
            }
                
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        // The list is rebuilt first so the stacked representatives added below land in the new
        // list and the counts start from zero.
        m_cards = (data.cards == null) ? new List<CardInfo>() : data.cards.ToList<CardInfo>();
        m_decks = data.decks;
        m_avatars = data.avatars;
        m_stack_cards.Clear();
        this.addCardStackInfo(data.stack_cards);

        if (this.select_deck_arthur_type == 0)
        {
            var deck = data.decks.Where(info => info.is_rental != 0).ToArray()[0];
            this.select_deck_arthur_type = deck.arthur_type;
            this.select_deck_arthur_type_idx = deck.idx;
        }

        if(this.notify_show_recv != null)
        {
            this.notify_show_recv(cmndata.res_code == 0);
        }
    }

    //! 通信 カードデッキセット
    public void onCardDeckSet(ref CardDeckSetReceiveData data, CommonReceiveData cmndata)
    {
        // On error the deck list and OnCardDeckSetFunc are left as they were.
        this.m_is_busy = false;
        if (cmndata.res_code < 0)
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        m_decks = data.decks;

        // Listeners get the reply once and are then removed.
        if (this.OnCardDeckSetFunc != null) { this.OnCardDeckSetFunc(data, cmndata); }
        this.OnCardDeckSetFunc = null;
    }

    //! 通信 衣装変更
    public void onCostumeSet(ref CostumeSetReceiveData data, CommonReceiveData cmndata)
    {
        // Busy is not touched here, since no send in this class sets it for costume changes.
        if (cmndata.res_code < 0)
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        // The avatar slot is arthur_type minus one, for example arthur_type 2 updates
        // m_avatars[1].
        if (m_avatars != null && data.arthur_type != (sbyte)ARTHUR_TYPE.NULL)
        {
            var idx = data.arthur_type - 1;
            if (idx < m_avatars.Length)
            {
                m_avatars[idx].costumeid = data.costumeid;
                //--遷移のタイミングの問題で直接アバター着替え
                if (TSceneBaseBehaviourSingleton<DeckSl>.Instance != null)
                {
                    TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnCostumeSet();
                }

            }
        }
        
    }

    //!< リーダースキルによるパラメータボーナス計算
    public static int calcLeaderCardParamBonus(int val)
    {
        // Scales by 150 percent with integer division; 200 gives 300, and 33 gives 4950 / 100 =
        // 49.
        return val * CardMgr.DECK_LEADER_CARD_BONUS / 100;
    }
}
