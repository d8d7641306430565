/*
 * Builds and reads the JSON messages for four server calls: coin use, the purchase-limit birth
 * date, listing the present box, and opening presents. Each Send method puts the request fields
 * into a dictionary and serializes it with MiniJSON. It then passes the JSON to SendCall together
 * with a PROTO_METHOD_DEF id and a ProtoRecvFunc that wraps the matching Receive method. Each
 * Receive method splits the reply into a common line and a data line and fills a fresh
 * receive-data object. It then hands that object to a protected virtual on* hook and returns
 * whatever the hook returns. Subclasses override the hooks to act on results, since the base hooks
 * only return 0.
 */
#pragma warning disable 109, 114, 219, 168, 618
namespace proto
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

	public partial class ProtoGen
	{
		/**
		 * RMSEから応答があった際、拡張情報付きで処理を呼ぶデリゲート
		 **/
		public int CoinUseReceive(string jsonstr)
		{
			// The reply holds two newline-separated JSON texts: the shared status part first, then
			// the call-specific data. For example, "C\nD" gives commonjson "C" and datajson "D",
			// and a null jsonstr throws here.
			string[] jsons = jsonstr.Split('\n');

			string commonjson = jsons[0];
			// With no newline, Split returns one element, so datajson becomes empty. Any lines
			// after the second are ignored.
			string datajson = (jsons.Length <= 1)?string.Empty:jsons[1];

			CoinUseReceiveData pdata = new CoinUseReceiveData ();

			// The hook still runs, with an unfilled data object, when CommonReceive reports
			// failure (a negative result) or when there is no data line. Callers must therefore
			// expect a blank object rather than no call at all.
			if (CommonReceive (commonjson) < 0 || datajson.Length == 0) {
				return onCoinUse(pdata);
			}

			// MiniJSON yields a Dictionary<string, object> viewed through IDictionary, whose
			// non-generic indexer returns null for a missing key. Convert.ToInt32(null) gives 0
			// and a string cast of null gives null, so missing scalar fields read as 0 or null. A
			// missing nested object such as "user" makes the next indexing throw instead.
			IDictionary jobj = (IDictionary)MiniJSON.Json.Deserialize(datajson);

			// MiniJSON returns whole numbers as long, and Convert narrows them. A value outside
			// the target range throws OverflowException rather than wrapping.
			pdata.type = System.Convert.ToInt32(jobj["type"]);

			IDictionary user = (IDictionary)jobj["user"];
			pdata.user.userid = System.Convert.ToInt32(user["userid"]);
			pdata.user.name = (string)user["name"];
			// ToSByte accepts only -128 to 127, so a reply value of 200 for this flag-like field
			// throws OverflowException.
			pdata.user.first_arthur_type = System.Convert.ToSByte(user["first_arthur_type"]);
			pdata.user.arthur_rank = System.Convert.ToInt32(user["arthur_rank"]);
			pdata.user.lv = System.Convert.ToInt32(user["lv"]);
			pdata.user.exp = System.Convert.ToInt32(user["exp"]);
			pdata.user.now_lv_exp = System.Convert.ToInt32(user["now_lv_exp"]);
			pdata.user.next_lv_exp = System.Convert.ToInt32(user["next_lv_exp"]);
			pdata.user.fame = System.Convert.ToInt32(user["fame"]);
			// The card unique id is read as a 64-bit value, unlike the other user counters, so ids
			// above int.MaxValue survive.
			pdata.user.leader_card_uniqid = System.Convert.ToInt64(user["leader_card_uniqid"]);
			pdata.user.leader_cardid = System.Convert.ToInt32(user["leader_cardid"]);
			pdata.user.comment = (string)user["comment"];
			pdata.user.ap = System.Convert.ToInt32(user["ap"]);
			pdata.user.ap_max = System.Convert.ToInt32(user["ap_max"]);
			pdata.user.ap_next_sec = System.Convert.ToInt32(user["ap_next_sec"]);
			pdata.user.ap_heal_sec = System.Convert.ToInt32(user["ap_heal_sec"]);
			pdata.user.bp = System.Convert.ToInt32(user["bp"]);
			pdata.user.bp_max = System.Convert.ToInt32(user["bp_max"]);
			pdata.user.bp_next_sec = System.Convert.ToInt32(user["bp_next_sec"]);
			pdata.user.bp_heal_sec = System.Convert.ToInt32(user["bp_heal_sec"]);
			pdata.user.card_max_extend = System.Convert.ToInt32(user["card_max_extend"]);
			pdata.user.card_num = System.Convert.ToInt32(user["card_num"]);
			pdata.user.card_max = System.Convert.ToInt32(user["card_max"]);
			pdata.user.card_extend_limit = System.Convert.ToInt32(user["card_extend_limit"]);
			pdata.user.friend_max = System.Convert.ToInt32(user["friend_max"]);
			pdata.user.friend_max_extend = System.Convert.ToInt32(user["friend_max_extend"]);
			pdata.user.friend_extend_limit = System.Convert.ToInt32(user["friend_extend_limit"]);
			pdata.user.gold = System.Convert.ToInt32(user["gold"]);
			pdata.user.fp = System.Convert.ToInt32(user["fp"]);
			pdata.user.coin = System.Convert.ToInt32(user["coin"]);
			pdata.user.coin_free = System.Convert.ToInt32(user["coin_free"]);
			pdata.user.enter_state = System.Convert.ToSByte(user["enter_state"]);
			pdata.user.navi_type = System.Convert.ToSByte(user["navi_type"]);
			pdata.user.inviteid = (string)user["inviteid"];
			pdata.user.premium_service_grade = System.Convert.ToSByte(user["premium_service_grade"]);
			// The jobs array is only replaced when the reply has a non-empty list. A missing or
			// empty "jobs" leaves pdata.user.jobs as the data object built it.
			IList muserjobs_resplist = (IList)user["jobs"];
			if( muserjobs_resplist != null && muserjobs_resplist.Count > 0 )
			{
				// The array is sized to the list: three job entries give JobInfo[3], with each
				// slot created before its four stats are read.
				pdata.user.jobs = new JobInfo[muserjobs_resplist.Count];
				for (int i = 0; i < muserjobs_resplist.Count; i++)
				{
					pdata.user.jobs[i] = new JobInfo();
					IDictionary miteruserjobsselect = (IDictionary)muserjobs_resplist[i];
					pdata.user.jobs[i].hp = System.Convert.ToInt32(miteruserjobsselect["hp"]);
					pdata.user.jobs[i].atkp = System.Convert.ToInt32(miteruserjobsselect["atkp"]);
					pdata.user.jobs[i].intp = System.Convert.ToInt32(miteruserjobsselect["intp"]);
					pdata.user.jobs[i].mndp = System.Convert.ToInt32(miteruserjobsselect["mndp"]);
				}
			}
			pdata.user.deck_max_per_arthur = System.Convert.ToInt32(user["deck_max_per_arthur"]);
			pdata.user.tag_name = (string)user["tag_name"];

			// The hook's return value becomes this method's return value, and in turn whatever the
			// ProtoRecvFunc caller receives.
			return onCoinUse( pdata );
		}

		/// <summary>
		/// Base hook that ignores the parsed coin-use result. Override it to consume the data; the
		/// value returned is passed back through CoinUseReceive.
		/// </summary>
		protected virtual int onCoinUse( CoinUseReceiveData data )
		{
			return 0;
		}

		/**
		 * RMSEへ応答リクエストデータを作成して送信
		 * 
		 * @param type
		 * 通信種別
		 */
		public int CoinUseSend( CoinUseSendData data )
		{
			// Request fields are collected here and serialized as one JSON object. Key names must
			// match what the server expects.
			Dictionary<string, object> opt = new Dictionary<string, object> ();

			string json = null;
			
			// A null argument still sends the request, with an empty JSON object as the body,
			// using the same method id and reply handler as the normal path.
			if (data == null) {
				json = MiniJSON.Json.Serialize (opt);
				// SendCall receives the delegate so that CoinUseReceive runs on the raw reply
				// text. Its return value is passed straight back to the caller.
				return SendCall (json, PROTO_METHOD_DEF.COINUSE, new ProtoRecvFunc (CoinUseReceive));
			}

			// Only the numeric "type" field is sent for coin use.
			opt.Add ("type", data.type);

			json = MiniJSON.Json.Serialize (opt);

			return SendCall (json, PROTO_METHOD_DEF.COINUSE, new ProtoRecvFunc (CoinUseReceive));
		}

		/**
		 * RMSEから応答があった際、拡張情報付きで処理を呼ぶデリゲート
		 **/
		public int PurchaseLimitSetBirthDateReceive(string jsonstr)
		{
			string[] jsons = jsonstr.Split('\n');

			string commonjson = jsons[0];
			string datajson = (jsons.Length <= 1)?string.Empty:jsons[1];

			PurchaseLimitSetBirthDateReceiveData pdata = new PurchaseLimitSetBirthDateReceiveData ();

			if (CommonReceive (commonjson) < 0 || datajson.Length == 0) {
				return onPurchaseLimitSetBirthDate(pdata);
			}

			IDictionary jobj = (IDictionary)MiniJSON.Json.Deserialize(datajson);

			// Lookups are by exact key, so this key must keep the spelling the reply uses. The two
			// currency totals are its only fields read.
			IDictionary monthry_purchase = (IDictionary)jobj["monthry_purchase"];
			pdata.monthry_purchase.now_currency = System.Convert.ToInt32(monthry_purchase["now_currency"]);
			pdata.monthry_purchase.max_currency = System.Convert.ToInt32(monthry_purchase["max_currency"]);

			return onPurchaseLimitSetBirthDate( pdata );
		}

		/// <summary>
		/// Base hook for the birth-date reply. It receives either the parsed monthly purchase
		/// totals or a blank object on failure, and returns 0 unless overridden.
		/// </summary>
		protected virtual int onPurchaseLimitSetBirthDate( PurchaseLimitSetBirthDateReceiveData data )
		{
			return 0;
		}

		/**
		 * RMSEへ応答リクエストデータを作成して送信
		 * 
		 * @param year
		 * 生年
		 */
		public int PurchaseLimitSetBirthDateSend( PurchaseLimitSetBirthDateSendData data )
		{
			Dictionary<string, object> opt = new Dictionary<string, object> ();

			string json = null;
			
			if (data == null) {
				json = MiniJSON.Json.Serialize (opt);
				return SendCall (json, PROTO_METHOD_DEF.PURCHASELIMITSETBIRTHDATE, new ProtoRecvFunc (PurchaseLimitSetBirthDateReceive));
			}

			// Both year and month are sent, although the doc comment above lists only year.
			opt.Add ("year", data.year);
			opt.Add ("month", data.month);

			json = MiniJSON.Json.Serialize (opt);

			return SendCall (json, PROTO_METHOD_DEF.PURCHASELIMITSETBIRTHDATE, new ProtoRecvFunc (PurchaseLimitSetBirthDateReceive));
		}

		/**
		 * RMSEから応答があった際、拡張情報付きで処理を呼ぶデリゲート
		 **/
		public int PresentBoxShowReceive(string jsonstr)
		{
			string[] jsons = jsonstr.Split('\n');

			string commonjson = jsons[0];
			string datajson = (jsons.Length <= 1)?string.Empty:jsons[1];

			PresentBoxShowReceiveData pdata = new PresentBoxShowReceiveData ();

			if (CommonReceive (commonjson) < 0 || datajson.Length == 0) {
				return onPresentBoxShow(pdata);
			}

			IDictionary jobj = (IDictionary)MiniJSON.Json.Deserialize(datajson);

			// Each element of "presents" must be a JSON object. A missing or empty list leaves
			// pdata.presents as constructed.
			IList mpresents_resplist = (IList)jobj["presents"];
			if( mpresents_resplist != null && mpresents_resplist.Count > 0 )
			{
				pdata.presents = new PresentBoxInfo[mpresents_resplist.Count];
				for (int i = 0; i < mpresents_resplist.Count; i++)
				{
					pdata.presents[i] = new PresentBoxInfo();
					IDictionary mitempresentsselect = (IDictionary)mpresents_resplist[i];
					pdata.presents[i].presentid = System.Convert.ToInt64(mitempresentsselect["presentid"]);
					// Both time fields are read as unsigned 32-bit values, so a negative number in
					// the reply throws OverflowException.
					pdata.presents[i].add_elapsed_sec = System.Convert.ToUInt32(mitempresentsselect["add_elapsed_sec"]);
					pdata.presents[i].limit_tm = System.Convert.ToUInt32(mitempresentsselect["limit_tm"]);
					// The nested "reward" object is required for each present. If it is absent,
					// mreward_reslist is null and the following lookups throw.
					IDictionary mreward_reslist = (IDictionary)mitempresentsselect["reward"];
					pdata.presents[i].reward.type = System.Convert.ToInt32(mreward_reslist["type"]);
					pdata.presents[i].reward.num = System.Convert.ToInt32(mreward_reslist["num"]);
					pdata.presents[i].reward.reward_typeid = System.Convert.ToInt32(mreward_reslist["reward_typeid"]);
					pdata.presents[i].comment = (string)mitempresentsselect["comment"];
				}
			}
			// History entries have the same shape as presents and reuse PresentBoxInfo and the
			// same field reads. A change to one loop usually belongs in the other as well.
			IList mhistories_resplist = (IList)jobj["histories"];
			if( mhistories_resplist != null && mhistories_resplist.Count > 0 )
			{
				pdata.histories = new PresentBoxInfo[mhistories_resplist.Count];
				for (int i = 0; i < mhistories_resplist.Count; i++)
				{
					pdata.histories[i] = new PresentBoxInfo();
					IDictionary mitemhistoriesselect = (IDictionary)mhistories_resplist[i];
					pdata.histories[i].presentid = System.Convert.ToInt64(mitemhistoriesselect["presentid"]);
					pdata.histories[i].add_elapsed_sec = System.Convert.ToUInt32(mitemhistoriesselect["add_elapsed_sec"]);
					pdata.histories[i].limit_tm = System.Convert.ToUInt32(mitemhistoriesselect["limit_tm"]);
					IDictionary mreward_reslist = (IDictionary)mitemhistoriesselect["reward"];
					pdata.histories[i].reward.type = System.Convert.ToInt32(mreward_reslist["type"]);
					pdata.histories[i].reward.num = System.Convert.ToInt32(mreward_reslist["num"]);
					pdata.histories[i].reward.reward_typeid = System.Convert.ToInt32(mreward_reslist["reward_typeid"]);
					pdata.histories[i].comment = (string)mitemhistoriesselect["comment"];
				}
			}

			return onPresentBoxShow( pdata );
		}

		/// <summary>
		/// Base hook for the present list. It gets presents and histories, or a blank object when
		/// the common part failed or no data line came back.
		/// </summary>
		protected virtual int onPresentBoxShow( PresentBoxShowReceiveData data )
		{
			return 0;
		}

		/**
		 * RMSEへ応答リクエストデータを作成して送信
		 */
		public int PresentBoxShowSend( PresentBoxShowSendData data )
		{
			Dictionary<string, object> opt = new Dictionary<string, object> ();

			string json = null;
			
			if (data == null) {
				json = MiniJSON.Json.Serialize (opt);
				return SendCall (json, PROTO_METHOD_DEF.PRESENTBOXSHOW, new ProtoRecvFunc (PresentBoxShowReceive));
			}

			//GET系は引数無し
			json = string.Empty;

			// With non-null data the request body is an empty string, while a null argument sends
			// an empty serialized object. Both paths use the same method id and reply handler.
			return SendCall (json, PROTO_METHOD_DEF.PRESENTBOXSHOW, new ProtoRecvFunc (PresentBoxShowReceive));
		}

		/**
		 * RMSEから応答があった際、拡張情報付きで処理を呼ぶデリゲート
		 **/
		public int PresentBoxRecvReceive(string jsonstr)
		{
			string[] jsons = jsonstr.Split('\n');

			string commonjson = jsons[0];
			string datajson = (jsons.Length <= 1)?string.Empty:jsons[1];

			PresentBoxRecvReceiveData pdata = new PresentBoxRecvReceiveData ();

			if (CommonReceive (commonjson) < 0 || datajson.Length == 0) {
				return onPresentBoxRecv(pdata);
			}

			IDictionary jobj = (IDictionary)MiniJSON.Json.Deserialize(datajson);

			// The updated user record here is read field by field in the same order and with the
			// same conversions as in CoinUseReceive. Keep the two lists in step when the user
			// format changes.
			IDictionary muser = (IDictionary)jobj["user"];
			pdata.user.userid = System.Convert.ToInt32(muser["userid"]);
			pdata.user.name = (string)muser["name"];
			pdata.user.first_arthur_type = System.Convert.ToSByte(muser["first_arthur_type"]);
			pdata.user.arthur_rank = System.Convert.ToInt32(muser["arthur_rank"]);
			pdata.user.lv = System.Convert.ToInt32(muser["lv"]);
			pdata.user.exp = System.Convert.ToInt32(muser["exp"]);
			pdata.user.now_lv_exp = System.Convert.ToInt32(muser["now_lv_exp"]);
			pdata.user.next_lv_exp = System.Convert.ToInt32(muser["next_lv_exp"]);
			pdata.user.fame = System.Convert.ToInt32(muser["fame"]);
			pdata.user.leader_card_uniqid = System.Convert.ToInt64(muser["leader_card_uniqid"]);
			pdata.user.leader_cardid = System.Convert.ToInt32(muser["leader_cardid"]);
			pdata.user.comment = (string)muser["comment"];
			pdata.user.ap = System.Convert.ToInt32(muser["ap"]);
			pdata.user.ap_max = System.Convert.ToInt32(muser["ap_max"]);
			pdata.user.ap_next_sec = System.Convert.ToInt32(muser["ap_next_sec"]);
			pdata.user.ap_heal_sec = System.Convert.ToInt32(muser["ap_heal_sec"]);
			pdata.user.bp = System.Convert.ToInt32(muser["bp"]);
			pdata.user.bp_max = System.Convert.ToInt32(muser["bp_max"]);
			pdata.user.bp_next_sec = System.Convert.ToInt32(muser["bp_next_sec"]);
			pdata.user.bp_heal_sec = System.Convert.ToInt32(muser["bp_heal_sec"]);
			pdata.user.card_max_extend = System.Convert.ToInt32(muser["card_max_extend"]);
			pdata.user.card_num = System.Convert.ToInt32(muser["card_num"]);
			pdata.user.card_max = System.Convert.ToInt32(muser["card_max"]);
			pdata.user.card_extend_limit = System.Convert.ToInt32(muser["card_extend_limit"]);
			pdata.user.friend_max = System.Convert.ToInt32(muser["friend_max"]);
			pdata.user.friend_max_extend = System.Convert.ToInt32(muser["friend_max_extend"]);
			pdata.user.friend_extend_limit = System.Convert.ToInt32(muser["friend_extend_limit"]);
			pdata.user.gold = System.Convert.ToInt32(muser["gold"]);
			pdata.user.fp = System.Convert.ToInt32(muser["fp"]);
			pdata.user.coin = System.Convert.ToInt32(muser["coin"]);
			pdata.user.coin_free = System.Convert.ToInt32(muser["coin_free"]);
			pdata.user.enter_state = System.Convert.ToSByte(muser["enter_state"]);
			pdata.user.navi_type = System.Convert.ToSByte(muser["navi_type"]);
			pdata.user.inviteid = (string)muser["inviteid"];
			pdata.user.premium_service_grade = System.Convert.ToSByte(muser["premium_service_grade"]);
			IList muserjobs_resplist = (IList)muser["jobs"];
			if( muserjobs_resplist != null && muserjobs_resplist.Count > 0 )
			{
				pdata.user.jobs = new JobInfo[muserjobs_resplist.Count];
				for (int i = 0; i < muserjobs_resplist.Count; i++)
				{
					pdata.user.jobs[i] = new JobInfo();
					IDictionary miteruserjobsselect = (IDictionary)muserjobs_resplist[i];
					pdata.user.jobs[i].hp = System.Convert.ToInt32(miteruserjobsselect["hp"]);
					pdata.user.jobs[i].atkp = System.Convert.ToInt32(miteruserjobsselect["atkp"]);
					pdata.user.jobs[i].intp = System.Convert.ToInt32(miteruserjobsselect["intp"]);
					pdata.user.jobs[i].mndp = System.Convert.ToInt32(miteruserjobsselect["mndp"]);
				}
			}
			pdata.user.deck_max_per_arthur = System.Convert.ToInt32(muser["deck_max_per_arthur"]);
			pdata.user.tag_name = (string)muser["tag_name"];
			// Each result reward pairs a required nested "reward" object with an optional list of
			// unique ids and an is_new flag.
			IList mresult_rewards_resplist = (IList)jobj["result_rewards"];
			if( mresult_rewards_resplist != null && mresult_rewards_resplist.Count > 0 )
			{
				pdata.result_rewards = new ResultRewardInfo[mresult_rewards_resplist.Count];
				for (int i = 0; i < mresult_rewards_resplist.Count; i++)
				{
					pdata.result_rewards[i] = new ResultRewardInfo();
					IDictionary miteresult_rewardsselect = (IDictionary)mresult_rewards_resplist[i];
					IDictionary mreward_reslist = (IDictionary)miteresult_rewardsselect["reward"];
					pdata.result_rewards[i].reward.type = System.Convert.ToInt32(mreward_reslist["type"]);
					pdata.result_rewards[i].reward.num = System.Convert.ToInt32(mreward_reslist["num"]);
					pdata.result_rewards[i].reward.reward_typeid = System.Convert.ToInt32(mreward_reslist["reward_typeid"]);
					// The uniqid list may be missing or empty, in which case the entry's uniqid
					// array is left as ResultRewardInfo built it. Otherwise one long is read per
					// element.
					IList muniqid_resplist = (IList)miteresult_rewardsselect["uniqid"];
					if( muniqid_resplist != null && muniqid_resplist.Count > 0 )
					{
						pdata.result_rewards[i].uniqid =  new long[muniqid_resplist.Count];
						for (int j = 0; j < muniqid_resplist.Count; j++)
						{
							pdata.result_rewards[i].uniqid[j] = System.Convert.ToInt64(muniqid_resplist[j]);
						}
					}
					// is_new is converted to a signed byte, so any value outside -128 to 127
					// throws.
					pdata.result_rewards[i].is_new = System.Convert.ToSByte(miteresult_rewardsselect["is_new"]);
				}
			}
			// Full card records for newly gained cards. Each element must be an object, and its
			// nested skill and passive lists are optional.
			IList mnew_cards_resplist = (IList)jobj["new_cards"];
			if( mnew_cards_resplist != null && mnew_cards_resplist.Count > 0 )
			{
				pdata.new_cards = new CardInfo[mnew_cards_resplist.Count];
				for (int i = 0; i < mnew_cards_resplist.Count; i++)
				{
					pdata.new_cards[i] = new CardInfo();
					IDictionary miteew_cardsselect = (IDictionary)mnew_cards_resplist[i];
					pdata.new_cards[i].uniqid = System.Convert.ToInt64(miteew_cardsselect["uniqid"]);
					pdata.new_cards[i].cardid = System.Convert.ToInt32(miteew_cardsselect["cardid"]);
					pdata.new_cards[i].lv = System.Convert.ToInt32(miteew_cardsselect["lv"]);
					pdata.new_cards[i].lv_max = System.Convert.ToInt32(miteew_cardsselect["lv_max"]);
					pdata.new_cards[i].exp = System.Convert.ToInt32(miteew_cardsselect["exp"]);
					pdata.new_cards[i].love = System.Convert.ToInt32(miteew_cardsselect["love"]);
					// Skill levels are narrowed to short with ToInt16, so a level above 32767 in
					// the reply throws OverflowException.
					IList mskill_lv_resplist = (IList)miteew_cardsselect["skill_lv"];
					if( mskill_lv_resplist != null && mskill_lv_resplist.Count > 0 )
					{
						pdata.new_cards[i].skill_lv =  new short[mskill_lv_resplist.Count];
						for (int j = 0; j < mskill_lv_resplist.Count; j++)
						{
							pdata.new_cards[i].skill_lv[j] = System.Convert.ToInt16(mskill_lv_resplist[j]);
						}
					}
					pdata.new_cards[i].hp = System.Convert.ToInt32(miteew_cardsselect["hp"]);
					pdata.new_cards[i].atkp = System.Convert.ToInt32(miteew_cardsselect["atkp"]);
					pdata.new_cards[i].intp = System.Convert.ToInt32(miteew_cardsselect["intp"]);
					pdata.new_cards[i].mndp = System.Convert.ToInt32(miteew_cardsselect["mndp"]);
					pdata.new_cards[i].next_lv_exp = System.Convert.ToInt32(miteew_cardsselect["next_lv_exp"]);
					pdata.new_cards[i].now_lv_exp = System.Convert.ToInt32(miteew_cardsselect["now_lv_exp"]);
					pdata.new_cards[i].add_exp = System.Convert.ToInt32(miteew_cardsselect["add_exp"]);
					pdata.new_cards[i].base_add_price = System.Convert.ToInt32(miteew_cardsselect["base_add_price"]);
					pdata.new_cards[i].is_lock = System.Convert.ToSByte(miteew_cardsselect["is_lock"]);
					pdata.new_cards[i].create_time = System.Convert.ToInt32(miteew_cardsselect["create_time"]);
					pdata.new_cards[i].fame = System.Convert.ToInt32(miteew_cardsselect["fame"]);
					// Only hp and atkp are read for each passive entry. Any other keys in those
					// objects are ignored.
					IList mpassive_resplist = (IList)miteew_cardsselect["passive"];
					if( mpassive_resplist != null && mpassive_resplist.Count > 0 )
					{
						pdata.new_cards[i].passive = new PassiveInfo[mpassive_resplist.Count];
						for (int j = 0; j < mpassive_resplist.Count; j++)
						{
							pdata.new_cards[i].passive[j] = new PassiveInfo();
							IDictionary miteew_cardsselectpassive = (IDictionary)mpassive_resplist[j];
							pdata.new_cards[i].passive[j].hp = System.Convert.ToInt32(miteew_cardsselectpassive["hp"]);
							pdata.new_cards[i].passive[j].atkp = System.Convert.ToInt32(miteew_cardsselectpassive["atkp"]);
						}
					}
				}
			}
			// Stacked cards are counted per cardid through "num" and carry their own stat and
			// price fields, with no unique id.
			IList mnew_stack_cards_resplist = (IList)jobj["new_stack_cards"];
			if( mnew_stack_cards_resplist != null && mnew_stack_cards_resplist.Count > 0 )
			{
				pdata.new_stack_cards = new CardStackInfo[mnew_stack_cards_resplist.Count];
				for (int i = 0; i < mnew_stack_cards_resplist.Count; i++)
				{
					pdata.new_stack_cards[i] = new CardStackInfo();
					IDictionary miteew_stack_cardsselect = (IDictionary)mnew_stack_cards_resplist[i];
					pdata.new_stack_cards[i].cardid = System.Convert.ToInt32(miteew_stack_cardsselect["cardid"]);
					pdata.new_stack_cards[i].num = System.Convert.ToInt32(miteew_stack_cardsselect["num"]);
					pdata.new_stack_cards[i].hp = System.Convert.ToInt32(miteew_stack_cardsselect["hp"]);
					pdata.new_stack_cards[i].atkp = System.Convert.ToInt32(miteew_stack_cardsselect["atkp"]);
					pdata.new_stack_cards[i].intp = System.Convert.ToInt32(miteew_stack_cardsselect["intp"]);
					pdata.new_stack_cards[i].mndp = System.Convert.ToInt32(miteew_stack_cardsselect["mndp"]);
					pdata.new_stack_cards[i].add_exp = System.Convert.ToInt32(miteew_stack_cardsselect["add_exp"]);
					pdata.new_stack_cards[i].base_add_price = System.Convert.ToInt32(miteew_stack_cardsselect["base_add_price"]);
				}
			}
			// Items take their id, count and time limit directly, then an optional exchange block.
			IList mnew_items_resplist = (IList)jobj["new_items"];
			if( mnew_items_resplist != null && mnew_items_resplist.Count > 0 )
			{
				pdata.new_items = new ItemInfo[mnew_items_resplist.Count];
				for (int i = 0; i < mnew_items_resplist.Count; i++)
				{
					pdata.new_items[i] = new ItemInfo();
					IDictionary mite_new_itemsselect = (IDictionary)mnew_items_resplist[i];
					pdata.new_items[i].itemid = System.Convert.ToInt32(mite_new_itemsselect["itemid"]);
					pdata.new_items[i].num = System.Convert.ToInt32(mite_new_itemsselect["num"]);
					pdata.new_items[i].limit_time = System.Convert.ToInt32(mite_new_itemsselect["limit_time"]);
					// The "exchange" object is optional; when present it holds a nested "reward".
					IDictionary miteexchange_reslist = (IDictionary)mite_new_itemsselect["exchange"];
					if( miteexchange_reslist != null )
					{
						pdata.new_items[i].exchange.eventid = System.Convert.ToInt32(miteexchange_reslist["eventid"]);
						IDictionary mreward_reslist = (IDictionary)miteexchange_reslist["reward"];
						pdata.new_items[i].exchange.reward.type = System.Convert.ToInt32(mreward_reslist["type"]);
						pdata.new_items[i].exchange.reward.num = System.Convert.ToInt32(mreward_reslist["num"]);
						pdata.new_items[i].exchange.reward.reward_typeid = System.Convert.ToInt32(mreward_reslist["reward_typeid"]);
					}
				}
			}
			// The ids of presents opened by this call, as 64-bit values. A missing or empty list
			// leaves pdata.presentid untouched.
			IList mpresentid_resplist = (IList)jobj["presentid"];
			if( mpresentid_resplist != null && mpresentid_resplist.Count > 0 )
			{
				pdata.presentid = new long[mpresentid_resplist.Count];
				for (int i = 0; i < mpresentid_resplist.Count; i++)
				{
					pdata.presentid[i] = System.Convert.ToInt64(mpresentid_resplist[i]);
				}
			}
			// Ids the server could not open are listed separately from presentid, so a partial
			// success fills both arrays.
			IList mfailed_presentid_resplist = (IList)jobj["failed_presentid"];
			if( mfailed_presentid_resplist != null && mfailed_presentid_resplist.Count > 0 )
			{
				pdata.failed_presentid = new long[mfailed_presentid_resplist.Count];
				for (int i = 0; i < mfailed_presentid_resplist.Count; i++)
				{
					pdata.failed_presentid[i] = System.Convert.ToInt64(mfailed_presentid_resplist[i]);
				}
			}

			// The hook receives every list parsed above. Any that were missing or empty in the
			// reply stay as the data object's constructor set them.
			return onPresentBoxRecv( pdata );
		}

		/// <summary>
		/// Base hook for opening presents. It returns 0 and does nothing with the user, reward,
		/// card, item and id lists unless overridden.
		/// </summary>
		protected virtual int onPresentBoxRecv( PresentBoxRecvReceiveData data )
		{
			return 0;
		}

		/**
		 * RMSEへ応答リクエストデータを作成して送信
		 * 
		 * プレゼント開封を行って、獲得した報酬情報の一覧を返す API.
		 *
		 * @param presentid
		 * 開封するプレゼントのID
		 *
		 */
		public int PresentBoxRecvSend( PresentBoxRecvSendData data )
		{
			Dictionary<string, object> opt = new Dictionary<string, object> ();

			string json = null;
			
			if (data == null) {
				json = MiniJSON.Json.Serialize (opt);
				return SendCall (json, PROTO_METHOD_DEF.PRESENTBOXRECV, new ProtoRecvFunc (PresentBoxRecvReceive));
			}

			// The presentid value is passed to MiniJSON as it stands, so its JSON form follows
			// whatever type PresentBoxRecvSendData gives it.
			opt.Add ("presentid", data.presentid);

			json = MiniJSON.Json.Serialize (opt);

			return SendCall (json, PROTO_METHOD_DEF.PRESENTBOXRECV, new ProtoRecvFunc (PresentBoxRecvReceive));
		}

	}
}
