#pragma warning disable 1591

using System.Collections;
using System.Collections.Generic;

namespace proto
{
	/// argoのプロトコルを翻訳する自動生成クラス
	/// このクラスでプロトコルデータをまとめて、
	/// 通信レイヤと外部用インターフェースはラップする。
	public partial class ProtoGen
	{
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// UserCreate
		public int UserCreateReceive(string jsonstr)
		{
			// The reply is split on newline characters. Element 0 is the common status header and
			// element 1 is the payload; any later lines are ignored. A reply with no newline gives
			// a one-element array, so the payload becomes empty.
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// The result object is created before the status check, so the hook gets a non-null
			// object even when parsing is skipped. In that case its fields keep whatever defaults
			// the data class gives them.
			UserCreateReceiveData resData = new UserCreateReceiveData();
			// A negative CommonReceive result or an empty payload skips all parsing, but the hook
			// still runs. Overrides must therefore handle a result that was never filled.
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onUserCreate(resData);
			}
			// MiniJSON turns JSON objects into dictionaries and arrays into lists, with integers
			// as long and fractional numbers as double. If the top level of the payload is an
			// array, this cast throws InvalidCastException.
			IDictionary ht = (IDictionary)MiniJSON.Json.Deserialize(dataStr);
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			IDictionary htuser = (IDictionary)ht["user"];
			// The non-generic IDictionary indexer returns null for a missing key, and
			// Convert.ToInt32(null) gives 0, so an absent numeric field reads as 0. An
			// out-of-range long throws OverflowException, and a double is rounded to even, so 2.5
			// becomes 2. If the payload has no "user" object, htuser is null and this line throws
			// NullReferenceException.
			resData.user.userid = System.Convert.ToInt32(htuser["userid"]);
			// String fields are cast directly. A missing key or a JSON null gives null, while a
			// number in that position throws InvalidCastException.
			resData.user.name = (string)htuser["name"];
			// Convert.ToSByte accepts only -128 to 127. A value of 200 throws OverflowException,
			// which abandons the whole parse before the hook is called.
			resData.user.first_arthur_type = System.Convert.ToSByte(htuser["first_arthur_type"]);
			resData.user.arthur_rank = System.Convert.ToInt32(htuser["arthur_rank"]);
			resData.user.lv = System.Convert.ToInt32(htuser["lv"]);
			resData.user.exp = System.Convert.ToInt32(htuser["exp"]);
			resData.user.now_lv_exp = System.Convert.ToInt32(htuser["now_lv_exp"]);
			resData.user.next_lv_exp = System.Convert.ToInt32(htuser["next_lv_exp"]);
			resData.user.fame = System.Convert.ToInt32(htuser["fame"]);
			// This unique id is read as 64-bit, so values above Int32.MaxValue survive here,
			// unlike the Int32 fields around it.
			resData.user.leader_card_uniqid = System.Convert.ToInt64(htuser["leader_card_uniqid"]);
			resData.user.leader_cardid = System.Convert.ToInt32(htuser["leader_cardid"]);
			resData.user.comment = (string)htuser["comment"];
			resData.user.ap = System.Convert.ToInt32(htuser["ap"]);
			resData.user.ap_max = System.Convert.ToInt32(htuser["ap_max"]);
			resData.user.ap_next_sec = System.Convert.ToInt32(htuser["ap_next_sec"]);
			resData.user.ap_heal_sec = System.Convert.ToInt32(htuser["ap_heal_sec"]);
			resData.user.bp = System.Convert.ToInt32(htuser["bp"]);
			resData.user.bp_max = System.Convert.ToInt32(htuser["bp_max"]);
			resData.user.bp_next_sec = System.Convert.ToInt32(htuser["bp_next_sec"]);
			resData.user.bp_heal_sec = System.Convert.ToInt32(htuser["bp_heal_sec"]);
			resData.user.card_max_extend = System.Convert.ToInt32(htuser["card_max_extend"]);
			resData.user.card_num = System.Convert.ToInt32(htuser["card_num"]);
			resData.user.card_max = System.Convert.ToInt32(htuser["card_max"]);
			resData.user.card_extend_limit = System.Convert.ToInt32(htuser["card_extend_limit"]);
			resData.user.friend_max = System.Convert.ToInt32(htuser["friend_max"]);
			resData.user.friend_max_extend = System.Convert.ToInt32(htuser["friend_max_extend"]);
			resData.user.friend_extend_limit = System.Convert.ToInt32(htuser["friend_extend_limit"]);
			resData.user.gold = System.Convert.ToInt32(htuser["gold"]);
			resData.user.fp = System.Convert.ToInt32(htuser["fp"]);
			resData.user.coin = System.Convert.ToInt32(htuser["coin"]);
			resData.user.coin_free = System.Convert.ToInt32(htuser["coin_free"]);
			resData.user.enter_state = System.Convert.ToSByte(htuser["enter_state"]);
			resData.user.navi_type = System.Convert.ToSByte(htuser["navi_type"]);
			resData.user.inviteid = (string)htuser["inviteid"];
			resData.user.premium_service_grade = System.Convert.ToSByte(htuser["premium_service_grade"]);
			// A missing key or a JSON null makes this list null, and the cast allows that.
			IList htuserjobs = (IList)htuser["jobs"];
			// The jobs array is assigned only for a present, non-empty list. For a missing, null
			// or [] value, user.jobs keeps whatever the data class set.
			if (htuserjobs != null && htuserjobs.Count > 0)
			{
				// The array length equals the list count, so jobs[i] corresponds to the i-th JSON
				// element in the same order.
				resData.user.jobs = new JobInfo[htuserjobs.Count];
				for(int ii1 = 0; ii1 < htuserjobs.Count; ii1++)
				{
					resData.user.jobs[ii1] = new JobInfo();
					// Each list element must be a JSON object. A null element makes the lookup on
					// the next line throw NullReferenceException.
					IDictionary htuserjobs1 = (IDictionary)htuserjobs[ii1];
					resData.user.jobs[ii1].hp = System.Convert.ToInt32(htuserjobs1["hp"]);
					resData.user.jobs[ii1].atkp = System.Convert.ToInt32(htuserjobs1["atkp"]);
					resData.user.jobs[ii1].intp = System.Convert.ToInt32(htuserjobs1["intp"]);
					resData.user.jobs[ii1].mndp = System.Convert.ToInt32(htuserjobs1["mndp"]);
				}
			}
			// Reading resumes on the user object after the nested loop. Each field is looked up by
			// name, so the order of these reads does not affect the result.
			resData.user.deck_max_per_arthur = System.Convert.ToInt32(htuser["deck_max_per_arthur"]);
			resData.user.tag_name = (string)htuser["tag_name"];
			//--ここまでデータ解析---
			return onUserCreate(resData);
		}
		
		/// <summary>
		/// Overridable hook that receives the parsed result; UserCreateReceive returns whatever it
		/// returns. The base version ignores the data and returns 0.
		/// </summary>
		protected virtual int onUserCreate(UserCreateReceiveData data) { return 0; }
		
		public int UserCreateSend(UserCreateSendData data)
		{
			// Request fields are collected by name, and MiniJSON writes the dictionary as one JSON
			// object in insertion order.
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			// With null data the request body is the empty object {}, sent to the same method id.
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				return SendCall(sendJson, PROTO_METHOD_DEF.USERCREATE, UserCreateReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			dc.Add("name", data.name);
			// For name "A" and arthur_type 1, the body serializes as {"name":"A","arthur_type":1}.
			dc.Add("arthur_type", data.arthur_type);
			//--ここまでデータ解析---
			sendJson = MiniJSON.Json.Serialize(dc);
			// The SendCall result is passed back unchanged. UserCreateReceive is handed over as
			// the routine that takes the reply text.
			return SendCall(sendJson, PROTO_METHOD_DEF.USERCREATE, UserCreateReceive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// UserSetName
		public int UserSetNameReceive(string jsonstr)
		{
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// No result object is built in this method, so onUserSetName is given null on both
			// paths.
			UserSetNameReceiveData resData = null;
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onUserSetName(resData);
			}
			return onUserSetName(resData);
		}
		
		/// <summary>
		/// Overridable hook for the name reply; the base returns 0, which UserSetNameReceive passes
		/// back.
		/// </summary>
		protected virtual int onUserSetName(UserSetNameReceiveData data) { return 0; }
		
		public int UserSetNameSend(UserSetNameSendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				// Null data sends {} to the name-setting method id; otherwise the only field sent
				// is "name".
				return SendCall(sendJson, PROTO_METHOD_DEF.USERSETNAME, UserSetNameReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			dc.Add("name", data.name);
			//--ここまでデータ解析---
			sendJson = MiniJSON.Json.Serialize(dc);
			return SendCall(sendJson, PROTO_METHOD_DEF.USERSETNAME, UserSetNameReceive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// UserSetComment
		public int UserSetCommentReceive(string jsonstr)
		{
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// As in UserSetNameReceive, the hook is given null whatever the status line says.
			UserSetCommentReceiveData resData = null;
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onUserSetComment(resData);
			}
			return onUserSetComment(resData);
		}
		
		/// <summary>
		/// Overridable hook for the comment reply; the base returns 0.
		/// </summary>
		protected virtual int onUserSetComment(UserSetCommentReceiveData data) { return 0; }
		
		public int UserSetCommentSend(UserSetCommentSendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				// Null data sends {}; otherwise the body holds the single key "comment" taken from
				// data.comment.
				return SendCall(sendJson, PROTO_METHOD_DEF.USERSETCOMMENT, UserSetCommentReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			dc.Add("comment", data.comment);
			//--ここまでデータ解析---
			sendJson = MiniJSON.Json.Serialize(dc);
			return SendCall(sendJson, PROTO_METHOD_DEF.USERSETCOMMENT, UserSetCommentReceive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// NaviSelect
		public int NaviSelectReceive(string jsonstr)
		{
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// The hook is given null on both paths, as in the other reply handlers that build no
			// result.
			NaviSelectReceiveData resData = null;
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onNaviSelect(resData);
			}
			return onNaviSelect(resData);
		}
		
		/// <summary>
		/// Overridable hook for the navigator reply; the base returns 0.
		/// </summary>
		protected virtual int onNaviSelect(NaviSelectReceiveData data) { return 0; }
		
		public int NaviSelectSend(NaviSelectSendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				// Null data sends {}; otherwise the body holds only "navi_type".
				return SendCall(sendJson, PROTO_METHOD_DEF.NAVISELECT, NaviSelectReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			dc.Add("navi_type", data.navi_type);
			//--ここまでデータ解析---
			sendJson = MiniJSON.Json.Serialize(dc);
			return SendCall(sendJson, PROTO_METHOD_DEF.NAVISELECT, NaviSelectReceive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// CardShow
		public int CardShowReceive(string jsonstr)
		{
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// A result is created up front so onCardShow gets an object even when the status check
			// fails.
			CardShowReceiveData resData = new CardShowReceiveData();
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onCardShow(resData);
			}
			// The parsed payload holds three named lists: "cards", "stack_cards" and "decks".
			IDictionary ht = (IDictionary)MiniJSON.Json.Deserialize(dataStr);
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			IList htcards = (IList)ht["cards"];
			// Each of the three lists is optional. A missing, null or empty list leaves the
			// matching result array at its class default.
			if (htcards != null && htcards.Count > 0)
			{
				resData.cards = new CardInfo[htcards.Count];
				for(int ii1 = 0; ii1 < htcards.Count; ii1++)
				{
					resData.cards[ii1] = new CardInfo();
					// Each card element must be a JSON object; its fields are read by name below.
					IDictionary htcards1 = (IDictionary)htcards[ii1];
					resData.cards[ii1].uniqid = System.Convert.ToInt64(htcards1["uniqid"]);
					resData.cards[ii1].cardid = System.Convert.ToInt32(htcards1["cardid"]);
					resData.cards[ii1].lv = System.Convert.ToInt32(htcards1["lv"]);
					resData.cards[ii1].lv_max = System.Convert.ToInt32(htcards1["lv_max"]);
					resData.cards[ii1].exp = System.Convert.ToInt32(htcards1["exp"]);
					resData.cards[ii1].love = System.Convert.ToInt32(htcards1["love"]);
					// skill_lv is a nested list of plain numbers rather than objects.
					IList htcards1skill_lv = (IList)htcards1["skill_lv"];
					if (htcards1skill_lv != null && htcards1skill_lv.Count > 0)
					{
						resData.cards[ii1].skill_lv = new short[htcards1skill_lv.Count];
						for(int ii2 = 0; ii2 < htcards1skill_lv.Count; ii2++)
						{
							// Convert.ToInt16 accepts -32768 to 32767, and a level outside that
							// range throws OverflowException.
							resData.cards[ii1].skill_lv[ii2] = System.Convert.ToInt16(htcards1skill_lv[ii2]);
						}
					}
					resData.cards[ii1].hp = System.Convert.ToInt32(htcards1["hp"]);
					resData.cards[ii1].atkp = System.Convert.ToInt32(htcards1["atkp"]);
					resData.cards[ii1].intp = System.Convert.ToInt32(htcards1["intp"]);
					resData.cards[ii1].mndp = System.Convert.ToInt32(htcards1["mndp"]);
					resData.cards[ii1].next_lv_exp = System.Convert.ToInt32(htcards1["next_lv_exp"]);
					resData.cards[ii1].now_lv_exp = System.Convert.ToInt32(htcards1["now_lv_exp"]);
					resData.cards[ii1].add_exp = System.Convert.ToInt32(htcards1["add_exp"]);
					resData.cards[ii1].base_add_price = System.Convert.ToInt32(htcards1["base_add_price"]);
					resData.cards[ii1].is_lock = System.Convert.ToSByte(htcards1["is_lock"]);
					// create_time is read as a 32-bit integer, so a value above Int32.MaxValue
					// throws OverflowException.
					resData.cards[ii1].create_time = System.Convert.ToInt32(htcards1["create_time"]);
					resData.cards[ii1].fame = System.Convert.ToInt32(htcards1["fame"]);
					// passive is a nested list of objects, and only hp and atkp are taken from
					// each one.
					IList htcards1passive = (IList)htcards1["passive"];
					if (htcards1passive != null && htcards1passive.Count > 0)
					{
						resData.cards[ii1].passive = new PassiveInfo[htcards1passive.Count];
						for(int ii2 = 0; ii2 < htcards1passive.Count; ii2++)
						{
							resData.cards[ii1].passive[ii2] = new PassiveInfo();
							IDictionary htcards1passive2 = (IDictionary)htcards1passive[ii2];
							resData.cards[ii1].passive[ii2].hp = System.Convert.ToInt32(htcards1passive2["hp"]);
							resData.cards[ii1].passive[ii2].atkp = System.Convert.ToInt32(htcards1passive2["atkp"]);
						}
					}
				}
			}
			// Stack entries carry a cardid and a count instead of a unique id.
			IList htstack_cards = (IList)ht["stack_cards"];
			if (htstack_cards != null && htstack_cards.Count > 0)
			{
				resData.stack_cards = new CardStackInfo[htstack_cards.Count];
				for(int ii1 = 0; ii1 < htstack_cards.Count; ii1++)
				{
					resData.stack_cards[ii1] = new CardStackInfo();
					// Each stack element must be an object with the eight named fields read below.
					IDictionary htstack_cards1 = (IDictionary)htstack_cards[ii1];
					resData.stack_cards[ii1].cardid = System.Convert.ToInt32(htstack_cards1["cardid"]);
					resData.stack_cards[ii1].num = System.Convert.ToInt32(htstack_cards1["num"]);
					resData.stack_cards[ii1].hp = System.Convert.ToInt32(htstack_cards1["hp"]);
					resData.stack_cards[ii1].atkp = System.Convert.ToInt32(htstack_cards1["atkp"]);
					resData.stack_cards[ii1].intp = System.Convert.ToInt32(htstack_cards1["intp"]);
					resData.stack_cards[ii1].mndp = System.Convert.ToInt32(htstack_cards1["mndp"]);
					resData.stack_cards[ii1].add_exp = System.Convert.ToInt32(htstack_cards1["add_exp"]);
					resData.stack_cards[ii1].base_add_price = System.Convert.ToInt32(htstack_cards1["base_add_price"]);
				}
			}
			// Each deck object mixes small sbyte fields, a list of card unique ids and a name
			// string.
			IList htdecks = (IList)ht["decks"];
			if (htdecks != null && htdecks.Count > 0)
			{
				resData.decks = new DeckInfo[htdecks.Count];
				for(int ii1 = 0; ii1 < htdecks.Count; ii1++)
				{
					resData.decks[ii1] = new DeckInfo();
					IDictionary htdecks1 = (IDictionary)htdecks[ii1];
					resData.decks[ii1].arthur_type = System.Convert.ToSByte(htdecks1["arthur_type"]);
					resData.decks[ii1].idx = System.Convert.ToSByte(htdecks1["idx"]);
					resData.decks[ii1].job_type = System.Convert.ToSByte(htdecks1["job_type"]);
					resData.decks[ii1].leader_card_idx = System.Convert.ToSByte(htdecks1["leader_card_idx"]);
					// card_uniqid is a list of 64-bit ids, copied in order so that position i in
					// the deck matches element i of the list.
					IList htdecks1card_uniqid = (IList)htdecks1["card_uniqid"];
					if (htdecks1card_uniqid != null && htdecks1card_uniqid.Count > 0)
					{
						resData.decks[ii1].card_uniqid = new long[htdecks1card_uniqid.Count];
						for(int ii2 = 0; ii2 < htdecks1card_uniqid.Count; ii2++)
						{
							resData.decks[ii1].card_uniqid[ii2] = System.Convert.ToInt64(htdecks1card_uniqid[ii2]);
						}
					}
					// A missing deck name gives null, and a non-string value throws
					// InvalidCastException.
					resData.decks[ii1].name = (string)htdecks1["name"];
					resData.decks[ii1].is_active = System.Convert.ToSByte(htdecks1["is_active"]);
					resData.decks[ii1].is_rental = System.Convert.ToSByte(htdecks1["is_rental"]);
					resData.decks[ii1].deck_rank = System.Convert.ToSByte(htdecks1["deck_rank"]);
				}
			}
			//--ここまでデータ解析---
			return onCardShow(resData);
		}
		
		/// <summary>
		/// Overridable hook for the card list; the base returns 0.
		/// </summary>
		protected virtual int onCardShow(CardShowReceiveData data) { return 0; }
		
		public int CardShowSend(CardShowSendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			// Null data sends {}, while non-null data sends an empty string. In both cases nothing
			// is read from data.
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				return SendCall(sendJson, PROTO_METHOD_DEF.CARDSHOW, CardShowReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			sendJson = string.Empty;        // 送信データ無し
			//--ここまでデータ解析---
			return SendCall(sendJson, PROTO_METHOD_DEF.CARDSHOW, CardShowReceive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// CardShow2
		public int CardShow2Receive(string jsonstr)
		{
			// Same header and payload split as the other reply handlers.
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// The result is created up front, so onCardShow2 always gets a non-null object.
			CardShow2ReceiveData resData = new CardShow2ReceiveData();
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onCardShow2(resData);
			}
			// This payload uses positional string keys instead of names. At the top level, "0"
			// holds cards, "1" stack_cards, "2" decks and "3" avatars.
			IDictionary ht = (IDictionary)MiniJSON.Json.Deserialize(dataStr);
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			IList htcards = (IList)ht["0"];
			if (htcards != null && htcards.Count > 0)
			{
				resData.cards = new CardInfo[htcards.Count];
				for(int ii1 = 0; ii1 < htcards.Count; ii1++)
				{
					resData.cards[ii1] = new CardInfo();
					IDictionary htcards1 = (IDictionary)htcards[ii1];
					// Card keys "0" to "18" map in order to the same fields that CardShowReceive
					// reads by name. For example, "6" is the skill level list and "18" is the
					// passive list.
					resData.cards[ii1].uniqid = System.Convert.ToInt64(htcards1["0"]);
					resData.cards[ii1].cardid = System.Convert.ToInt32(htcards1["1"]);
					resData.cards[ii1].lv = System.Convert.ToInt32(htcards1["2"]);
					resData.cards[ii1].lv_max = System.Convert.ToInt32(htcards1["3"]);
					resData.cards[ii1].exp = System.Convert.ToInt32(htcards1["4"]);
					resData.cards[ii1].love = System.Convert.ToInt32(htcards1["5"]);
					IList htcards1skill_lv = (IList)htcards1["6"];
					if (htcards1skill_lv != null && htcards1skill_lv.Count > 0)
					{
						resData.cards[ii1].skill_lv = new short[htcards1skill_lv.Count];
						for(int ii2 = 0; ii2 < htcards1skill_lv.Count; ii2++)
						{
							// Skill levels are converted to 16-bit just as in CardShowReceive,
							// with the same overflow limit.
							resData.cards[ii1].skill_lv[ii2] = System.Convert.ToInt16(htcards1skill_lv[ii2]);
						}
					}
					resData.cards[ii1].hp = System.Convert.ToInt32(htcards1["7"]);
					resData.cards[ii1].atkp = System.Convert.ToInt32(htcards1["8"]);
					resData.cards[ii1].intp = System.Convert.ToInt32(htcards1["9"]);
					resData.cards[ii1].mndp = System.Convert.ToInt32(htcards1["10"]);
					resData.cards[ii1].next_lv_exp = System.Convert.ToInt32(htcards1["11"]);
					resData.cards[ii1].now_lv_exp = System.Convert.ToInt32(htcards1["12"]);
					resData.cards[ii1].add_exp = System.Convert.ToInt32(htcards1["13"]);
					resData.cards[ii1].base_add_price = System.Convert.ToInt32(htcards1["14"]);
					resData.cards[ii1].is_lock = System.Convert.ToSByte(htcards1["15"]);
					resData.cards[ii1].create_time = System.Convert.ToInt32(htcards1["16"]);
					resData.cards[ii1].fame = System.Convert.ToInt32(htcards1["17"]);
					IList htcards1passive = (IList)htcards1["18"];
					if (htcards1passive != null && htcards1passive.Count > 0)
					{
						resData.cards[ii1].passive = new PassiveInfo[htcards1passive.Count];
						for(int ii2 = 0; ii2 < htcards1passive.Count; ii2++)
						{
							resData.cards[ii1].passive[ii2] = new PassiveInfo();
							IDictionary htcards1passive2 = (IDictionary)htcards1passive[ii2];
							// Inside a passive entry, "0" is hp and "1" is atkp.
							resData.cards[ii1].passive[ii2].hp = System.Convert.ToInt32(htcards1passive2["0"]);
							resData.cards[ii1].passive[ii2].atkp = System.Convert.ToInt32(htcards1passive2["1"]);
						}
					}
				}
			}
			IList htstack_cards = (IList)ht["1"];
			if (htstack_cards != null && htstack_cards.Count > 0)
			{
				resData.stack_cards = new CardStackInfo[htstack_cards.Count];
				for(int ii1 = 0; ii1 < htstack_cards.Count; ii1++)
				{
					resData.stack_cards[ii1] = new CardStackInfo();
					IDictionary htstack_cards1 = (IDictionary)htstack_cards[ii1];
					// Stack card keys "0" to "7" run cardid, num, hp, atkp, intp, mndp, add_exp
					// and base_add_price.
					resData.stack_cards[ii1].cardid = System.Convert.ToInt32(htstack_cards1["0"]);
					resData.stack_cards[ii1].num = System.Convert.ToInt32(htstack_cards1["1"]);
					resData.stack_cards[ii1].hp = System.Convert.ToInt32(htstack_cards1["2"]);
					resData.stack_cards[ii1].atkp = System.Convert.ToInt32(htstack_cards1["3"]);
					resData.stack_cards[ii1].intp = System.Convert.ToInt32(htstack_cards1["4"]);
					resData.stack_cards[ii1].mndp = System.Convert.ToInt32(htstack_cards1["5"]);
					resData.stack_cards[ii1].add_exp = System.Convert.ToInt32(htstack_cards1["6"]);
					resData.stack_cards[ii1].base_add_price = System.Convert.ToInt32(htstack_cards1["7"]);
				}
			}
			IList htdecks = (IList)ht["2"];
			if (htdecks != null && htdecks.Count > 0)
			{
				resData.decks = new DeckInfo[htdecks.Count];
				for(int ii1 = 0; ii1 < htdecks.Count; ii1++)
				{
					resData.decks[ii1] = new DeckInfo();
					IDictionary htdecks1 = (IDictionary)htdecks[ii1];
					// Deck keys "0" to "8" follow the CardShowReceive field order. "4" is the card
					// id list and "5" is the name.
					resData.decks[ii1].arthur_type = System.Convert.ToSByte(htdecks1["0"]);
					resData.decks[ii1].idx = System.Convert.ToSByte(htdecks1["1"]);
					resData.decks[ii1].job_type = System.Convert.ToSByte(htdecks1["2"]);
					resData.decks[ii1].leader_card_idx = System.Convert.ToSByte(htdecks1["3"]);
					IList htdecks1card_uniqid = (IList)htdecks1["4"];
					if (htdecks1card_uniqid != null && htdecks1card_uniqid.Count > 0)
					{
						resData.decks[ii1].card_uniqid = new long[htdecks1card_uniqid.Count];
						for(int ii2 = 0; ii2 < htdecks1card_uniqid.Count; ii2++)
						{
							resData.decks[ii1].card_uniqid[ii2] = System.Convert.ToInt64(htdecks1card_uniqid[ii2]);
						}
					}
					resData.decks[ii1].name = (string)htdecks1["5"];
					resData.decks[ii1].is_active = System.Convert.ToSByte(htdecks1["6"]);
					resData.decks[ii1].is_rental = System.Convert.ToSByte(htdecks1["7"]);
					resData.decks[ii1].deck_rank = System.Convert.ToSByte(htdecks1["8"]);
				}
			}
			// avatars appears only in this reply. An absent or empty "3" list leaves
			// resData.avatars at its default.
			IList htavatars = (IList)ht["3"];
			if (htavatars != null && htavatars.Count > 0)
			{
				resData.avatars = new AvatarInfo[htavatars.Count];
				for(int ii1 = 0; ii1 < htavatars.Count; ii1++)
				{
					resData.avatars[ii1] = new AvatarInfo();
					IDictionary htavatars1 = (IDictionary)htavatars[ii1];
					// Each avatar object contributes only its "0" entry, stored as costumeid.
					resData.avatars[ii1].costumeid = System.Convert.ToInt32(htavatars1["0"]);
				}
			}
			//--ここまでデータ解析---
			return onCardShow2(resData);
		}
		
		/// <summary>
		/// Overridable hook for the positional card list; the base returns 0.
		/// </summary>
		protected virtual int onCardShow2(CardShow2ReceiveData data) { return 0; }
		
		public int CardShow2Send(CardShow2SendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			if (data == null)
			{
				sendJson = MiniJSON.Json.Serialize(dc);
				// Null data sends {}; non-null data sends an empty string, as in CardShowSend.
				return SendCall(sendJson, PROTO_METHOD_DEF.CARDSHOW2, CardShow2Receive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			sendJson = string.Empty;        // 送信データ無し
			//--ここまでデータ解析---
			return SendCall(sendJson, PROTO_METHOD_DEF.CARDSHOW2, CardShow2Receive);
		}
		/////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////
		// CardFusion
		public int CardFusionReceive(string jsonstr)
		{
			// Same reply split and status gate as the other handlers.
			string[] jsonlist = jsonstr.Split('\n');
			string cResStr = jsonlist[0];
			string dataStr = jsonlist.Length <= 1 ? string.Empty : jsonlist[1];
			// The result is created before the status check, so onCardFusion never receives null.
			CardFusionReceiveData resData = new CardFusionReceiveData();
			if (CommonReceive(cResStr) < 0 || dataStr.Length == 0)
			{
				return onCardFusion(resData);
			}
			IDictionary ht = (IDictionary)MiniJSON.Json.Deserialize(dataStr);
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			IDictionary htbase_card = (IDictionary)ht["base_card"];
			// base_card is a single object, not a list. If the key is missing, htbase_card is null
			// and this line throws. resData.base_card is written into here without being created.
			resData.base_card.uniqid = System.Convert.ToInt64(htbase_card["uniqid"]);
			resData.base_card.cardid = System.Convert.ToInt32(htbase_card["cardid"]);
			resData.base_card.lv = System.Convert.ToInt32(htbase_card["lv"]);
			resData.base_card.lv_max = System.Convert.ToInt32(htbase_card["lv_max"]);
			resData.base_card.exp = System.Convert.ToInt32(htbase_card["exp"]);
			resData.base_card.love = System.Convert.ToInt32(htbase_card["love"]);
			IList htbase_cardskill_lv = (IList)htbase_card["skill_lv"];
			// The base card's skill levels are filled only when the list is present and non-empty.
			if (htbase_cardskill_lv != null && htbase_cardskill_lv.Count > 0)
			{
				resData.base_card.skill_lv = new short[htbase_cardskill_lv.Count];
				for(int ii1 = 0; ii1 < htbase_cardskill_lv.Count; ii1++)
				{
					resData.base_card.skill_lv[ii1] = System.Convert.ToInt16(htbase_cardskill_lv[ii1]);
				}
			}
			resData.base_card.hp = System.Convert.ToInt32(htbase_card["hp"]);
			resData.base_card.atkp = System.Convert.ToInt32(htbase_card["atkp"]);
			resData.base_card.intp = System.Convert.ToInt32(htbase_card["intp"]);
			resData.base_card.mndp = System.Convert.ToInt32(htbase_card["mndp"]);
			resData.base_card.next_lv_exp = System.Convert.ToInt32(htbase_card["next_lv_exp"]);
			resData.base_card.now_lv_exp = System.Convert.ToInt32(htbase_card["now_lv_exp"]);
			resData.base_card.add_exp = System.Convert.ToInt32(htbase_card["add_exp"]);
			resData.base_card.base_add_price = System.Convert.ToInt32(htbase_card["base_add_price"]);
			resData.base_card.is_lock = System.Convert.ToSByte(htbase_card["is_lock"]);
			resData.base_card.create_time = System.Convert.ToInt32(htbase_card["create_time"]);
			resData.base_card.fame = System.Convert.ToInt32(htbase_card["fame"]);
			IList htbase_cardpassive = (IList)htbase_card["passive"];
			// The base card's passive entries are copied only when that list is present and
			// non-empty.
			if (htbase_cardpassive != null && htbase_cardpassive.Count > 0)
			{
				resData.base_card.passive = new PassiveInfo[htbase_cardpassive.Count];
				for(int ii1 = 0; ii1 < htbase_cardpassive.Count; ii1++)
				{
					resData.base_card.passive[ii1] = new PassiveInfo();
					IDictionary htbase_cardpassive1 = (IDictionary)htbase_cardpassive[ii1];
					resData.base_card.passive[ii1].hp = System.Convert.ToInt32(htbase_cardpassive1["hp"]);
					resData.base_card.passive[ii1].atkp = System.Convert.ToInt32(htbase_cardpassive1["atkp"]);
				}
			}
			// gold and card_num come from the top level of the payload, not from inside base_card.
			resData.gold = System.Convert.ToInt32(ht["gold"]);
			resData.card_num = System.Convert.ToInt32(ht["card_num"]);
			// Decks use the same named layout as in CardShowReceive and are optional in the same
			// way.
			IList htdecks = (IList)ht["decks"];
			if (htdecks != null && htdecks.Count > 0)
			{
				resData.decks = new DeckInfo[htdecks.Count];
				for(int ii1 = 0; ii1 < htdecks.Count; ii1++)
				{
					resData.decks[ii1] = new DeckInfo();
					IDictionary htdecks1 = (IDictionary)htdecks[ii1];
					resData.decks[ii1].arthur_type = System.Convert.ToSByte(htdecks1["arthur_type"]);
					resData.decks[ii1].idx = System.Convert.ToSByte(htdecks1["idx"]);
					resData.decks[ii1].job_type = System.Convert.ToSByte(htdecks1["job_type"]);
					resData.decks[ii1].leader_card_idx = System.Convert.ToSByte(htdecks1["leader_card_idx"]);
					IList htdecks1card_uniqid = (IList)htdecks1["card_uniqid"];
					if (htdecks1card_uniqid != null && htdecks1card_uniqid.Count > 0)
					{
						resData.decks[ii1].card_uniqid = new long[htdecks1card_uniqid.Count];
						for(int ii2 = 0; ii2 < htdecks1card_uniqid.Count; ii2++)
						{
							resData.decks[ii1].card_uniqid[ii2] = System.Convert.ToInt64(htdecks1card_uniqid[ii2]);
						}
					}
					resData.decks[ii1].name = (string)htdecks1["name"];
					resData.decks[ii1].is_active = System.Convert.ToSByte(htdecks1["is_active"]);
					resData.decks[ii1].is_rental = System.Convert.ToSByte(htdecks1["is_rental"]);
					resData.decks[ii1].deck_rank = System.Convert.ToSByte(htdecks1["deck_rank"]);
				}
			}
			// success_type is read last from the top level, and it reads as 0 if absent.
			resData.success_type = System.Convert.ToInt32(ht["success_type"]);
			//--ここまでデータ解析---
			return onCardFusion(resData);
		}
		
		/// <summary>
		/// Overridable hook for the fusion reply; the base returns 0.
		/// </summary>
		protected virtual int onCardFusion(CardFusionReceiveData data) { return 0; }
		
		public int CardFusionSend(CardFusionSendData data)
		{
			Dictionary<string, object> dc = new Dictionary<string, object>();
			string sendJson = null;
			if (data == null)
			{
				// Null data sends {} with no base or material ids.
				sendJson = MiniJSON.Json.Serialize(dc);
				return SendCall(sendJson, PROTO_METHOD_DEF.CARDFUSION, CardFusionReceive);
			}
			//--ここからデータ解析デフォルトJSON生成ツールで作成し、少しリファクタリング---
			dc.Add("base_uniqid", data.base_uniqid);
			// The add_uniqids key is left out entirely when the array is null or empty, rather
			// than sent as [].
			if (data.add_uniqids != null && data.add_uniqids.Length > 0)
			{
				List<long> cchtmp1uniqids = new List<long>(data.add_uniqids.Length);
				// The list is added to the dictionary before it is filled. This works because the
				// dictionary holds the reference and serialization happens only after both loops.
				dc.Add("add_uniqids", cchtmp1uniqids);
				for(int ii1 = 0; ii1 < data.add_uniqids.Length; ii1++)
				{
					cchtmp1uniqids.Add(data.add_uniqids[ii1]);
				}
			}
			// add_cardids follows the same rule. With add_uniqids {11,12} and null add_cardids,
			// the body is {"base_uniqid":…,"add_uniqids":[11,12]} with no add_cardids key.
			if (data.add_cardids != null && data.add_cardids.Length > 0)
			{
				List<int> cchtmp2cardids = new List<int>(data.add_cardids.Length);
				dc.Add("add_cardids", cchtmp2cardids);
				for(int ii1 = 0; ii1 < data.add_cardids.Length; ii1++)
				{
					cchtmp2cardids.Add(data.add_cardids[ii1]);
				}
			}
			//--ここまでデータ解析---
			sendJson = MiniJSON.Json.Serialize(dc);
			// Returns the SendCall result, with CardFusionReceive registered for the reply.
			return SendCall(sendJson, PROTO_METHOD_DEF.CARDFUSION, CardFusionReceive);
		}
	};
}
