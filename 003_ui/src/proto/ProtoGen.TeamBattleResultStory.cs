/*
 * Sends three requests and parses their replies: a team battle result, the main story list and the
 * start of a main story. Each Send method puts the request fields into a dictionary, serializes it
 * with MiniJSON and passes it to SendCall with a method constant and the matching Receive method
 * as the reply callback. Each Receive method splits the reply at the first newline, checks the
 * header line with CommonReceive, then copies the nested IDictionary and IList tree of the payload
 * into a new receive-data object, field by field. Whether or not parsing takes place, the object
 * goes to a virtual on... hook, and the hook's return value becomes the Receive method's result,
 * so a subclass overrides the hooks to use the data.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace proto
{
	public partial class ProtoGen
	{
		/// <summary>
		/// Reply parser for the team battle result; TeamBattleResultSend registers it with
		/// SendCall. The whole payload is turned into typed arrays and values before
		/// onTeamBattleResult is called once, and its return value is returned.
		/// </summary>
		public int TeamBattleResultReceive(string jsonstr)
		{
			// The reply carries a header line and a payload line. For example, "H\n{...}" gives
			// array[0] = "H" and array[1] = "{...}". Text after a second newline is ignored. With
			// no newline the array has one element and the payload is treated as empty.
			string[] array = jsonstr.Split(new char[]
			{
				'\n'
			});
			// This header line is always passed to CommonReceive, even when the payload is empty,
			// because CommonReceive is the left operand of the || below.
			string nuroJSON = array[0];
			string text = (array.Length > 1) ? array[1] : string.Empty;
			TeamBattleResultReceiveData teamBattleResultReceiveData = new TeamBattleResultReceiveData();
			// When the header check returns a negative value or there is no payload, the hook
			// still runs, with a freshly built object whose fields are not set from the reply, so
			// the subscriber hears about failures too.
			if (this.CommonReceive(nuroJSON) < 0 || text.Length == 0)
			{
				return this.onTeamBattleResult(teamBattleResultReceiveData);
			}
			// The payload root must be a JSON object. MiniJSON returns whole numbers as long and
			// fractions as double, so each Convert call below narrows them and throws
			// OverflowException when a value does not fit. For a key that is absent, the
			// IDictionary indexer yields null, and Convert turns null into 0.
			IDictionary dictionary = (IDictionary)Json.Deserialize(text);
			// The user object has no null check. If it is absent, the first lookup on dictionary2
			// throws before the hook is reached.
			IDictionary dictionary2 = (IDictionary)dictionary["user"];
			teamBattleResultReceiveData.user.userid = Convert.ToInt32(dictionary2["userid"]);
			teamBattleResultReceiveData.user.name = (string)dictionary2["name"];
			// Convert.ToSByte accepts only -128 to 127. A flag or type value outside that range
			// throws instead of wrapping.
			teamBattleResultReceiveData.user.first_arthur_type = Convert.ToSByte(dictionary2["first_arthur_type"]);
			teamBattleResultReceiveData.user.arthur_rank = Convert.ToInt32(dictionary2["arthur_rank"]);
			teamBattleResultReceiveData.user.lv = Convert.ToInt32(dictionary2["lv"]);
			teamBattleResultReceiveData.user.exp = Convert.ToInt32(dictionary2["exp"]);
			teamBattleResultReceiveData.user.now_lv_exp = Convert.ToInt32(dictionary2["now_lv_exp"]);
			teamBattleResultReceiveData.user.next_lv_exp = Convert.ToInt32(dictionary2["next_lv_exp"]);
			teamBattleResultReceiveData.user.fame = Convert.ToInt32(dictionary2["fame"]);
			// Read as a 64-bit value, like the other uniqid fields in this parser; every other
			// user count and level is read as a 32-bit int.
			teamBattleResultReceiveData.user.leader_card_uniqid = Convert.ToInt64(dictionary2["leader_card_uniqid"]);
			teamBattleResultReceiveData.user.leader_cardid = Convert.ToInt32(dictionary2["leader_cardid"]);
			// A direct cast, not a conversion: a missing or null comment gives a null string, and
			// a non-string JSON value throws InvalidCastException.
			teamBattleResultReceiveData.user.comment = (string)dictionary2["comment"];
			teamBattleResultReceiveData.user.ap = Convert.ToInt32(dictionary2["ap"]);
			teamBattleResultReceiveData.user.ap_max = Convert.ToInt32(dictionary2["ap_max"]);
			teamBattleResultReceiveData.user.ap_next_sec = Convert.ToInt32(dictionary2["ap_next_sec"]);
			teamBattleResultReceiveData.user.ap_heal_sec = Convert.ToInt32(dictionary2["ap_heal_sec"]);
			teamBattleResultReceiveData.user.bp = Convert.ToInt32(dictionary2["bp"]);
			teamBattleResultReceiveData.user.bp_max = Convert.ToInt32(dictionary2["bp_max"]);
			teamBattleResultReceiveData.user.bp_next_sec = Convert.ToInt32(dictionary2["bp_next_sec"]);
			teamBattleResultReceiveData.user.bp_heal_sec = Convert.ToInt32(dictionary2["bp_heal_sec"]);
			teamBattleResultReceiveData.user.card_max_extend = Convert.ToInt32(dictionary2["card_max_extend"]);
			teamBattleResultReceiveData.user.card_num = Convert.ToInt32(dictionary2["card_num"]);
			teamBattleResultReceiveData.user.card_max = Convert.ToInt32(dictionary2["card_max"]);
			teamBattleResultReceiveData.user.card_extend_limit = Convert.ToInt32(dictionary2["card_extend_limit"]);
			teamBattleResultReceiveData.user.friend_max = Convert.ToInt32(dictionary2["friend_max"]);
			teamBattleResultReceiveData.user.friend_max_extend = Convert.ToInt32(dictionary2["friend_max_extend"]);
			teamBattleResultReceiveData.user.friend_extend_limit = Convert.ToInt32(dictionary2["friend_extend_limit"]);
			teamBattleResultReceiveData.user.gold = Convert.ToInt32(dictionary2["gold"]);
			teamBattleResultReceiveData.user.fp = Convert.ToInt32(dictionary2["fp"]);
			teamBattleResultReceiveData.user.coin = Convert.ToInt32(dictionary2["coin"]);
			teamBattleResultReceiveData.user.coin_free = Convert.ToInt32(dictionary2["coin_free"]);
			teamBattleResultReceiveData.user.enter_state = Convert.ToSByte(dictionary2["enter_state"]);
			teamBattleResultReceiveData.user.navi_type = Convert.ToSByte(dictionary2["navi_type"]);
			teamBattleResultReceiveData.user.inviteid = (string)dictionary2["inviteid"];
			teamBattleResultReceiveData.user.premium_service_grade = Convert.ToSByte(dictionary2["premium_service_grade"]);
			// Every list in this parser follows the same rule: an array is allocated only for a
			// present, non-empty list. A null or empty list leaves the field as the constructor
			// set it, so consumers cannot assume an empty array.
			IList list = (IList)dictionary2["jobs"];
			if (list != null && list.Count > 0)
			{
				// The array is sized to the JSON list, and each slot gets a new JobInfo before its
				// four stats are written, since a new array holds only empty slots.
				teamBattleResultReceiveData.user.jobs = new JobInfo[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					teamBattleResultReceiveData.user.jobs[i] = new JobInfo();
					IDictionary dictionary3 = (IDictionary)list[i];
					teamBattleResultReceiveData.user.jobs[i].hp = Convert.ToInt32(dictionary3["hp"]);
					teamBattleResultReceiveData.user.jobs[i].atkp = Convert.ToInt32(dictionary3["atkp"]);
					teamBattleResultReceiveData.user.jobs[i].intp = Convert.ToInt32(dictionary3["intp"]);
					teamBattleResultReceiveData.user.jobs[i].mndp = Convert.ToInt32(dictionary3["mndp"]);
				}
			}
			// These two user fields come after the jobs list in the code. They are independent of
			// it, so the order only mirrors the payload layout.
			teamBattleResultReceiveData.user.deck_max_per_arthur = Convert.ToInt32(dictionary2["deck_max_per_arthur"]);
			teamBattleResultReceiveData.user.tag_name = (string)dictionary2["tag_name"];
			// Rewards earned by the battle result. Each entry holds a nested reward object, an
			// optional list of 64-bit ids and an is_new flag.
			IList list2 = (IList)dictionary["result_rewards"];
			if (list2 != null && list2.Count > 0)
			{
				teamBattleResultReceiveData.result_rewards = new ResultRewardInfo[list2.Count];
				for (int j = 0; j < list2.Count; j++)
				{
					teamBattleResultReceiveData.result_rewards[j] = new ResultRewardInfo();
					IDictionary dictionary4 = (IDictionary)list2[j];
					IDictionary dictionary5 = (IDictionary)dictionary4["reward"];
					// The reward member is written in place and never assigned here, so this
					// relies on a new ResultRewardInfo already providing a usable reward.
					teamBattleResultReceiveData.result_rewards[j].reward.type = Convert.ToInt32(dictionary5["type"]);
					teamBattleResultReceiveData.result_rewards[j].reward.num = Convert.ToInt32(dictionary5["num"]);
					teamBattleResultReceiveData.result_rewards[j].reward.reward_typeid = Convert.ToInt32(dictionary5["reward_typeid"]);
					// The ids list is optional per reward. For an entry with uniqid [5, 9], uniqid
					// becomes a long array of length 2 holding 5 and 9.
					IList list3 = (IList)dictionary4["uniqid"];
					if (list3 != null && list3.Count > 0)
					{
						teamBattleResultReceiveData.result_rewards[j].uniqid = new long[list3.Count];
						for (int k = 0; k < list3.Count; k++)
						{
							teamBattleResultReceiveData.result_rewards[j].uniqid[k] = Convert.ToInt64(list3[k]);
						}
					}
					// Read after the ids, from the entry dictionary rather than the nested reward
					// dictionary.
					teamBattleResultReceiveData.result_rewards[j].is_new = Convert.ToSByte(dictionary4["is_new"]);
				}
			}
			// Clear rewards use the same entry shape and parsing steps as result_rewards, but are
			// stored in their own array.
			IList list4 = (IList)dictionary["clear_rewards"];
			if (list4 != null && list4.Count > 0)
			{
				teamBattleResultReceiveData.clear_rewards = new ResultRewardInfo[list4.Count];
				for (int l = 0; l < list4.Count; l++)
				{
					teamBattleResultReceiveData.clear_rewards[l] = new ResultRewardInfo();
					IDictionary dictionary6 = (IDictionary)list4[l];
					IDictionary dictionary7 = (IDictionary)dictionary6["reward"];
					teamBattleResultReceiveData.clear_rewards[l].reward.type = Convert.ToInt32(dictionary7["type"]);
					teamBattleResultReceiveData.clear_rewards[l].reward.num = Convert.ToInt32(dictionary7["num"]);
					teamBattleResultReceiveData.clear_rewards[l].reward.reward_typeid = Convert.ToInt32(dictionary7["reward_typeid"]);
					IList list5 = (IList)dictionary6["uniqid"];
					if (list5 != null && list5.Count > 0)
					{
						teamBattleResultReceiveData.clear_rewards[l].uniqid = new long[list5.Count];
						for (int m = 0; m < list5.Count; m++)
						{
							teamBattleResultReceiveData.clear_rewards[l].uniqid[m] = Convert.ToInt64(list5[m]);
						}
					}
					teamBattleResultReceiveData.clear_rewards[l].is_new = Convert.ToSByte(dictionary6["is_new"]);
				}
			}
			// Fame rewards nest one level deeper: each entry wraps a result_reward, which holds
			// the reward, ids and is_new, and adds an arthur_type beside it.
			IList list6 = (IList)dictionary["fame_rewards"];
			if (list6 != null && list6.Count > 0)
			{
				teamBattleResultReceiveData.fame_rewards = new FameResultRewardInfo[list6.Count];
				for (int n = 0; n < list6.Count; n++)
				{
					teamBattleResultReceiveData.fame_rewards[n] = new FameResultRewardInfo();
					IDictionary dictionary8 = (IDictionary)list6[n];
					// Both result_reward and its reward are required for every fame entry; neither
					// lookup is checked for null before it is indexed.
					IDictionary dictionary9 = (IDictionary)dictionary8["result_reward"];
					IDictionary dictionary10 = (IDictionary)dictionary9["reward"];
					teamBattleResultReceiveData.fame_rewards[n].result_reward.reward.type = Convert.ToInt32(dictionary10["type"]);
					teamBattleResultReceiveData.fame_rewards[n].result_reward.reward.num = Convert.ToInt32(dictionary10["num"]);
					teamBattleResultReceiveData.fame_rewards[n].result_reward.reward.reward_typeid = Convert.ToInt32(dictionary10["reward_typeid"]);
					IList list7 = (IList)dictionary9["uniqid"];
					if (list7 != null && list7.Count > 0)
					{
						teamBattleResultReceiveData.fame_rewards[n].result_reward.uniqid = new long[list7.Count];
						for (int num = 0; num < list7.Count; num++)
						{
							teamBattleResultReceiveData.fame_rewards[n].result_reward.uniqid[num] = Convert.ToInt64(list7[num]);
						}
					}
					teamBattleResultReceiveData.fame_rewards[n].result_reward.is_new = Convert.ToSByte(dictionary9["is_new"]);
					// arthur_type belongs to the outer fame entry, so it is read from dictionary8,
					// not from the nested result_reward.
					teamBattleResultReceiveData.fame_rewards[n].arthur_type = Convert.ToSByte(dictionary8["arthur_type"]);
				}
			}
			// Deck cards are full CardInfo records: scalar stats, an optional skill_lv list and an
			// optional passive list.
			IList list8 = (IList)dictionary["deck_cards"];
			if (list8 != null && list8.Count > 0)
			{
				teamBattleResultReceiveData.deck_cards = new CardInfo[list8.Count];
				for (int num2 = 0; num2 < list8.Count; num2++)
				{
					teamBattleResultReceiveData.deck_cards[num2] = new CardInfo();
					IDictionary dictionary11 = (IDictionary)list8[num2];
					teamBattleResultReceiveData.deck_cards[num2].uniqid = Convert.ToInt64(dictionary11["uniqid"]);
					teamBattleResultReceiveData.deck_cards[num2].cardid = Convert.ToInt32(dictionary11["cardid"]);
					teamBattleResultReceiveData.deck_cards[num2].lv = Convert.ToInt32(dictionary11["lv"]);
					teamBattleResultReceiveData.deck_cards[num2].lv_max = Convert.ToInt32(dictionary11["lv_max"]);
					teamBattleResultReceiveData.deck_cards[num2].exp = Convert.ToInt32(dictionary11["exp"]);
					teamBattleResultReceiveData.deck_cards[num2].love = Convert.ToInt32(dictionary11["love"]);
					IList list9 = (IList)dictionary11["skill_lv"];
					if (list9 != null && list9.Count > 0)
					{
						// Skill levels are narrowed to short, so values must lie between -32768
						// and 32767 or Convert.ToInt16 throws.
						teamBattleResultReceiveData.deck_cards[num2].skill_lv = new short[list9.Count];
						for (int num3 = 0; num3 < list9.Count; num3++)
						{
							teamBattleResultReceiveData.deck_cards[num2].skill_lv[num3] = Convert.ToInt16(list9[num3]);
						}
					}
					teamBattleResultReceiveData.deck_cards[num2].hp = Convert.ToInt32(dictionary11["hp"]);
					teamBattleResultReceiveData.deck_cards[num2].atkp = Convert.ToInt32(dictionary11["atkp"]);
					teamBattleResultReceiveData.deck_cards[num2].intp = Convert.ToInt32(dictionary11["intp"]);
					teamBattleResultReceiveData.deck_cards[num2].mndp = Convert.ToInt32(dictionary11["mndp"]);
					teamBattleResultReceiveData.deck_cards[num2].next_lv_exp = Convert.ToInt32(dictionary11["next_lv_exp"]);
					teamBattleResultReceiveData.deck_cards[num2].now_lv_exp = Convert.ToInt32(dictionary11["now_lv_exp"]);
					teamBattleResultReceiveData.deck_cards[num2].add_exp = Convert.ToInt32(dictionary11["add_exp"]);
					teamBattleResultReceiveData.deck_cards[num2].base_add_price = Convert.ToInt32(dictionary11["base_add_price"]);
					teamBattleResultReceiveData.deck_cards[num2].is_lock = Convert.ToSByte(dictionary11["is_lock"]);
					// create_time is read as a 32-bit int, like last_login_time below.
					teamBattleResultReceiveData.deck_cards[num2].create_time = Convert.ToInt32(dictionary11["create_time"]);
					teamBattleResultReceiveData.deck_cards[num2].fame = Convert.ToInt32(dictionary11["fame"]);
					// Only hp and atkp are read for each passive entry. Any other keys in the JSON
					// are ignored.
					IList list10 = (IList)dictionary11["passive"];
					if (list10 != null && list10.Count > 0)
					{
						teamBattleResultReceiveData.deck_cards[num2].passive = new PassiveInfo[list10.Count];
						for (int num4 = 0; num4 < list10.Count; num4++)
						{
							teamBattleResultReceiveData.deck_cards[num2].passive[num4] = new PassiveInfo();
							IDictionary dictionary12 = (IDictionary)list10[num4];
							teamBattleResultReceiveData.deck_cards[num2].passive[num4].hp = Convert.ToInt32(dictionary12["hp"]);
							teamBattleResultReceiveData.deck_cards[num2].passive[num4].atkp = Convert.ToInt32(dictionary12["atkp"]);
						}
					}
				}
			}
			// New cards are parsed with exactly the same fields and nested lists as deck_cards,
			// into a separate array.
			IList list11 = (IList)dictionary["new_cards"];
			if (list11 != null && list11.Count > 0)
			{
				teamBattleResultReceiveData.new_cards = new CardInfo[list11.Count];
				for (int num5 = 0; num5 < list11.Count; num5++)
				{
					teamBattleResultReceiveData.new_cards[num5] = new CardInfo();
					IDictionary dictionary13 = (IDictionary)list11[num5];
					teamBattleResultReceiveData.new_cards[num5].uniqid = Convert.ToInt64(dictionary13["uniqid"]);
					teamBattleResultReceiveData.new_cards[num5].cardid = Convert.ToInt32(dictionary13["cardid"]);
					teamBattleResultReceiveData.new_cards[num5].lv = Convert.ToInt32(dictionary13["lv"]);
					teamBattleResultReceiveData.new_cards[num5].lv_max = Convert.ToInt32(dictionary13["lv_max"]);
					teamBattleResultReceiveData.new_cards[num5].exp = Convert.ToInt32(dictionary13["exp"]);
					teamBattleResultReceiveData.new_cards[num5].love = Convert.ToInt32(dictionary13["love"]);
					IList list12 = (IList)dictionary13["skill_lv"];
					if (list12 != null && list12.Count > 0)
					{
						teamBattleResultReceiveData.new_cards[num5].skill_lv = new short[list12.Count];
						for (int num6 = 0; num6 < list12.Count; num6++)
						{
							teamBattleResultReceiveData.new_cards[num5].skill_lv[num6] = Convert.ToInt16(list12[num6]);
						}
					}
					teamBattleResultReceiveData.new_cards[num5].hp = Convert.ToInt32(dictionary13["hp"]);
					teamBattleResultReceiveData.new_cards[num5].atkp = Convert.ToInt32(dictionary13["atkp"]);
					teamBattleResultReceiveData.new_cards[num5].intp = Convert.ToInt32(dictionary13["intp"]);
					teamBattleResultReceiveData.new_cards[num5].mndp = Convert.ToInt32(dictionary13["mndp"]);
					teamBattleResultReceiveData.new_cards[num5].next_lv_exp = Convert.ToInt32(dictionary13["next_lv_exp"]);
					teamBattleResultReceiveData.new_cards[num5].now_lv_exp = Convert.ToInt32(dictionary13["now_lv_exp"]);
					teamBattleResultReceiveData.new_cards[num5].add_exp = Convert.ToInt32(dictionary13["add_exp"]);
					teamBattleResultReceiveData.new_cards[num5].base_add_price = Convert.ToInt32(dictionary13["base_add_price"]);
					teamBattleResultReceiveData.new_cards[num5].is_lock = Convert.ToSByte(dictionary13["is_lock"]);
					teamBattleResultReceiveData.new_cards[num5].create_time = Convert.ToInt32(dictionary13["create_time"]);
					teamBattleResultReceiveData.new_cards[num5].fame = Convert.ToInt32(dictionary13["fame"]);
					IList list13 = (IList)dictionary13["passive"];
					if (list13 != null && list13.Count > 0)
					{
						teamBattleResultReceiveData.new_cards[num5].passive = new PassiveInfo[list13.Count];
						for (int num7 = 0; num7 < list13.Count; num7++)
						{
							teamBattleResultReceiveData.new_cards[num5].passive[num7] = new PassiveInfo();
							IDictionary dictionary14 = (IDictionary)list13[num7];
							teamBattleResultReceiveData.new_cards[num5].passive[num7].hp = Convert.ToInt32(dictionary14["hp"]);
							teamBattleResultReceiveData.new_cards[num5].passive[num7].atkp = Convert.ToInt32(dictionary14["atkp"]);
						}
					}
				}
			}
			// Stacked cards carry a cardid and a count (num) plus stats. Unlike CardInfo they have
			// no uniqid, level, skill or passive data.
			IList list14 = (IList)dictionary["new_stack_cards"];
			if (list14 != null && list14.Count > 0)
			{
				teamBattleResultReceiveData.new_stack_cards = new CardStackInfo[list14.Count];
				for (int num8 = 0; num8 < list14.Count; num8++)
				{
					teamBattleResultReceiveData.new_stack_cards[num8] = new CardStackInfo();
					IDictionary dictionary15 = (IDictionary)list14[num8];
					teamBattleResultReceiveData.new_stack_cards[num8].cardid = Convert.ToInt32(dictionary15["cardid"]);
					teamBattleResultReceiveData.new_stack_cards[num8].num = Convert.ToInt32(dictionary15["num"]);
					teamBattleResultReceiveData.new_stack_cards[num8].hp = Convert.ToInt32(dictionary15["hp"]);
					teamBattleResultReceiveData.new_stack_cards[num8].atkp = Convert.ToInt32(dictionary15["atkp"]);
					teamBattleResultReceiveData.new_stack_cards[num8].intp = Convert.ToInt32(dictionary15["intp"]);
					teamBattleResultReceiveData.new_stack_cards[num8].mndp = Convert.ToInt32(dictionary15["mndp"]);
					teamBattleResultReceiveData.new_stack_cards[num8].add_exp = Convert.ToInt32(dictionary15["add_exp"]);
					teamBattleResultReceiveData.new_stack_cards[num8].base_add_price = Convert.ToInt32(dictionary15["base_add_price"]);
				}
			}
			// Each new item carries a required exchange object, which in turn holds a required
			// reward object. Neither has a null check, so an item without them throws.
			IList list15 = (IList)dictionary["new_items"];
			if (list15 != null && list15.Count > 0)
			{
				teamBattleResultReceiveData.new_items = new ItemInfo[list15.Count];
				for (int num9 = 0; num9 < list15.Count; num9++)
				{
					teamBattleResultReceiveData.new_items[num9] = new ItemInfo();
					IDictionary dictionary16 = (IDictionary)list15[num9];
					teamBattleResultReceiveData.new_items[num9].itemid = Convert.ToInt32(dictionary16["itemid"]);
					teamBattleResultReceiveData.new_items[num9].num = Convert.ToInt32(dictionary16["num"]);
					teamBattleResultReceiveData.new_items[num9].limit_time = Convert.ToInt32(dictionary16["limit_time"]);
					IDictionary dictionary17 = (IDictionary)dictionary16["exchange"];
					// Like reward above, exchange is written in place and not created here, so a
					// new ItemInfo must already supply it.
					teamBattleResultReceiveData.new_items[num9].exchange.eventid = Convert.ToInt32(dictionary17["eventid"]);
					IDictionary dictionary18 = (IDictionary)dictionary17["reward"];
					teamBattleResultReceiveData.new_items[num9].exchange.reward.type = Convert.ToInt32(dictionary18["type"]);
					teamBattleResultReceiveData.new_items[num9].exchange.reward.num = Convert.ToInt32(dictionary18["num"]);
					teamBattleResultReceiveData.new_items[num9].exchange.reward.reward_typeid = Convert.ToInt32(dictionary18["reward_typeid"]);
				}
			}
			// Team members are read as FriendUserInfo records: one entry per JSON element, in
			// payload order.
			IList list16 = (IList)dictionary["members"];
			if (list16 != null && list16.Count > 0)
			{
				teamBattleResultReceiveData.members = new FriendUserInfo[list16.Count];
				for (int num10 = 0; num10 < list16.Count; num10++)
				{
					teamBattleResultReceiveData.members[num10] = new FriendUserInfo();
					IDictionary dictionary19 = (IDictionary)list16[num10];
					teamBattleResultReceiveData.members[num10].userid = Convert.ToInt32(dictionary19["userid"]);
					teamBattleResultReceiveData.members[num10].name = (string)dictionary19["name"];
					teamBattleResultReceiveData.members[num10].arthur_type = Convert.ToSByte(dictionary19["arthur_type"]);
					teamBattleResultReceiveData.members[num10].lv = Convert.ToInt32(dictionary19["lv"]);
					teamBattleResultReceiveData.members[num10].deck_rank = Convert.ToSByte(dictionary19["deck_rank"]);
					teamBattleResultReceiveData.members[num10].state = Convert.ToSByte(dictionary19["state"]);
					teamBattleResultReceiveData.members[num10].leader_cardid = Convert.ToInt32(dictionary19["leader_cardid"]);
					teamBattleResultReceiveData.members[num10].leader_card_lv = Convert.ToInt32(dictionary19["leader_card_lv"]);
					teamBattleResultReceiveData.members[num10].leader_card_fame = Convert.ToInt32(dictionary19["leader_card_fame"]);
					teamBattleResultReceiveData.members[num10].last_login_time = Convert.ToInt32(dictionary19["last_login_time"]);
					teamBattleResultReceiveData.members[num10].comment = (string)dictionary19["comment"];
					teamBattleResultReceiveData.members[num10].pvp_point = Convert.ToInt32(dictionary19["pvp_point"]);
					teamBattleResultReceiveData.members[num10].is_first_matching = Convert.ToSByte(dictionary19["is_first_matching"]);
				}
			}
			// Online flags come as a separate list of small integers. Their length comes from this
			// list alone and is not checked against members.
			IList list17 = (IList)dictionary["members_is_online"];
			if (list17 != null && list17.Count > 0)
			{
				teamBattleResultReceiveData.members_is_online = new sbyte[list17.Count];
				for (int num11 = 0; num11 < list17.Count; num11++)
				{
					teamBattleResultReceiveData.members_is_online[num11] = Convert.ToSByte(list17[num11]);
				}
			}
			// Three root-level flags, each narrowed to sbyte. When a key is absent the null lookup
			// converts to 0.
			teamBattleResultReceiveData.is_result_reward_in_present_box = Convert.ToSByte(dictionary["is_result_reward_in_present_box"]);
			teamBattleResultReceiveData.is_clear_reward_in_present_box = Convert.ToSByte(dictionary["is_clear_reward_in_present_box"]);
			teamBattleResultReceiveData.is_fame_reward_in_present_box = Convert.ToSByte(dictionary["is_fame_reward_in_present_box"]);
			// Unlock notices use a while loop with a manual counter, which behaves like the for
			// loops above. Each notice may carry a story list, a battle list, both or neither.
			IList list18 = (IList)dictionary["unlock_notice"];
			if (list18 != null && list18.Count > 0)
			{
				teamBattleResultReceiveData.unlock_notice = new UnlockNotificationInfo[list18.Count];
				int num12 = 0;
				while (num12 < list18.Count)
				{
					teamBattleResultReceiveData.unlock_notice[num12] = new UnlockNotificationInfo();
					IDictionary dictionary20 = (IDictionary)list18[num12];
					IList list19 = (IList)dictionary20["story"];
					if (list19 != null && list19.Count > 0)
					{
						// The story array is allocated per notice, so notices without stories keep
						// that field as constructed.
						teamBattleResultReceiveData.unlock_notice[num12].story = new UnlockStoryNotificationInfo[list19.Count];
						for (int num13 = 0; num13 < list19.Count; num13++)
						{
							teamBattleResultReceiveData.unlock_notice[num12].story[num13] = new UnlockStoryNotificationInfo();
							IDictionary dictionary21 = (IDictionary)list19[num13];
							teamBattleResultReceiveData.unlock_notice[num12].story[num13].story_mainid = Convert.ToInt32(dictionary21["story_mainid"]);
							teamBattleResultReceiveData.unlock_notice[num12].story[num13].title = (string)dictionary21["title"];
						}
					}
					IList list20 = (IList)dictionary20["battle"];
					if (list20 != null && list20.Count > 0)
					{
						teamBattleResultReceiveData.unlock_notice[num12].battle = new UnlockBattleNotificationInfo[list20.Count];
						for (int num14 = 0; num14 < list20.Count; num14++)
						{
							teamBattleResultReceiveData.unlock_notice[num12].battle[num14] = new UnlockBattleNotificationInfo();
							IDictionary dictionary22 = (IDictionary)list20[num14];
							teamBattleResultReceiveData.unlock_notice[num12].battle[num14].bossid = Convert.ToInt32(dictionary22["bossid"]);
							teamBattleResultReceiveData.unlock_notice[num12].battle[num14].name = (string)dictionary22["name"];
							// difficulty is cast to string, not converted. A numeric JSON value
							// here would throw InvalidCastException.
							teamBattleResultReceiveData.unlock_notice[num12].battle[num14].difficulty = (string)dictionary22["difficulty"];
						}
					}
					// The counter must stay the last statement of the loop body. Removing or
					// moving it past a continue would make the loop run forever on the first
					// notice.
					num12++;
				}
			}
			// Reached only when every step above succeeds. A failed cast or conversion anywhere
			// escapes this method and the hook is never called for that reply.
			return this.onTeamBattleResult(teamBattleResultReceiveData);
		}
		/// <summary>
		/// Default hook: it discards the parsed data and reports 0. Overrides decide what to do
		/// with the result, and their return value is what the Receive method returns.
		/// </summary>
		protected virtual int onTeamBattleResult(TeamBattleResultReceiveData data)
		{
			return 0;
		}
		/// <summary>
		/// Builds the request body for the team battle result. With null data the body is the
		/// serialized empty dictionary, "{}"; otherwise it holds just the roomid. It returns
		/// SendCall's result.
		/// </summary>
		public int TeamBattleResultSend(TeamBattleResultSendData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string jsonstr = null;
			if (data == null)
			{
				jsonstr = Json.Serialize(dictionary);
				// Passing TeamBattleResultReceive as the callback pairs this request with the
				// parser above, so that its reply is parsed there.
				return this.SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLERESULT, new ProtoGen.ProtoRecvFunc(this.TeamBattleResultReceive));
			}
			dictionary.Add("roomid", data.roomid);
			jsonstr = Json.Serialize(dictionary);
			return this.SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLERESULT, new ProtoGen.ProtoRecvFunc(this.TeamBattleResultReceive));
		}
		/// <summary>
		/// Parses the main story list: an array of sections, each with an id, a title and an
		/// optional array of stories. The header and payload handling matches
		/// TeamBattleResultReceive.
		/// </summary>
		public int StoryMainShowReceive(string jsonstr)
		{
			string[] array = jsonstr.Split(new char[]
			{
				'\n'
			});
			string nuroJSON = array[0];
			string text = (array.Length > 1) ? array[1] : string.Empty;
			StoryMainShowReceiveData storyMainShowReceiveData = new StoryMainShowReceiveData();
			// As in the other parsers, a header failure or empty payload still reaches the hook,
			// with sections left unset.
			if (this.CommonReceive(nuroJSON) < 0 || text.Length == 0)
			{
				return this.onStoryMainShow(storyMainShowReceiveData);
			}
			IDictionary dictionary = (IDictionary)Json.Deserialize(text);
			// sections is the only root key read. A reply without it reaches the hook with no
			// sections array allocated.
			IList list = (IList)dictionary["sections"];
			if (list != null && list.Count > 0)
			{
				storyMainShowReceiveData.sections = new StoryMainSectionInfo[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					storyMainShowReceiveData.sections[i] = new StoryMainSectionInfo();
					IDictionary dictionary2 = (IDictionary)list[i];
					storyMainShowReceiveData.sections[i].story_main_sectionid = Convert.ToInt32(dictionary2["story_main_sectionid"]);
					storyMainShowReceiveData.sections[i].section_title = (string)dictionary2["section_title"];
					IList list2 = (IList)dictionary2["stories"];
					if (list2 != null && list2.Count > 0)
					{
						// Stories are allocated per section, so a section without stories keeps
						// that field as constructed.
						storyMainShowReceiveData.sections[i].stories = new StoryMainInfo[list2.Count];
						for (int j = 0; j < list2.Count; j++)
						{
							storyMainShowReceiveData.sections[i].stories[j] = new StoryMainInfo();
							IDictionary dictionary3 = (IDictionary)list2[j];
							storyMainShowReceiveData.sections[i].stories[j].story_mainid = Convert.ToInt32(dictionary3["story_mainid"]);
							storyMainShowReceiveData.sections[i].stories[j].state_flag = Convert.ToInt32(dictionary3["state_flag"]);
							storyMainShowReceiveData.sections[i].stories[j].title = (string)dictionary3["title"];
							storyMainShowReceiveData.sections[i].stories[j].unlock_text = (string)dictionary3["unlock_text"];
							// state_flag and reward_type_flag are read as plain 32-bit ints. The
							// parser does not interpret their bits.
							storyMainShowReceiveData.sections[i].stories[j].reward_type_flag = Convert.ToInt32(dictionary3["reward_type_flag"]);
						}
					}
				}
			}
			return this.onStoryMainShow(storyMainShowReceiveData);
		}
		/// <summary>
		/// Default hook for the story list; it returns 0 and ignores the data until a subclass
		/// overrides it.
		/// </summary>
		protected virtual int onStoryMainShow(StoryMainShowReceiveData data)
		{
			return 0;
		}
		/// <summary>
		/// With null data the body is the serialized empty dictionary, "{}". With non-null data the
		/// body is an empty string and no field of data is read. Both paths register
		/// StoryMainShowReceive as the reply parser.
		/// </summary>
		public int StoryMainShowSend(StoryMainShowSendData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string jsonstr = null;
			if (data == null)
			{
				jsonstr = Json.Serialize(dictionary);
				return this.SendCall(jsonstr, PROTO_METHOD_DEF.STORYMAINSHOW, new ProtoGen.ProtoRecvFunc(this.StoryMainShowReceive));
			}
			jsonstr = string.Empty;
			return this.SendCall(jsonstr, PROTO_METHOD_DEF.STORYMAINSHOW, new ProtoGen.ProtoRecvFunc(this.StoryMainShowReceive));
		}
		/// <summary>
		/// Parses the reply to starting a main story: four flat integers at the root with no nested
		/// lists. It then hands the object to onStoryMainStart.
		/// </summary>
		public int StoryMainStartReceive(string jsonstr)
		{
			string[] array = jsonstr.Split(new char[]
			{
				'\n'
			});
			string nuroJSON = array[0];
			string text = (array.Length > 1) ? array[1] : string.Empty;
			StoryMainStartReceiveData storyMainStartReceiveData = new StoryMainStartReceiveData();
			if (this.CommonReceive(nuroJSON) < 0 || text.Length == 0)
			{
				return this.onStoryMainStart(storyMainStartReceiveData);
			}
			IDictionary dictionary = (IDictionary)Json.Deserialize(text);
			// All four values are read straight from the root. Absent keys become 0 through the
			// null-to-zero conversion; values outside int range throw.
			storyMainStartReceiveData.seed = Convert.ToInt32(dictionary["seed"]);
			storyMainStartReceiveData.hp = Convert.ToInt32(dictionary["hp"]);
			storyMainStartReceiveData.hp_max = Convert.ToInt32(dictionary["hp_max"]);
			storyMainStartReceiveData.cost_initial = Convert.ToInt32(dictionary["cost_initial"]);
			return this.onStoryMainStart(storyMainStartReceiveData);
		}
		/// <summary>
		/// Default hook for the story start reply; returns 0 without using the data.
		/// </summary>
		protected virtual int onStoryMainStart(StoryMainStartReceiveData data)
		{
			return 0;
		}
		/// <summary>
		/// With null data the body is the serialized empty dictionary, "{}"; otherwise it carries
		/// only story_mainid. StoryMainStartReceive is registered as the reply parser on both
		/// paths.
		/// </summary>
		public int StoryMainStartSend(StoryMainStartSendData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string jsonstr = null;
			if (data == null)
			{
				jsonstr = Json.Serialize(dictionary);
				return this.SendCall(jsonstr, PROTO_METHOD_DEF.STORYMAINSTART, new ProtoGen.ProtoRecvFunc(this.StoryMainStartReceive));
			}
			dictionary.Add("story_mainid", data.story_mainid);
			jsonstr = Json.Serialize(dictionary);
			return this.SendCall(jsonstr, PROTO_METHOD_DEF.STORYMAINSTART, new ProtoGen.ProtoRecvFunc(this.StoryMainStartReceive));
		}
	}
}
