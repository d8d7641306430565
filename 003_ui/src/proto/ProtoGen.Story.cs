/*
 * Implements three story request/reply pairs: ending a main story, listing sub stories, and
 * starting a sub story. Each Send method serializes its request fields into a JSON object with
 * MiniJSON and passes it to SendCall, together with a method constant and a ProtoRecvFunc delegate
 * to the matching Receive method. Each Receive method splits the reply into a header line and a
 * body line and checks the header with CommonReceive. If that check passes and the body is
 * non-empty, it deserializes the body and copies every field into a new receive-data object.
 * Either way it hands that object to a virtual on... hook and returns the hook's result, which is
 * 0 unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace proto {
	public partial class ProtoGen {
		/// <summary>
		/// Converts a main-story-end reply into StoryMainEndReceiveData. This covers the refreshed
		/// user status, clear rewards, newly gained cards, stack cards and items, and unlock
		/// notices. The result goes to onStoryMainEnd.
		/// </summary>
		public int StoryMainEndReceive(string jsonstr) {
			// Only lines[0] and lines[1] are read, so any text after a second newline is ignored.
			// Splitting an empty string still yields one element, so lines[0] always exists.
			string[] lines = jsonstr.Split('\n');
			string HeaderStr = lines[0];
			// A reply with no newline has no body and takes the early return below with only the
			// header checked.
			string BodyStr = (lines.Length>1) ? lines[1] : string.Empty;

			StoryMainEndReceiveData receive_data = new StoryMainEndReceiveData();
			// On a negative CommonReceive result or an empty body, the hook still gets called. It
			// receives a freshly constructed object with none of the fields below filled in, never
			// null, so overrides must cope with default values.
			if ( CommonReceive(HeaderStr) < 0 || BodyStr.Length == 0) {
				return onStoryMainEnd(receive_data);
			}

			// MiniJSON yields nested IDictionary and IList objects. The non-generic IDictionary
			// indexer returns null for an absent key, so a missing scalar becomes 0 through
			// Convert or null through a string cast. A missing nested object leaves its dictionary
			// null, and indexing it throws.
			System.Collections.IDictionary dic = (System.Collections.IDictionary) Json.Deserialize(BodyStr);

			// Fields are written straight into receive_data.user, so this relies on the receive
			// object already holding a user instance.
			System.Collections.IDictionary user_dic = (System.Collections.IDictionary) dic["user"];
			// Convert.ToInt32 throws OverflowException when a JSON number lies outside the Int32
			// range, for example 3000000000.
			receive_data.user.userid = Convert.ToInt32(user_dic["userid"]);
			receive_data.user.name = (string) user_dic["name"];
			// Convert.ToSByte accepts only -128 to 127; a value such as 200 throws instead of
			// wrapping.
			receive_data.user.first_arthur_type = Convert.ToSByte(user_dic["first_arthur_type"]);
			receive_data.user.arthur_rank = Convert.ToInt32(user_dic["arthur_rank"]);
			receive_data.user.lv = Convert.ToInt32(user_dic["lv"]);
			receive_data.user.exp = Convert.ToInt32(user_dic["exp"]);
			receive_data.user.now_lv_exp = Convert.ToInt32(user_dic["now_lv_exp"]);
			receive_data.user.next_lv_exp = Convert.ToInt32(user_dic["next_lv_exp"]);
			receive_data.user.fame = Convert.ToInt32(user_dic["fame"]);
			// The card unique id is read as Int64, unlike the other numeric fields, so ids above
			// 2147483647 fit.
			receive_data.user.leader_card_uniqid = Convert.ToInt64(user_dic["leader_card_uniqid"]);
			receive_data.user.leader_cardid = Convert.ToInt32(user_dic["leader_cardid"]);
			receive_data.user.comment = (string) user_dic["comment"];
			receive_data.user.ap = Convert.ToInt32(user_dic["ap"]);
			receive_data.user.ap_max = Convert.ToInt32(user_dic["ap_max"]);
			receive_data.user.ap_next_sec = Convert.ToInt32(user_dic["ap_next_sec"]);
			receive_data.user.ap_heal_sec = Convert.ToInt32(user_dic["ap_heal_sec"]);
			receive_data.user.bp = Convert.ToInt32(user_dic["bp"]);
			receive_data.user.bp_max = Convert.ToInt32(user_dic["bp_max"]);
			receive_data.user.bp_next_sec = Convert.ToInt32(user_dic["bp_next_sec"]);
			receive_data.user.bp_heal_sec = Convert.ToInt32(user_dic["bp_heal_sec"]);
			receive_data.user.card_max_extend = Convert.ToInt32(user_dic["card_max_extend"]);
			receive_data.user.card_num = Convert.ToInt32(user_dic["card_num"]);
			receive_data.user.card_max = Convert.ToInt32(user_dic["card_max"]);
			receive_data.user.card_extend_limit = Convert.ToInt32(user_dic["card_extend_limit"]);
			receive_data.user.friend_max = Convert.ToInt32(user_dic["friend_max"]);
			receive_data.user.friend_max_extend = Convert.ToInt32(user_dic["friend_max_extend"]);
			receive_data.user.friend_extend_limit = Convert.ToInt32(user_dic["friend_extend_limit"]);
			receive_data.user.gold = Convert.ToInt32(user_dic["gold"]);
			receive_data.user.fp = Convert.ToInt32(user_dic["fp"]);
			receive_data.user.coin = Convert.ToInt32(user_dic["coin"]);
			receive_data.user.coin_free = Convert.ToInt32(user_dic["coin_free"]);
			receive_data.user.enter_state = Convert.ToSByte(user_dic["enter_state"]);
			receive_data.user.navi_type = Convert.ToSByte(user_dic["navi_type"]);
			receive_data.user.inviteid = (string) user_dic["inviteid"];
			receive_data.user.premium_service_grade = Convert.ToSByte(user_dic["premium_service_grade"]);
			// A null or empty "jobs" list leaves user.jobs unassigned rather than setting it to an
			// empty array. Otherwise the array length equals the list count and the elements stay
			// in list order.
			System.Collections.IList jobs_list = (System.Collections.IList) user_dic["jobs"];
			if( jobs_list!=null && jobs_list.Count>0 ) {
				receive_data.user.jobs = new JobInfo[jobs_list.Count];
				for( int i=0; i<jobs_list.Count; i++) {
					receive_data.user.jobs[i] = new JobInfo();
					System.Collections.IDictionary jobs_list_dic = (System.Collections.IDictionary) jobs_list[i];
					// Each job entry contributes only these four stat values; any other keys in
					// the entry are not read.
					receive_data.user.jobs[i].hp = Convert.ToInt32(jobs_list_dic["hp"]);
					receive_data.user.jobs[i].atkp = Convert.ToInt32(jobs_list_dic["atkp"]);
					receive_data.user.jobs[i].intp = Convert.ToInt32(jobs_list_dic["intp"]);
					receive_data.user.jobs[i].mndp = Convert.ToInt32(jobs_list_dic["mndp"]);
				}
			}
			receive_data.user.deck_max_per_arthur = Convert.ToInt32(user_dic["deck_max_per_arthur"]);
			receive_data.user.tag_name = (string) user_dic["tag_name"];
			// clear_rewards is read from the top-level body, not from the user object. The same
			// null-or-empty rule as jobs applies: no array is created for an empty list.
			System.Collections.IList clear_rewards_list = (System.Collections.IList) dic["clear_rewards"];
			if( clear_rewards_list!=null && clear_rewards_list.Count>0 ) {
				receive_data.clear_rewards = new ResultRewardInfo[clear_rewards_list.Count];
				for( int i=0; i<clear_rewards_list.Count; i++) {
					receive_data.clear_rewards[i] = new ResultRewardInfo();
					System.Collections.IDictionary clear_rewards_list_dic = (System.Collections.IDictionary) clear_rewards_list[i];
					// Each reward entry nests a "reward" object whose three fields go into the
					// entry's existing reward member. This code never allocates that member, so it
					// must already exist.
					System.Collections.IDictionary clear_rewards_list_dic_reward_dic = (System.Collections.IDictionary) clear_rewards_list_dic["reward"];
					receive_data.clear_rewards[i].reward.type = Convert.ToInt32(clear_rewards_list_dic_reward_dic["type"]);
					receive_data.clear_rewards[i].reward.num = Convert.ToInt32(clear_rewards_list_dic_reward_dic["num"]);
					receive_data.clear_rewards[i].reward.reward_typeid = Convert.ToInt32(clear_rewards_list_dic_reward_dic["reward_typeid"]);
					// The optional "uniqid" list is converted element by element to long. For
					// example, [5, 9] becomes a two-element long array holding 5 and 9.
					System.Collections.IList clear_rewards_list_dic_uniqid_list = (System.Collections.IList)clear_rewards_list_dic["uniqid"];
					if( clear_rewards_list_dic_uniqid_list!=null && clear_rewards_list_dic_uniqid_list.Count>0 ) {
						receive_data.clear_rewards[i].uniqid = new long[clear_rewards_list_dic_uniqid_list.Count];
						for( int ic=0; ic<clear_rewards_list_dic_uniqid_list.Count; ic++) {
							receive_data.clear_rewards[i].uniqid[ic] = Convert.ToInt64(clear_rewards_list_dic_uniqid_list[ic]);
						}
					}
					// is_new is read after the nested parts, from the reward entry itself.
					receive_data.clear_rewards[i].is_new = Convert.ToSByte(clear_rewards_list_dic["is_new"]);
				}
			}
			// Each new card is rebuilt field by field from its dictionary. Two nested lists,
			// skill_lv and passive, are filled only when present and non-empty.
			System.Collections.IList new_cards_list = (System.Collections.IList) dic["new_cards"];
			if( new_cards_list!=null && new_cards_list.Count>0 ) {
				receive_data.new_cards = new CardInfo[new_cards_list.Count];
				for( int i=0; i<new_cards_list.Count; i++) {
					receive_data.new_cards[i] = new CardInfo();
					System.Collections.IDictionary new_cards_list_dic = (System.Collections.IDictionary) new_cards_list[i];
					receive_data.new_cards[i].uniqid = Convert.ToInt64(new_cards_list_dic["uniqid"]);
					receive_data.new_cards[i].cardid = Convert.ToInt32(new_cards_list_dic["cardid"]);
					receive_data.new_cards[i].lv = Convert.ToInt32(new_cards_list_dic["lv"]);
					receive_data.new_cards[i].lv_max = Convert.ToInt32(new_cards_list_dic["lv_max"]);
					receive_data.new_cards[i].exp = Convert.ToInt32(new_cards_list_dic["exp"]);
					receive_data.new_cards[i].love = Convert.ToInt32(new_cards_list_dic["love"]);
					System.Collections.IList new_cards_list_dic_skill_lv_list = (System.Collections.IList)new_cards_list_dic["skill_lv"];
					if( new_cards_list_dic_skill_lv_list!=null && new_cards_list_dic_skill_lv_list.Count>0 ) {
						// Skill levels are stored as short, so Convert.ToInt16 throws for any
						// value outside -32768 to 32767.
						receive_data.new_cards[i].skill_lv = new short[new_cards_list_dic_skill_lv_list.Count];
						for( int ic=0; ic<new_cards_list_dic_skill_lv_list.Count; ic++) {
							receive_data.new_cards[i].skill_lv[ic] = Convert.ToInt16(new_cards_list_dic_skill_lv_list[ic]);
						}
					}
					receive_data.new_cards[i].hp = Convert.ToInt32(new_cards_list_dic["hp"]);
					receive_data.new_cards[i].atkp = Convert.ToInt32(new_cards_list_dic["atkp"]);
					receive_data.new_cards[i].intp = Convert.ToInt32(new_cards_list_dic["intp"]);
					receive_data.new_cards[i].mndp = Convert.ToInt32(new_cards_list_dic["mndp"]);
					receive_data.new_cards[i].next_lv_exp = Convert.ToInt32(new_cards_list_dic["next_lv_exp"]);
					receive_data.new_cards[i].now_lv_exp = Convert.ToInt32(new_cards_list_dic["now_lv_exp"]);
					receive_data.new_cards[i].add_exp = Convert.ToInt32(new_cards_list_dic["add_exp"]);
					receive_data.new_cards[i].base_add_price = Convert.ToInt32(new_cards_list_dic["base_add_price"]);
					receive_data.new_cards[i].is_lock = Convert.ToSByte(new_cards_list_dic["is_lock"]);
					// create_time is read as a 32-bit integer, so Convert.ToInt32 throws for
					// values above 2147483647.
					receive_data.new_cards[i].create_time = Convert.ToInt32(new_cards_list_dic["create_time"]);
					receive_data.new_cards[i].fame = Convert.ToInt32(new_cards_list_dic["fame"]);
					// Only hp and atkp are copied for each passive entry; any other keys in those
					// entries are not read.
					System.Collections.IList new_cards_list_dic_passive_list = (System.Collections.IList)new_cards_list_dic["passive"];
					if( new_cards_list_dic_passive_list!=null && new_cards_list_dic_passive_list.Count>0 ) {
						receive_data.new_cards[i].passive = new PassiveInfo[new_cards_list_dic_passive_list.Count];
						for( int ic=0; ic<new_cards_list_dic_passive_list.Count; ic++) {
							receive_data.new_cards[i].passive[ic] = new PassiveInfo();
							System.Collections.IDictionary new_cards_list_dic_passive_list_dic = (System.Collections.IDictionary) new_cards_list_dic_passive_list[ic];
							receive_data.new_cards[i].passive[ic].hp = Convert.ToInt32(new_cards_list_dic_passive_list_dic["hp"]);
							receive_data.new_cards[i].passive[ic].atkp = Convert.ToInt32(new_cards_list_dic_passive_list_dic["atkp"]);
						}
					}
				}
			}
			// Stack cards carry a card id and count, not a unique id, and are parsed the same way
			// as new cards but without nested lists.
			System.Collections.IList new_stack_cards_list = (System.Collections.IList) dic["new_stack_cards"];
			if( new_stack_cards_list!=null && new_stack_cards_list.Count>0 ) {
				receive_data.new_stack_cards = new CardStackInfo[new_stack_cards_list.Count];
				for( int i=0; i<new_stack_cards_list.Count; i++) {
					receive_data.new_stack_cards[i] = new CardStackInfo();
					System.Collections.IDictionary new_stack_cards_list_dic = (System.Collections.IDictionary) new_stack_cards_list[i];
					receive_data.new_stack_cards[i].cardid = Convert.ToInt32(new_stack_cards_list_dic["cardid"]);
					receive_data.new_stack_cards[i].num = Convert.ToInt32(new_stack_cards_list_dic["num"]);
					receive_data.new_stack_cards[i].hp = Convert.ToInt32(new_stack_cards_list_dic["hp"]);
					receive_data.new_stack_cards[i].atkp = Convert.ToInt32(new_stack_cards_list_dic["atkp"]);
					receive_data.new_stack_cards[i].intp = Convert.ToInt32(new_stack_cards_list_dic["intp"]);
					receive_data.new_stack_cards[i].mndp = Convert.ToInt32(new_stack_cards_list_dic["mndp"]);
					receive_data.new_stack_cards[i].add_exp = Convert.ToInt32(new_stack_cards_list_dic["add_exp"]);
					receive_data.new_stack_cards[i].base_add_price = Convert.ToInt32(new_stack_cards_list_dic["base_add_price"]);
				}
			}
			System.Collections.IList new_items_list = (System.Collections.IList) dic["new_items"];
			if( new_items_list!=null && new_items_list.Count>0 ) {
				receive_data.new_items = new ItemInfo[new_items_list.Count];
				for( int i=0; i<new_items_list.Count; i++) {
					receive_data.new_items[i] = new ItemInfo();
					System.Collections.IDictionary new_items_list_dic = (System.Collections.IDictionary) new_items_list[i];
					receive_data.new_items[i].itemid = Convert.ToInt32(new_items_list_dic["itemid"]);
					receive_data.new_items[i].num = Convert.ToInt32(new_items_list_dic["num"]);
					receive_data.new_items[i].limit_time = Convert.ToInt32(new_items_list_dic["limit_time"]);
					// Item exchange data is two levels deep: exchange holds eventid and a reward
					// object. Both exchange and its reward must be present in each item, or the
					// indexing throws.
					System.Collections.IDictionary new_items_list_dic_exchange_dic = (System.Collections.IDictionary) new_items_list_dic["exchange"];
					receive_data.new_items[i].exchange.eventid = Convert.ToInt32(new_items_list_dic_exchange_dic["eventid"]);
					System.Collections.IDictionary new_items_list_dic_exchange_dic_reward_dic = (System.Collections.IDictionary) new_items_list_dic_exchange_dic["reward"];
					receive_data.new_items[i].exchange.reward.type = Convert.ToInt32(new_items_list_dic_exchange_dic_reward_dic["type"]);
					receive_data.new_items[i].exchange.reward.num = Convert.ToInt32(new_items_list_dic_exchange_dic_reward_dic["num"]);
					receive_data.new_items[i].exchange.reward.reward_typeid = Convert.ToInt32(new_items_list_dic_exchange_dic_reward_dic["reward_typeid"]);
				}
			}
			// This flag sits at the top level of the body. A missing key converts to 0.
			receive_data.is_clear_reward_in_present_box = Convert.ToSByte(dic["is_clear_reward_in_present_box"]);
			// Each unlock notice holds two independent optional lists, story and battle. One can
			// be filled while the other stays unassigned.
			System.Collections.IList unlock_notice_list = (System.Collections.IList) dic["unlock_notice"];
			if( unlock_notice_list!=null && unlock_notice_list.Count>0 ) {
				receive_data.unlock_notice = new UnlockNotificationInfo[unlock_notice_list.Count];
				for( int i=0; i<unlock_notice_list.Count; i++) {
					receive_data.unlock_notice[i] = new UnlockNotificationInfo();
					System.Collections.IDictionary unlock_notice_list_dic = (System.Collections.IDictionary) unlock_notice_list[i];
					System.Collections.IList unlock_notice_list_dic_story_list = (System.Collections.IList)unlock_notice_list_dic["story"];
					if( unlock_notice_list_dic_story_list!=null && unlock_notice_list_dic_story_list.Count>0 ) {
						receive_data.unlock_notice[i].story = new UnlockStoryNotificationInfo[unlock_notice_list_dic_story_list.Count];
						for( int ic=0; ic<unlock_notice_list_dic_story_list.Count; ic++) {
							receive_data.unlock_notice[i].story[ic] = new UnlockStoryNotificationInfo();
							System.Collections.IDictionary unlock_notice_list_dic_story_list_dic = (System.Collections.IDictionary) unlock_notice_list_dic_story_list[ic];
							receive_data.unlock_notice[i].story[ic].story_mainid = Convert.ToInt32(unlock_notice_list_dic_story_list_dic["story_mainid"]);
							// Titles, names and difficulty are taken by direct string cast, so an
							// absent key yields null and a non-string value throws
							// InvalidCastException.
							receive_data.unlock_notice[i].story[ic].title = (string) unlock_notice_list_dic_story_list_dic["title"];
						}
					}
					System.Collections.IList unlock_notice_list_dic_battle_list = (System.Collections.IList)unlock_notice_list_dic["battle"];
					if( unlock_notice_list_dic_battle_list!=null && unlock_notice_list_dic_battle_list.Count>0 ) {
						receive_data.unlock_notice[i].battle = new UnlockBattleNotificationInfo[unlock_notice_list_dic_battle_list.Count];
						for( int ic=0; ic<unlock_notice_list_dic_battle_list.Count; ic++) {
							receive_data.unlock_notice[i].battle[ic] = new UnlockBattleNotificationInfo();
							System.Collections.IDictionary unlock_notice_list_dic_battle_list_dic = (System.Collections.IDictionary) unlock_notice_list_dic_battle_list[ic];
							receive_data.unlock_notice[i].battle[ic].bossid = Convert.ToInt32(unlock_notice_list_dic_battle_list_dic["bossid"]);
							receive_data.unlock_notice[i].battle[ic].name = (string) unlock_notice_list_dic_battle_list_dic["name"];
							receive_data.unlock_notice[i].battle[ic].difficulty = (string) unlock_notice_list_dic_battle_list_dic["difficulty"];
						}
					}
				}
			}
			// The Receive method returns whatever the hook returns, so an override decides the
			// final result code.
			return onStoryMainEnd(receive_data);
		}

		/// <summary>
		/// The default hook ignores the parsed data and reports 0. A subclass overrides it to act
		/// on the main-story-end result.
		/// </summary>
		virtual protected int onStoryMainEnd( StoryMainEndReceiveData data ) {
			return 0;
		}
		/// <summary>
		/// Sends the main-story-end request with StoryMainEndReceive as the reply callback. Null
		/// data still sends a request, with an empty JSON object as the payload. Otherwise the
		/// payload carries only is_clear.
		/// </summary>
		public int StoryMainEndSend(StoryMainEndSendData data) {
			Dictionary<string, object> dict = new Dictionary<string, object>();

			string json_str = null;
			if (data == null) {
				json_str = Json.Serialize(dict);
				return SendCall (json_str, PROTO_METHOD_DEF.STORYMAINEND, new ProtoRecvFunc (StoryMainEndReceive));
			}
			dict.Add ("is_clear", data.is_clear);

			json_str = Json.Serialize(dict);
			return SendCall (json_str, PROTO_METHOD_DEF.STORYMAINEND, new ProtoRecvFunc (StoryMainEndReceive));
		}

		/// <summary>
		/// Parses the sub-story listing reply into a three-level tree: types, each holding
		/// sections, each holding stories. The tree goes to onStorySubShow.
		/// </summary>
		public int StorySubShowReceive(string jsonstr) {
			string[] lines = jsonstr.Split('\n');
			string HeaderStr = lines[0];
			string BodyStr = (lines.Length>1) ? lines[1] : string.Empty;

			StorySubShowReceiveData receive_data = new StorySubShowReceiveData();
			// As with the main-story reply, a failed header check or missing body hands an
			// unfilled object to the hook.
			if ( CommonReceive(HeaderStr) < 0 || BodyStr.Length == 0) {
				return onStorySubShow(receive_data);
			}

			System.Collections.IDictionary dic = (System.Collections.IDictionary) Json.Deserialize(BodyStr);
			System.Collections.IList types_list = (System.Collections.IList) dic["types"];
			// Each nesting level keeps the same rule: an absent or empty list leaves that array
			// unassigned, and indices i, ic and ici follow list order at each depth.
			if( types_list!=null && types_list.Count>0 ) {
				receive_data.types = new StorySubTypeInfo[types_list.Count];
				for( int i=0; i<types_list.Count; i++) {
					receive_data.types[i] = new StorySubTypeInfo();
					System.Collections.IDictionary types_list_dic = (System.Collections.IDictionary) types_list[i];
					receive_data.types[i].type = Convert.ToInt32(types_list_dic["type"]);
					System.Collections.IList types_list_dic_sections_list = (System.Collections.IList)types_list_dic["sections"];
					if( types_list_dic_sections_list!=null && types_list_dic_sections_list.Count>0 ) {
						receive_data.types[i].sections = new StorySubSectionInfo[types_list_dic_sections_list.Count];
						for( int ic=0; ic<types_list_dic_sections_list.Count; ic++) {
							receive_data.types[i].sections[ic] = new StorySubSectionInfo();
							System.Collections.IDictionary types_list_dic_sections_list_dic = (System.Collections.IDictionary) types_list_dic_sections_list[ic];
							receive_data.types[i].sections[ic].story_sub_sectionid = Convert.ToInt32(types_list_dic_sections_list_dic["story_sub_sectionid"]);
							receive_data.types[i].sections[ic].section_title = (string) types_list_dic_sections_list_dic["section_title"];
							// Each section's stories are filled only when the "stories" list is
							// present and non-empty; otherwise that section's stories array stays
							// unassigned.
							System.Collections.IList types_list_dic_sections_list_dic_stories_list = (System.Collections.IList)types_list_dic_sections_list_dic["stories"];
							if( types_list_dic_sections_list_dic_stories_list!=null && types_list_dic_sections_list_dic_stories_list.Count>0 ) {
								receive_data.types[i].sections[ic].stories = new StorySubInfo[types_list_dic_sections_list_dic_stories_list.Count];
								for( int ici=0; ici<types_list_dic_sections_list_dic_stories_list.Count; ici++) {
									receive_data.types[i].sections[ic].stories[ici] = new StorySubInfo();
									System.Collections.IDictionary types_list_dic_sections_list_dic_stories_list_dic = (System.Collections.IDictionary) types_list_dic_sections_list_dic_stories_list[ici];
									receive_data.types[i].sections[ic].stories[ici].story_subid = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic["story_subid"]);
									receive_data.types[i].sections[ic].stories[ici].cardid = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic["cardid"]);
									receive_data.types[i].sections[ic].stories[ici].state_flag = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic["state_flag"]);
									receive_data.types[i].sections[ic].stories[ici].title = (string) types_list_dic_sections_list_dic_stories_list_dic["title"];
									receive_data.types[i].sections[ic].stories[ici].unlock_text = (string) types_list_dic_sections_list_dic_stories_list_dic["unlock_text"];
									receive_data.types[i].sections[ic].stories[ici].unlock_base_cardid = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic["unlock_base_cardid"]);
									// Every story entry must include a feature_reward object; a
									// missing one leaves this dictionary null, and the next line
									// throws.
									System.Collections.IDictionary types_list_dic_sections_list_dic_stories_list_dic_feature_reward_dic = (System.Collections.IDictionary) types_list_dic_sections_list_dic_stories_list_dic["feature_reward"];
									receive_data.types[i].sections[ic].stories[ici].feature_reward.type = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic_feature_reward_dic["type"]);
									receive_data.types[i].sections[ic].stories[ici].feature_reward.num = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic_feature_reward_dic["num"]);
									receive_data.types[i].sections[ic].stories[ici].feature_reward.reward_typeid = Convert.ToInt32(types_list_dic_sections_list_dic_stories_list_dic_feature_reward_dic["reward_typeid"]);
								}
							}
						}
					}
				}
			}
			return onStorySubShow(receive_data);
		}

		/// <summary>
		/// The default hook ignores the listing and returns 0.
		/// </summary>
		virtual protected int onStorySubShow( StorySubShowReceiveData data ) {
			return 0;
		}
		/// <summary>
		/// Requests the sub-story listing with StorySubShowReceive as the callback. The request
		/// carries no fields from data.
		/// </summary>
		public int StorySubShowSend(StorySubShowSendData data) {
			Dictionary<string, object> dict = new Dictionary<string, object>();

			string json_str = null;
			// A null argument sends a serialized empty dictionary as the payload.
			if (data == null) {
				json_str = Json.Serialize(dict);
				return SendCall (json_str, PROTO_METHOD_DEF.STORYSUBSHOW, new ProtoRecvFunc (StorySubShowReceive));
			}
			// With non-null data, the payload is an empty string rather than serialized JSON, so
			// the two branches send different text.
			json_str = string.Empty;

			return SendCall (json_str, PROTO_METHOD_DEF.STORYSUBSHOW, new ProtoRecvFunc (StorySubShowReceive));
		}

		/// <summary>
		/// Parses the sub-story start reply into four top-level integers: seed, hp, hp_max and
		/// cost_initial. Each missing key becomes 0 through Convert.ToInt32 on null.
		/// </summary>
		public int StorySubStartReceive(string jsonstr) {
			string[] lines = jsonstr.Split('\n');
			string HeaderStr = lines[0];
			string BodyStr = (lines.Length>1) ? lines[1] : string.Empty;

			StorySubStartReceiveData receive_data = new StorySubStartReceiveData();
			// When the header check fails or the body is empty, the hook receives an object with
			// these four fields left at their defaults.
			if ( CommonReceive(HeaderStr) < 0 || BodyStr.Length == 0) {
				return onStorySubStart(receive_data);
			}

			System.Collections.IDictionary dic = (System.Collections.IDictionary) Json.Deserialize(BodyStr);
			receive_data.seed = Convert.ToInt32(dic["seed"]);
			receive_data.hp = Convert.ToInt32(dic["hp"]);
			receive_data.hp_max = Convert.ToInt32(dic["hp_max"]);
			receive_data.cost_initial = Convert.ToInt32(dic["cost_initial"]);
			return onStorySubStart(receive_data);
		}

		/// <summary>
		/// The default hook ignores the start data and returns 0.
		/// </summary>
		virtual protected int onStorySubStart( StorySubStartReceiveData data ) {
			return 0;
		}
		/// <summary>
		/// Starts a sub story with StorySubStartReceive as the reply callback. With data present,
		/// the only field sent is story_subid. With null data, an empty JSON object is sent
		/// instead.
		/// </summary>
		public int StorySubStartSend(StorySubStartSendData data) {
			Dictionary<string, object> dict = new Dictionary<string, object>();

			string json_str = null;
			if (data == null) {
				json_str = Json.Serialize(dict);
				return SendCall (json_str, PROTO_METHOD_DEF.STORYSUBSTART, new ProtoRecvFunc (StorySubStartReceive));
			}
			dict.Add ("story_subid", data.story_subid);

			json_str = Json.Serialize(dict);
			return SendCall (json_str, PROTO_METHOD_DEF.STORYSUBSTART, new ProtoRecvFunc (StorySubStartReceive));
		}
	}
}
