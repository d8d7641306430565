/*
 * Decodes and encodes the JSON messages for three team battle requests: ending a solo battle,
 * continuing a solo battle and creating a multiplayer room. Each Send method builds a dictionary
 * from its send data, serializes it with MiniJSON and hands the text to SendCall together with a
 * PROTO_METHOD_DEF id and the matching Receive method. Each Receive method splits the reply into a
 * header line and a body line and checks the header through CommonReceive. It then copies the
 * parsed body field by field into a new receive-data object and passes that object to a virtual on
 * handler, whose return value it returns. The base handlers return 0, so a derived class overrides
 * them to act on the data.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto
{
public partial class ProtoGen
{
	/// <summary>
	/// Turns a solo battle end reply into TeamBattleSoloEndReceiveData: the user profile, four
	/// reward lists, card, item and partner lists, three present box flags and unlock notices, each
	/// copied from a same-named JSON key.
	/// </summary>
	public int TeamBattleSoloEndReceive(string jsonstr)
	{
		// Only the first two lines are used: "H\n{...}" gives header "H" and body "{...}", and any
		// text after a second newline is dropped, so the body must be a single line.
		string[] splitedrecvdata = jsonstr.Split('\n');
		string header = splitedrecvdata[0];
		string body = splitedrecvdata.Length > 1 ? splitedrecvdata[1] : String.Empty;
		TeamBattleSoloEndReceiveData data = new TeamBattleSoloEndReceiveData();
		// On a negative CommonReceive result or an empty body, the handler still runs, but with
		// the freshly constructed data holding only its constructor defaults, so handlers must
		// accept an unfilled object.
		if(CommonReceive(header) < 0 || body.Length == 0)
		{
			return onTeamBattleSoloEnd(data);
		}
		// Through the non-generic IDictionary indexer, a key missing from MiniJSON's dictionary
		// reads as null, and Convert turns null into 0. An absent number therefore becomes 0 and
		// an absent string becomes null, with no error.
		IDictionary json = (IDictionary)Json.Deserialize(body);
		// Unlike the scalars, "user" must be present as an object, because its fields are read
		// from it straight away; it is written into the data.user object that the constructor
		// provides.
		IDictionary user = (IDictionary)json["user"];
		data.user.userid = Convert.ToInt32(user["userid"]);
		data.user.name = (string)user["name"];
		// Fields converted with Convert.ToSByte only accept -128 to 127; a value such as 200
		// throws OverflowException and aborts the whole decode before the handler runs.
		data.user.first_arthur_type = Convert.ToSByte(user["first_arthur_type"]);
		data.user.arthur_rank = Convert.ToInt32(user["arthur_rank"]);
		data.user.lv = Convert.ToInt32(user["lv"]);
		data.user.exp = Convert.ToInt32(user["exp"]);
		data.user.now_lv_exp = Convert.ToInt32(user["now_lv_exp"]);
		data.user.next_lv_exp = Convert.ToInt32(user["next_lv_exp"]);
		data.user.fame = Convert.ToInt32(user["fame"]);
		// The unique card id is read as a 64-bit value, unlike most counters here, so ids beyond
		// the int range survive the conversion.
		data.user.leader_card_uniqid = Convert.ToInt64(user["leader_card_uniqid"]);
		data.user.leader_cardid = Convert.ToInt32(user["leader_cardid"]);
		data.user.comment = (string)user["comment"];
		data.user.ap = Convert.ToInt32(user["ap"]);
		data.user.ap_max = Convert.ToInt32(user["ap_max"]);
		data.user.ap_next_sec = Convert.ToInt32(user["ap_next_sec"]);
		data.user.ap_heal_sec = Convert.ToInt32(user["ap_heal_sec"]);
		data.user.bp = Convert.ToInt32(user["bp"]);
		data.user.bp_max = Convert.ToInt32(user["bp_max"]);
		data.user.bp_next_sec = Convert.ToInt32(user["bp_next_sec"]);
		data.user.bp_heal_sec = Convert.ToInt32(user["bp_heal_sec"]);
		data.user.card_max_extend = Convert.ToInt32(user["card_max_extend"]);
		data.user.card_num = Convert.ToInt32(user["card_num"]);
		data.user.card_max = Convert.ToInt32(user["card_max"]);
		data.user.card_extend_limit = Convert.ToInt32(user["card_extend_limit"]);
		data.user.friend_max = Convert.ToInt32(user["friend_max"]);
		data.user.friend_max_extend = Convert.ToInt32(user["friend_max_extend"]);
		data.user.friend_extend_limit = Convert.ToInt32(user["friend_extend_limit"]);
		data.user.gold = Convert.ToInt32(user["gold"]);
		data.user.fp = Convert.ToInt32(user["fp"]);
		data.user.coin = Convert.ToInt32(user["coin"]);
		data.user.coin_free = Convert.ToInt32(user["coin_free"]);
		data.user.enter_state = Convert.ToSByte(user["enter_state"]);
		data.user.navi_type = Convert.ToSByte(user["navi_type"]);
		data.user.inviteid = (string)user["inviteid"];
		data.user.premium_service_grade = Convert.ToSByte(user["premium_service_grade"]);
		// The jobs array is replaced only when the list is present and non-empty; for a missing
		// key, null or [] the field keeps whatever the constructor set, rather than becoming a
		// zero-length array.
		IList jobs = (IList)user["jobs"];
		if (jobs != null && jobs.Count > 0)
		{
			data.user.jobs = new JobInfo[jobs.Count];
			for (int i = 0; i < jobs.Count; i++)
			{
				data.user.jobs[i] = new JobInfo();
				IDictionary jobs_1 = (IDictionary)jobs[i];
				data.user.jobs[i].hp = Convert.ToInt32(jobs_1["hp"]);
				data.user.jobs[i].atkp = Convert.ToInt32(jobs_1["atkp"]);
				data.user.jobs[i].intp = Convert.ToInt32(jobs_1["intp"]);
				data.user.jobs[i].mndp = Convert.ToInt32(jobs_1["mndp"]);
			}
		}
		data.user.deck_max_per_arthur = Convert.ToInt32(user["deck_max_per_arthur"]);
		data.user.tag_name = (string)user["tag_name"];
		// Each result reward entry holds a nested "reward" object, a "uniqid" list and an "is_new"
		// flag, and each entry gets a new ResultRewardInfo whose reward member is filled in place.
		IList result_rewards = (IList)json["result_rewards"];
		if (result_rewards != null && result_rewards.Count > 0)
		{
			data.result_rewards = new ResultRewardInfo[result_rewards.Count];
			for (int i = 0; i < result_rewards.Count; i++)
			{
				data.result_rewards[i] = new ResultRewardInfo();
				IDictionary result_rewards_2 = (IDictionary)result_rewards[i];
				// The nested "reward" object is required for every entry, since its type, num and
				// reward_typeid are read without a null check.
				IDictionary result_rewards_reward_3 = (IDictionary)result_rewards_2["reward"];
				data.result_rewards[i].reward.type = Convert.ToInt32(result_rewards_reward_3["type"]);
				data.result_rewards[i].reward.num = Convert.ToInt32(result_rewards_reward_3["num"]);
				data.result_rewards[i].reward.reward_typeid = Convert.ToInt32(result_rewards_reward_3["reward_typeid"]);
				// The uniqid list follows the same rule as the outer lists: it is only allocated
				// when it has entries, so a reward that created no cards keeps the constructor's
				// value.
				IList result_rewards_uniqid_4 = (IList)result_rewards_2["uniqid"];
				if (result_rewards_uniqid_4 != null && result_rewards_uniqid_4.Count > 0)
				{
					data.result_rewards[i].uniqid = new long[result_rewards_uniqid_4.Count];
					for (int j = 0; j < result_rewards_uniqid_4.Count; j++)
					{
						data.result_rewards[i].uniqid[j] = Convert.ToInt64(result_rewards_uniqid_4[j]);
					}
				}
				data.result_rewards[i].is_new = Convert.ToSByte(result_rewards_2["is_new"]);
			}
		}
		// Clear rewards use exactly the same entry shape and mapping as result rewards, so a
		// change to one loop normally has to be repeated in the other.
		IList clear_rewards = (IList)json["clear_rewards"];
		if (clear_rewards != null && clear_rewards.Count > 0)
		{
			data.clear_rewards = new ResultRewardInfo[clear_rewards.Count];
			for (int i = 0; i < clear_rewards.Count; i++)
			{
				data.clear_rewards[i] = new ResultRewardInfo();
				IDictionary clear_rewards_5 = (IDictionary)clear_rewards[i];
				IDictionary clear_rewards_reward_6 = (IDictionary)clear_rewards_5["reward"];
				data.clear_rewards[i].reward.type = Convert.ToInt32(clear_rewards_reward_6["type"]);
				data.clear_rewards[i].reward.num = Convert.ToInt32(clear_rewards_reward_6["num"]);
				data.clear_rewards[i].reward.reward_typeid = Convert.ToInt32(clear_rewards_reward_6["reward_typeid"]);
				IList clear_rewards_uniqid_7 = (IList)clear_rewards_5["uniqid"];
				if (clear_rewards_uniqid_7 != null && clear_rewards_uniqid_7.Count > 0)
				{
					data.clear_rewards[i].uniqid = new long[clear_rewards_uniqid_7.Count];
					for (int j = 0; j < clear_rewards_uniqid_7.Count; j++)
					{
						data.clear_rewards[i].uniqid[j] = Convert.ToInt64(clear_rewards_uniqid_7[j]);
					}
				}
				data.clear_rewards[i].is_new = Convert.ToSByte(clear_rewards_5["is_new"]);
			}
		}
		// Fame reward entries wrap a full result reward one level deeper under "result_reward",
		// plus an arthur_type at the entry level, so both "result_reward" and its "reward" object
		// must be present.
		IList fame_rewards = (IList)json["fame_rewards"];
		if (fame_rewards != null && fame_rewards.Count > 0)
		{
			data.fame_rewards = new FameResultRewardInfo[fame_rewards.Count];
			for (int i = 0; i < fame_rewards.Count; i++)
			{
				data.fame_rewards[i] = new FameResultRewardInfo();
				IDictionary fame_rewards_8 = (IDictionary)fame_rewards[i];
				IDictionary fame_rewards_result_reward_9 = (IDictionary)fame_rewards_8["result_reward"];
				IDictionary fame_rewards_result_reward_reward_10 = (IDictionary)fame_rewards_result_reward_9["reward"];
				data.fame_rewards[i].result_reward.reward.type = Convert.ToInt32(fame_rewards_result_reward_reward_10["type"]);
				data.fame_rewards[i].result_reward.reward.num = Convert.ToInt32(fame_rewards_result_reward_reward_10["num"]);
				data.fame_rewards[i].result_reward.reward.reward_typeid = Convert.ToInt32(fame_rewards_result_reward_reward_10["reward_typeid"]);
				IList fame_rewards_result_reward_uniqid_11 = (IList)fame_rewards_result_reward_9["uniqid"];
				if (fame_rewards_result_reward_uniqid_11 != null && fame_rewards_result_reward_uniqid_11.Count > 0)
				{
					data.fame_rewards[i].result_reward.uniqid = new long[fame_rewards_result_reward_uniqid_11.Count];
					for (int j = 0; j < fame_rewards_result_reward_uniqid_11.Count; j++)
					{
						data.fame_rewards[i].result_reward.uniqid[j] = Convert.ToInt64(fame_rewards_result_reward_uniqid_11[j]);
					}
				}
				data.fame_rewards[i].result_reward.is_new = Convert.ToSByte(fame_rewards_result_reward_9["is_new"]);
				data.fame_rewards[i].arthur_type = Convert.ToSByte(fame_rewards_8["arthur_type"]);
			}
		}
		// Deck cards are full card records. Ids are read as 64-bit, skill levels as 16-bit, the
		// lock flag as sbyte and the rest as int.
		IList deck_cards = (IList)json["deck_cards"];
		if (deck_cards != null && deck_cards.Count > 0)
		{
			data.deck_cards = new CardInfo[deck_cards.Count];
			for (int i = 0; i < deck_cards.Count; i++)
			{
				data.deck_cards[i] = new CardInfo();
				IDictionary deck_cards_12 = (IDictionary)deck_cards[i];
				data.deck_cards[i].uniqid = Convert.ToInt64(deck_cards_12["uniqid"]);
				data.deck_cards[i].cardid = Convert.ToInt32(deck_cards_12["cardid"]);
				data.deck_cards[i].lv = Convert.ToInt32(deck_cards_12["lv"]);
				data.deck_cards[i].lv_max = Convert.ToInt32(deck_cards_12["lv_max"]);
				data.deck_cards[i].exp = Convert.ToInt32(deck_cards_12["exp"]);
				data.deck_cards[i].love = Convert.ToInt32(deck_cards_12["love"]);
				// Skill levels convert with Convert.ToInt16, so each must lie between -32768 and
				// 32767 or the decode throws.
				IList deck_cards_skill_lv_13 = (IList)deck_cards_12["skill_lv"];
				if (deck_cards_skill_lv_13 != null && deck_cards_skill_lv_13.Count > 0)
				{
					data.deck_cards[i].skill_lv = new short[deck_cards_skill_lv_13.Count];
					for (int j = 0; j < deck_cards_skill_lv_13.Count; j++)
					{
						data.deck_cards[i].skill_lv[j] = Convert.ToInt16(deck_cards_skill_lv_13[j]);
					}
				}
				data.deck_cards[i].hp = Convert.ToInt32(deck_cards_12["hp"]);
				data.deck_cards[i].atkp = Convert.ToInt32(deck_cards_12["atkp"]);
				data.deck_cards[i].intp = Convert.ToInt32(deck_cards_12["intp"]);
				data.deck_cards[i].mndp = Convert.ToInt32(deck_cards_12["mndp"]);
				data.deck_cards[i].next_lv_exp = Convert.ToInt32(deck_cards_12["next_lv_exp"]);
				data.deck_cards[i].now_lv_exp = Convert.ToInt32(deck_cards_12["now_lv_exp"]);
				data.deck_cards[i].add_exp = Convert.ToInt32(deck_cards_12["add_exp"]);
				data.deck_cards[i].base_add_price = Convert.ToInt32(deck_cards_12["base_add_price"]);
				data.deck_cards[i].is_lock = Convert.ToSByte(deck_cards_12["is_lock"]);
				data.deck_cards[i].create_time = Convert.ToInt32(deck_cards_12["create_time"]);
				data.deck_cards[i].fame = Convert.ToInt32(deck_cards_12["fame"]);
				// Only hp and atkp are copied for each passive entry; any other keys in a passive
				// object are ignored.
				IList deck_cards_passive_14 = (IList)deck_cards_12["passive"];
				if (deck_cards_passive_14 != null && deck_cards_passive_14.Count > 0)
				{
					data.deck_cards[i].passive = new PassiveInfo[deck_cards_passive_14.Count];
					for (int j = 0; j < deck_cards_passive_14.Count; j++)
					{
						data.deck_cards[i].passive[j] = new PassiveInfo();
						IDictionary deck_cards_passive_15 = (IDictionary)deck_cards_passive_14[j];
						data.deck_cards[i].passive[j].hp = Convert.ToInt32(deck_cards_passive_15["hp"]);
						data.deck_cards[i].passive[j].atkp = Convert.ToInt32(deck_cards_passive_15["atkp"]);
					}
				}
			}
		}
		// New cards use the same field-by-field mapping as deck cards, including the nested
		// skill_lv and passive lists.
		IList new_cards = (IList)json["new_cards"];
		if (new_cards != null && new_cards.Count > 0)
		{
			data.new_cards = new CardInfo[new_cards.Count];
			for (int i = 0; i < new_cards.Count; i++)
			{
				data.new_cards[i] = new CardInfo();
				IDictionary new_cards_16 = (IDictionary)new_cards[i];
				data.new_cards[i].uniqid = Convert.ToInt64(new_cards_16["uniqid"]);
				data.new_cards[i].cardid = Convert.ToInt32(new_cards_16["cardid"]);
				data.new_cards[i].lv = Convert.ToInt32(new_cards_16["lv"]);
				data.new_cards[i].lv_max = Convert.ToInt32(new_cards_16["lv_max"]);
				data.new_cards[i].exp = Convert.ToInt32(new_cards_16["exp"]);
				data.new_cards[i].love = Convert.ToInt32(new_cards_16["love"]);
				IList new_cards_skill_lv_17 = (IList)new_cards_16["skill_lv"];
				if (new_cards_skill_lv_17 != null && new_cards_skill_lv_17.Count > 0)
				{
					data.new_cards[i].skill_lv = new short[new_cards_skill_lv_17.Count];
					for (int j = 0; j < new_cards_skill_lv_17.Count; j++)
					{
						data.new_cards[i].skill_lv[j] = Convert.ToInt16(new_cards_skill_lv_17[j]);
					}
				}
				data.new_cards[i].hp = Convert.ToInt32(new_cards_16["hp"]);
				data.new_cards[i].atkp = Convert.ToInt32(new_cards_16["atkp"]);
				data.new_cards[i].intp = Convert.ToInt32(new_cards_16["intp"]);
				data.new_cards[i].mndp = Convert.ToInt32(new_cards_16["mndp"]);
				data.new_cards[i].next_lv_exp = Convert.ToInt32(new_cards_16["next_lv_exp"]);
				data.new_cards[i].now_lv_exp = Convert.ToInt32(new_cards_16["now_lv_exp"]);
				data.new_cards[i].add_exp = Convert.ToInt32(new_cards_16["add_exp"]);
				data.new_cards[i].base_add_price = Convert.ToInt32(new_cards_16["base_add_price"]);
				data.new_cards[i].is_lock = Convert.ToSByte(new_cards_16["is_lock"]);
				data.new_cards[i].create_time = Convert.ToInt32(new_cards_16["create_time"]);
				data.new_cards[i].fame = Convert.ToInt32(new_cards_16["fame"]);
				IList new_cards_passive_18 = (IList)new_cards_16["passive"];
				if (new_cards_passive_18 != null && new_cards_passive_18.Count > 0)
				{
					data.new_cards[i].passive = new PassiveInfo[new_cards_passive_18.Count];
					for (int j = 0; j < new_cards_passive_18.Count; j++)
					{
						data.new_cards[i].passive[j] = new PassiveInfo();
						IDictionary new_cards_passive_19 = (IDictionary)new_cards_passive_18[j];
						data.new_cards[i].passive[j].hp = Convert.ToInt32(new_cards_passive_19["hp"]);
						data.new_cards[i].passive[j].atkp = Convert.ToInt32(new_cards_passive_19["atkp"]);
					}
				}
			}
		}
		// Stacked cards carry a count in num instead of a unique id, and have no level, skill or
		// passive data.
		IList new_stack_cards = (IList)json["new_stack_cards"];
		if (new_stack_cards != null && new_stack_cards.Count > 0)
		{
			data.new_stack_cards = new CardStackInfo[new_stack_cards.Count];
			for (int i = 0; i < new_stack_cards.Count; i++)
			{
				data.new_stack_cards[i] = new CardStackInfo();
				IDictionary new_stack_cards_20 = (IDictionary)new_stack_cards[i];
				data.new_stack_cards[i].cardid = Convert.ToInt32(new_stack_cards_20["cardid"]);
				data.new_stack_cards[i].num = Convert.ToInt32(new_stack_cards_20["num"]);
				data.new_stack_cards[i].hp = Convert.ToInt32(new_stack_cards_20["hp"]);
				data.new_stack_cards[i].atkp = Convert.ToInt32(new_stack_cards_20["atkp"]);
				data.new_stack_cards[i].intp = Convert.ToInt32(new_stack_cards_20["intp"]);
				data.new_stack_cards[i].mndp = Convert.ToInt32(new_stack_cards_20["mndp"]);
				data.new_stack_cards[i].add_exp = Convert.ToInt32(new_stack_cards_20["add_exp"]);
				data.new_stack_cards[i].base_add_price = Convert.ToInt32(new_stack_cards_20["base_add_price"]);
			}
		}
		// Every item entry must contain an "exchange" object with a nested "reward" object,
		// because both are dereferenced without a check.
		IList new_items = (IList)json["new_items"];
		if (new_items != null && new_items.Count > 0)
		{
			data.new_items = new ItemInfo[new_items.Count];
			for (int i = 0; i < new_items.Count; i++)
			{
				data.new_items[i] = new ItemInfo();
				IDictionary new_items_21 = (IDictionary)new_items[i];
				data.new_items[i].itemid = Convert.ToInt32(new_items_21["itemid"]);
				data.new_items[i].num = Convert.ToInt32(new_items_21["num"]);
				data.new_items[i].limit_time = Convert.ToInt32(new_items_21["limit_time"]);
				IDictionary new_items_exchange_22 = (IDictionary)new_items_21["exchange"];
				data.new_items[i].exchange.eventid = Convert.ToInt32(new_items_exchange_22["eventid"]);
				IDictionary new_items_exchange_reward_23 = (IDictionary)new_items_exchange_22["reward"];
				data.new_items[i].exchange.reward.type = Convert.ToInt32(new_items_exchange_reward_23["type"]);
				data.new_items[i].exchange.reward.num = Convert.ToInt32(new_items_exchange_reward_23["num"]);
				data.new_items[i].exchange.reward.reward_typeid = Convert.ToInt32(new_items_exchange_reward_23["reward_typeid"]);
			}
		}
		// Each partner becomes a FriendUserInfo with its ids, level and login time as int, its
		// small codes as sbyte, and its name and comment as strings that may come out null.
		IList partners = (IList)json["partners"];
		if (partners != null && partners.Count > 0)
		{
			data.partners = new FriendUserInfo[partners.Count];
			for (int i = 0; i < partners.Count; i++)
			{
				data.partners[i] = new FriendUserInfo();
				IDictionary partners_24 = (IDictionary)partners[i];
				data.partners[i].userid = Convert.ToInt32(partners_24["userid"]);
				data.partners[i].name = (string)partners_24["name"];
				data.partners[i].arthur_type = Convert.ToSByte(partners_24["arthur_type"]);
				data.partners[i].lv = Convert.ToInt32(partners_24["lv"]);
				data.partners[i].deck_rank = Convert.ToSByte(partners_24["deck_rank"]);
				data.partners[i].state = Convert.ToSByte(partners_24["state"]);
				data.partners[i].leader_cardid = Convert.ToInt32(partners_24["leader_cardid"]);
				data.partners[i].leader_card_lv = Convert.ToInt32(partners_24["leader_card_lv"]);
				data.partners[i].leader_card_fame = Convert.ToInt32(partners_24["leader_card_fame"]);
				data.partners[i].last_login_time = Convert.ToInt32(partners_24["last_login_time"]);
				data.partners[i].comment = (string)partners_24["comment"];
				data.partners[i].pvp_point = Convert.ToInt32(partners_24["pvp_point"]);
				data.partners[i].is_first_matching = Convert.ToSByte(partners_24["is_first_matching"]);
			}
		}
		// The three present box flags sit at the top level of the body and, like other missing
		// scalars, decode to 0 when absent.
		data.is_result_reward_in_present_box = Convert.ToSByte(json["is_result_reward_in_present_box"]);
		data.is_clear_reward_in_present_box = Convert.ToSByte(json["is_clear_reward_in_present_box"]);
		data.is_fame_reward_in_present_box = Convert.ToSByte(json["is_fame_reward_in_present_box"]);
		// Each unlock notice may carry a story list, a battle list, both or neither; each list is
		// filled independently and stays untouched when missing or empty.
		IList unlock_notice = (IList)json["unlock_notice"];
		if (unlock_notice != null && unlock_notice.Count > 0)
		{
			data.unlock_notice = new UnlockNotificationInfo[unlock_notice.Count];
			for (int i = 0; i < unlock_notice.Count; i++)
			{
				data.unlock_notice[i] = new UnlockNotificationInfo();
				IDictionary unlock_notice_25 = (IDictionary)unlock_notice[i];
				IList unlock_notice_story_26 = (IList)unlock_notice_25["story"];
				if (unlock_notice_story_26 != null && unlock_notice_story_26.Count > 0)
				{
					data.unlock_notice[i].story = new UnlockStoryNotificationInfo[unlock_notice_story_26.Count];
					for (int j = 0; j < unlock_notice_story_26.Count; j++)
					{
						data.unlock_notice[i].story[j] = new UnlockStoryNotificationInfo();
						IDictionary unlock_notice_story_27 = (IDictionary)unlock_notice_story_26[j];
						data.unlock_notice[i].story[j].story_mainid = Convert.ToInt32(unlock_notice_story_27["story_mainid"]);
						data.unlock_notice[i].story[j].title = (string)unlock_notice_story_27["title"];
					}
				}
				IList unlock_notice_battle_28 = (IList)unlock_notice_25["battle"];
				if (unlock_notice_battle_28 != null && unlock_notice_battle_28.Count > 0)
				{
					data.unlock_notice[i].battle = new UnlockBattleNotificationInfo[unlock_notice_battle_28.Count];
					for (int j = 0; j < unlock_notice_battle_28.Count; j++)
					{
						data.unlock_notice[i].battle[j] = new UnlockBattleNotificationInfo();
						IDictionary unlock_notice_battle_29 = (IDictionary)unlock_notice_battle_28[j];
						data.unlock_notice[i].battle[j].bossid = Convert.ToInt32(unlock_notice_battle_29["bossid"]);
						data.unlock_notice[i].battle[j].name = (string)unlock_notice_battle_29["name"];
						data.unlock_notice[i].battle[j].difficulty = (string)unlock_notice_battle_29["difficulty"];
					}
				}
			}
		}
		// The handler's return value becomes the return value of this method, so a derived class
		// controls what the caller of Receive sees.
		return onTeamBattleSoloEnd(data);
	}
	/// <summary>
	/// Base handler called with the decoded end data; it ignores the data and returns 0, so a
	/// derived class overrides it to use the data.
	/// </summary>
	protected virtual int onTeamBattleSoloEnd(TeamBattleSoloEndReceiveData data)
	{
		// please override this function in derived class
		return 0;
	}
	/// <summary>
	/// Builds the solo battle end request from progress, the clear flag and the two optional lists,
	/// then sends it under TEAMBATTLESOLOEND with TeamBattleSoloEndReceive as the matching
	/// receiver.
	/// </summary>
	public int TeamBattleSoloEndSend(TeamBattleSoloEndSendData data)
	{
		// convert to json
		Dictionary<string, object> json = new Dictionary<string, object>();
		string jsonstr = null;

		// A null argument still sends a request: the empty dictionary serializes to "{}" and goes
		// out under the same method id.
		if(data == null)
		{
			// empty
			jsonstr = Json.Serialize(json);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOEND, TeamBattleSoloEndReceive);
		}

		// progress and is_clear are always written, even when they hold default values.
		json.Add("progress", data.progress);
		json.Add("is_clear", data.is_clear);
		// A null or empty command array leaves the "input_cmd" key out entirely instead of sending
		// an empty list.
		if (data.input_cmd != null && data.input_cmd.Length > 0)
		{
			List<string> input_cmd_list = new List<string>(data.input_cmd.Length);
			// The list is added to the dictionary before it is filled; this works because the
			// dictionary holds the same list object and serialization only happens afterwards.
			json.Add("input_cmd", input_cmd_list);
			for (int i = 0; i < data.input_cmd.Length; i++)
			{
				input_cmd_list.Add(data.input_cmd[i]);
			}
		}
		// The enemy_dead_bit values are copied as plain ints into a list, and like input_cmd the
		// key is omitted when the array is null or empty.
		if (data.enemy_dead_bit != null && data.enemy_dead_bit.Length > 0)
		{
			List<int> enemy_dead_bit_list = new List<int>(data.enemy_dead_bit.Length);
			json.Add("enemy_dead_bit", enemy_dead_bit_list);
			for (int i = 0; i < data.enemy_dead_bit.Length; i++)
			{
				enemy_dead_bit_list.Add(data.enemy_dead_bit[i]);
			}
		}
		jsonstr = Json.Serialize(json);

		// send common header body proto
		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOEND, TeamBattleSoloEndReceive);
	}
	/// <summary>
	/// Decodes a continue reply into three counters; the split, header check and early return
	/// behave as in TeamBattleSoloEndReceive.
	/// </summary>
	public int TeamBattleSoloContinueReceive(string jsonstr)
	{
		string[] splitedrecvdata = jsonstr.Split('\n');
		string header = splitedrecvdata[0];
		string body = splitedrecvdata.Length > 1 ? splitedrecvdata[1] : String.Empty;
		TeamBattleSoloContinueReceiveData data = new TeamBattleSoloContinueReceiveData();
		// A failed header or empty body gives the handler a default object, so coin and the
		// remaining count read as their constructor values, not server values.
		if(CommonReceive(header) < 0 || body.Length == 0)
		{
			return onTeamBattleSoloContinue(data);
		}
		IDictionary json = (IDictionary)Json.Deserialize(body);
		// Missing keys decode to 0 through Convert, so a reply without free_continue_remain shows
		// zero free continues left.
		data.coin = Convert.ToInt32(json["coin"]);
		data.coin_free = Convert.ToInt32(json["coin_free"]);
		data.free_continue_remain = Convert.ToInt32(json["free_continue_remain"]);
		return onTeamBattleSoloContinue(data);
	}
	/// <summary>
	/// Base handler for the continue reply; it returns 0 unless a derived class overrides it.
	/// </summary>
	protected virtual int onTeamBattleSoloContinue(TeamBattleSoloContinueReceiveData data)
	{
		// please override this function in derived class
		return 0;
	}
	/// <summary>
	/// Builds the continue request from pay_type, progress and the same optional command and enemy
	/// lists as the end request, then sends it under TEAMBATTLESOLOCONTINUE.
	/// </summary>
	public int TeamBattleSoloContinueSend(TeamBattleSoloContinueSendData data)
	{
		// convert to json
		Dictionary<string, object> json = new Dictionary<string, object>();
		string jsonstr = null;

		if(data == null)
		{
			// empty
			jsonstr = Json.Serialize(json);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE, TeamBattleSoloContinueReceive);
		}

		// pay_type and progress are always sent; unlike the end request, no is_clear key is added.
		json.Add("pay_type", data.pay_type);
		json.Add("progress", data.progress);
		if (data.input_cmd != null && data.input_cmd.Length > 0)
		{
			List<string> input_cmd_list = new List<string>(data.input_cmd.Length);
			json.Add("input_cmd", input_cmd_list);
			for (int i = 0; i < data.input_cmd.Length; i++)
			{
				input_cmd_list.Add(data.input_cmd[i]);
			}
		}
		if (data.enemy_dead_bit != null && data.enemy_dead_bit.Length > 0)
		{
			List<int> enemy_dead_bit_list = new List<int>(data.enemy_dead_bit.Length);
			json.Add("enemy_dead_bit", enemy_dead_bit_list);
			for (int i = 0; i < data.enemy_dead_bit.Length; i++)
			{
				enemy_dead_bit_list.Add(data.enemy_dead_bit[i]);
			}
		}
		jsonstr = Json.Serialize(json);

		// send common header body proto
		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE, TeamBattleSoloContinueReceive);
	}
	/// <summary>
	/// Decodes a room creation reply into battle server connection details and the free continue
	/// settings.
	/// </summary>
	public int TeamBattleMultiRoomCreateReceive(string jsonstr)
	{
		string[] splitedrecvdata = jsonstr.Split('\n');
		string header = splitedrecvdata[0];
		string body = splitedrecvdata.Length > 1 ? splitedrecvdata[1] : String.Empty;
		TeamBattleMultiRoomCreateReceiveData data = new TeamBattleMultiRoomCreateReceiveData();
		if(CommonReceive(header) < 0 || body.Length == 0)
		{
			return onTeamBattleMultiRoomCreate(data);
		}
		IDictionary json = (IDictionary)Json.Deserialize(body);
		// The "battlesv" object is required, because its keys are read at once; its four fields
		// are written into the data.battlesv object from the constructor.
		IDictionary battlesv = (IDictionary)json["battlesv"];
		data.battlesv.host = (string)battlesv["host"];
		// The port converts with Convert.ToUInt16, so it must lie within 0 to 65535; for example,
		// 70000 throws OverflowException.
		data.battlesv.port = Convert.ToUInt16(battlesv["port"]);
		data.battlesv.auth_token = (string)battlesv["auth_token"];
		data.battlesv.signature = (string)battlesv["signature"];
		// The unlimited flag is read as an sbyte, while its level and the remaining free continues
		// are read as ints, all from the top level of the body.
		data.is_unlimited_free_continue = Convert.ToSByte(json["is_unlimited_free_continue"]);
		data.unlimited_free_continue_lv = Convert.ToInt32(json["unlimited_free_continue_lv"]);
		data.free_continue_remain = Convert.ToInt32(json["free_continue_remain"]);
		return onTeamBattleMultiRoomCreate(data);
	}
	/// <summary>
	/// Base handler for the room creation reply; it returns 0 unless a derived class overrides it.
	/// </summary>
	protected virtual int onTeamBattleMultiRoomCreate(TeamBattleMultiRoomCreateReceiveData data)
	{
		// please override this function in derived class
		return 0;
	}
	/// <summary>
	/// Builds the room creation request and sends it under TEAMBATTLEMULTIROOMCREATE, with
	/// TeamBattleMultiRoomCreateReceive as the matching receiver.
	/// </summary>
	public int TeamBattleMultiRoomCreateSend(TeamBattleMultiRoomCreateSendData data)
	{
		// convert to json
		Dictionary<string, object> json = new Dictionary<string, object>();
		string jsonstr = null;

		if(data == null)
		{
			// empty
			jsonstr = Json.Serialize(json);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE, TeamBattleMultiRoomCreateReceive);
		}

		// All nine fields are added unconditionally, so a null pass or comment is serialized as a
		// JSON null rather than being left out.
		json.Add("bossid", data.bossid);
		json.Add("deck_arthur_type", data.deck_arthur_type);
		json.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);
		json.Add("room_type", data.room_type);
		// The pass value is copied as given, with no check against room_type.
		json.Add("pass", data.pass);
		json.Add("deck_rank", data.deck_rank);
		json.Add("hp", data.hp);
		json.Add("fame", data.fame);
		json.Add("comment", data.comment);
		jsonstr = Json.Serialize(json);

		// send common header body proto
		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE, TeamBattleMultiRoomCreateReceive);
	}
}

}
