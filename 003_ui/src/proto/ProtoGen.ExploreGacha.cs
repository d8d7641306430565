/*
 * Builds JSON requests and parses JSON replies for three server calls: starting an exploration,
 * ending one, and listing gachas. Each Send method serializes a dictionary with MiniJSON and
 * passes the text to SendCall with a PROTO_METHOD_DEF id and the Receive method that handles that
 * call's reply. Each Receive method splits the reply at newlines. The first line goes to
 * CommonReceive, and the second holds the payload, which is copied field by field into a typed
 * data object. That object is then handed to an overridable on… hook, whose base version returns
 * 0, and the hook's result becomes the Receive method's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto {
	public partial class ProtoGen {
		/// <summary>
		/// Returns whatever SendCall returns. The reply goes to ExploreStartReceive, so callers see
		/// the decoded result only through that handler, not through this return value.
		/// </summary>
		public int ExploreStartSend(ExploreStartSendData data)
		{
			Dictionary <string, object> dic = new Dictionary<string, object>();
			string json = null;
			
			// A null argument still makes a request, but with an empty JSON object as the body.
			// This keeps the call valid without dereferencing the null data.
			if (data == null) {
				json = MiniJSON.Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.EXPLORESTART, ExploreStartReceive);
			}
			
			// Only these two fields of the send data are put on the wire. Any other member the
			// type may have is ignored here.
			dic.Add("arthur_type", data.arthur_type);
			dic.Add("deck_idx", data.deck_idx);
			
			json = MiniJSON.Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.EXPLORESTART, ExploreStartReceive);
		}
		
		/// <summary>
		/// Decodes the explore-end reply into an ExploreEndReceiveData and always finishes by
		/// calling onExploreEnd, whether the payload parsed or not. Top-level lists are optional,
		/// but a list that is present must contain objects in the shapes read below.
		/// </summary>
		public int ExploreEndReceive(string jsonstr)
		{
			// The reply is framed as lines, so "rc\n{...}" gives a status line "rc" and the
			// payload "{...}". Text without a newline leaves the payload empty. Anything after the
			// second line is ignored.
			string[] linear = jsonstr.Split('\n');
			string rc_jsonstr = linear[0];
			string core_jsonstr = linear.Length > 1 ? linear[1] : string.Empty;

			ExploreEndReceiveData data = new ExploreEndReceiveData();

			// On a negative status or an empty payload, the hook still runs, but it receives a
			// freshly constructed data object with no server values copied in. Overrides must
			// therefore handle default contents.
			if(CommonReceive(rc_jsonstr) < 0 || core_jsonstr.Length == 0) {
				return onExploreEnd(data);
			}
			
			//データ保存
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(core_jsonstr);
			{
				
				// The payload must contain a "user" object for this block to run. Inside it, a
				// missing scalar key reads as null, so Convert gives 0 and a string cast gives
				// null.
				IDictionary tmp4 = (IDictionary)root["user"];
				data.user.userid = Convert.ToInt32(tmp4["userid"]);
				data.user.name = (string)tmp4["name"];
				// Convert.ToSByte throws OverflowException for values outside -128..127, so these
				// flag-like fields must stay in that range. The same holds for every ToSByte
				// below.
				data.user.first_arthur_type = Convert.ToSByte(tmp4["first_arthur_type"]);
				data.user.arthur_rank = Convert.ToInt32(tmp4["arthur_rank"]);
				data.user.lv = Convert.ToInt32(tmp4["lv"]);
				data.user.exp = Convert.ToInt32(tmp4["exp"]);
				data.user.now_lv_exp = Convert.ToInt32(tmp4["now_lv_exp"]);
				data.user.next_lv_exp = Convert.ToInt32(tmp4["next_lv_exp"]);
				data.user.fame = Convert.ToInt32(tmp4["fame"]);
				data.user.leader_card_uniqid = Convert.ToInt64(tmp4["leader_card_uniqid"]);
				data.user.leader_cardid = Convert.ToInt32(tmp4["leader_cardid"]);
				data.user.comment = (string)tmp4["comment"];
				data.user.ap = Convert.ToInt32(tmp4["ap"]);
				data.user.ap_max = Convert.ToInt32(tmp4["ap_max"]);
				data.user.ap_next_sec = Convert.ToInt32(tmp4["ap_next_sec"]);
				data.user.ap_heal_sec = Convert.ToInt32(tmp4["ap_heal_sec"]);
				data.user.bp = Convert.ToInt32(tmp4["bp"]);
				data.user.bp_max = Convert.ToInt32(tmp4["bp_max"]);
				data.user.bp_next_sec = Convert.ToInt32(tmp4["bp_next_sec"]);
				data.user.bp_heal_sec = Convert.ToInt32(tmp4["bp_heal_sec"]);
				data.user.card_max_extend = Convert.ToInt32(tmp4["card_max_extend"]);
				data.user.card_num = Convert.ToInt32(tmp4["card_num"]);
				data.user.card_max = Convert.ToInt32(tmp4["card_max"]);
				data.user.card_extend_limit = Convert.ToInt32(tmp4["card_extend_limit"]);
				data.user.friend_max = Convert.ToInt32(tmp4["friend_max"]);
				data.user.friend_max_extend = Convert.ToInt32(tmp4["friend_max_extend"]);
				data.user.friend_extend_limit = Convert.ToInt32(tmp4["friend_extend_limit"]);
				data.user.gold = Convert.ToInt32(tmp4["gold"]);
				data.user.fp = Convert.ToInt32(tmp4["fp"]);
				data.user.coin = Convert.ToInt32(tmp4["coin"]);
				data.user.coin_free = Convert.ToInt32(tmp4["coin_free"]);
				data.user.enter_state = Convert.ToSByte(tmp4["enter_state"]);
				data.user.navi_type = Convert.ToSByte(tmp4["navi_type"]);
				data.user.inviteid = (string)tmp4["inviteid"];
				data.user.premium_service_grade = Convert.ToSByte(tmp4["premium_service_grade"]);
				
				// Each list in this method follows the same rule: the array is allocated only when
				// the JSON list exists and is non-empty. For example, three job entries give
				// JobInfo[3] filled in order, while a missing or empty list leaves jobs untouched.
				IList tmp5 = (IList)tmp4["jobs"];
				if(tmp5 != null && tmp5.Count > 0) {
					data.user.jobs = new JobInfo[tmp5.Count];
					for(int i=0; i < tmp5.Count; i++)
					{
						data.user.jobs[i] = new JobInfo();
						
						IDictionary tmp6 = (IDictionary)tmp5[i];
						data.user.jobs[i].hp = Convert.ToInt32(tmp6["hp"]);
						data.user.jobs[i].atkp = Convert.ToInt32(tmp6["atkp"]);
						data.user.jobs[i].intp = Convert.ToInt32(tmp6["intp"]);
						data.user.jobs[i].mndp = Convert.ToInt32(tmp6["mndp"]);
					}
				}
				
				data.user.deck_max_per_arthur = Convert.ToInt32(tmp4["deck_max_per_arthur"]);
				data.user.tag_name = (string)tmp4["tag_name"];
			}
			
			// Each reward entry must carry a nested "reward" object. Its "uniqid" list is optional
			// and is read as 64-bit values.
			IList tmp7 = (IList)root["result_rewards"];
			if(tmp7 != null && tmp7.Count > 0) {
				data.result_rewards = new ResultRewardInfo[tmp7.Count];
				for(int i=0; i < tmp7.Count; i++)
				{
					data.result_rewards[i] = new ResultRewardInfo();
					
					IDictionary tmp8 = (IDictionary)tmp7[i];
					{
						
						IDictionary tmp9 = (IDictionary)tmp8["reward"];
						data.result_rewards[i].reward.type = Convert.ToInt32(tmp9["type"]);
						data.result_rewards[i].reward.num = Convert.ToInt32(tmp9["num"]);
						data.result_rewards[i].reward.reward_typeid = Convert.ToInt32(tmp9["reward_typeid"]);
						
						IList tmp10 = (IList)tmp8["uniqid"];
						if(tmp10 != null && tmp10.Count > 0) {
							data.result_rewards[i].uniqid = new long[tmp10.Count];
							for(int j=0; j < tmp10.Count; j++)
							{
								// Convert.ToInt64 is used because the ids are stored as long. A
								// numeric JSON value converts directly, and a value outside the
								// long range would throw.
								data.result_rewards[i].uniqid[j] = Convert.ToInt64(tmp10[j]);
							}
						}
						data.result_rewards[i].is_new = Convert.ToSByte(tmp8["is_new"]);
					}
				}
			}
			
			// Cards in the deck use the full CardInfo shape. The same shape is parsed again for
			// new_cards below by a separate copy of this block, so a CardInfo field change needs
			// both blocks edited.
			IList tmp11 = (IList)root["deck_cards"];
			if(tmp11 != null && tmp11.Count > 0) {
				data.deck_cards = new CardInfo[tmp11.Count];
				for(int i=0; i < tmp11.Count; i++)
				{
					data.deck_cards[i] = new CardInfo();
					
					IDictionary tmp12 = (IDictionary)tmp11[i];
					{
						data.deck_cards[i].uniqid = Convert.ToInt64(tmp12["uniqid"]);
						data.deck_cards[i].cardid = Convert.ToInt32(tmp12["cardid"]);
						data.deck_cards[i].lv = Convert.ToInt32(tmp12["lv"]);
						data.deck_cards[i].lv_max = Convert.ToInt32(tmp12["lv_max"]);
						data.deck_cards[i].exp = Convert.ToInt32(tmp12["exp"]);
						data.deck_cards[i].love = Convert.ToInt32(tmp12["love"]);
						
						IList tmp13 = (IList)tmp12["skill_lv"];
						if(tmp13 != null && tmp13.Count > 0) {
							data.deck_cards[i].skill_lv = new short[tmp13.Count];
							for(int j=0; j < tmp13.Count; j++)
							{
								// Skill levels are stored as short. Convert.ToInt16 throws for
								// values outside -32768..32767.
								data.deck_cards[i].skill_lv[j] = Convert.ToInt16(tmp13[j]);
							}
						}
						data.deck_cards[i].hp = Convert.ToInt32(tmp12["hp"]);
						data.deck_cards[i].atkp = Convert.ToInt32(tmp12["atkp"]);
						data.deck_cards[i].intp = Convert.ToInt32(tmp12["intp"]);
						data.deck_cards[i].mndp = Convert.ToInt32(tmp12["mndp"]);
						data.deck_cards[i].next_lv_exp = Convert.ToInt32(tmp12["next_lv_exp"]);
						data.deck_cards[i].now_lv_exp = Convert.ToInt32(tmp12["now_lv_exp"]);
						data.deck_cards[i].add_exp = Convert.ToInt32(tmp12["add_exp"]);
						data.deck_cards[i].base_add_price = Convert.ToInt32(tmp12["base_add_price"]);
						data.deck_cards[i].is_lock = Convert.ToSByte(tmp12["is_lock"]);
						data.deck_cards[i].create_time = Convert.ToInt32(tmp12["create_time"]);
						data.deck_cards[i].fame = Convert.ToInt32(tmp12["fame"]);
						
						// Only hp and atkp are read for each passive entry. Any other keys in
						// those objects are dropped.
						IList tmp14 = (IList)tmp12["passive"];
						if(tmp14 != null && tmp14.Count > 0) {
							data.deck_cards[i].passive = new PassiveInfo[tmp14.Count];
							for(int j=0; j < tmp14.Count; j++)
							{
								data.deck_cards[i].passive[j] = new PassiveInfo();
								
								IDictionary tmp15 = (IDictionary)tmp14[j];
								data.deck_cards[i].passive[j].hp = Convert.ToInt32(tmp15["hp"]);
								data.deck_cards[i].passive[j].atkp = Convert.ToInt32(tmp15["atkp"]);
							}
						}
					}
				}
			}
			
			// New cards mirror the deck-card parsing field for field, including the optional
			// skill_lv and passive lists.
			IList tmp16 = (IList)root["new_cards"];
			if(tmp16 != null && tmp16.Count > 0) {
				data.new_cards = new CardInfo[tmp16.Count];
				for(int i=0; i < tmp16.Count; i++)
				{
					data.new_cards[i] = new CardInfo();
					
					IDictionary tmp17 = (IDictionary)tmp16[i];
					{
						data.new_cards[i].uniqid = Convert.ToInt64(tmp17["uniqid"]);
						data.new_cards[i].cardid = Convert.ToInt32(tmp17["cardid"]);
						data.new_cards[i].lv = Convert.ToInt32(tmp17["lv"]);
						data.new_cards[i].lv_max = Convert.ToInt32(tmp17["lv_max"]);
						data.new_cards[i].exp = Convert.ToInt32(tmp17["exp"]);
						data.new_cards[i].love = Convert.ToInt32(tmp17["love"]);
						
						IList tmp18 = (IList)tmp17["skill_lv"];
						if(tmp18 != null && tmp18.Count > 0) {
							data.new_cards[i].skill_lv = new short[tmp18.Count];
							for(int j=0; j < tmp18.Count; j++)
							{
								data.new_cards[i].skill_lv[j] = Convert.ToInt16(tmp18[j]);
							}
						}
						data.new_cards[i].hp = Convert.ToInt32(tmp17["hp"]);
						data.new_cards[i].atkp = Convert.ToInt32(tmp17["atkp"]);
						data.new_cards[i].intp = Convert.ToInt32(tmp17["intp"]);
						data.new_cards[i].mndp = Convert.ToInt32(tmp17["mndp"]);
						data.new_cards[i].next_lv_exp = Convert.ToInt32(tmp17["next_lv_exp"]);
						data.new_cards[i].now_lv_exp = Convert.ToInt32(tmp17["now_lv_exp"]);
						data.new_cards[i].add_exp = Convert.ToInt32(tmp17["add_exp"]);
						data.new_cards[i].base_add_price = Convert.ToInt32(tmp17["base_add_price"]);
						data.new_cards[i].is_lock = Convert.ToSByte(tmp17["is_lock"]);
						data.new_cards[i].create_time = Convert.ToInt32(tmp17["create_time"]);
						data.new_cards[i].fame = Convert.ToInt32(tmp17["fame"]);
						
						IList tmp19 = (IList)tmp17["passive"];
						if(tmp19 != null && tmp19.Count > 0) {
							data.new_cards[i].passive = new PassiveInfo[tmp19.Count];
							for(int j=0; j < tmp19.Count; j++)
							{
								data.new_cards[i].passive[j] = new PassiveInfo();
								
								IDictionary tmp20 = (IDictionary)tmp19[j];
								data.new_cards[i].passive[j].hp = Convert.ToInt32(tmp20["hp"]);
								data.new_cards[i].passive[j].atkp = Convert.ToInt32(tmp20["atkp"]);
							}
						}
					}
				}
			}
			
			// Stacked cards are flat records with no nested lists. Each one carries a cardid plus
			// a count, instead of a unique id.
			IList tmp21 = (IList)root["new_stack_cards"];
			if(tmp21 != null && tmp21.Count > 0) {
				data.new_stack_cards = new CardStackInfo[tmp21.Count];
				for(int i=0; i < tmp21.Count; i++)
				{
					data.new_stack_cards[i] = new CardStackInfo();
					
					IDictionary tmp22 = (IDictionary)tmp21[i];
					{
						data.new_stack_cards[i].cardid = Convert.ToInt32(tmp22["cardid"]);
						data.new_stack_cards[i].num = Convert.ToInt32(tmp22["num"]);
						data.new_stack_cards[i].hp = Convert.ToInt32(tmp22["hp"]);
						data.new_stack_cards[i].atkp = Convert.ToInt32(tmp22["atkp"]);
						data.new_stack_cards[i].intp = Convert.ToInt32(tmp22["intp"]);
						data.new_stack_cards[i].mndp = Convert.ToInt32(tmp22["mndp"]);
						data.new_stack_cards[i].add_exp = Convert.ToInt32(tmp22["add_exp"]);
						data.new_stack_cards[i].base_add_price = Convert.ToInt32(tmp22["base_add_price"]);
					}
				}
			}
			
			// Each item entry must include an "exchange" object, and that object must include a
			// nested "reward" object. Both are indexed without a presence check, unlike the
			// optional lists.
			IList tmp23 = (IList)root["new_items"];
			if(tmp23 != null && tmp23.Count > 0) {
				data.new_items = new ItemInfo[tmp23.Count];
				for(int i=0; i < tmp23.Count; i++)
				{
					data.new_items[i] = new ItemInfo();
					
					IDictionary tmp24 = (IDictionary)tmp23[i];
					{
						data.new_items[i].itemid = Convert.ToInt32(tmp24["itemid"]);
						data.new_items[i].num = Convert.ToInt32(tmp24["num"]);
						data.new_items[i].limit_time = Convert.ToInt32(tmp24["limit_time"]);
						
						IDictionary tmp25 = (IDictionary)tmp24["exchange"];
						data.new_items[i].exchange.eventid = Convert.ToInt32(tmp25["eventid"]);
						
						IDictionary tmp26 = (IDictionary)tmp25["reward"];
						data.new_items[i].exchange.reward.type = Convert.ToInt32(tmp26["type"]);
						data.new_items[i].exchange.reward.num = Convert.ToInt32(tmp26["num"]);
						data.new_items[i].exchange.reward.reward_typeid = Convert.ToInt32(tmp26["reward_typeid"]);
					}
				}
			}
			// This flag is read from the payload root, not from any list. A missing key yields 0.
			data.is_result_reward_in_present_box = Convert.ToSByte(root["is_result_reward_in_present_box"]);
			
			// Each notice entry may hold a "story" list, a "battle" list, both or neither. Each is
			// allocated independently under the non-empty rule.
			IList tmp27 = (IList)root["unlock_notice"];
			if(tmp27 != null && tmp27.Count > 0) {
				data.unlock_notice = new UnlockNotificationInfo[tmp27.Count];
				for(int i=0; i < tmp27.Count; i++)
				{
					data.unlock_notice[i] = new UnlockNotificationInfo();
					
					IDictionary tmp28 = (IDictionary)tmp27[i];
					{
						
						IList tmp29 = (IList)tmp28["story"];
						if(tmp29 != null && tmp29.Count > 0) {
							data.unlock_notice[i].story = new UnlockStoryNotificationInfo[tmp29.Count];
							for(int j=0; j < tmp29.Count; j++)
							{
								data.unlock_notice[i].story[j] = new UnlockStoryNotificationInfo();
								
								IDictionary tmp30 = (IDictionary)tmp29[j];
								data.unlock_notice[i].story[j].story_mainid = Convert.ToInt32(tmp30["story_mainid"]);
								data.unlock_notice[i].story[j].title = (string)tmp30["title"];
							}
						}
						
						IList tmp31 = (IList)tmp28["battle"];
						if(tmp31 != null && tmp31.Count > 0) {
							data.unlock_notice[i].battle = new UnlockBattleNotificationInfo[tmp31.Count];
							for(int j=0; j < tmp31.Count; j++)
							{
								data.unlock_notice[i].battle[j] = new UnlockBattleNotificationInfo();
								
								IDictionary tmp32 = (IDictionary)tmp31[j];
								data.unlock_notice[i].battle[j].bossid = Convert.ToInt32(tmp32["bossid"]);
								data.unlock_notice[i].battle[j].name = (string)tmp32["name"];
								data.unlock_notice[i].battle[j].difficulty = (string)tmp32["difficulty"];
							}
						}
					}
				}
			}
			
			// Reached only after every section has parsed. An exception in any section above ends
			// the method before the hook runs.
			return onExploreEnd(data);
		}
		
		/// <summary>
		/// The base hook ignores the data and reports 0. Subclasses override it to consume the
		/// decoded reply, and its return value becomes ExploreEndReceive's result.
		/// </summary>
		protected virtual int onExploreEnd(ExploreEndReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// Requests the end of an exploration, with the reply routed to ExploreEndReceive. A null
		/// argument sends an empty JSON object. A non-null argument sends an empty string, and none
		/// of its fields are serialized.
		/// </summary>
		public int ExploreEndSend(ExploreEndSendData data)
		{
			Dictionary <string, object> dic = new Dictionary<string, object>();
			string json = null;
			
			if (data == null) {
				json = MiniJSON.Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.EXPLOREEND, ExploreEndReceive);
			}
			
			json = string.Empty;
			return SendCall(json, PROTO_METHOD_DEF.EXPLOREEND, ExploreEndReceive);
		}
		/// <summary>
		/// Decodes the gacha listing with the same two-line framing and failure path as
		/// ExploreEndReceive, passing the result to onGachaShow.
		/// </summary>
		public int GachaShowReceive(string jsonstr)
		{
			string[] linear = jsonstr.Split('\n');
			string rc_jsonstr = linear[0];
			string core_jsonstr = linear.Length > 1 ? linear[1] : string.Empty;

			GachaShowReceiveData data = new GachaShowReceiveData();

			if(CommonReceive(rc_jsonstr) < 0 || core_jsonstr.Length == 0) {
				return onGachaShow(data);
			}
			
			//データ保存
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(core_jsonstr);
			{
				
				// Both "gacha_list" and "banners" are optional. When one is present, each of its
				// elements must be an object.
				IList tmp33 = (IList)root["gacha_list"];
				if(tmp33 != null && tmp33.Count > 0) {
					data.gacha_list = new GachaInfo[tmp33.Count];
					for(int i=0; i < tmp33.Count; i++)
					{
						data.gacha_list[i] = new GachaInfo();
						
						IDictionary tmp34 = (IDictionary)tmp33[i];
						{
							data.gacha_list[i].gachaid = Convert.ToInt32(tmp34["gachaid"]);
							data.gacha_list[i].gacha_name = (string)tmp34["gacha_name"];
							data.gacha_list[i].buymsg = (string)tmp34["buymsg"];
							data.gacha_list[i].order_num = Convert.ToInt32(tmp34["order_num"]);
							data.gacha_list[i].groupid = Convert.ToInt32(tmp34["groupid"]);
							data.gacha_list[i].gacha_type = Convert.ToSByte(tmp34["gacha_type"]);
							data.gacha_list[i].arthur_type = Convert.ToSByte(tmp34["arthur_type"]);
							// pay_type is parsed from its text form, so either a member name
							// (matched case-sensitively) or a number works. A JSON value of 2
							// becomes "2" and parses to PAY_TYPE value 2. Unlike the Convert
							// reads, this line needs the key to be present, because calling
							// ToString on a missing value fails.
							data.gacha_list[i].pay_type = (PAY_TYPE)Enum.Parse(typeof(PAY_TYPE), tmp34["pay_type"].ToString());
							data.gacha_list[i].pay_typeid = Convert.ToInt32(tmp34["pay_typeid"]);
							data.gacha_list[i].price = Convert.ToInt32(tmp34["price"]);
							data.gacha_list[i].card_num = Convert.ToInt32(tmp34["card_num"]);
							data.gacha_list[i].card_num_max = Convert.ToInt32(tmp34["card_num_max"]);
							data.gacha_list[i].play_count = Convert.ToInt32(tmp34["play_count"]);
							data.gacha_list[i].play_count_priority_price = Convert.ToInt32(tmp34["play_count_priority_price"]);
							data.gacha_list[i].play_count_max = Convert.ToInt32(tmp34["play_count_max"]);
							data.gacha_list[i].is_stepup_price = Convert.ToSByte(tmp34["is_stepup_price"]);
							data.gacha_list[i].is_daily_first = Convert.ToSByte(tmp34["is_daily_first"]);
							
							// Featured card ids become an int array only when the list is
							// non-empty. Otherwise focus_cardid keeps its default.
							IList tmp35 = (IList)tmp34["focus_cardid"];
							if(tmp35 != null && tmp35.Count > 0) {
								data.gacha_list[i].focus_cardid = new int[tmp35.Count];
								for(int j=0; j < tmp35.Count; j++)
								{
									data.gacha_list[i].focus_cardid[j] = Convert.ToInt32(tmp35[j]);
								}
							}
							data.gacha_list[i].box_now = Convert.ToInt32(tmp34["box_now"]);
							data.gacha_list[i].box_max = Convert.ToInt32(tmp34["box_max"]);
							
							// Each box lineup entry records a card and its now/max counts. The
							// gacha-level box_now and box_max are read separately above.
							IList tmp36 = (IList)tmp34["box_lineup"];
							if(tmp36 != null && tmp36.Count > 0) {
								data.gacha_list[i].box_lineup = new GachaBoxLineupInfo[tmp36.Count];
								for(int j=0; j < tmp36.Count; j++)
								{
									data.gacha_list[i].box_lineup[j] = new GachaBoxLineupInfo();
									
									IDictionary tmp37 = (IDictionary)tmp36[j];
									data.gacha_list[i].box_lineup[j].type = Convert.ToInt32(tmp37["type"]);
									data.gacha_list[i].box_lineup[j].cardid = Convert.ToInt32(tmp37["cardid"]);
									data.gacha_list[i].box_lineup[j].now = Convert.ToInt32(tmp37["now"]);
									data.gacha_list[i].box_lineup[j].max = Convert.ToInt32(tmp37["max"]);
								}
							}
							data.gacha_list[i].is_enable_box_reset = Convert.ToSByte(tmp34["is_enable_box_reset"]);
						}
					}
				}
				
				IList tmp38 = (IList)root["banners"];
				if(tmp38 != null && tmp38.Count > 0) {
					data.banners = new HomeBannerInfo[tmp38.Count];
					for(int i=0; i < tmp38.Count; i++)
					{
						data.banners[i] = new HomeBannerInfo();
						
						IDictionary tmp39 = (IDictionary)tmp38[i];
						{
							data.banners[i].home_banner_type = Convert.ToInt32(tmp39["home_banner_type"]);
							data.banners[i].image_url = (string)tmp39["image_url"];
							data.banners[i].open_url = (string)tmp39["open_url"];
							
							IList tmp40 = (IList)tmp39["infomation"];
							if(tmp40 != null && tmp40.Count > 0) {
								data.banners[i].infomation = new string[tmp40.Count];
								for(int j=0; j < tmp40.Count; j++)
								{
									// Each banner information element must be a JSON string or
									// null. The direct cast throws InvalidCastException for
									// numbers or objects.
									data.banners[i].infomation[j] = (string)tmp40[j];
								}
							}
						}
					}
				}
			}
			
			return onGachaShow(data);
		}
		
		/// <summary>
		/// The base hook ignores the data and reports 0. Overriding it is the only way to use the
		/// decoded gacha list.
		/// </summary>
		protected virtual int onGachaShow(GachaShowReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// Requests the gacha list, with the reply routed to GachaShowReceive. Like ExploreEndSend,
		/// a null argument sends "{}" and a non-null one sends an empty string.
		/// </summary>
		public int GachaShowSend(GachaShowSendData data)
		{
			Dictionary <string, object> dic = new Dictionary<string, object>();
			string json = null;
			
			if (data == null) {
				json = MiniJSON.Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.GACHASHOW, GachaShowReceive);
			}
			
			json = string.Empty;
			return SendCall(json, PROTO_METHOD_DEF.GACHASHOW, GachaShowReceive);
		}
	}
}
