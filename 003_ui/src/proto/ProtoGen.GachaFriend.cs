/*
 * Builds and parses three JSON server calls: gacha play, gacha box reset and friend search. Each
 * Send method fills a dictionary from its send data, serializes it with MiniJSON and passes it to
 * SendCall with a method id and the matching Receive method as the ProtoRecvFunc callback. Each
 * Receive method splits the reply at newline characters and hands the first part to CommonReceive.
 * When that succeeds and a second part exists, it deserializes the second part and copies its
 * fields into a new receive data object. Every Receive ends by calling a protected virtual on-hook
 * with that object and returns the hook's value; these hooks return 0, and a subclass can override
 * them to act on the data.
 */
using System;

namespace proto
{
	/// <summary>
	/// プロトコルクラス。
	/// </summary>
	public partial class ProtoGen
	{
		/// <summary>
		/// 受信処理。
		/// </summary>
		/// <param name="jsonstr">受信データ(JSON形式)。</param>
		/// <returns>プロトコルの結果コード。エラーの場合は負数。</returns>
		public int GachaPlayReceive(string jsonstr)
		{
			// The reply holds the common header before the first newline and the call-specific
			// JSON after it; for example "HDR\n{...}" splits into two parts.
			string[] split = jsonstr.Split(new char[]{ '\n' });

			// Split always returns at least one element, so index 0 exists even when the text has
			// no newline.
			string commonstr = split[0];
			// Only the second part is read; with "HDR\n{...}\nextra" the third part is ignored,
			// and with "HDR" alone resultstr is empty.
			string resultstr = (split.Length > 1) ? split[1] : string.Empty;

			// Created before the header check so that the hook receives an object even on failure,
			// with every field left as the constructor set it.
			GachaPlayReceiveData data = new GachaPlayReceiveData();

			// 共通部分受信処理。
			if( CommonReceive(commonstr) < 0 || resultstr.Length == 0 )
				return onGachaPlay(data);

			// 応答データ部分解釈。
			System.Collections.IDictionary json = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultstr);
			
			// A list field is filled only when present and non-empty; otherwise data.expectancy
			// keeps its constructed value rather than becoming a zero-length array.
			System.Collections.IList _expectancy_json = (System.Collections.IList)json["expectancy"];
			if( _expectancy_json != null && _expectancy_json.Count > 0 )
			{
				// Convert.ToSByte accepts only -128 to 127 and throws OverflowException outside
				// that range, for example on 200.
				data.expectancy = new sbyte[_expectancy_json.Count];
				for( int i=0; i<_expectancy_json.Count; i++ )
					data.expectancy[i] = Convert.ToSByte(_expectancy_json[i]);
			}
			
			// One CardInfo is created per JSON element, in the same order, so data.cards[i]
			// matches the i-th card in the reply.
			System.Collections.IList _cards_json = (System.Collections.IList)json["cards"];
			if( _cards_json != null && _cards_json.Count > 0 )
			{
				data.cards = new CardInfo[_cards_json.Count];
				for( int i=0; i<_cards_json.Count; i++ )
				{
					data.cards[i] = new CardInfo();
					System.Collections.IDictionary _cards_item_json = (System.Collections.IDictionary)_cards_json[i];
					// The card's unique id is read as a 64-bit value, unlike the 32-bit card type
					// id on the next line.
					data.cards[i].uniqid = Convert.ToInt64(_cards_item_json["uniqid"]);
					data.cards[i].cardid = Convert.ToInt32(_cards_item_json["cardid"]);
					data.cards[i].lv = Convert.ToInt32(_cards_item_json["lv"]);
					data.cards[i].lv_max = Convert.ToInt32(_cards_item_json["lv_max"]);
					data.cards[i].exp = Convert.ToInt32(_cards_item_json["exp"]);
					data.cards[i].love = Convert.ToInt32(_cards_item_json["love"]);
					// Skill levels become shorts, so each value must fit -32768 to 32767 or
					// Convert throws OverflowException.
					System.Collections.IList _skill_lv_json = (System.Collections.IList)_cards_item_json["skill_lv"];
					if( _skill_lv_json != null && _skill_lv_json.Count > 0 )
					{
						data.cards[i].skill_lv = new short[_skill_lv_json.Count];
						for( int j=0; j<_skill_lv_json.Count; j++ )
							data.cards[i].skill_lv[j] = Convert.ToInt16(_skill_lv_json[j]);
					}
					data.cards[i].hp = Convert.ToInt32(_cards_item_json["hp"]);
					data.cards[i].atkp = Convert.ToInt32(_cards_item_json["atkp"]);
					data.cards[i].intp = Convert.ToInt32(_cards_item_json["intp"]);
					data.cards[i].mndp = Convert.ToInt32(_cards_item_json["mndp"]);
					data.cards[i].next_lv_exp = Convert.ToInt32(_cards_item_json["next_lv_exp"]);
					data.cards[i].now_lv_exp = Convert.ToInt32(_cards_item_json["now_lv_exp"]);
					data.cards[i].add_exp = Convert.ToInt32(_cards_item_json["add_exp"]);
					data.cards[i].base_add_price = Convert.ToInt32(_cards_item_json["base_add_price"]);
					// The lock flag is stored as an sbyte; if it arrives as a JSON boolean,
					// Convert yields 1 for true and 0 for false.
					data.cards[i].is_lock = Convert.ToSByte(_cards_item_json["is_lock"]);
					data.cards[i].create_time = Convert.ToInt32(_cards_item_json["create_time"]);
					data.cards[i].fame = Convert.ToInt32(_cards_item_json["fame"]);
					// Only hp and atkp are copied from each passive entry; any other keys in it
					// are ignored.
					System.Collections.IList _passive_json = (System.Collections.IList)_cards_item_json["passive"];
					if( _passive_json != null && _passive_json.Count > 0 )
					{
						data.cards[i].passive = new PassiveInfo[_passive_json.Count];
						for( int j=0; j<_passive_json.Count; j++ )
						{
							data.cards[i].passive[j] = new PassiveInfo();
							System.Collections.IDictionary _passive_item_json = (System.Collections.IDictionary)_passive_json[j];
							data.cards[i].passive[j].hp = Convert.ToInt32(_passive_item_json["hp"]);
							data.cards[i].passive[j].atkp = Convert.ToInt32(_passive_item_json["atkp"]);
						}
					}
				}
			}
			
			// Stacked cards carry a count in num and are stored as CardStackInfo, separate from
			// the individually owned cards above.
			System.Collections.IList _stack_cards_json = (System.Collections.IList)json["stack_cards"];
			if( _stack_cards_json != null && _stack_cards_json.Count > 0 )
			{
				data.stack_cards = new CardStackInfo[_stack_cards_json.Count];
				for( int i=0; i<_stack_cards_json.Count; i++ )
				{
					data.stack_cards[i] = new CardStackInfo();
					System.Collections.IDictionary _stack_cards_item_json = (System.Collections.IDictionary)_stack_cards_json[i];
					data.stack_cards[i].cardid = Convert.ToInt32(_stack_cards_item_json["cardid"]);
					data.stack_cards[i].num = Convert.ToInt32(_stack_cards_item_json["num"]);
					data.stack_cards[i].hp = Convert.ToInt32(_stack_cards_item_json["hp"]);
					data.stack_cards[i].atkp = Convert.ToInt32(_stack_cards_item_json["atkp"]);
					data.stack_cards[i].intp = Convert.ToInt32(_stack_cards_item_json["intp"]);
					data.stack_cards[i].mndp = Convert.ToInt32(_stack_cards_item_json["mndp"]);
					data.stack_cards[i].add_exp = Convert.ToInt32(_stack_cards_item_json["add_exp"]);
					data.stack_cards[i].base_add_price = Convert.ToInt32(_stack_cards_item_json["base_add_price"]);
				}
			}
			
			// The user object is not created here; its fields are written into the user member
			// that the new receive data object already holds.
			System.Collections.IDictionary _user_json = (System.Collections.IDictionary)json["user"];
			data.user.userid = Convert.ToInt32(_user_json["userid"]);
			// String fields are cast directly, so a JSON null stays null and a number in this
			// field throws InvalidCastException.
			data.user.name = (string)_user_json["name"];
			data.user.first_arthur_type = Convert.ToSByte(_user_json["first_arthur_type"]);
			data.user.arthur_rank = Convert.ToInt32(_user_json["arthur_rank"]);
			data.user.lv = Convert.ToInt32(_user_json["lv"]);
			data.user.exp = Convert.ToInt32(_user_json["exp"]);
			data.user.now_lv_exp = Convert.ToInt32(_user_json["now_lv_exp"]);
			data.user.next_lv_exp = Convert.ToInt32(_user_json["next_lv_exp"]);
			data.user.fame = Convert.ToInt32(_user_json["fame"]);
			data.user.leader_card_uniqid = Convert.ToInt64(_user_json["leader_card_uniqid"]);
			data.user.leader_cardid = Convert.ToInt32(_user_json["leader_cardid"]);
			data.user.comment = (string)_user_json["comment"];
			data.user.ap = Convert.ToInt32(_user_json["ap"]);
			data.user.ap_max = Convert.ToInt32(_user_json["ap_max"]);
			data.user.ap_next_sec = Convert.ToInt32(_user_json["ap_next_sec"]);
			data.user.ap_heal_sec = Convert.ToInt32(_user_json["ap_heal_sec"]);
			data.user.bp = Convert.ToInt32(_user_json["bp"]);
			data.user.bp_max = Convert.ToInt32(_user_json["bp_max"]);
			data.user.bp_next_sec = Convert.ToInt32(_user_json["bp_next_sec"]);
			data.user.bp_heal_sec = Convert.ToInt32(_user_json["bp_heal_sec"]);
			data.user.card_max_extend = Convert.ToInt32(_user_json["card_max_extend"]);
			data.user.card_num = Convert.ToInt32(_user_json["card_num"]);
			data.user.card_max = Convert.ToInt32(_user_json["card_max"]);
			data.user.card_extend_limit = Convert.ToInt32(_user_json["card_extend_limit"]);
			data.user.friend_max = Convert.ToInt32(_user_json["friend_max"]);
			data.user.friend_max_extend = Convert.ToInt32(_user_json["friend_max_extend"]);
			data.user.friend_extend_limit = Convert.ToInt32(_user_json["friend_extend_limit"]);
			data.user.gold = Convert.ToInt32(_user_json["gold"]);
			data.user.fp = Convert.ToInt32(_user_json["fp"]);
			data.user.coin = Convert.ToInt32(_user_json["coin"]);
			data.user.coin_free = Convert.ToInt32(_user_json["coin_free"]);
			data.user.enter_state = Convert.ToSByte(_user_json["enter_state"]);
			data.user.navi_type = Convert.ToSByte(_user_json["navi_type"]);
			data.user.inviteid = (string)_user_json["inviteid"];
			data.user.premium_service_grade = Convert.ToSByte(_user_json["premium_service_grade"]);
			// Jobs are a list nested inside the user object and follow the same non-empty rule as
			// the top-level lists.
			System.Collections.IList _jobs_json = (System.Collections.IList)_user_json["jobs"];
			if( _jobs_json != null && _jobs_json.Count > 0 )
			{
				data.user.jobs = new JobInfo[_jobs_json.Count];
				for( int i=0; i<_jobs_json.Count; i++ )
				{
					data.user.jobs[i] = new JobInfo();
					System.Collections.IDictionary _jobs_item_json = (System.Collections.IDictionary)_jobs_json[i];
					data.user.jobs[i].hp = Convert.ToInt32(_jobs_item_json["hp"]);
					data.user.jobs[i].atkp = Convert.ToInt32(_jobs_item_json["atkp"]);
					data.user.jobs[i].intp = Convert.ToInt32(_jobs_item_json["intp"]);
					data.user.jobs[i].mndp = Convert.ToInt32(_jobs_item_json["mndp"]);
				}
			}
			// These two fields are read after the jobs list; the order of assignments does not
			// depend on their position in the JSON.
			data.user.deck_max_per_arthur = Convert.ToInt32(_user_json["deck_max_per_arthur"]);
			data.user.tag_name = (string)_user_json["tag_name"];
			
			// The item block is a three-level chain, item then exchange then reward, and each
			// level is looked up from the one before it.
			System.Collections.IDictionary _item_json = (System.Collections.IDictionary)json["item"];
			data.item.itemid = Convert.ToInt32(_item_json["itemid"]);
			data.item.num = Convert.ToInt32(_item_json["num"]);
			data.item.limit_time = Convert.ToInt32(_item_json["limit_time"]);
			System.Collections.IDictionary _item_exchange_json = (System.Collections.IDictionary)_item_json["exchange"];
			data.item.exchange.eventid = Convert.ToInt32(_item_exchange_json["eventid"]);
			System.Collections.IDictionary _item_exchange_reward_json = (System.Collections.IDictionary)_item_exchange_json["reward"];
			data.item.exchange.reward.type = Convert.ToInt32(_item_exchange_reward_json["type"]);
			data.item.exchange.reward.num = Convert.ToInt32(_item_exchange_reward_json["num"]);
			data.item.exchange.reward.reward_typeid = Convert.ToInt32(_item_exchange_reward_json["reward_typeid"]);
			
			// Each gacha entry is copied field by field; the same field set is read for the single
			// gacha in GachaBoxResetReceive.
			System.Collections.IList _gacha_list_json = (System.Collections.IList)json["gacha_list"];
			if( _gacha_list_json != null && _gacha_list_json.Count > 0 )
			{
				data.gacha_list = new GachaInfo[_gacha_list_json.Count];
				for( int i=0; i<_gacha_list_json.Count; i++ )
				{
					data.gacha_list[i] = new GachaInfo();
					System.Collections.IDictionary _gacha_list_item_json = (System.Collections.IDictionary)_gacha_list_json[i];
					data.gacha_list[i].gachaid = Convert.ToInt32(_gacha_list_item_json["gachaid"]);
					data.gacha_list[i].gacha_name = (string)_gacha_list_item_json["gacha_name"];
					data.gacha_list[i].buymsg = (string)_gacha_list_item_json["buymsg"];
					data.gacha_list[i].order_num = Convert.ToInt32(_gacha_list_item_json["order_num"]);
					data.gacha_list[i].groupid = Convert.ToInt32(_gacha_list_item_json["groupid"]);
					data.gacha_list[i].gacha_type = Convert.ToSByte(_gacha_list_item_json["gacha_type"]);
					data.gacha_list[i].arthur_type = Convert.ToSByte(_gacha_list_item_json["arthur_type"]);
					// Enum.Parse takes the value's text, so a numeric 1 becomes "1" and parses to
					// (PAY_TYPE)1, and a member name also parses; text matching neither throws
					// ArgumentException.
					data.gacha_list[i].pay_type = (PAY_TYPE)(Enum.Parse(typeof(PAY_TYPE), _gacha_list_item_json["pay_type"].ToString()));
					data.gacha_list[i].pay_typeid = Convert.ToInt32(_gacha_list_item_json["pay_typeid"]);
					data.gacha_list[i].price = Convert.ToInt32(_gacha_list_item_json["price"]);
					data.gacha_list[i].card_num = Convert.ToInt32(_gacha_list_item_json["card_num"]);
					data.gacha_list[i].card_num_max = Convert.ToInt32(_gacha_list_item_json["card_num_max"]);
					data.gacha_list[i].play_count = Convert.ToInt32(_gacha_list_item_json["play_count"]);
					data.gacha_list[i].play_count_priority_price = Convert.ToInt32(_gacha_list_item_json["play_count_priority_price"]);
					data.gacha_list[i].play_count_max = Convert.ToInt32(_gacha_list_item_json["play_count_max"]);
					data.gacha_list[i].is_stepup_price = Convert.ToSByte(_gacha_list_item_json["is_stepup_price"]);
					data.gacha_list[i].is_daily_first = Convert.ToSByte(_gacha_list_item_json["is_daily_first"]);
					// The focus card ids stay unset when the list is missing or empty.
					System.Collections.IList _focus_cardid_json = (System.Collections.IList)_gacha_list_item_json["focus_cardid"];
					if( _focus_cardid_json != null && _focus_cardid_json.Count > 0 )
					{
						data.gacha_list[i].focus_cardid = new int[_focus_cardid_json.Count];
						for( int j=0; j<_focus_cardid_json.Count; j++ )
							data.gacha_list[i].focus_cardid[j] = Convert.ToInt32(_focus_cardid_json[j]);
					}
					data.gacha_list[i].box_now = Convert.ToInt32(_gacha_list_item_json["box_now"]);
					data.gacha_list[i].box_max = Convert.ToInt32(_gacha_list_item_json["box_max"]);
					// Each lineup entry records a type, card id and a now/max pair for that slot
					// of the box.
					System.Collections.IList _box_lineup_json = (System.Collections.IList)_gacha_list_item_json["box_lineup"];
					if( _box_lineup_json != null && _box_lineup_json.Count > 0 )
					{
						data.gacha_list[i].box_lineup = new GachaBoxLineupInfo[_box_lineup_json.Count];
						for( int j=0; j<_box_lineup_json.Count; j++ )
						{
							data.gacha_list[i].box_lineup[j] = new GachaBoxLineupInfo();
							System.Collections.IDictionary _box_lineup_item_json = (System.Collections.IDictionary)_box_lineup_json[j];
							data.gacha_list[i].box_lineup[j].type = Convert.ToInt32(_box_lineup_item_json["type"]);
							data.gacha_list[i].box_lineup[j].cardid = Convert.ToInt32(_box_lineup_item_json["cardid"]);
							data.gacha_list[i].box_lineup[j].now = Convert.ToInt32(_box_lineup_item_json["now"]);
							data.gacha_list[i].box_lineup[j].max = Convert.ToInt32(_box_lineup_item_json["max"]);
						}
					}
					// This flag is read last for each gacha entry, after the lineup list.
					data.gacha_list[i].is_enable_box_reset = Convert.ToSByte(_gacha_list_item_json["is_enable_box_reset"]);
				}
			}
			
			// Direct gifts and present gifts share the RewardInfo shape (type, num, reward_typeid)
			// but are kept in separate arrays.
			System.Collections.IList _gift_direct_json = (System.Collections.IList)json["gift_direct"];
			if( _gift_direct_json != null && _gift_direct_json.Count > 0 )
			{
				data.gift_direct = new RewardInfo[_gift_direct_json.Count];
				for( int i=0; i<_gift_direct_json.Count; i++ )
				{
					data.gift_direct[i] = new RewardInfo();
					System.Collections.IDictionary _gift_direct_item_json = (System.Collections.IDictionary)_gift_direct_json[i];
					data.gift_direct[i].type = Convert.ToInt32(_gift_direct_item_json["type"]);
					data.gift_direct[i].num = Convert.ToInt32(_gift_direct_item_json["num"]);
					data.gift_direct[i].reward_typeid = Convert.ToInt32(_gift_direct_item_json["reward_typeid"]);
				}
			}
			
			// Same parsing as gift_direct, filled from the gift_present key.
			System.Collections.IList _gift_present_json = (System.Collections.IList)json["gift_present"];
			if( _gift_present_json != null && _gift_present_json.Count > 0 )
			{
				data.gift_present = new RewardInfo[_gift_present_json.Count];
				for( int i=0; i<_gift_present_json.Count; i++ )
				{
					data.gift_present[i] = new RewardInfo();
					System.Collections.IDictionary _gift_present_item_json = (System.Collections.IDictionary)_gift_present_json[i];
					data.gift_present[i].type = Convert.ToInt32(_gift_present_item_json["type"]);
					data.gift_present[i].num = Convert.ToInt32(_gift_present_item_json["num"]);
					data.gift_present[i].reward_typeid = Convert.ToInt32(_gift_present_item_json["reward_typeid"]);
				}
			}
			
			// Each result reward has a nested reward object written into the reward member of the
			// new ResultRewardInfo, plus an optional list of unique ids.
			System.Collections.IList _rewards_json = (System.Collections.IList)json["rewards"];
			if( _rewards_json != null && _rewards_json.Count > 0 )
			{
				data.rewards = new ResultRewardInfo[_rewards_json.Count];
				for( int i=0; i<_rewards_json.Count; i++ )
				{
					data.rewards[i] = new ResultRewardInfo();
					System.Collections.IDictionary _rewards_item_json = (System.Collections.IDictionary)_rewards_json[i];
					System.Collections.IDictionary _rewards_item_reward_json = (System.Collections.IDictionary)_rewards_item_json["reward"];
					data.rewards[i].reward.type = Convert.ToInt32(_rewards_item_reward_json["type"]);
					data.rewards[i].reward.num = Convert.ToInt32(_rewards_item_reward_json["num"]);
					data.rewards[i].reward.reward_typeid = Convert.ToInt32(_rewards_item_reward_json["reward_typeid"]);
					// One reward can map to several unique ids, for example a reward with num 3
					// could list three ids; each is read as a 64-bit value.
					System.Collections.IList _rewards_item_uniqid_json = (System.Collections.IList)_rewards_item_json["uniqid"];
					if( _rewards_item_uniqid_json != null && _rewards_item_uniqid_json.Count > 0 )
					{
						data.rewards[i].uniqid = new long[_rewards_item_uniqid_json.Count];
						for( int j=0; j<_rewards_item_uniqid_json.Count; j++ )
							data.rewards[i].uniqid[j] = Convert.ToInt64(_rewards_item_uniqid_json[j]);
					}
					// The new-item flag is read per reward entry, after its id list.
					data.rewards[i].is_new = Convert.ToSByte(_rewards_item_json["is_new"]);
				}
			}
			
			// Parsed exactly like rewards, but from the present_box_cards key into its own array.
			System.Collections.IList _present_box_cards_json = (System.Collections.IList)json["present_box_cards"];
			if( _present_box_cards_json != null && _present_box_cards_json.Count > 0 )
			{
				data.present_box_cards = new ResultRewardInfo[_present_box_cards_json.Count];
				for( int i=0; i<_present_box_cards_json.Count; i++ )
				{
					data.present_box_cards[i] = new ResultRewardInfo();
					System.Collections.IDictionary _present_box_cards_item_json = (System.Collections.IDictionary)_present_box_cards_json[i];
					System.Collections.IDictionary _present_box_cards_item_reward_json = (System.Collections.IDictionary)_present_box_cards_item_json["reward"];
					data.present_box_cards[i].reward.type = Convert.ToInt32(_present_box_cards_item_reward_json["type"]);
					data.present_box_cards[i].reward.num = Convert.ToInt32(_present_box_cards_item_reward_json["num"]);
					data.present_box_cards[i].reward.reward_typeid = Convert.ToInt32(_present_box_cards_item_reward_json["reward_typeid"]);
					System.Collections.IList _present_box_cards_item_uniqid_json = (System.Collections.IList)_present_box_cards_item_json["uniqid"];
					if( _present_box_cards_item_uniqid_json != null && _present_box_cards_item_uniqid_json.Count > 0 )
					{
						data.present_box_cards[i].uniqid = new long[_present_box_cards_item_uniqid_json.Count];
						for( int j=0; j<_present_box_cards_item_uniqid_json.Count; j++ )
							data.present_box_cards[i].uniqid[j] = Convert.ToInt64(_present_box_cards_item_uniqid_json[j]);
					}
					data.present_box_cards[i].is_new = Convert.ToSByte(_present_box_cards_item_json["is_new"]);
				}
			}
			
			// A single top-level flag read after all lists; if it arrives as null, Convert gives
			// 0.
			data.is_reward_in_present_box = Convert.ToSByte(json["is_reward_in_present_box"]);
			

			// 処理結果コードを返す。
			return onGachaPlay(data);
		}
		
		/// <summary>
		/// 受信データ通知処理。
		/// </summary>
		/// <param name="data">受信データ。</param>
		/// <returns>0で正常。負でエラー。その他は任意。</returns>
		protected virtual int onGachaPlay(GachaPlayReceiveData data)
		{
			// The default hook ignores the data and reports success; an override's return value
			// becomes GachaPlayReceive's result on every path.
			return 0;
		}
		
		/// <summary>
		/// サーバ送信処理。
		/// </summary>
		/// <param name="data">送信データ。</param>
		/// <returns>プロトコルの結果コード。呼出し失敗の場合は負数。</returns>
		public int GachaPlaySend(GachaPlaySendData data)
		{
			// Keys added here become the JSON request body in insertion order.
			System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
			string jsonstr = null;
			// With no send data, the empty dictionary serializes to "{}" and the call is still
			// made with the same method id and callback.
			if ( data == null )
			{
				jsonstr = MiniJSON.Json.Serialize(json);
				// サーバに送信。
				return SendCall(jsonstr, PROTO_METHOD_DEF.GACHAPLAY, new ProtoRecvFunc(GachaPlayReceive));
			}
			json.Add("gachaid", data.gachaid);
			// The enum is sent as its integer value, which the receive side's Enum.Parse accepts
			// when it comes back as a number.
			json.Add("pay_type", Convert.ToInt32(data.pay_type));
			json.Add("gacha_hash", data.gacha_hash);
			// Three keys are sent for a play: gachaid, pay_type and gacha_hash.
			jsonstr = MiniJSON.Json.Serialize(json);
			// サーバに送信。
			return SendCall(jsonstr, PROTO_METHOD_DEF.GACHAPLAY, new ProtoRecvFunc(GachaPlayReceive));
		}
		
		/// <summary>
		/// 受信処理。
		/// </summary>
		/// <param name="jsonstr">受信データ(JSON形式)。</param>
		/// <returns>プロトコルの結果コード。エラーの場合は負数。</returns>
		public int GachaBoxResetReceive(string jsonstr)
		{
			// Same header and body split as GachaPlayReceive: part 0 for CommonReceive, part 1 for
			// the call's JSON.
			string[] split = jsonstr.Split(new char[]{ '\n' });

			string commonstr = split[0];
			string resultstr = (split.Length > 1) ? split[1] : string.Empty;

			// Returned to onGachaBoxReset unfilled when the header check fails or no body follows.
			GachaBoxResetReceiveData data = new GachaBoxResetReceiveData();

			// 共通部分受信処理。
			if( CommonReceive(commonstr) < 0 || resultstr.Length == 0 )
				return onGachaBoxReset(data);

			// 応答データ部分解釈。
			System.Collections.IDictionary json = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultstr);
			
			// The reply holds one gacha object, written into the gacha member of data with the
			// same fields as a gacha_list entry.
			System.Collections.IDictionary _gacha_json = (System.Collections.IDictionary)json["gacha"];
			data.gacha.gachaid = Convert.ToInt32(_gacha_json["gachaid"]);
			data.gacha.gacha_name = (string)_gacha_json["gacha_name"];
			data.gacha.buymsg = (string)_gacha_json["buymsg"];
			data.gacha.order_num = Convert.ToInt32(_gacha_json["order_num"]);
			data.gacha.groupid = Convert.ToInt32(_gacha_json["groupid"]);
			data.gacha.gacha_type = Convert.ToSByte(_gacha_json["gacha_type"]);
			data.gacha.arthur_type = Convert.ToSByte(_gacha_json["arthur_type"]);
			// Same enum parsing as in GachaPlayReceive: the numeric text or a member name is
			// accepted.
			data.gacha.pay_type = (PAY_TYPE)(Enum.Parse(typeof(PAY_TYPE), _gacha_json["pay_type"].ToString()));
			data.gacha.pay_typeid = Convert.ToInt32(_gacha_json["pay_typeid"]);
			data.gacha.price = Convert.ToInt32(_gacha_json["price"]);
			data.gacha.card_num = Convert.ToInt32(_gacha_json["card_num"]);
			data.gacha.card_num_max = Convert.ToInt32(_gacha_json["card_num_max"]);
			data.gacha.play_count = Convert.ToInt32(_gacha_json["play_count"]);
			data.gacha.play_count_priority_price = Convert.ToInt32(_gacha_json["play_count_priority_price"]);
			data.gacha.play_count_max = Convert.ToInt32(_gacha_json["play_count_max"]);
			data.gacha.is_stepup_price = Convert.ToSByte(_gacha_json["is_stepup_price"]);
			data.gacha.is_daily_first = Convert.ToSByte(_gacha_json["is_daily_first"]);
			// The focus card ids stay unset when the list is missing or empty.
			System.Collections.IList _focus_cardid_json = (System.Collections.IList)_gacha_json["focus_cardid"];
			if( _focus_cardid_json != null && _focus_cardid_json.Count > 0 )
			{
				data.gacha.focus_cardid = new int[_focus_cardid_json.Count];
				for( int i=0; i<_focus_cardid_json.Count; i++ )
					data.gacha.focus_cardid[i] = Convert.ToInt32(_focus_cardid_json[i]);
			}
			data.gacha.box_now = Convert.ToInt32(_gacha_json["box_now"]);
			data.gacha.box_max = Convert.ToInt32(_gacha_json["box_max"]);
			// The lineup is rebuilt from the reply, so it reflects the box state the server
			// reports after the reset.
			System.Collections.IList _box_lineup_json = (System.Collections.IList)_gacha_json["box_lineup"];
			if( _box_lineup_json != null && _box_lineup_json.Count > 0 )
			{
				data.gacha.box_lineup = new GachaBoxLineupInfo[_box_lineup_json.Count];
				for( int i=0; i<_box_lineup_json.Count; i++ )
				{
					data.gacha.box_lineup[i] = new GachaBoxLineupInfo();
					System.Collections.IDictionary _box_lineup_item_json = (System.Collections.IDictionary)_box_lineup_json[i];
					data.gacha.box_lineup[i].type = Convert.ToInt32(_box_lineup_item_json["type"]);
					data.gacha.box_lineup[i].cardid = Convert.ToInt32(_box_lineup_item_json["cardid"]);
					data.gacha.box_lineup[i].now = Convert.ToInt32(_box_lineup_item_json["now"]);
					data.gacha.box_lineup[i].max = Convert.ToInt32(_box_lineup_item_json["max"]);
				}
			}
			// Read last; whether the box can be reset again comes from this flag in the reply.
			data.gacha.is_enable_box_reset = Convert.ToSByte(_gacha_json["is_enable_box_reset"]);
			

			// 処理結果コードを返す。
			return onGachaBoxReset(data);
		}
		
		/// <summary>
		/// 受信データ通知処理。
		/// </summary>
		/// <param name="data">受信データ。</param>
		/// <returns>0で正常。負でエラー。その他は任意。</returns>
		protected virtual int onGachaBoxReset(GachaBoxResetReceiveData data)
		{
			// The default hook ignores the data and returns 0, which becomes
			// GachaBoxResetReceive's result.
			return 0;
		}
		
		/// <summary>
		/// サーバ送信処理。
		/// </summary>
		/// <param name="data">送信データ。</param>
		/// <returns>プロトコルの結果コード。呼出し失敗の場合は負数。</returns>
		public int GachaBoxResetSend(GachaBoxResetSendData data)
		{
			// The request body for a box reset has at most one key.
			System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
			string jsonstr = null;
			// With no send data, "{}" is sent and no gacha id is included.
			if ( data == null )
			{
				jsonstr = MiniJSON.Json.Serialize(json);
				// サーバに送信。
				return SendCall(jsonstr, PROTO_METHOD_DEF.GACHABOXRESET, new ProtoRecvFunc(GachaBoxResetReceive));
			}
			// Only the gacha id is sent; the reply's gacha block carries the rest of the state.
			json.Add("gachaid", data.gachaid);
			jsonstr = MiniJSON.Json.Serialize(json);
			// サーバに送信。
			return SendCall(jsonstr, PROTO_METHOD_DEF.GACHABOXRESET, new ProtoRecvFunc(GachaBoxResetReceive));
		}
		
		/// <summary>
		/// 受信処理。
		/// </summary>
		/// <param name="jsonstr">受信データ(JSON形式)。</param>
		/// <returns>プロトコルの結果コード。エラーの場合は負数。</returns>
		public int FriendSearchReceive(string jsonstr)
		{
			// Same split as the other receivers; only the second part is parsed as JSON.
			string[] split = jsonstr.Split(new char[]{ '\n' });

			string commonstr = split[0];
			string resultstr = (split.Length > 1) ? split[1] : string.Empty;

			// Returned to onFriendSearch unfilled when the header check fails or no body follows.
			FriendSearchReceiveData data = new FriendSearchReceiveData();

			// 共通部分受信処理。
			if( CommonReceive(commonstr) < 0 || resultstr.Length == 0 )
				return onFriendSearch(data);

			// 応答データ部分解釈。
			System.Collections.IDictionary json = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultstr);
			
			// Here "user" is a list of matching users, unlike the single user object in
			// GachaPlayReceive.
			System.Collections.IList _user_json = (System.Collections.IList)json["user"];
			if( _user_json != null && _user_json.Count > 0 )
			{
				data.user = new FriendUserInfo[_user_json.Count];
				for( int i=0; i<_user_json.Count; i++ )
				{
					data.user[i] = new FriendUserInfo();
					System.Collections.IDictionary _user_item_json = (System.Collections.IDictionary)_user_json[i];
					data.user[i].userid = Convert.ToInt32(_user_item_json["userid"]);
					data.user[i].name = (string)_user_item_json["name"];
					data.user[i].arthur_type = Convert.ToSByte(_user_item_json["arthur_type"]);
					data.user[i].lv = Convert.ToInt32(_user_item_json["lv"]);
					// Deck rank and state are sbytes, so their values must fit -128 to 127 or
					// Convert throws OverflowException.
					data.user[i].deck_rank = Convert.ToSByte(_user_item_json["deck_rank"]);
					data.user[i].state = Convert.ToSByte(_user_item_json["state"]);
					data.user[i].leader_cardid = Convert.ToInt32(_user_item_json["leader_cardid"]);
					data.user[i].leader_card_lv = Convert.ToInt32(_user_item_json["leader_card_lv"]);
					data.user[i].leader_card_fame = Convert.ToInt32(_user_item_json["leader_card_fame"]);
					// The last login time is read as a 32-bit integer, like create_time on cards.
					data.user[i].last_login_time = Convert.ToInt32(_user_item_json["last_login_time"]);
					data.user[i].comment = (string)_user_item_json["comment"];
					data.user[i].pvp_point = Convert.ToInt32(_user_item_json["pvp_point"]);
					// The first-matching flag is read last for each user entry.
					data.user[i].is_first_matching = Convert.ToSByte(_user_item_json["is_first_matching"]);
				}
			}
			

			// 処理結果コードを返す。
			return onFriendSearch(data);
		}
		
		/// <summary>
		/// 受信データ通知処理。
		/// </summary>
		/// <param name="data">受信データ。</param>
		/// <returns>0で正常。負でエラー。その他は任意。</returns>
		protected virtual int onFriendSearch(FriendSearchReceiveData data)
		{
			// The default hook ignores the data and returns 0, which becomes FriendSearchReceive's
			// result.
			return 0;
		}
		
		/// <summary>
		/// サーバ送信処理。
		/// </summary>
		/// <param name="data">送信データ。</param>
		/// <returns>プロトコルの結果コード。呼出し失敗の場合は負数。</returns>
		public int FriendSearchSend(FriendSearchSendData data)
		{
			// The search request body holds the single search key.
			System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
			string jsonstr = null;
			// With no send data, "{}" is sent, so the request carries no inviteid.
			if ( data == null )
			{
				jsonstr = MiniJSON.Json.Serialize(json);
				// サーバに送信。
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDSEARCH, new ProtoRecvFunc(FriendSearchReceive));
			}
			// The search key is the invite id string; a null value is passed to MiniJSON as it is.
			json.Add("inviteid", data.inviteid);
			jsonstr = MiniJSON.Json.Serialize(json);
			// サーバに送信。
			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDSEARCH, new ProtoRecvFunc(FriendSearchReceive));
		}
	}
}
