/*
 * Turns the reply to the HOMESHOW request into a HomeShowReceiveData object, and builds that
 * request. HomeShowSend makes a request string and hands it to SendCall, together with
 * PROTO_METHOD_DEF.HOMESHOW and HomeShowReceive as the receive method. HomeShowReceive splits the
 * reply text at newlines. CommonReceive judges the first segment, MiniJSON deserializes the
 * second, and every field, nested object and array is copied by hand into the data object. On the
 * early error path and on the normal path alike, the object goes to the virtual onHomeShow hook.
 * The hook's return value becomes HomeShowReceive's own return value, so subclasses consume the
 * data by overriding it.
 */
using System.Collections;
using System.Collections.Generic;

namespace proto
{
    // 通信関数郡を実装したクラス
	public partial class ProtoGen
	{
		/// <summary>
		/// Returns whatever onHomeShow returns. jsonstr must not be null, since Split is called on
		/// it directly. Nothing in this method catches exceptions. A wrong JSON type or an
		/// out-of-range number anywhere in the body therefore surfaces as an exception from a cast
		/// or a Convert call, not as a negative result.
		/// </summary>
		public int HomeShowReceive(string jsonstr)
		{
			// The reply carries its common part and its body on separate lines, and only '\n'
			// separates them. A reply using "\r\n" would leave a trailing '\r' on the common
			// segment. Split returns at least one element even for an empty string, so buf[0] can
			// always be indexed.
			string[] buf = jsonstr.Split('\n');
			
			// Only the first two segments are used and anything after a second newline is dropped.
			// For example, "A\nB\nC" gives common part "A" and body "B".
			string buf_common = buf[0];
			// With no newline in the reply, the body is empty, and the check below treats that as
			// a receive error.
			string buf_dist = (buf.Length <= 1) ? string.Empty : buf[1];
			
			// The object is created before the error check so the error path can still hand
			// onHomeShow a value. On that path nothing from the body is copied in, and the object
			// holds only what its constructor sets. The error path is taken when CommonReceive
			// returns a negative number or the body segment is empty. CommonReceive runs first
			// either way, so it sees the common line even when the body is missing.
			HomeShowReceiveData prototype_receive_param = new HomeShowReceiveData();
			
			
			// ※※※　共通受信データチェック　※※※
			if( CommonReceive(buf_common) < 0 || buf_dist.Length == 0 )
			{
				// 受信エラー
				return onHomeShow(prototype_receive_param);
			}
			
	// ※※※　ＡＰＩ受信データ整理　※※※
			
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(buf_dist);
			
				// The body is read as a JSON object through the non-generic IDictionary and IList
				// interfaces. If Deserialize yields null, the first index into root throws
				// NullReferenceException. The user fields are written into
				// prototype_receive_param.user, which is never created here, so the
				// HomeShowReceiveData constructor must supply it. The user object itself is
				// indexed without a null check.
				IDictionary user = (IDictionary)root["user"];
				
				// Convert.ToInt32 throws OverflowException for a number outside the Int32 range
				// and returns 0 for null, so a JSON null reads as 0. A fractional value is rounded
				// to the nearest integer, with halves going to the even neighbour: 2.5 becomes 2
				// and 3.5 becomes 4.
				prototype_receive_param.user.userid = System.Convert.ToInt32(user["userid"]);
				// String fields use a direct cast rather than a conversion. A JSON null gives
				// null, but a number in that position throws InvalidCastException.
				prototype_receive_param.user.name = (string)user["name"];
				// ToSByte accepts only -128 to 127. A value such as 200 throws OverflowException,
				// so every field read this way must stay in that range.
				prototype_receive_param.user.first_arthur_type = System.Convert.ToSByte(user["first_arthur_type"]);
				prototype_receive_param.user.arthur_rank = System.Convert.ToInt32(user["arthur_rank"]);
				prototype_receive_param.user.lv = System.Convert.ToInt32(user["lv"]);
				prototype_receive_param.user.exp = System.Convert.ToInt32(user["exp"]);
				prototype_receive_param.user.now_lv_exp = System.Convert.ToInt32(user["now_lv_exp"]);
				prototype_receive_param.user.next_lv_exp = System.Convert.ToInt32(user["next_lv_exp"]);
				prototype_receive_param.user.fame = System.Convert.ToInt32(user["fame"]);
				// Read as Int64, unlike the neighbouring card id, so values past Int32.MaxValue
				// are kept intact.
				prototype_receive_param.user.leader_card_uniqid = System.Convert.ToInt64(user["leader_card_uniqid"]);
				prototype_receive_param.user.leader_cardid = System.Convert.ToInt32(user["leader_cardid"]);
				prototype_receive_param.user.comment = (string)user["comment"];
				prototype_receive_param.user.ap = System.Convert.ToInt32(user["ap"]);
				prototype_receive_param.user.ap_max = System.Convert.ToInt32(user["ap_max"]);
				prototype_receive_param.user.ap_next_sec = System.Convert.ToInt32(user["ap_next_sec"]);
				prototype_receive_param.user.ap_heal_sec = System.Convert.ToInt32(user["ap_heal_sec"]);
				prototype_receive_param.user.bp = System.Convert.ToInt32(user["bp"]);
				prototype_receive_param.user.bp_max = System.Convert.ToInt32(user["bp_max"]);
				prototype_receive_param.user.bp_next_sec = System.Convert.ToInt32(user["bp_next_sec"]);
				prototype_receive_param.user.bp_heal_sec = System.Convert.ToInt32(user["bp_heal_sec"]);
				prototype_receive_param.user.card_max_extend = System.Convert.ToInt32(user["card_max_extend"]);
				prototype_receive_param.user.card_num = System.Convert.ToInt32(user["card_num"]);
				prototype_receive_param.user.card_max = System.Convert.ToInt32(user["card_max"]);
				prototype_receive_param.user.card_extend_limit = System.Convert.ToInt32(user["card_extend_limit"]);
				prototype_receive_param.user.friend_max = System.Convert.ToInt32(user["friend_max"]);
				prototype_receive_param.user.friend_max_extend = System.Convert.ToInt32(user["friend_max_extend"]);
				prototype_receive_param.user.friend_extend_limit = System.Convert.ToInt32(user["friend_extend_limit"]);
				prototype_receive_param.user.gold = System.Convert.ToInt32(user["gold"]);
				prototype_receive_param.user.fp = System.Convert.ToInt32(user["fp"]);
				prototype_receive_param.user.coin = System.Convert.ToInt32(user["coin"]);
				prototype_receive_param.user.coin_free = System.Convert.ToInt32(user["coin_free"]);
				prototype_receive_param.user.enter_state = System.Convert.ToSByte(user["enter_state"]);
				prototype_receive_param.user.navi_type = System.Convert.ToSByte(user["navi_type"]);
				prototype_receive_param.user.inviteid = (string)user["inviteid"];
				prototype_receive_param.user.premium_service_grade = System.Convert.ToSByte(user["premium_service_grade"]);
				// Array fields follow one pattern throughout: the target array is allocated only
				// when the JSON list is present and non-empty. An absent list, a JSON null and an
				// empty list therefore all leave the field as the constructor left it. Each
				// element is cast to IDictionary, so an element that is not an object throws
				// InvalidCastException.
				IList user_jobs = (IList)user["jobs"];
				if( user_jobs != null && user_jobs.Count > 0)
				{
					prototype_receive_param.user.jobs = new JobInfo[user_jobs.Count];
					for (int i = 0; i < user_jobs.Count; i++)
					{
						// Slots in a newly allocated array are null, so each element must be
						// constructed before its fields are written.
						prototype_receive_param.user.jobs[i] = new JobInfo();
						
						IDictionary template_jobs = (IDictionary)user_jobs[i];
						
						// Each job entry contributes four integer stats, with the same null-to-0
						// and overflow behaviour as the scalar user fields.
						prototype_receive_param.user.jobs[i].hp = System.Convert.ToInt32(template_jobs["hp"]);
						prototype_receive_param.user.jobs[i].atkp = System.Convert.ToInt32(template_jobs["atkp"]);
						prototype_receive_param.user.jobs[i].intp = System.Convert.ToInt32(template_jobs["intp"]);
						prototype_receive_param.user.jobs[i].mndp = System.Convert.ToInt32(template_jobs["mndp"]);
					}
				}
				// These two user fields come after the jobs block. Each is looked up by key, so
				// the order of reads does not depend on the order in the JSON.
				prototype_receive_param.user.deck_max_per_arthur = System.Convert.ToInt32(user["deck_max_per_arthur"]);
				prototype_receive_param.user.tag_name = (string)user["tag_name"];
			// Daily login bonuses. Each entry holds one reward object, which wraps an inner reward
			// (type, num, reward_typeid) beside a uniqid list and an is_new flag. The entry's own
			// day_num, comment and present-box flag follow.
			IList login_bonus_daily = (IList)root["login_bonus_daily"];
			if( login_bonus_daily != null && login_bonus_daily.Count > 0)
			{
				prototype_receive_param.login_bonus_daily = new LoginBonusDailyInfo[login_bonus_daily.Count];
				for (int i = 0; i < login_bonus_daily.Count; i++)
				{
					prototype_receive_param.login_bonus_daily[i] = new LoginBonusDailyInfo();
					
					IDictionary template_login_bonus_daily = (IDictionary)login_bonus_daily[i];
					
					// Both reward levels are indexed without a null check, so an entry missing
					// either object throws NullReferenceException. The target's reward and
					// reward.reward are not created here and must come from the
					// LoginBonusDailyInfo constructor.
					IDictionary login_bonus_daily_reward = (IDictionary)template_login_bonus_daily["reward"];
					IDictionary login_bonus_daily_reward_reward = (IDictionary)login_bonus_daily_reward["reward"];
					prototype_receive_param.login_bonus_daily[i].reward.reward.type = System.Convert.ToInt32(login_bonus_daily_reward_reward["type"]);
					prototype_receive_param.login_bonus_daily[i].reward.reward.num = System.Convert.ToInt32(login_bonus_daily_reward_reward["num"]);
					prototype_receive_param.login_bonus_daily[i].reward.reward.reward_typeid = System.Convert.ToInt32(login_bonus_daily_reward_reward["reward_typeid"]);
					// In this shape the uniqid list sits in the outer reward object, next to the
					// inner reward, not inside it. Its values are read as Int64.
					IList login_bonus_daily_reward_uniqid = (IList)login_bonus_daily_reward["uniqid"];
					if( login_bonus_daily_reward_uniqid != null && login_bonus_daily_reward_uniqid.Count > 0)
					{
						prototype_receive_param.login_bonus_daily[i].reward.uniqid = new long[login_bonus_daily_reward_uniqid.Count];
						for (int i0 = 0; i0 < login_bonus_daily_reward_uniqid.Count; i0++)
						{
							prototype_receive_param.login_bonus_daily[i].reward.uniqid[i0] = System.Convert.ToInt64(login_bonus_daily_reward_uniqid[i0]);
						}
					}
					// is_new goes through ToSByte, with the same -128 to 127 limit as the other
					// flag fields.
					prototype_receive_param.login_bonus_daily[i].reward.is_new = System.Convert.ToSByte(login_bonus_daily_reward["is_new"]);
					prototype_receive_param.login_bonus_daily[i].day_num = System.Convert.ToInt32(template_login_bonus_daily["day_num"]);
					prototype_receive_param.login_bonus_daily[i].comment = (string)template_login_bonus_daily["comment"];
					prototype_receive_param.login_bonus_daily[i].is_result_reward_in_present_box = System.Convert.ToSByte(template_login_bonus_daily["is_result_reward_in_present_box"]);
				}
			}
			// Beginner bonuses differ from the daily ones: their reward is a list of
			// ResultRewardInfo, each element built here, instead of one prebuilt object.
			IList login_bonus_beginner = (IList)root["login_bonus_beginner"];
			if( login_bonus_beginner != null && login_bonus_beginner.Count > 0)
			{
				prototype_receive_param.login_bonus_beginner = new LoginBonusBeginnerInfo[login_bonus_beginner.Count];
				for (int i = 0; i < login_bonus_beginner.Count; i++)
				{
					prototype_receive_param.login_bonus_beginner[i] = new LoginBonusBeginnerInfo();
					
					IDictionary template_login_bonus_beginner = (IDictionary)login_bonus_beginner[i];
					
					IList login_bonus_beginner_reward = (IList)template_login_bonus_beginner["reward"];
					if( login_bonus_beginner_reward != null && login_bonus_beginner_reward.Count > 0)
					{
						prototype_receive_param.login_bonus_beginner[i].reward = new ResultRewardInfo[login_bonus_beginner_reward.Count];
						for (int i1 = 0; i1 < login_bonus_beginner_reward.Count; i1++)
						{
							prototype_receive_param.login_bonus_beginner[i].reward[i1] = new ResultRewardInfo();
							
							IDictionary template_login_bonus_beginner_reward = (IDictionary)login_bonus_beginner_reward[i1];
							
							// The inner reward of a list element is indexed without a null check.
							// The target's inner reward object must already exist after new
							// ResultRewardInfo().
							IDictionary login_bonus_beginner_reward_reward = (IDictionary)template_login_bonus_beginner_reward["reward"];
							prototype_receive_param.login_bonus_beginner[i].reward[i1].reward.type = System.Convert.ToInt32(login_bonus_beginner_reward_reward["type"]);
							prototype_receive_param.login_bonus_beginner[i].reward[i1].reward.num = System.Convert.ToInt32(login_bonus_beginner_reward_reward["num"]);
							prototype_receive_param.login_bonus_beginner[i].reward[i1].reward.reward_typeid = System.Convert.ToInt32(login_bonus_beginner_reward_reward["reward_typeid"]);
							// Here uniqid and is_new are read from the list element itself, at the
							// same level as its inner reward object.
							IList login_bonus_beginner_reward_uniqid = (IList)template_login_bonus_beginner_reward["uniqid"];
							if( login_bonus_beginner_reward_uniqid != null && login_bonus_beginner_reward_uniqid.Count > 0)
							{
								prototype_receive_param.login_bonus_beginner[i].reward[i1].uniqid = new long[login_bonus_beginner_reward_uniqid.Count];
								for (int i2 = 0; i2 < login_bonus_beginner_reward_uniqid.Count; i2++)
								{
									prototype_receive_param.login_bonus_beginner[i].reward[i1].uniqid[i2] = System.Convert.ToInt64(login_bonus_beginner_reward_uniqid[i2]);
								}
							}
							prototype_receive_param.login_bonus_beginner[i].reward[i1].is_new = System.Convert.ToSByte(template_login_bonus_beginner_reward["is_new"]);
						}
					}
					// day_num, comment and the present-box flag are read from the bonus entry, not
					// from its reward elements.
					prototype_receive_param.login_bonus_beginner[i].day_num = System.Convert.ToInt32(template_login_bonus_beginner["day_num"]);
					prototype_receive_param.login_bonus_beginner[i].comment = (string)template_login_bonus_beginner["comment"];
					prototype_receive_param.login_bonus_beginner[i].is_result_reward_in_present_box = System.Convert.ToSByte(template_login_bonus_beginner["is_result_reward_in_present_box"]);
				}
			}
			// Total login bonuses use exactly the same shape and steps as the daily ones, only
			// written into LoginBonusTotalInfo.
			IList login_bonus_total = (IList)root["login_bonus_total"];
			if( login_bonus_total != null && login_bonus_total.Count > 0)
			{
				prototype_receive_param.login_bonus_total = new LoginBonusTotalInfo[login_bonus_total.Count];
				for (int i = 0; i < login_bonus_total.Count; i++)
				{
					prototype_receive_param.login_bonus_total[i] = new LoginBonusTotalInfo();
					
					IDictionary template_login_bonus_total = (IDictionary)login_bonus_total[i];
					
					// As in the daily block, both reward levels must be present in the JSON and
					// prebuilt on the target.
					IDictionary login_bonus_total_reward = (IDictionary)template_login_bonus_total["reward"];
					IDictionary login_bonus_total_reward_reward = (IDictionary)login_bonus_total_reward["reward"];
					prototype_receive_param.login_bonus_total[i].reward.reward.type = System.Convert.ToInt32(login_bonus_total_reward_reward["type"]);
					prototype_receive_param.login_bonus_total[i].reward.reward.num = System.Convert.ToInt32(login_bonus_total_reward_reward["num"]);
					prototype_receive_param.login_bonus_total[i].reward.reward.reward_typeid = System.Convert.ToInt32(login_bonus_total_reward_reward["reward_typeid"]);
					IList login_bonus_total_reward_uniqid = (IList)login_bonus_total_reward["uniqid"];
					if( login_bonus_total_reward_uniqid != null && login_bonus_total_reward_uniqid.Count > 0)
					{
						prototype_receive_param.login_bonus_total[i].reward.uniqid = new long[login_bonus_total_reward_uniqid.Count];
						for (int i0 = 0; i0 < login_bonus_total_reward_uniqid.Count; i0++)
						{
							prototype_receive_param.login_bonus_total[i].reward.uniqid[i0] = System.Convert.ToInt64(login_bonus_total_reward_uniqid[i0]);
						}
					}
					prototype_receive_param.login_bonus_total[i].reward.is_new = System.Convert.ToSByte(login_bonus_total_reward["is_new"]);
					prototype_receive_param.login_bonus_total[i].day_num = System.Convert.ToInt32(template_login_bonus_total["day_num"]);
					prototype_receive_param.login_bonus_total[i].comment = (string)template_login_bonus_total["comment"];
					prototype_receive_param.login_bonus_total[i].is_result_reward_in_present_box = System.Convert.ToSByte(template_login_bonus_total["is_result_reward_in_present_box"]);
				}
			}
			// Event bonuses carry two reward parts. view_reward is a list where each item has its
			// own day_num. get_reward is a single object shaped like the daily reward.
			IList login_bonus_event = (IList)root["login_bonus_event"];
			if( login_bonus_event != null && login_bonus_event.Count > 0)
			{
				prototype_receive_param.login_bonus_event = new LoginBonusAccumulateInfo[login_bonus_event.Count];
				for (int i = 0; i < login_bonus_event.Count; i++)
				{
					prototype_receive_param.login_bonus_event[i] = new LoginBonusAccumulateInfo();
					
					IDictionary template_login_bonus_event = (IDictionary)login_bonus_event[i];
					
					// view_reward items have no uniqid or is_new; only the inner reward and the
					// item's day_num are copied.
					IList login_bonus_event_view_reward = (IList)template_login_bonus_event["view_reward"];
					if( login_bonus_event_view_reward != null && login_bonus_event_view_reward.Count > 0)
					{
						prototype_receive_param.login_bonus_event[i].view_reward = new LoginRewardInfo[login_bonus_event_view_reward.Count];
						for (int i1 = 0; i1 < login_bonus_event_view_reward.Count; i1++)
						{
							prototype_receive_param.login_bonus_event[i].view_reward[i1] = new LoginRewardInfo();
							
							IDictionary template_login_bonus_event_view_reward = (IDictionary)login_bonus_event_view_reward[i1];
							
							IDictionary login_bonus_event_view_reward_reward = (IDictionary)template_login_bonus_event_view_reward["reward"];
							prototype_receive_param.login_bonus_event[i].view_reward[i1].reward.type = System.Convert.ToInt32(login_bonus_event_view_reward_reward["type"]);
							prototype_receive_param.login_bonus_event[i].view_reward[i1].reward.num = System.Convert.ToInt32(login_bonus_event_view_reward_reward["num"]);
							prototype_receive_param.login_bonus_event[i].view_reward[i1].reward.reward_typeid = System.Convert.ToInt32(login_bonus_event_view_reward_reward["reward_typeid"]);
							prototype_receive_param.login_bonus_event[i].view_reward[i1].day_num = System.Convert.ToInt32(template_login_bonus_event_view_reward["day_num"]);
						}
					}
					
					// Unlike view_reward, get_reward is indexed without a null check, so every
					// event entry needs it. Its target object must already exist on a new
					// LoginBonusAccumulateInfo.
					IDictionary login_bonus_event_get_reward = (IDictionary)template_login_bonus_event["get_reward"];
					
					IDictionary login_bonus_event_get_reward_reward = (IDictionary)login_bonus_event_get_reward["reward"];
					prototype_receive_param.login_bonus_event[i].get_reward.reward.type = System.Convert.ToInt32(login_bonus_event_get_reward_reward["type"]);
					prototype_receive_param.login_bonus_event[i].get_reward.reward.num = System.Convert.ToInt32(login_bonus_event_get_reward_reward["num"]);
					prototype_receive_param.login_bonus_event[i].get_reward.reward.reward_typeid = System.Convert.ToInt32(login_bonus_event_get_reward_reward["reward_typeid"]);
					IList login_bonus_event_get_reward_uniqid = (IList)login_bonus_event_get_reward["uniqid"];
					if( login_bonus_event_get_reward_uniqid != null && login_bonus_event_get_reward_uniqid.Count > 0)
					{
						prototype_receive_param.login_bonus_event[i].get_reward.uniqid = new long[login_bonus_event_get_reward_uniqid.Count];
						for (int i2 = 0; i2 < login_bonus_event_get_reward_uniqid.Count; i2++)
						{
							prototype_receive_param.login_bonus_event[i].get_reward.uniqid[i2] = System.Convert.ToInt64(login_bonus_event_get_reward_uniqid[i2]);
						}
					}
					prototype_receive_param.login_bonus_event[i].get_reward.is_new = System.Convert.ToSByte(login_bonus_event_get_reward["is_new"]);
					prototype_receive_param.login_bonus_event[i].day_num = System.Convert.ToInt32(template_login_bonus_event["day_num"]);
					prototype_receive_param.login_bonus_event[i].comment = (string)template_login_bonus_event["comment"];
					prototype_receive_param.login_bonus_event[i].is_result_reward_in_present_box = System.Convert.ToSByte(template_login_bonus_event["is_result_reward_in_present_box"]);
				}
			}
			// Each quests entry groups three lists: new_quest and now_quest, both copied into
			// QuestReceiveInfo, and clear_quest, copied into QuestClearInfo. Each of the three is
			// skipped on its own when absent or empty.
			IList quests = (IList)root["quests"];
			if( quests != null && quests.Count > 0)
			{
				prototype_receive_param.quests = new QuestInfo[quests.Count];
				for (int i = 0; i < quests.Count; i++)
				{
					prototype_receive_param.quests[i] = new QuestInfo();
					
					IDictionary template_quests = (IDictionary)quests[i];
					
					// The inner loops reuse index names such as i2 in sibling loops. Each loop
					// declares its own variable, so the reuse is scoped to that loop and causes no
					// interference.
					IList quests_new_quest = (IList)template_quests["new_quest"];
					if( quests_new_quest != null && quests_new_quest.Count > 0)
					{
						prototype_receive_param.quests[i].new_quest = new QuestReceiveInfo[quests_new_quest.Count];
						for (int i1 = 0; i1 < quests_new_quest.Count; i1++)
						{
							prototype_receive_param.quests[i].new_quest[i1] = new QuestReceiveInfo();
							
							IDictionary template_new_quest = (IDictionary)quests_new_quest[i1];
							prototype_receive_param.quests[i].new_quest[i1].questid = System.Convert.ToInt32(template_new_quest["questid"]);
							// Rewards in this shape are flat RewardInfo items, with type, num and
							// reward_typeid directly on the element and no uniqid or is_new.
							IList new_quest_reward = (IList)template_new_quest["reward"];
							if( new_quest_reward != null && new_quest_reward.Count > 0)
							{
								prototype_receive_param.quests[i].new_quest[i1].reward = new RewardInfo[new_quest_reward.Count];
								for (int i2 = 0; i2 < new_quest_reward.Count; i2++)
								{
									prototype_receive_param.quests[i].new_quest[i1].reward[i2] = new RewardInfo();
									
									IDictionary template_new_quest_reward = (IDictionary)new_quest_reward[i2];
									prototype_receive_param.quests[i].new_quest[i1].reward[i2].type = System.Convert.ToInt32(template_new_quest_reward["type"]);
									prototype_receive_param.quests[i].new_quest[i1].reward[i2].num = System.Convert.ToInt32(template_new_quest_reward["num"]);
									prototype_receive_param.quests[i].new_quest[i1].reward[i2].reward_typeid = System.Convert.ToInt32(template_new_quest_reward["reward_typeid"]);
								}
							}
							// feature_flag is read as Int64, so it holds values past the Int32
							// range that ToInt32 would reject.
							prototype_receive_param.quests[i].new_quest[i1].feature_flag = System.Convert.ToInt64(template_new_quest["feature_flag"]);
							prototype_receive_param.quests[i].new_quest[i1].title = (string)template_new_quest["title"];
							prototype_receive_param.quests[i].new_quest[i1].description = (string)template_new_quest["description"];
							// String lists are copied with a plain cast per item. A JSON null item
							// becomes null in the array, and a non-string item throws
							// InvalidCastException.
							IList new_quest_receive_comment = (IList)template_new_quest["receive_comment"];
							if( new_quest_receive_comment != null && new_quest_receive_comment.Count > 0)
							{
								prototype_receive_param.quests[i].new_quest[i1].receive_comment = new string[new_quest_receive_comment.Count];
								for (int i2 = 0; i2 < new_quest_receive_comment.Count; i2++)
								{
									prototype_receive_param.quests[i].new_quest[i1].receive_comment[i2] = (string)new_quest_receive_comment[i2];
								}
							}
							// Banners nested in a quest have the same HomeBannerInfo fields as the
							// top-level banners list below, including the infomation string list.
							IList new_quest_home_banner = (IList)template_new_quest["home_banner"];
							if( new_quest_home_banner != null && new_quest_home_banner.Count > 0)
							{
								prototype_receive_param.quests[i].new_quest[i1].home_banner = new HomeBannerInfo[new_quest_home_banner.Count];
								for (int i2 = 0; i2 < new_quest_home_banner.Count; i2++)
								{
									prototype_receive_param.quests[i].new_quest[i1].home_banner[i2] = new HomeBannerInfo();
									
									IDictionary template_new_quest_home_banner = (IDictionary)new_quest_home_banner[i2];
									prototype_receive_param.quests[i].new_quest[i1].home_banner[i2].home_banner_type = System.Convert.ToInt32(template_new_quest_home_banner["home_banner_type"]);
									prototype_receive_param.quests[i].new_quest[i1].home_banner[i2].image_url = (string)template_new_quest_home_banner["image_url"];
									prototype_receive_param.quests[i].new_quest[i1].home_banner[i2].open_url = (string)template_new_quest_home_banner["open_url"];
									// The key must match the JSON exactly, spelling included.
									// Under a different key the list would not be found and the
									// array would stay unset.
									IList new_quest_home_banner_infomation = (IList)template_new_quest_home_banner["infomation"];
									if( new_quest_home_banner_infomation != null && new_quest_home_banner_infomation.Count > 0)
									{
										prototype_receive_param.quests[i].new_quest[i1].home_banner[i2].infomation = new string[new_quest_home_banner_infomation.Count];
										for (int i3 = 0; i3 < new_quest_home_banner_infomation.Count; i3++)
										{
											prototype_receive_param.quests[i].new_quest[i1].home_banner[i2].infomation[i3] = (string)new_quest_home_banner_infomation[i3];
										}
									}
								}
							}
						}
					}
					// Cleared quests are copied into QuestClearInfo, whose elements differ from
					// the new and current quest entries.
					IList quests_clear_quest = (IList)template_quests["clear_quest"];
					if( quests_clear_quest != null && quests_clear_quest.Count > 0)
					{
						prototype_receive_param.quests[i].clear_quest = new QuestClearInfo[quests_clear_quest.Count];
						for (int i1 = 0; i1 < quests_clear_quest.Count; i1++)
						{
							prototype_receive_param.quests[i].clear_quest[i1] = new QuestClearInfo();
							
							IDictionary template_clear_quest = (IDictionary)quests_clear_quest[i1];
							prototype_receive_param.quests[i].clear_quest[i1].questid = System.Convert.ToInt32(template_clear_quest["questid"]);
							// Cleared-quest rewards are ResultRewardInfo items, which add a uniqid
							// list and an is_new flag beside the inner reward. The quest carries
							// clear_comment instead of receive_comment and has no home_banner.
							IList clear_quest_reward = (IList)template_clear_quest["reward"];
							if( clear_quest_reward != null && clear_quest_reward.Count > 0)
							{
								prototype_receive_param.quests[i].clear_quest[i1].reward = new ResultRewardInfo[clear_quest_reward.Count];
								for (int i2 = 0; i2 < clear_quest_reward.Count; i2++)
								{
									prototype_receive_param.quests[i].clear_quest[i1].reward[i2] = new ResultRewardInfo();
									
									IDictionary template_clear_quest_reward = (IDictionary)clear_quest_reward[i2];
									
									IDictionary clear_quest_reward_reward = (IDictionary)template_clear_quest_reward["reward"];
									prototype_receive_param.quests[i].clear_quest[i1].reward[i2].reward.type = System.Convert.ToInt32(clear_quest_reward_reward["type"]);
									prototype_receive_param.quests[i].clear_quest[i1].reward[i2].reward.num = System.Convert.ToInt32(clear_quest_reward_reward["num"]);
									prototype_receive_param.quests[i].clear_quest[i1].reward[i2].reward.reward_typeid = System.Convert.ToInt32(clear_quest_reward_reward["reward_typeid"]);
									IList clear_quest_reward_uniqid = (IList)template_clear_quest_reward["uniqid"];
									if( clear_quest_reward_uniqid != null && clear_quest_reward_uniqid.Count > 0)
									{
										prototype_receive_param.quests[i].clear_quest[i1].reward[i2].uniqid = new long[clear_quest_reward_uniqid.Count];
										for (int i3 = 0; i3 < clear_quest_reward_uniqid.Count; i3++)
										{
											prototype_receive_param.quests[i].clear_quest[i1].reward[i2].uniqid[i3] = System.Convert.ToInt64(clear_quest_reward_uniqid[i3]);
										}
									}
									prototype_receive_param.quests[i].clear_quest[i1].reward[i2].is_new = System.Convert.ToSByte(template_clear_quest_reward["is_new"]);
								}
							}
							prototype_receive_param.quests[i].clear_quest[i1].feature_flag = System.Convert.ToInt64(template_clear_quest["feature_flag"]);
							prototype_receive_param.quests[i].clear_quest[i1].title = (string)template_clear_quest["title"];
							prototype_receive_param.quests[i].clear_quest[i1].description = (string)template_clear_quest["description"];
							IList clear_quest_clear_comment = (IList)template_clear_quest["clear_comment"];
							if( clear_quest_clear_comment != null && clear_quest_clear_comment.Count > 0)
							{
								prototype_receive_param.quests[i].clear_quest[i1].clear_comment = new string[clear_quest_clear_comment.Count];
								for (int i2 = 0; i2 < clear_quest_clear_comment.Count; i2++)
								{
									prototype_receive_param.quests[i].clear_quest[i1].clear_comment[i2] = (string)clear_quest_clear_comment[i2];
								}
							}
						}
					}
					// now_quest repeats the new_quest copy step for step. The two blocks share no
					// code, so a change to how QuestReceiveInfo is filled has to be made in both.
					IList quests_now_quest = (IList)template_quests["now_quest"];
					if( quests_now_quest != null && quests_now_quest.Count > 0)
					{
						prototype_receive_param.quests[i].now_quest = new QuestReceiveInfo[quests_now_quest.Count];
						for (int i1 = 0; i1 < quests_now_quest.Count; i1++)
						{
							prototype_receive_param.quests[i].now_quest[i1] = new QuestReceiveInfo();
							
							IDictionary template_now_quest = (IDictionary)quests_now_quest[i1];
							prototype_receive_param.quests[i].now_quest[i1].questid = System.Convert.ToInt32(template_now_quest["questid"]);
							IList now_quest_reward = (IList)template_now_quest["reward"];
							if( now_quest_reward != null && now_quest_reward.Count > 0)
							{
								prototype_receive_param.quests[i].now_quest[i1].reward = new RewardInfo[now_quest_reward.Count];
								for (int i2 = 0; i2 < now_quest_reward.Count; i2++)
								{
									prototype_receive_param.quests[i].now_quest[i1].reward[i2] = new RewardInfo();
									
									IDictionary template_now_quest_reward = (IDictionary)now_quest_reward[i2];
									prototype_receive_param.quests[i].now_quest[i1].reward[i2].type = System.Convert.ToInt32(template_now_quest_reward["type"]);
									prototype_receive_param.quests[i].now_quest[i1].reward[i2].num = System.Convert.ToInt32(template_now_quest_reward["num"]);
									prototype_receive_param.quests[i].now_quest[i1].reward[i2].reward_typeid = System.Convert.ToInt32(template_now_quest_reward["reward_typeid"]);
								}
							}
							prototype_receive_param.quests[i].now_quest[i1].feature_flag = System.Convert.ToInt64(template_now_quest["feature_flag"]);
							prototype_receive_param.quests[i].now_quest[i1].title = (string)template_now_quest["title"];
							prototype_receive_param.quests[i].now_quest[i1].description = (string)template_now_quest["description"];
							IList now_quest_receive_comment = (IList)template_now_quest["receive_comment"];
							if( now_quest_receive_comment != null && now_quest_receive_comment.Count > 0)
							{
								prototype_receive_param.quests[i].now_quest[i1].receive_comment = new string[now_quest_receive_comment.Count];
								for (int i2 = 0; i2 < now_quest_receive_comment.Count; i2++)
								{
									prototype_receive_param.quests[i].now_quest[i1].receive_comment[i2] = (string)now_quest_receive_comment[i2];
								}
							}
							IList now_quest_home_banner = (IList)template_now_quest["home_banner"];
							if( now_quest_home_banner != null && now_quest_home_banner.Count > 0)
							{
								prototype_receive_param.quests[i].now_quest[i1].home_banner = new HomeBannerInfo[now_quest_home_banner.Count];
								for (int i2 = 0; i2 < now_quest_home_banner.Count; i2++)
								{
									prototype_receive_param.quests[i].now_quest[i1].home_banner[i2] = new HomeBannerInfo();
									
									IDictionary template_now_quest_home_banner = (IDictionary)now_quest_home_banner[i2];
									prototype_receive_param.quests[i].now_quest[i1].home_banner[i2].home_banner_type = System.Convert.ToInt32(template_now_quest_home_banner["home_banner_type"]);
									prototype_receive_param.quests[i].now_quest[i1].home_banner[i2].image_url = (string)template_now_quest_home_banner["image_url"];
									prototype_receive_param.quests[i].now_quest[i1].home_banner[i2].open_url = (string)template_now_quest_home_banner["open_url"];
									IList now_quest_home_banner_infomation = (IList)template_now_quest_home_banner["infomation"];
									if( now_quest_home_banner_infomation != null && now_quest_home_banner_infomation.Count > 0)
									{
										prototype_receive_param.quests[i].now_quest[i1].home_banner[i2].infomation = new string[now_quest_home_banner_infomation.Count];
										for (int i3 = 0; i3 < now_quest_home_banner_infomation.Count; i3++)
										{
											prototype_receive_param.quests[i].now_quest[i1].home_banner[i2].infomation[i3] = (string)now_quest_home_banner_infomation[i3];
										}
									}
								}
							}
						}
					}
				}
			}
			// Top-level banners, filled with the same per-item steps as the quest banners above.
			IList banners = (IList)root["banners"];
			if( banners != null && banners.Count > 0)
			{
				prototype_receive_param.banners = new HomeBannerInfo[banners.Count];
				for (int i = 0; i < banners.Count; i++)
				{
					prototype_receive_param.banners[i] = new HomeBannerInfo();
					
					IDictionary template_banners = (IDictionary)banners[i];
					prototype_receive_param.banners[i].home_banner_type = System.Convert.ToInt32(template_banners["home_banner_type"]);
					prototype_receive_param.banners[i].image_url = (string)template_banners["image_url"];
					prototype_receive_param.banners[i].open_url = (string)template_banners["open_url"];
					IList banners_infomation = (IList)template_banners["infomation"];
					if( banners_infomation != null && banners_infomation.Count > 0)
					{
						prototype_receive_param.banners[i].infomation = new string[banners_infomation.Count];
						for (int i1 = 0; i1 < banners_infomation.Count; i1++)
						{
							prototype_receive_param.banners[i].infomation[i1] = (string)banners_infomation[i1];
						}
					}
				}
			}
			// Each fp_reward item holds two integers, copied with Convert.ToInt32.
			IList fp_reward = (IList)root["fp_reward"];
			if( fp_reward != null && fp_reward.Count > 0)
			{
				prototype_receive_param.fp_reward = new FPRewardInfo[fp_reward.Count];
				for (int i = 0; i < fp_reward.Count; i++)
				{
					prototype_receive_param.fp_reward[i] = new FPRewardInfo();
					
					IDictionary template_fp_reward = (IDictionary)fp_reward[i];
					prototype_receive_param.fp_reward[i].from_user_num = System.Convert.ToInt32(template_fp_reward["from_user_num"]);
					prototype_receive_param.fp_reward[i].get_fp = System.Convert.ToInt32(template_fp_reward["get_fp"]);
				}
			}
			// These scalars are read last but, as keyed lookups, do not depend on the blocks
			// above. A JSON null reads as 0, and a value above Int32.MaxValue throws
			// OverflowException.
			prototype_receive_param.server_time = System.Convert.ToInt32(root["server_time"]);
			prototype_receive_param.background = System.Convert.ToInt32(root["background"]);
			prototype_receive_param.purchase_bonus_end_time = System.Convert.ToInt32(root["purchase_bonus_end_time"]);
			
			// Reached only if every block above finished without an exception. The filled object
			// goes to the hook, and the hook's result is returned to the caller.
			return onHomeShow(prototype_receive_param);
		}
		
		/// <summary>
		/// The default hook ignores the data and reports 0; a subclass overrides it to use the
		/// parsed reply. It is given the same type on the error and success paths, with no separate
		/// error flag as an argument.
		/// </summary>
		virtual protected int onHomeShow(HomeShowReceiveData data)
		{
			return 0;
		}
		
		
	// ※※※　ＡＰＩ送信データ整理　※※※
		
		public int HomeShowSend(HomeShowSendData data)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			
			
			string send_str = null;
			
			
			// Without an argument, the request body is MiniJSON's serialization of the empty
			// dictionary built above.
			if( data == null)
			{
				send_str = MiniJSON.Json.Serialize( param );
				
				return SendCall(send_str, PROTO_METHOD_DEF.HOMESHOW, HomeShowReceive);
			}
			
			send_str = string.Empty;
			
			// Both branches return SendCall's result directly, passing the HOMESHOW method
			// constant and HomeShowReceive as the receive method.
			return SendCall(send_str, PROTO_METHOD_DEF.HOMESHOW, HomeShowReceive);
		}
	}
}
