/*
 * Turns card and explore server replies into typed receive-data objects and builds the matching
 * card requests, as part of the partial ProtoGen class. Each *Send method packs its request object
 * into a string-keyed table, serializes it with MiniJSON, and passes it to SendCall with a
 * PROTO_METHOD_DEF id and the paired *Receive method. Each *Receive method splits its input
 * string: the first line goes to CommonReceive and the second line is a JSON body. It then fills a
 * data object field by field and returns the result of a protected virtual on* hook. The hooks
 * here all return 0, so a subclass overrides them to act on the parsed data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using proto;

namespace proto
{
    public partial class ProtoGen
    {
        // cardEvolution recive
        public int CardEvolutionReceive(string jsonstr)
        {
            // Only the first two segments are read: segment 0 is the common header and segment 1
            // is the JSON body, so any further lines are ignored. A null jsonstr throws here,
            // before any check.
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            // With no newline, for example "hdr", Split gives one element, the body falls back to
            // empty, and the early return below is taken.
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // The object is created before the status check, so the hook gets a non-null instance
            // even on failure, carrying only what its constructor sets.
            CardEvolutionReceiveData data = new CardEvolutionReceiveData();

            // The || runs CommonReceive first, so it is called even when the body is empty. A
            // negative result or an empty body skips all parsing.
            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardEvolution(data);
            }

            // The rest assumes the body is a JSON object. If it is not, this cast or the next
            // lookup throws, and onCardEvolution is not reached.
            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonStr);

            // BaseCardInfo
            IDictionary BaseCardInfo1 = (IDictionary)json["base_card"];
            // Values are written straight into data.base_card, which is not created here, so it
            // must already exist on the new data object. A null value, such as one from an absent
            // key, converts to 0.
            data.base_card.uniqid = Convert.ToInt64(BaseCardInfo1["uniqid"]);
            // Convert.ToInt32 throws OverflowException for values outside the int range, for
            // example 3000000000, and that aborts the whole parse.
            data.base_card.cardid = Convert.ToInt32(BaseCardInfo1["cardid"]);
            data.base_card.lv = Convert.ToInt32(BaseCardInfo1["lv"]);
            data.base_card.lv_max = Convert.ToInt32(BaseCardInfo1["lv_max"]);
            data.base_card.exp = Convert.ToInt32(BaseCardInfo1["exp"]);
            data.base_card.love = Convert.ToInt32(BaseCardInfo1["love"]);
            // A missing, null or empty skill_lv array leaves the field as the constructor set it;
            // it is not replaced with an empty array.
            IList ary2 = (IList)BaseCardInfo1["skill_lv"];
            if(ary2 != null && ary2.Count > 0){
                data.base_card.skill_lv = new short[ary2.Count];
                for (int i = 0; i < ary2.Count; ++i) {
                    // Each level is narrowed with Convert.ToInt16, so a value above 32767 throws.
                    data.base_card.skill_lv[i] = Convert.ToInt16(ary2[i]);
                }
            }
            data.base_card.hp = Convert.ToInt32(BaseCardInfo1["hp"]);
            data.base_card.atkp = Convert.ToInt32(BaseCardInfo1["atkp"]);
            data.base_card.intp = Convert.ToInt32(BaseCardInfo1["intp"]);
            data.base_card.mndp = Convert.ToInt32(BaseCardInfo1["mndp"]);
            data.base_card.next_lv_exp = Convert.ToInt32(BaseCardInfo1["next_lv_exp"]);
            data.base_card.now_lv_exp = Convert.ToInt32(BaseCardInfo1["now_lv_exp"]);
            data.base_card.add_exp = Convert.ToInt32(BaseCardInfo1["add_exp"]);
            data.base_card.base_add_price = Convert.ToInt32(BaseCardInfo1["base_add_price"]);
            // is_lock is narrowed to sbyte, so only -128 to 127 fit: 0 and 1 pass, while 200
            // throws OverflowException.
            data.base_card.is_lock = Convert.ToSByte(BaseCardInfo1["is_lock"]);
            data.base_card.create_time = Convert.ToInt32(BaseCardInfo1["create_time"]);
            data.base_card.fame = Convert.ToInt32(BaseCardInfo1["fame"]);
            // Each passive entry must be a JSON object, because the element cast below throws for
            // any other kind of value. Only hp and atkp are read from it.
            IList ary7 = (IList)BaseCardInfo1["passive"];
            if(ary7 != null && ary7.Count > 0){
                data.base_card.passive = new PassiveInfo[ary7.Count];
                for (int j = 0; j < ary7.Count; ++j) {
                    data.base_card.passive[j] = new PassiveInfo();
                    IDictionary PassiveInfo8 = (IDictionary)ary7[j];
                    data.base_card.passive[j].hp = Convert.ToInt32(PassiveInfo8["hp"]);
                    data.base_card.passive[j].atkp = Convert.ToInt32(PassiveInfo8["atkp"]);
                }
            }

            // gold and card_num sit at the top level beside base_card, not inside it.
            data.gold = Convert.ToInt32(json["gold"]);
            data.card_num = Convert.ToInt32(json["card_num"]);
            // An empty or missing decks list leaves data.decks as constructed. Otherwise the array
            // length matches the JSON list exactly.
            IList ary9 = (IList)json["decks"];
            if(ary9 != null && ary9.Count > 0){
                data.decks = new DeckInfo[ary9.Count];
                for (int k = 0; k < ary9.Count; ++k) {
                    data.decks[k] = new DeckInfo();
                    IDictionary DeckInfo10 = (IDictionary)ary9[k];
                    // arthur_type, idx, job_type and leader_card_idx are all narrowed to sbyte, so
                    // each must lie within -128 to 127.
                    data.decks[k].arthur_type = Convert.ToSByte(DeckInfo10["arthur_type"]);
                    data.decks[k].idx = Convert.ToSByte(DeckInfo10["idx"]);
                    data.decks[k].job_type = Convert.ToSByte(DeckInfo10["job_type"]);
                    data.decks[k].leader_card_idx = Convert.ToSByte(DeckInfo10["leader_card_idx"]);
                    IList ary13 = (IList)DeckInfo10["card_uniqid"];
                    if(ary13 != null && ary13.Count > 0){
                        data.decks[k].card_uniqid = new long[ary13.Count];
                        for (int l = 0; l < ary13.Count; ++l) {
                            data.decks[k].card_uniqid[l] = Convert.ToInt64(ary13[l]);
                        }
                    }
                    // This is a direct cast, unlike the Convert calls. A null name stays null,
                    // while a non-string value such as a number throws InvalidCastException.
                    data.decks[k].name = (string)DeckInfo10["name"];
                    data.decks[k].is_active = Convert.ToSByte(DeckInfo10["is_active"]);
                    data.decks[k].is_rental = Convert.ToSByte(DeckInfo10["is_rental"]);
                    data.decks[k].deck_rank = Convert.ToSByte(DeckInfo10["deck_rank"]);
                }
            }

            // CardReward
            IDictionary CardReward15 = (IDictionary)json["reward"];

            // RewardInfo
            IDictionary RewardInfo16 = (IDictionary)CardReward15["reward"];
            // The inner reward object sits inside the top-level reward object, so the path is
            // json.reward.reward. data.reward.reward is written into, not created, so it must
            // already exist.
            data.reward.reward.type = Convert.ToInt32(RewardInfo16["type"]);
            data.reward.reward.num = Convert.ToInt32(RewardInfo16["num"]);
            data.reward.reward.reward_typeid = Convert.ToInt32(RewardInfo16["reward_typeid"]);
            // The card unique ids sit beside the inner reward, at json.reward.uniqid, not inside
            // it.
            IList ary17 = (IList)CardReward15["uniqid"];
            if(ary17 != null && ary17.Count > 0){
                data.reward.uniqid = new long[ary17.Count];
                for (int i = 0; i < ary17.Count; ++i) {
                    data.reward.uniqid[i] = Convert.ToInt64(ary17[i]);
                }
            }

            // is_new is also read from the outer reward object and narrowed to sbyte.
            data.reward.is_new = Convert.ToSByte(CardReward15["is_new"]);

            // The hook's int becomes this method's return value.
            return onCardEvolution(data);
        }
        /// <summary>
        /// Default hook that ignores the data and returns 0. An override may get an object holding
        /// only constructor defaults when the status check or the body was not usable.
        /// </summary>
        protected virtual int onCardEvolution(CardEvolutionReceiveData data){ return 0; }

        // cardEvolution send
        public int CardEvolutionSend(CardEvolutionSendData data)
        {
            // The keys added to this table become the JSON field names of the request.
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request still goes out as an empty JSON object, "{}", under the same method
            // id and with the same receive method.
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDEVOLUTION, this.CardEvolutionReceive);
            }

            // When data is non-null, base_uniqid and to_cardid are always sent, even when they are
            // 0.
            _tbl.Add("base_uniqid", data.base_uniqid);
            _tbl.Add("to_cardid", data.to_cardid);
            // A null or empty array drops the key entirely rather than sending []. For example,
            // add_uniqids = {5, 9} serializes as "add_uniqids":[5,9].
            if(data.add_uniqids != null && data.add_uniqids.Length > 0){
                List<long> ary1 = new List<long>(data.add_uniqids.Length);
                // The list is added to the table before it is filled. The table holds a reference
                // to it, so the later Adds still reach the serialized output.
                _tbl.Add("add_uniqids", ary1);
                for (int i = 0; i < data.add_uniqids.Length; ++i) {
                    ary1.Add(data.add_uniqids[i]);
                }
            }
            if(data.add_cardids != null && data.add_cardids.Length > 0){
                List<int> ary2 = new List<int>(data.add_cardids.Length);
                _tbl.Add("add_cardids", ary2);
                for (int i = 0; i < data.add_cardids.Length; ++i) {
                    ary2.Add(data.add_cardids[i]);
                }
            }
            // Serialization runs only after every optional key is in place.
            json = MiniJSON.Json.Serialize(_tbl);
            // CardEvolutionReceive is the receive method handed over with this request.
            return this.SendCall(json, PROTO_METHOD_DEF.CARDEVOLUTION, this.CardEvolutionReceive);
        }

        // cardSell recive
        public int CardSellReceive(string jsonstr)
        {
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // The object is created up front, so onCardSell gets a non-null instance on both the
            // failure path and the success path.
            CardSellReceiveData data = new CardSellReceiveData();

            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardSell(data);
            }

            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonStr);

            // card_num and get_gold are read from the top level. A null value converts to 0 rather
            // than throwing.
            data.card_num = Convert.ToInt32(json["card_num"]);
            data.get_gold = Convert.ToInt32(json["get_gold"]);
            // The decks list has the same shape as in the evolution reply and is parsed the same
            // way. An element that is not an object throws.
            IList ary1 = (IList)json["decks"];
            if(ary1 != null && ary1.Count > 0){
                data.decks = new DeckInfo[ary1.Count];
                for (int i = 0; i < ary1.Count; ++i) {
                    data.decks[i] = new DeckInfo();
                    IDictionary DeckInfo2 = (IDictionary)ary1[i];
                    data.decks[i].arthur_type = Convert.ToSByte(DeckInfo2["arthur_type"]);
                    data.decks[i].idx = Convert.ToSByte(DeckInfo2["idx"]);
                    data.decks[i].job_type = Convert.ToSByte(DeckInfo2["job_type"]);
                    data.decks[i].leader_card_idx = Convert.ToSByte(DeckInfo2["leader_card_idx"]);
                    IList ary5 = (IList)DeckInfo2["card_uniqid"];
                    if(ary5 != null && ary5.Count > 0){
                        data.decks[i].card_uniqid = new long[ary5.Count];
                        for (int j = 0; j < ary5.Count; ++j) {
                            data.decks[i].card_uniqid[j] = Convert.ToInt64(ary5[j]);
                        }
                    }
                    // A null name stays null, while a non-string value throws
                    // InvalidCastException.
                    data.decks[i].name = (string)DeckInfo2["name"];
                    data.decks[i].is_active = Convert.ToSByte(DeckInfo2["is_active"]);
                    data.decks[i].is_rental = Convert.ToSByte(DeckInfo2["is_rental"]);
                    data.decks[i].deck_rank = Convert.ToSByte(DeckInfo2["deck_rank"]);
                }
            }

            // The hook's return value is passed straight back to the caller.
            return onCardSell(data);
        }
        protected virtual int onCardSell(CardSellReceiveData data){ return 0; }

        // cardSell send
        public int CardSellSend(CardSellSendData data)
        {
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request is sent as "{}" under CARDSELL.
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDSELL, this.CardSellReceive);
            }

            // Both id arrays are optional. If both are null or empty, the request serializes as
            // "{}", the same as a null request.
            if(data.uniqids != null && data.uniqids.Length > 0){
                List<long> ary1 = new List<long>(data.uniqids.Length);
                _tbl.Add("uniqids", ary1);
                for (int i = 0; i < data.uniqids.Length; ++i) {
                    ary1.Add(data.uniqids[i]);
                }
            }
            // card ids go under their own key, cardids, separate from the unique ids above.
            if(data.cardids != null && data.cardids.Length > 0){
                List<int> ary2 = new List<int>(data.cardids.Length);
                _tbl.Add("cardids", ary2);
                for (int i = 0; i < data.cardids.Length; ++i) {
                    ary2.Add(data.cardids[i]);
                }
            }
            // Serialization runs only after both optional arrays are handled.
            json = MiniJSON.Json.Serialize(_tbl);
            return this.SendCall(json, PROTO_METHOD_DEF.CARDSELL, this.CardSellReceive);
        }

        // cardLock recive
        public int CardLockReceive(string jsonstr)
        {
            // The input is split the same way here, but only the header line is used by this
            // method.
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // data starts null and stays null. The body, if any, is never parsed, so onCardLock
            // receives null on both paths and an override must accept a null argument.
            CardLockReceiveData data = null;

            // CommonReceive still runs on the header. Its result only chooses between two calls
            // that pass the same null.
            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardLock(data);
            }

            return onCardLock(data);
        }
        /// <summary>
        /// Default hook; it returns 0 without touching its null argument.
        /// </summary>
        protected virtual int onCardLock(CardLockReceiveData data){ return 0; }

        // cardLock send
        public int CardLockSend(CardLockSendData data)
        {
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request is sent as "{}" under CARDLOCK.
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDLOCK, this.CardLockReceive);
            }

            // Only the single uniqid is sent. A value of 0 is sent as 0, not left out.
            _tbl.Add("uniqid", data.uniqid);
            json = MiniJSON.Json.Serialize(_tbl);
            return this.SendCall(json, PROTO_METHOD_DEF.CARDLOCK, this.CardLockReceive);
        }

        // cardUnlock recive
        public int CardUnlockReceive(string jsonstr)
        {
            // The input is split the same way, and again only the header line is used.
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // As with locking, data is never assigned, so onCardUnlock receives null on every
            // path.
            CardUnlockReceiveData data = null;

            // CommonReceive runs on the header, but either branch calls onCardUnlock with the same
            // null.
            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardUnlock(data);
            }

            return onCardUnlock(data);
        }
        protected virtual int onCardUnlock(CardUnlockReceiveData data){ return 0; }

        // cardUnlock send
        public int CardUnlockSend(CardUnlockSendData data)
        {
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request is sent as "{}" under CARDUNLOCK.
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDUNLOCK, this.CardUnlockReceive);
            }

            // The request carries only uniqid, under the same key the lock request uses.
            _tbl.Add("uniqid", data.uniqid);
            json = MiniJSON.Json.Serialize(_tbl);
            return this.SendCall(json, PROTO_METHOD_DEF.CARDUNLOCK, this.CardUnlockReceive);
        }

        // cardCollectionShow recive
        public int CardCollectionShowReceive(string jsonstr)
        {
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // This object is created before the check, so onCardCollectionShow never receives
            // null.
            CardCollectionShowReceiveData data = new CardCollectionShowReceiveData();

            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardCollectionShow(data);
            }

            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonStr);

            // CardCollectionPageInfo
            IList ary2 = (IList)json["pages"];
            // pages is a list of objects, each holding a cards list. A page with no cards still
            // takes a slot in data.pages but keeps its cards field as constructed.
            if(ary2 != null && ary2.Count > 0){
                data.pages = new CardCollectionPageInfo[ary2.Count];
                for (int i = 0; i < ary2.Count; ++i) {
                    data.pages[i] = new CardCollectionPageInfo();
                    IDictionary CardCollectionPageInfo3 = (IDictionary)ary2[i];
                    IList ary4 = (IList)CardCollectionPageInfo3["cards"];
                    if(ary4 != null && ary4.Count > 0){
                        data.pages[i].cards = new CardCollectionCardInfo[ary4.Count];
                        for (int j = 0; j < ary4.Count; ++j) {
                            data.pages[i].cards[j] = new CardCollectionCardInfo();
                            IDictionary CardCollectionCardInfo5 = (IDictionary)ary4[j];
                            data.pages[i].cards[j].cardid = Convert.ToInt32(CardCollectionCardInfo5["cardid"]);
                            // is_love_max is narrowed to sbyte, so it must lie within -128 to 127.
                            data.pages[i].cards[j].is_love_max = Convert.ToSByte(CardCollectionCardInfo5["is_love_max"]);
                        }
                    }
                }
            }

            // The two counters are read from the top level after pages. They are taken as sent,
            // not counted from the page contents.
            data.find_card_num = Convert.ToInt32(json["find_card_num"]);
            data.find_card_max = Convert.ToInt32(json["find_card_max"]);
            return onCardCollectionShow(data);
        }
        protected virtual int onCardCollectionShow(CardCollectionShowReceiveData data){ return 0; }

        // cardCollectionShow send
        public int CardCollectionShowSend(CardCollectionShowSendData data)
        {
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request sends "{}".
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDCOLLECTIONSHOW, this.CardCollectionShowReceive);
            }

            // A non-null request sends an empty string instead of a serialized table, so the two
            // paths send different payloads.
            json = string.Empty;
            return this.SendCall(json, PROTO_METHOD_DEF.CARDCOLLECTIONSHOW, this.CardCollectionShowReceive);
        }

        // cardDeckSet recive
        public int CardDeckSetReceive(string jsonstr)
        {
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // The object is created first, so onCardDeckSet gets a non-null instance even when
            // parsing is skipped.
            CardDeckSetReceiveData data = new CardDeckSetReceiveData();

            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onCardDeckSet(data);
            }

            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonStr);

            // CardInfo
            IList ary2 = (IList)json["cards"];
            // Each cards element uses the same field layout as base_card in the evolution reply,
            // but here each one gets a fresh CardInfo.
            if(ary2 != null && ary2.Count > 0){
                data.cards = new CardInfo[ary2.Count];
                for (int i = 0; i < ary2.Count; ++i) {
                    data.cards[i] = new CardInfo();
                    IDictionary CardInfo3 = (IDictionary)ary2[i];
                    data.cards[i].uniqid = Convert.ToInt64(CardInfo3["uniqid"]);
                    data.cards[i].cardid = Convert.ToInt32(CardInfo3["cardid"]);
                    data.cards[i].lv = Convert.ToInt32(CardInfo3["lv"]);
                    data.cards[i].lv_max = Convert.ToInt32(CardInfo3["lv_max"]);
                    data.cards[i].exp = Convert.ToInt32(CardInfo3["exp"]);
                    data.cards[i].love = Convert.ToInt32(CardInfo3["love"]);
                    IList ary9 = (IList)CardInfo3["skill_lv"];
                    if(ary9 != null && ary9.Count > 0){
                        // skill_lv is created per card only when that card's list is non-empty, so
                        // some cards may keep the constructor value.
                        data.cards[i].skill_lv = new short[ary9.Count];
                        for (int j = 0; j < ary9.Count; ++j) {
                            data.cards[i].skill_lv[j] = Convert.ToInt16(ary9[j]);
                        }
                    }
                    data.cards[i].hp = Convert.ToInt32(CardInfo3["hp"]);
                    data.cards[i].atkp = Convert.ToInt32(CardInfo3["atkp"]);
                    data.cards[i].intp = Convert.ToInt32(CardInfo3["intp"]);
                    data.cards[i].mndp = Convert.ToInt32(CardInfo3["mndp"]);
                    data.cards[i].next_lv_exp = Convert.ToInt32(CardInfo3["next_lv_exp"]);
                    data.cards[i].now_lv_exp = Convert.ToInt32(CardInfo3["now_lv_exp"]);
                    data.cards[i].add_exp = Convert.ToInt32(CardInfo3["add_exp"]);
                    data.cards[i].base_add_price = Convert.ToInt32(CardInfo3["base_add_price"]);
                    data.cards[i].is_lock = Convert.ToSByte(CardInfo3["is_lock"]);
                    data.cards[i].create_time = Convert.ToInt32(CardInfo3["create_time"]);
                    data.cards[i].fame = Convert.ToInt32(CardInfo3["fame"]);
                    IList ary14 = (IList)CardInfo3["passive"];
                    if(ary14 != null && ary14.Count > 0){
                        data.cards[i].passive = new PassiveInfo[ary14.Count];
                        // The passive loop reuses the name j. Each j is scoped to its own for
                        // statement, so it does not clash with the skill_lv loop.
                        for (int j = 0; j < ary14.Count; ++j) {
                            data.cards[i].passive[j] = new PassiveInfo();
                            IDictionary PassiveInfo15 = (IDictionary)ary14[j];
                            data.cards[i].passive[j].hp = Convert.ToInt32(PassiveInfo15["hp"]);
                            data.cards[i].passive[j].atkp = Convert.ToInt32(PassiveInfo15["atkp"]);
                        }
                    }
                }
            }

            // DeckInfo
            IList ary16 = (IList)json["decks"];
            // Decks are parsed after cards, with the same layout as in the sell and evolution
            // replies.
            if(ary16 != null && ary16.Count > 0){
                data.decks = new DeckInfo[ary16.Count];
                for (int i = 0; i < ary16.Count; ++i) {
                    data.decks[i] = new DeckInfo();
                    IDictionary DeckInfo17 = (IDictionary)ary16[i];
                    data.decks[i].arthur_type = Convert.ToSByte(DeckInfo17["arthur_type"]);
                    data.decks[i].idx = Convert.ToSByte(DeckInfo17["idx"]);
                    data.decks[i].job_type = Convert.ToSByte(DeckInfo17["job_type"]);
                    data.decks[i].leader_card_idx = Convert.ToSByte(DeckInfo17["leader_card_idx"]);
                    IList ary20 = (IList)DeckInfo17["card_uniqid"];
                    if(ary20 != null && ary20.Count > 0){
                        data.decks[i].card_uniqid = new long[ary20.Count];
                        for (int j = 0; j < ary20.Count; ++j) {
                            // Each card id is widened to long with Convert.ToInt64, so ids beyond
                            // the int range are kept.
                            data.decks[i].card_uniqid[j] = Convert.ToInt64(ary20[j]);
                        }
                    }
                    data.decks[i].name = (string)DeckInfo17["name"];
                    data.decks[i].is_active = Convert.ToSByte(DeckInfo17["is_active"]);
                    data.decks[i].is_rental = Convert.ToSByte(DeckInfo17["is_rental"]);
                    data.decks[i].deck_rank = Convert.ToSByte(DeckInfo17["deck_rank"]);
                }
            }

            // The hook receives cards and decks together in one object.
            return onCardDeckSet(data);
        }
        protected virtual int onCardDeckSet(CardDeckSetReceiveData data){ return 0; }

        // cardDeckSet send
        public int CardDeckSetSend(CardDeckSetSendData data)
        {
            Dictionary<string, object> _tbl = new Dictionary<string, object>();

            string json = null;
            // A null request is sent as "{}" under CARDDECKSET.
            if(data == null) {
                json = MiniJSON.Json.Serialize(_tbl);
                return this.SendCall(json, PROTO_METHOD_DEF.CARDDECKSET, this.CardDeckSetReceive);
            }

            // Each deck becomes a nested table with the same keys that the receive side reads. A
            // deck parsed from a reply can therefore be sent back with matching field names.
            if(data.decks != null && data.decks.Length > 0){
                List<object> ary1 = new List<object>(data.decks.Length);
                _tbl.Add("decks", ary1);
                for (int i = 0; i < data.decks.Length; ++i) {
                    Dictionary<string, object> DeckInfo2 = new Dictionary<string, object>();
                    // The nested table is appended first and filled afterwards. The list holds a
                    // reference to it, so the later Adds are serialized.
                    ary1.Add(DeckInfo2);
                    DeckInfo2.Add("arthur_type", data.decks[i].arthur_type);
                    DeckInfo2.Add("idx", data.decks[i].idx);
                    DeckInfo2.Add("job_type", data.decks[i].job_type);
                    DeckInfo2.Add("leader_card_idx", data.decks[i].leader_card_idx);
                    // A deck with no card ids leaves out card_uniqid entirely rather than sending
                    // an empty list.
                    if(data.decks[i].card_uniqid != null && data.decks[i].card_uniqid.Length > 0){
                        List<long> ary6 = new List<long>(data.decks[i].card_uniqid.Length);
                        DeckInfo2.Add("card_uniqid", ary6);
                        for (int j = 0; j < data.decks[i].card_uniqid.Length; ++j) {
                            ary6.Add(data.decks[i].card_uniqid[j]);
                        }
                    }
                    // name is added even when it is null. How that value appears in the JSON is up
                    // to MiniJSON.Serialize.
                    DeckInfo2.Add("name", data.decks[i].name);
                    DeckInfo2.Add("is_active", data.decks[i].is_active);
                    DeckInfo2.Add("is_rental", data.decks[i].is_rental);
                    DeckInfo2.Add("deck_rank", data.decks[i].deck_rank);
                }
            }
            // An empty or null decks array yields "{}", the same payload as a null request.
            json = MiniJSON.Json.Serialize(_tbl);
            return this.SendCall(json, PROTO_METHOD_DEF.CARDDECKSET, this.CardDeckSetReceive);
        }

        // exploreStart recive
        public int ExploreStartReceive(string jsonstr)
        {
            string[] strs = jsonstr.Split('\n');

            string cmnRcvStr = strs[0];
            string jsonStr = strs.Length <= 1 ? string.Empty : strs[1];

            // The object is created first, so onExploreStart gets a non-null instance even when
            // parsing is skipped.
            ExploreStartReceiveData data = new ExploreStartReceiveData();

            if(this.CommonReceive(cmnRcvStr) < 0 || jsonStr.Length == 0){
                return onExploreStart(data);
            }

            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonStr);

            // ap, ap_max and ap_next_sec are read as separate numbers; nothing here derives one
            // from another.
            data.ap = Convert.ToInt32(json["ap"]);
            data.ap_max = Convert.ToInt32(json["ap_max"]);
            data.ap_next_sec = Convert.ToInt32(json["ap_next_sec"]);
            // arthur_type is narrowed to sbyte, while leader_cardid stays an int.
            data.arthur_type = Convert.ToSByte(json["arthur_type"]);
            data.leader_cardid = Convert.ToInt32(json["leader_cardid"]);

            // ExploreStageInfo
            IDictionary ExploreStageInfo2 = (IDictionary)json["stage"];
            // The stage object is required: if it is missing, the cast gives null and this lookup
            // throws. Its fields are written into data.stage, which is not created here.
            data.stage.explore_stageid = Convert.ToInt32(ExploreStageInfo2["explore_stageid"]);
            // stage_name is cast directly, so a non-string value throws InvalidCastException.
            data.stage.stage_name = (string)ExploreStageInfo2["stage_name"];
            data.stage.stage_mapid = Convert.ToInt32(ExploreStageInfo2["stage_mapid"]);
            data.stage.stage_type = Convert.ToSByte(ExploreStageInfo2["stage_type"]);
            data.stage.state_flag = Convert.ToInt32(ExploreStageInfo2["state_flag"]);
            data.stage.limit_sec = Convert.ToInt32(ExploreStageInfo2["limit_sec"]);
            IList ary3 = (IList)ExploreStageInfo2["floors"];
            // An empty or missing floors list leaves data.stage.floors as constructed.
            if(ary3 != null && ary3.Count > 0){
                data.stage.floors = new ExploreFloorInfo[ary3.Count];
                for (int i = 0; i < ary3.Count; ++i) {
                    data.stage.floors[i] = new ExploreFloorInfo();
                    IDictionary ExploreFloorInfo4 = (IDictionary)ary3[i];
                    data.stage.floors[i].explore_floorid = Convert.ToInt32(ExploreFloorInfo4["explore_floorid"]);
                    data.stage.floors[i].floor_name = (string)ExploreFloorInfo4["floor_name"];
                }
            }

            data.floor_rarity = Convert.ToInt32(json["floor_rarity"]);
            IList ary5 = (IList)json["events"];
            // Each event holds two lists, treasureboxes and symbols. Every entry in both holds its
            // own reward and bonus lists, so parsing goes four loops deep.
            if(ary5 != null && ary5.Count > 0){
                data.events = new ExploreEventInfo[ary5.Count];
                for (int i = 0; i < ary5.Count; ++i) {
                    data.events[i] = new ExploreEventInfo();
                    IDictionary ExploreEventInfo6 = (IDictionary)ary5[i];
                    IList ary7 = (IList)ExploreEventInfo6["treasureboxes"];
                    if(ary7 != null && ary7.Count > 0){
                        data.events[i].treasureboxes = new ExploreEventTreasureboxInfo[ary7.Count];
                        for (int j = 0; j < ary7.Count; ++j) {
                            data.events[i].treasureboxes[j] = new ExploreEventTreasureboxInfo();
                            IDictionary ExploreEventTreasureboxInfo8 = (IDictionary)ary7[j];
                            IList ary9 = (IList)ExploreEventTreasureboxInfo8["reward"];
                            // A treasure box with an empty reward list keeps its reward field as
                            // constructed. It still appears in the treasureboxes array.
                            if(ary9 != null && ary9.Count > 0){
                                data.events[i].treasureboxes[j].reward = new RewardInfo[ary9.Count];
                                for (int k = 0; k < ary9.Count; ++k) {
                                    data.events[i].treasureboxes[j].reward[k] = new RewardInfo();
                                    IDictionary RewardInfo10 = (IDictionary)ary9[k];
                                    data.events[i].treasureboxes[j].reward[k].type = Convert.ToInt32(RewardInfo10["type"]);
                                    data.events[i].treasureboxes[j].reward[k].num = Convert.ToInt32(RewardInfo10["num"]);
                                    data.events[i].treasureboxes[j].reward[k].reward_typeid = Convert.ToInt32(RewardInfo10["reward_typeid"]);
                                }
                            }
                            IList ary11 = (IList)ExploreEventTreasureboxInfo8["bonus"];
                            // The bonus entries are read as type and value pairs, both as int.
                            if(ary11 != null && ary11.Count > 0){
                                data.events[i].treasureboxes[j].bonus = new ExploreEventBonusInfo[ary11.Count];
                                for (int k = 0; k < ary11.Count; ++k) {
                                    data.events[i].treasureboxes[j].bonus[k] = new ExploreEventBonusInfo();
                                    IDictionary ExploreEventBonusInfo12 = (IDictionary)ary11[k];
                                    data.events[i].treasureboxes[j].bonus[k].type = Convert.ToInt32(ExploreEventBonusInfo12["type"]);
                                    data.events[i].treasureboxes[j].bonus[k].value = Convert.ToInt32(ExploreEventBonusInfo12["value"]);
                                }
                            }
                            // talk_cardid and is_rare are read after both nested lists. is_rare
                            // stays an int and is not narrowed to sbyte like the flags elsewhere.
                            data.events[i].treasureboxes[j].talk_cardid = Convert.ToInt32(ExploreEventTreasureboxInfo8["talk_cardid"]);
                            data.events[i].treasureboxes[j].is_rare = Convert.ToInt32(ExploreEventTreasureboxInfo8["is_rare"]);
                        }
                    }
                    IList ary13 = (IList)ExploreEventInfo6["symbols"];
                    // Symbols are parsed like treasure boxes, but only their reward and bonus
                    // lists are read.
                    if(ary13 != null && ary13.Count > 0){
                        data.events[i].symbols = new ExploreEventSymbolInfo[ary13.Count];
                        for (int j = 0; j < ary13.Count; ++j) {
                            data.events[i].symbols[j] = new ExploreEventSymbolInfo();
                            IDictionary ExploreEventSymbolInfo14 = (IDictionary)ary13[j];
                            IList ary15 = (IList)ExploreEventSymbolInfo14["reward"];
                            if(ary15 != null && ary15.Count > 0){
                                data.events[i].symbols[j].reward = new RewardInfo[ary15.Count];
                                for (int k = 0; k < ary15.Count; ++k) {
                                    data.events[i].symbols[j].reward[k] = new RewardInfo();
                                    IDictionary RewardInfo16 = (IDictionary)ary15[k];
                                    data.events[i].symbols[j].reward[k].type = Convert.ToInt32(RewardInfo16["type"]);
                                    data.events[i].symbols[j].reward[k].num = Convert.ToInt32(RewardInfo16["num"]);
                                    data.events[i].symbols[j].reward[k].reward_typeid = Convert.ToInt32(RewardInfo16["reward_typeid"]);
                                }
                            }
                            IList ary17 = (IList)ExploreEventSymbolInfo14["bonus"];
                            if(ary17 != null && ary17.Count > 0){
                                data.events[i].symbols[j].bonus = new ExploreEventBonusInfo[ary17.Count];
                                for (int k = 0; k < ary17.Count; ++k) {
                                    data.events[i].symbols[j].bonus[k] = new ExploreEventBonusInfo();
                                    IDictionary ExploreEventBonusInfo18 = (IDictionary)ary17[k];
                                    data.events[i].symbols[j].bonus[k].type = Convert.ToInt32(ExploreEventBonusInfo18["type"]);
                                    data.events[i].symbols[j].bonus[k].value = Convert.ToInt32(ExploreEventBonusInfo18["value"]);
                                }
                            }
                        }
                    }
                }
            }

            // ExploreAvatarInfo
            IDictionary ExploreAvatarInfo19 = (IDictionary)json["avatar"];
            // avatar is read last and holds only costumeid. data.avatar is written into, so it
            // must already exist on the new data object.
            data.avatar.costumeid = Convert.ToInt32(ExploreAvatarInfo19["costumeid"]);

            // The hook's return value becomes this method's result.
            return onExploreStart(data);
        }
        /// <summary>
        /// Default hook; it ignores the parsed explore start data and returns 0.
        /// </summary>
        protected virtual int onExploreStart(ExploreStartReceiveData data){ return 0; }



    }
}
