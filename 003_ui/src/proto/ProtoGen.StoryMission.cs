/*
 * Handles five request/response exchanges with a server: a story sub-stage end, an app review
 * check, a user buff activation, the mission list, and mission reward collection. Each Send method
 * builds a JSON object from its send data, hands it to SendCall with a protocol id and its own
 * Receive method as the reply callback. Each Receive method splits the reply into a header line,
 * checked by CommonReceive, and a JSON body line. It then copies the body field by field into a
 * typed receive-data object. That object always goes to a protected virtual on-hook, whose int
 * result becomes the Receive method's result; the hooks here just return 0, so a subclass
 * overrides them to use the data.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MiniJSON;

namespace proto {

public partial class ProtoGen {
// メソッド実装
    //---------------------------------------------------
    // Receive
    public int StorySubEndReceive(string jsonstr) {
        // The reply is framed by newlines. For "H\n{...}" this gives two parts: "H" for
        // CommonReceive and "{...}" as the body. For "H" alone there is one part and the body is
        // treated as empty.
        var jsona = jsonstr.Split ('\n');
        string jsstr = jsona [0];
        // Only the second part is taken as the body, so any text after a second newline is never
        // parsed.
        string jsbody = (jsona.Length <= 1) ? string.Empty : jsona [1];

        // The result object is created before any check, so every early return still hands the
        // hook a non-null object, just with its fields unfilled.
        StorySubEndReceiveData stms = new StorySubEndReceiveData();

        // The header is checked before the body is looked at. A negative CommonReceive result
        // skips all parsing and reports the empty object through the same hook used for success.
        if(CommonReceive (jsstr) < 0) {
            return onStorySubEnd (stms);
        }

        // Body以下が無い場合
        if(jsbody.Length == 0)
            return onStorySubEnd (stms);

        // JSONデシリアライズ
        IDictionary jsa = (IDictionary)Json.Deserialize (jsbody);        IDictionary _user = (IDictionary)jsa["user"];
        stms.user.userid = System.Convert.ToInt32(_user["userid"]);
        stms.user.name = (string)_user["name"];
        // Convert.ToSByte only accepts -128 to 127: a value of 1 stores 1, while 200 throws
        // OverflowException. The same range holds for every ToSByte field below.
        stms.user.first_arthur_type = System.Convert.ToSByte(_user["first_arthur_type"]);
        stms.user.arthur_rank = System.Convert.ToInt32(_user["arthur_rank"]);
        stms.user.lv = System.Convert.ToInt32(_user["lv"]);
        stms.user.exp = System.Convert.ToInt32(_user["exp"]);
        stms.user.now_lv_exp = System.Convert.ToInt32(_user["now_lv_exp"]);
        stms.user.next_lv_exp = System.Convert.ToInt32(_user["next_lv_exp"]);
        stms.user.fame = System.Convert.ToInt32(_user["fame"]);
        // This id is read as a 64-bit value. A number such as 5000000000 fits here, while the same
        // number read through ToInt32 would throw OverflowException.
        stms.user.leader_card_uniqid = System.Convert.ToInt64(_user["leader_card_uniqid"]);
        stms.user.leader_cardid = System.Convert.ToInt32(_user["leader_cardid"]);
        stms.user.comment = (string)_user["comment"];
        stms.user.ap = System.Convert.ToInt32(_user["ap"]);
        stms.user.ap_max = System.Convert.ToInt32(_user["ap_max"]);
        stms.user.ap_next_sec = System.Convert.ToInt32(_user["ap_next_sec"]);
        stms.user.ap_heal_sec = System.Convert.ToInt32(_user["ap_heal_sec"]);
        stms.user.bp = System.Convert.ToInt32(_user["bp"]);
        stms.user.bp_max = System.Convert.ToInt32(_user["bp_max"]);
        stms.user.bp_next_sec = System.Convert.ToInt32(_user["bp_next_sec"]);
        stms.user.bp_heal_sec = System.Convert.ToInt32(_user["bp_heal_sec"]);
        stms.user.card_max_extend = System.Convert.ToInt32(_user["card_max_extend"]);
        stms.user.card_num = System.Convert.ToInt32(_user["card_num"]);
        stms.user.card_max = System.Convert.ToInt32(_user["card_max"]);
        stms.user.card_extend_limit = System.Convert.ToInt32(_user["card_extend_limit"]);
        stms.user.friend_max = System.Convert.ToInt32(_user["friend_max"]);
        stms.user.friend_max_extend = System.Convert.ToInt32(_user["friend_max_extend"]);
        stms.user.friend_extend_limit = System.Convert.ToInt32(_user["friend_extend_limit"]);
        stms.user.gold = System.Convert.ToInt32(_user["gold"]);
        stms.user.fp = System.Convert.ToInt32(_user["fp"]);
        stms.user.coin = System.Convert.ToInt32(_user["coin"]);
        stms.user.coin_free = System.Convert.ToInt32(_user["coin_free"]);
        stms.user.enter_state = System.Convert.ToSByte(_user["enter_state"]);
        stms.user.navi_type = System.Convert.ToSByte(_user["navi_type"]);
        stms.user.inviteid = (string)_user["inviteid"];
        stms.user.premium_service_grade = System.Convert.ToSByte(_user["premium_service_grade"]);
        // A missing, null or empty "jobs" list skips the block, leaving user.jobs as the new data
        // object had it. Otherwise the array is sized to the list, and each entry must be a JSON
        // object.
        IList _jobs = (IList)_user["jobs"];
        if(_jobs != null && _jobs.Count > 0) {
            stms.user.jobs = new JobInfo[_jobs.Count];
            for (int i = 0; i < _jobs.Count; i++) {
                stms.user.jobs [i] = new JobInfo();
                IDictionary o_jobs = (IDictionary)_jobs[i];
                stms.user.jobs[i].hp = System.Convert.ToInt32(o_jobs["hp"]);
                stms.user.jobs[i].atkp = System.Convert.ToInt32(o_jobs["atkp"]);
                stms.user.jobs[i].intp = System.Convert.ToInt32(o_jobs["intp"]);
                stms.user.jobs[i].mndp = System.Convert.ToInt32(o_jobs["mndp"]);
            }
        }
        stms.user.deck_max_per_arthur = System.Convert.ToInt32(_user["deck_max_per_arthur"]);
        stms.user.tag_name = (string)_user["tag_name"];
        // Top-level lists start here. Each one follows the same rule: allocate only when the list
        // has at least one entry, then fill element by element in list order.
        IList _clear_rewards = (IList)jsa["clear_rewards"];
        if(_clear_rewards != null && _clear_rewards.Count > 0) {
            stms.clear_rewards = new ResultRewardInfo[_clear_rewards.Count];
            for (int i = 0; i < _clear_rewards.Count; i++) {
                stms.clear_rewards [i] = new ResultRewardInfo();
                IDictionary o_clear_rewards = (IDictionary)_clear_rewards[i];
                // Each clear reward must carry a "reward" object. Its three numbers are written in
                // place on the nested reward member of the freshly created entry.
                IDictionary _clear_rewards_reward = (IDictionary)o_clear_rewards["reward"];
                stms.clear_rewards[i].reward.type = System.Convert.ToInt32(_clear_rewards_reward["type"]);
                stms.clear_rewards[i].reward.num = System.Convert.ToInt32(_clear_rewards_reward["num"]);
                stms.clear_rewards[i].reward.reward_typeid = System.Convert.ToInt32(_clear_rewards_reward["reward_typeid"]);
                // The uniqid list is optional per reward. With three ids the array gets length 3,
                // each id widened to long, and with none the field stays as constructed.
                IList _clear_rewards_uniqid = (IList)o_clear_rewards["uniqid"];
                if (_clear_rewards_uniqid != null && _clear_rewards_uniqid.Count > 0) {
                    stms.clear_rewards [i].uniqid = new long[_clear_rewards_uniqid.Count];
                    for (int j = 0; j < _clear_rewards_uniqid.Count; j++) {
                        stms.clear_rewards[i].uniqid[j] = System.Convert.ToInt64(_clear_rewards_uniqid[j]);
                    }
                }
                stms.clear_rewards[i].is_new = System.Convert.ToSByte(o_clear_rewards["is_new"]);
            }
        }
        // New cards are copied with their full stat set. Indices match the server list, so
        // new_cards[0] is the first card sent.
        IList _new_cards = (IList)jsa["new_cards"];
        if(_new_cards != null && _new_cards.Count > 0) {
            stms.new_cards = new CardInfo[_new_cards.Count];
            for (int i = 0; i < _new_cards.Count; i++) {
                stms.new_cards [i] = new CardInfo();
                IDictionary o_new_cards = (IDictionary)_new_cards[i];
                stms.new_cards[i].uniqid = System.Convert.ToInt64(o_new_cards["uniqid"]);
                stms.new_cards[i].cardid = System.Convert.ToInt32(o_new_cards["cardid"]);
                stms.new_cards[i].lv = System.Convert.ToInt32(o_new_cards["lv"]);
                stms.new_cards[i].lv_max = System.Convert.ToInt32(o_new_cards["lv_max"]);
                stms.new_cards[i].exp = System.Convert.ToInt32(o_new_cards["exp"]);
                stms.new_cards[i].love = System.Convert.ToInt32(o_new_cards["love"]);
                // Skill levels are narrowed to short, so each must lie in -32768 to 32767 or
                // Convert throws OverflowException.
                IList _new_cards_skill_lv = (IList)o_new_cards["skill_lv"];
                if (_new_cards_skill_lv != null && _new_cards_skill_lv.Count > 0) {
                    stms.new_cards [i].skill_lv = new short[_new_cards_skill_lv.Count];
                    for (int j = 0; j < _new_cards_skill_lv.Count; j++) {
                        stms.new_cards[i].skill_lv[j] = System.Convert.ToInt16(_new_cards_skill_lv[j]);
                    }
                }
                stms.new_cards[i].hp = System.Convert.ToInt32(o_new_cards["hp"]);
                stms.new_cards[i].atkp = System.Convert.ToInt32(o_new_cards["atkp"]);
                stms.new_cards[i].intp = System.Convert.ToInt32(o_new_cards["intp"]);
                stms.new_cards[i].mndp = System.Convert.ToInt32(o_new_cards["mndp"]);
                stms.new_cards[i].next_lv_exp = System.Convert.ToInt32(o_new_cards["next_lv_exp"]);
                stms.new_cards[i].now_lv_exp = System.Convert.ToInt32(o_new_cards["now_lv_exp"]);
                stms.new_cards[i].add_exp = System.Convert.ToInt32(o_new_cards["add_exp"]);
                stms.new_cards[i].base_add_price = System.Convert.ToInt32(o_new_cards["base_add_price"]);
                stms.new_cards[i].is_lock = System.Convert.ToSByte(o_new_cards["is_lock"]);
                stms.new_cards[i].create_time = System.Convert.ToInt32(o_new_cards["create_time"]);
                stms.new_cards[i].fame = System.Convert.ToInt32(o_new_cards["fame"]);
                // Only hp and atkp are copied from each passive entry; any other keys in the entry
                // are ignored.
                IList _new_cards_passive = (IList)o_new_cards["passive"];
                if(_new_cards_passive != null && _new_cards_passive.Count > 0) {
                    stms.new_cards[i].passive = new PassiveInfo[_new_cards_passive.Count];
                    for (int j = 0; j < _new_cards_passive.Count; j++) {
                        stms.new_cards[i].passive[j] = new PassiveInfo();
                        IDictionary o_new_cards_passive = (IDictionary)_new_cards_passive[j];
                        stms.new_cards[i].passive[j].hp = System.Convert.ToInt32(o_new_cards_passive["hp"]);
                        stms.new_cards[i].passive[j].atkp = System.Convert.ToInt32(o_new_cards_passive["atkp"]);
                    }
                }
            }
        }
        // Stack cards carry a cardid with a count instead of a per-card uniqid, and are parsed
        // into their own array alongside new_cards.
        IList _new_stack_cards = (IList)jsa["new_stack_cards"];
        if(_new_stack_cards != null && _new_stack_cards.Count > 0) {
            stms.new_stack_cards = new CardStackInfo[_new_stack_cards.Count];
            for (int i = 0; i < _new_stack_cards.Count; i++) {
                stms.new_stack_cards [i] = new CardStackInfo();
                IDictionary o_new_stack_cards = (IDictionary)_new_stack_cards[i];
                stms.new_stack_cards[i].cardid = System.Convert.ToInt32(o_new_stack_cards["cardid"]);
                stms.new_stack_cards[i].num = System.Convert.ToInt32(o_new_stack_cards["num"]);
                stms.new_stack_cards[i].hp = System.Convert.ToInt32(o_new_stack_cards["hp"]);
                stms.new_stack_cards[i].atkp = System.Convert.ToInt32(o_new_stack_cards["atkp"]);
                stms.new_stack_cards[i].intp = System.Convert.ToInt32(o_new_stack_cards["intp"]);
                stms.new_stack_cards[i].mndp = System.Convert.ToInt32(o_new_stack_cards["mndp"]);
                stms.new_stack_cards[i].add_exp = System.Convert.ToInt32(o_new_stack_cards["add_exp"]);
                stms.new_stack_cards[i].base_add_price = System.Convert.ToInt32(o_new_stack_cards["base_add_price"]);
            }
        }
        // Every new item must include an "exchange" object, which in turn must contain a "reward"
        // object. Either one missing makes the casts yield null, and the indexing after it throws.
        IList _new_items = (IList)jsa["new_items"];
        if(_new_items != null && _new_items.Count > 0) {
            stms.new_items = new ItemInfo[_new_items.Count];
            for (int i = 0; i < _new_items.Count; i++) {
                stms.new_items [i] = new ItemInfo();
                IDictionary o_new_items = (IDictionary)_new_items[i];
                stms.new_items[i].itemid = System.Convert.ToInt32(o_new_items["itemid"]);
                stms.new_items[i].num = System.Convert.ToInt32(o_new_items["num"]);
                stms.new_items[i].limit_time = System.Convert.ToInt32(o_new_items["limit_time"]);
                IDictionary _new_items_exchange = (IDictionary)o_new_items["exchange"];
                stms.new_items[i].exchange.eventid = System.Convert.ToInt32(_new_items_exchange["eventid"]);
                IDictionary _new_items_exchange_reward = (IDictionary)_new_items_exchange["reward"];
                stms.new_items[i].exchange.reward.type = System.Convert.ToInt32(_new_items_exchange_reward["type"]);
                stms.new_items[i].exchange.reward.num = System.Convert.ToInt32(_new_items_exchange_reward["num"]);
                stms.new_items[i].exchange.reward.reward_typeid = System.Convert.ToInt32(_new_items_exchange_reward["reward_typeid"]);
            }
        }
        // This flag is read by key, so its position among the list fields does not matter. An
        // absent value reads as 0.
        stms.is_clear_reward_in_present_box = System.Convert.ToSByte(jsa["is_clear_reward_in_present_box"]);
        // Each unlock notice holds two independent optional lists, story and battle. Either may be
        // missing without affecting the other.
        IList _unlock_notice = (IList)jsa["unlock_notice"];
        if(_unlock_notice != null && _unlock_notice.Count > 0) {
            stms.unlock_notice = new UnlockNotificationInfo[_unlock_notice.Count];
            for (int i = 0; i < _unlock_notice.Count; i++) {
                stms.unlock_notice [i] = new UnlockNotificationInfo();
                IDictionary o_unlock_notice = (IDictionary)_unlock_notice[i];
                IList _unlock_notice_story = (IList)o_unlock_notice["story"];
                if (_unlock_notice_story != null && _unlock_notice_story.Count > 0) {
                    stms.unlock_notice [i].story = new UnlockStoryNotificationInfo[_unlock_notice_story.Count];
                    for (int j = 0; j < _unlock_notice_story.Count; j++) {
                        stms.unlock_notice[i].story[j] = new UnlockStoryNotificationInfo();
                        IDictionary o_unlock_notice_story = (IDictionary)_unlock_notice_story[j];
                        stms.unlock_notice[i].story[j].story_mainid = System.Convert.ToInt32(o_unlock_notice_story["story_mainid"]);
                        stms.unlock_notice[i].story[j].title = (string)o_unlock_notice_story["title"];
                    }
                }
                // Battle unlocks keep the difficulty as the raw string from the server rather than
                // a number.
                IList _unlock_notice_battle = (IList)o_unlock_notice["battle"];
                if (_unlock_notice_battle != null && _unlock_notice_battle.Count > 0) {
                    stms.unlock_notice [i].battle = new UnlockBattleNotificationInfo[_unlock_notice_battle.Count];
                    for (int j = 0; j < _unlock_notice_battle.Count; j++) {
                        stms.unlock_notice[i].battle[j] = new UnlockBattleNotificationInfo();
                        IDictionary o_unlock_notice_battle = (IDictionary)_unlock_notice_battle[j];
                        stms.unlock_notice[i].battle[j].bossid = System.Convert.ToInt32(o_unlock_notice_battle["bossid"]);
                        stms.unlock_notice[i].battle[j].name = (string)o_unlock_notice_battle["name"];
                        stms.unlock_notice[i].battle[j].difficulty = (string)o_unlock_notice_battle["difficulty"];
                    }
                }
            }
        }
        // The hook's return value is passed back to the caller of StorySubEndReceive.
        return onStorySubEnd(stms);
    }
    
    // 受信処理用デリゲート
    protected virtual int onStorySubEnd(StorySubEndReceiveData data) {
        // Base hook that only returns 0; a subclass overrides it to act on the parsed result.
        return 0;
    }

    //---------------------------------------------------
    // Send
    public int StorySubEndSend(StorySubEndSendData data) {
        // Request parameters are collected as key/value pairs and serialized into one JSON object.
        Dictionary<string, object> _jsa = new Dictionary<string, object>();
        string jsonstr = null;
        // With no send data the request still goes out, as an empty JSON object, and with the same
        // reply callback.
        if (data == null)
        {
        	jsonstr = Json.Serialize(_jsa);
        	return SendCall (jsonstr, PROTO_METHOD_DEF.STORYSUBEND, 
                new ProtoGen.ProtoRecvFunc(this.StorySubEndReceive));
        }
        // The only request field is is_clear, serialized as whatever type the send data holds.
        _jsa.Add("is_clear", data.is_clear);
        jsonstr = Json.Serialize(_jsa);
        // StorySubEndReceive is registered as the reply handler, and SendCall's result is returned
        // unchanged.
        return SendCall (jsonstr, PROTO_METHOD_DEF.STORYSUBEND, 
                new ProtoGen.ProtoRecvFunc(this.StorySubEndReceive));
    }


    //---------------------------------------------------
    // Receive
    public int AppReviewReceive(string jsonstr) {
        // Same header/body framing as StorySubEndReceive. Only the second newline-separated part
        // is parsed.
        var jsona = jsonstr.Split ('\n');
        string jsstr = jsona [0];
        string jsbody = (jsona.Length <= 1) ? string.Empty : jsona [1];

        AppReviewReceiveData stms = new AppReviewReceiveData();

        // A failed header check sends the empty data object straight to onAppReview.
        if(CommonReceive (jsstr) < 0) {
            return onAppReview (stms);
        }

        // Body以下が無い場合
        if(jsbody.Length == 0)
            return onAppReview (stms);

        // JSONデシリアライズ
        IDictionary jsa = (IDictionary)Json.Deserialize (jsbody);        stms.is_reviewed = System.Convert.ToSByte(jsa["is_reviewed"]);
        return onAppReview(stms);
    }
    
    // 受信処理用デリゲート
    protected virtual int onAppReview(AppReviewReceiveData data) {
        // Base hook returning 0; override it to consume is_reviewed.
        return 0;
    }

    //---------------------------------------------------
    // Send
    public int AppReviewSend(AppReviewSendData data) {
        Dictionary<string, object> _jsa = new Dictionary<string, object>();
        string jsonstr = null;
        // With null data the body is the serialization of an empty dictionary.
        if (data == null)
        {
        	jsonstr = Json.Serialize(_jsa);
        	return SendCall (jsonstr, PROTO_METHOD_DEF.APPREVIEW, 
                new ProtoGen.ProtoRecvFunc(this.AppReviewReceive));
        }
        // With non-null data the body is an empty string. No field of data is read, so the two
        // cases send different bodies.
        jsonstr = string.Empty;
        // Either path registers AppReviewReceive as the reply callback.
        return SendCall (jsonstr, PROTO_METHOD_DEF.APPREVIEW, 
                new ProtoGen.ProtoRecvFunc(this.AppReviewReceive));
    }


    //---------------------------------------------------
    // Receive
    public int UserBuffExecReceive(string jsonstr) {
        var jsona = jsonstr.Split ('\n');
        string jsstr = jsona [0];
        string jsbody = (jsona.Length <= 1) ? string.Empty : jsona [1];

        UserBuffExecReceiveData stms = new UserBuffExecReceiveData();

        // A negative header result skips the body, so onUserBuffExec gets an object whose arrays
        // were never filled.
        if(CommonReceive (jsstr) < 0) {
            return onUserBuffExec (stms);
        }

        // Body以下が無い場合
        if(jsbody.Length == 0)
            return onUserBuffExec (stms);

        // JSONデシリアライズ
        IDictionary jsa = (IDictionary)Json.Deserialize (jsbody);        IList _unlock_bosses = (IList)jsa["unlock_bosses"];
        if(_unlock_bosses != null && _unlock_bosses.Count > 0) {
            stms.unlock_bosses = new TeamBattleBossInfo[_unlock_bosses.Count];
            for (int i = 0; i < _unlock_bosses.Count; i++) {
                stms.unlock_bosses [i] = new TeamBattleBossInfo();
                IDictionary o_unlock_bosses = (IDictionary)_unlock_bosses[i];
                stms.unlock_bosses[i].bossid = System.Convert.ToInt32(o_unlock_bosses["bossid"]);
                stms.unlock_bosses[i].is_only_my_deck = System.Convert.ToSByte(o_unlock_bosses["is_only_my_deck"]);
                stms.unlock_bosses[i].arthur_limit = System.Convert.ToSByte(o_unlock_bosses["arthur_limit"]);
                // Difficulty and hint are plain string casts. A non-string JSON value here throws
                // InvalidCastException.
                stms.unlock_bosses[i].difficulty = (string)o_unlock_bosses["difficulty"];
                stms.unlock_bosses[i].bp_use = System.Convert.ToInt32(o_unlock_bosses["bp_use"]);
                stms.unlock_bosses[i].is_continue = System.Convert.ToSByte(o_unlock_bosses["is_continue"]);
                stms.unlock_bosses[i].bg_num = System.Convert.ToInt32(o_unlock_bosses["bg_num"]);
                stms.unlock_bosses[i].pictid = System.Convert.ToInt32(o_unlock_bosses["pictid"]);
                stms.unlock_bosses[i].state = System.Convert.ToInt32(o_unlock_bosses["state"]);
                stms.unlock_bosses[i].hint = (string)o_unlock_bosses["hint"];
                // Reward card ids keep server order, so an entry with ids [7, 9] gives
                // reward_cardids[0] = 7 and reward_cardids[1] = 9.
                IList _unlock_bosses_reward_cardids = (IList)o_unlock_bosses["reward_cardids"];
                if (_unlock_bosses_reward_cardids != null && _unlock_bosses_reward_cardids.Count > 0) {
                    stms.unlock_bosses [i].reward_cardids = new int[_unlock_bosses_reward_cardids.Count];
                    for (int j = 0; j < _unlock_bosses_reward_cardids.Count; j++) {
                        stms.unlock_bosses[i].reward_cardids[j] = System.Convert.ToInt32(_unlock_bosses_reward_cardids[j]);
                    }
                }
                stms.unlock_bosses[i].is_model = System.Convert.ToInt32(o_unlock_bosses["is_model"]);
                IList _unlock_bosses_user_buff_id = (IList)o_unlock_bosses["user_buff_id"];
                if (_unlock_bosses_user_buff_id != null && _unlock_bosses_user_buff_id.Count > 0) {
                    stms.unlock_bosses [i].user_buff_id = new int[_unlock_bosses_user_buff_id.Count];
                    for (int j = 0; j < _unlock_bosses_user_buff_id.Count; j++) {
                        stms.unlock_bosses[i].user_buff_id[j] = System.Convert.ToInt32(_unlock_bosses_user_buff_id[j]);
                    }
                }
                stms.unlock_bosses[i].unlock_expire_time = System.Convert.ToInt32(o_unlock_bosses["unlock_expire_time"]);
                stms.unlock_bosses[i].enemy_partyid = System.Convert.ToInt32(o_unlock_bosses["enemy_partyid"]);
                IList _unlock_bosses_pickup_cardid = (IList)o_unlock_bosses["pickup_cardid"];
                if (_unlock_bosses_pickup_cardid != null && _unlock_bosses_pickup_cardid.Count > 0) {
                    stms.unlock_bosses [i].pickup_cardid = new int[_unlock_bosses_pickup_cardid.Count];
                    for (int j = 0; j < _unlock_bosses_pickup_cardid.Count; j++) {
                        stms.unlock_bosses[i].pickup_cardid[j] = System.Convert.ToInt32(_unlock_bosses_pickup_cardid[j]);
                    }
                }
            }
        }
        // Updated items use the same shape as new_items in the story reply, including the required
        // exchange and reward objects.
        IList _update_items = (IList)jsa["update_items"];
        if(_update_items != null && _update_items.Count > 0) {
            stms.update_items = new ItemInfo[_update_items.Count];
            for (int i = 0; i < _update_items.Count; i++) {
                stms.update_items [i] = new ItemInfo();
                IDictionary o_update_items = (IDictionary)_update_items[i];
                stms.update_items[i].itemid = System.Convert.ToInt32(o_update_items["itemid"]);
                stms.update_items[i].num = System.Convert.ToInt32(o_update_items["num"]);
                stms.update_items[i].limit_time = System.Convert.ToInt32(o_update_items["limit_time"]);
                IDictionary _update_items_exchange = (IDictionary)o_update_items["exchange"];
                stms.update_items[i].exchange.eventid = System.Convert.ToInt32(_update_items_exchange["eventid"]);
                IDictionary _update_items_exchange_reward = (IDictionary)_update_items_exchange["reward"];
                stms.update_items[i].exchange.reward.type = System.Convert.ToInt32(_update_items_exchange_reward["type"]);
                stms.update_items[i].exchange.reward.num = System.Convert.ToInt32(_update_items_exchange_reward["num"]);
                stms.update_items[i].exchange.reward.reward_typeid = System.Convert.ToInt32(_update_items_exchange_reward["reward_typeid"]);
            }
        }
        // Both arrays go out together in one call; either may be unset if the server sent none.
        return onUserBuffExec(stms);
    }
    
    // 受信処理用デリゲート
    protected virtual int onUserBuffExec(UserBuffExecReceiveData data) {
        return 0;
    }

    //---------------------------------------------------
    // Send
    public int UserBuffExecSend(UserBuffExecSendData data) {
        // A null request still goes out, as an empty JSON object.
        Dictionary<string, object> _jsa = new Dictionary<string, object>();
        string jsonstr = null;
        if (data == null)
        {
        	jsonstr = Json.Serialize(_jsa);
        	return SendCall (jsonstr, PROTO_METHOD_DEF.USERBUFFEXEC, 
                new ProtoGen.ProtoRecvFunc(this.UserBuffExecReceive));
        }
        // user_buff_id is added under the same key used in the reply's boss entries, serialized
        // from whatever the send data holds.
        _jsa.Add("user_buff_id", data.user_buff_id);
        jsonstr = Json.Serialize(_jsa);
        // UserBuffExecReceive is bound as the callback for this protocol id.
        return SendCall (jsonstr, PROTO_METHOD_DEF.USERBUFFEXEC, 
                new ProtoGen.ProtoRecvFunc(this.UserBuffExecReceive));
    }


    //---------------------------------------------------
    // Receive
    public int MissionShowReceive(string jsonstr) {
        var jsona = jsonstr.Split ('\n');
        string jsstr = jsona [0];
        string jsbody = (jsona.Length <= 1) ? string.Empty : jsona [1];

        MissionShowReceiveData stms = new MissionShowReceiveData();

        // On a header failure onMissionShow gets an empty result, so a hook cannot tell this apart
        // from a reply with no body.
        if(CommonReceive (jsstr) < 0) {
            return onMissionShow (stms);
        }

        // Body以下が無い場合
        if(jsbody.Length == 0)
            return onMissionShow (stms);

        // JSONデシリアライズ
        IDictionary jsa = (IDictionary)Json.Deserialize (jsbody);        IList _missions = (IList)jsa["missions"];
        // Missions are copied in list order. view_prio is stored as sent and is not used for
        // sorting here.
        if(_missions != null && _missions.Count > 0) {
            stms.missions = new MissionInfo[_missions.Count];
            for (int i = 0; i < _missions.Count; i++) {
                stms.missions [i] = new MissionInfo();
                IDictionary o_missions = (IDictionary)_missions[i];
                stms.missions[i].missionid = System.Convert.ToInt32(o_missions["missionid"]);
                stms.missions[i].tab_type = System.Convert.ToInt32(o_missions["tab_type"]);
                stms.missions[i].view_prio = System.Convert.ToInt32(o_missions["view_prio"]);
                stms.missions[i].title = (string)o_missions["title"];
                stms.missions[i].description = (string)o_missions["description"];
                // Each mission's reward list is optional. A mission with two rewards gets a
                // two-element RewardInfo array with type, num and reward_typeid in each.
                IList _missions_rewards = (IList)o_missions["rewards"];
                if (_missions_rewards != null && _missions_rewards.Count > 0) {
                    stms.missions [i].rewards = new RewardInfo[_missions_rewards.Count];
                    for (int j = 0; j < _missions_rewards.Count; j++) {
                        stms.missions[i].rewards[j] = new RewardInfo();
                        IDictionary o_missions_rewards = (IDictionary)_missions_rewards[j];
                        stms.missions[i].rewards[j].type = System.Convert.ToInt32(o_missions_rewards["type"]);
                        stms.missions[i].rewards[j].num = System.Convert.ToInt32(o_missions_rewards["num"]);
                        stms.missions[i].rewards[j].reward_typeid = System.Convert.ToInt32(o_missions_rewards["reward_typeid"]);
                    }
                }
                stms.missions[i].state = System.Convert.ToInt32(o_missions["state"]);
                stms.missions[i].progress_show_type = System.Convert.ToInt32(o_missions["progress_show_type"]);
                // Progress is stored as two raw numbers; no ratio or clamp is computed, so
                // progress_now may exceed progress_max if the server sends that.
                stms.missions[i].progress_now = System.Convert.ToInt32(o_missions["progress_now"]);
                stms.missions[i].progress_max = System.Convert.ToInt32(o_missions["progress_max"]);
                stms.missions[i].clear_limit_time = System.Convert.ToInt32(o_missions["clear_limit_time"]);
                // open_url is a string cast and stays null when the key is absent.
                stms.missions[i].open_url = (string)o_missions["open_url"];
            }
        }
        return onMissionShow(stms);
    }
    
    // 受信処理用デリゲート
    protected virtual int onMissionShow(MissionShowReceiveData data) {
        return 0;
    }

    //---------------------------------------------------
    // Send
    public int MissionShowSend(MissionShowSendData data) {
        Dictionary<string, object> _jsa = new Dictionary<string, object>();
        string jsonstr = null;
        if (data == null)
        {
        	jsonstr = Json.Serialize(_jsa);
        	return SendCall (jsonstr, PROTO_METHOD_DEF.MISSIONSHOW, 
                new ProtoGen.ProtoRecvFunc(this.MissionShowReceive));
        }
        // The only request field is is_reward.
        _jsa.Add("is_reward", data.is_reward);
        jsonstr = Json.Serialize(_jsa);
        // Replies to this request are routed to MissionShowReceive.
        return SendCall (jsonstr, PROTO_METHOD_DEF.MISSIONSHOW, 
                new ProtoGen.ProtoRecvFunc(this.MissionShowReceive));
    }


    //---------------------------------------------------
    // Receive
    public int MissionRewardReceive(string jsonstr) {
        var jsona = jsonstr.Split ('\n');
        string jsstr = jsona [0];
        string jsbody = (jsona.Length <= 1) ? string.Empty : jsona [1];

        MissionRewardReceiveData stms = new MissionRewardReceiveData();

        // Same early exit as the other receivers: the header is checked first, and the hook runs
        // with unfilled data on failure.
        if(CommonReceive (jsstr) < 0) {
            return onMissionReward (stms);
        }

        // Body以下が無い場合
        if(jsbody.Length == 0)
            return onMissionReward (stms);

        // JSONデシリアライズ
        IDictionary jsa = (IDictionary)Json.Deserialize (jsbody);        IList _reward_missions = (IList)jsa["reward_missions"];
        // reward_missions and receive_missions share the MissionInfo shape and are parsed with the
        // same field order. Only the source key and the target array differ.
        if(_reward_missions != null && _reward_missions.Count > 0) {
            stms.reward_missions = new MissionInfo[_reward_missions.Count];
            for (int i = 0; i < _reward_missions.Count; i++) {
                stms.reward_missions [i] = new MissionInfo();
                IDictionary o_reward_missions = (IDictionary)_reward_missions[i];
                stms.reward_missions[i].missionid = System.Convert.ToInt32(o_reward_missions["missionid"]);
                stms.reward_missions[i].tab_type = System.Convert.ToInt32(o_reward_missions["tab_type"]);
                stms.reward_missions[i].view_prio = System.Convert.ToInt32(o_reward_missions["view_prio"]);
                stms.reward_missions[i].title = (string)o_reward_missions["title"];
                stms.reward_missions[i].description = (string)o_reward_missions["description"];
                // Nested rewards per mission follow the same optional-list rule as in
                // MissionShowReceive.
                IList _reward_missions_rewards = (IList)o_reward_missions["rewards"];
                if (_reward_missions_rewards != null && _reward_missions_rewards.Count > 0) {
                    stms.reward_missions [i].rewards = new RewardInfo[_reward_missions_rewards.Count];
                    for (int j = 0; j < _reward_missions_rewards.Count; j++) {
                        stms.reward_missions[i].rewards[j] = new RewardInfo();
                        IDictionary o_reward_missions_rewards = (IDictionary)_reward_missions_rewards[j];
                        stms.reward_missions[i].rewards[j].type = System.Convert.ToInt32(o_reward_missions_rewards["type"]);
                        stms.reward_missions[i].rewards[j].num = System.Convert.ToInt32(o_reward_missions_rewards["num"]);
                        stms.reward_missions[i].rewards[j].reward_typeid = System.Convert.ToInt32(o_reward_missions_rewards["reward_typeid"]);
                    }
                }
                stms.reward_missions[i].state = System.Convert.ToInt32(o_reward_missions["state"]);
                stms.reward_missions[i].progress_show_type = System.Convert.ToInt32(o_reward_missions["progress_show_type"]);
                stms.reward_missions[i].progress_now = System.Convert.ToInt32(o_reward_missions["progress_now"]);
                stms.reward_missions[i].progress_max = System.Convert.ToInt32(o_reward_missions["progress_max"]);
                stms.reward_missions[i].clear_limit_time = System.Convert.ToInt32(o_reward_missions["clear_limit_time"]);
                stms.reward_missions[i].open_url = (string)o_reward_missions["open_url"];
            }
        }
        // The second mission list is parsed independently, so one list can be filled while the
        // other stays as constructed.
        IList _receive_missions = (IList)jsa["receive_missions"];
        if(_receive_missions != null && _receive_missions.Count > 0) {
            stms.receive_missions = new MissionInfo[_receive_missions.Count];
            for (int i = 0; i < _receive_missions.Count; i++) {
                stms.receive_missions [i] = new MissionInfo();
                IDictionary o_receive_missions = (IDictionary)_receive_missions[i];
                stms.receive_missions[i].missionid = System.Convert.ToInt32(o_receive_missions["missionid"]);
                stms.receive_missions[i].tab_type = System.Convert.ToInt32(o_receive_missions["tab_type"]);
                stms.receive_missions[i].view_prio = System.Convert.ToInt32(o_receive_missions["view_prio"]);
                stms.receive_missions[i].title = (string)o_receive_missions["title"];
                stms.receive_missions[i].description = (string)o_receive_missions["description"];
                IList _receive_missions_rewards = (IList)o_receive_missions["rewards"];
                if (_receive_missions_rewards != null && _receive_missions_rewards.Count > 0) {
                    stms.receive_missions [i].rewards = new RewardInfo[_receive_missions_rewards.Count];
                    for (int j = 0; j < _receive_missions_rewards.Count; j++) {
                        stms.receive_missions[i].rewards[j] = new RewardInfo();
                        IDictionary o_receive_missions_rewards = (IDictionary)_receive_missions_rewards[j];
                        stms.receive_missions[i].rewards[j].type = System.Convert.ToInt32(o_receive_missions_rewards["type"]);
                        stms.receive_missions[i].rewards[j].num = System.Convert.ToInt32(o_receive_missions_rewards["num"]);
                        stms.receive_missions[i].rewards[j].reward_typeid = System.Convert.ToInt32(o_receive_missions_rewards["reward_typeid"]);
                    }
                }
                stms.receive_missions[i].state = System.Convert.ToInt32(o_receive_missions["state"]);
                stms.receive_missions[i].progress_show_type = System.Convert.ToInt32(o_receive_missions["progress_show_type"]);
                stms.receive_missions[i].progress_now = System.Convert.ToInt32(o_receive_missions["progress_now"]);
                stms.receive_missions[i].progress_max = System.Convert.ToInt32(o_receive_missions["progress_max"]);
                stms.receive_missions[i].clear_limit_time = System.Convert.ToInt32(o_receive_missions["clear_limit_time"]);
                stms.receive_missions[i].open_url = (string)o_receive_missions["open_url"];
            }
        }
        // Both mission arrays reach the hook in one object.
        return onMissionReward(stms);
    }
    
    // 受信処理用デリゲート
    protected virtual int onMissionReward(MissionRewardReceiveData data) {
        // Base hook returning 0; override it to handle collected and received missions.
        return 0;
    }

}   // ProtoGen
}   // proto
