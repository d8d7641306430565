/*
 * Handles the client side of several server calls: receiving many presents at once, showing and
 * updating the push setting, entering invite and serial codes, and showing and starting PvP
 * battles, plus a debug battle-start reply. Each Send method builds its arguments as dictionaries,
 * serializes them with MiniJSON and passes the text to SendCall with a method constant and the
 * matching Receive method wrapped in a ProtoRecvFunc. Each Receive method splits the raw reply
 * into a status line, which CommonReceive checks, and a JSON body, then copies the body into a
 * typed data object field by field. Every Receive path ends by calling a protected virtual on*
 * hook, and the hook's return value becomes the Receive method's result; a subclass overrides
 * these hooks to use the data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto
{
	/// <summary>
	/// PresentBoxレスポンス: プレゼント一括受取り
	/// </summary>
	/// <returns>The present box multi recv receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// Parses the multi-receipt reply: the required user object, then optional top-level arrays
		/// of reward results, new cards, stacked cards, new items, and the ids of presents that
		/// were and were not received.
		/// </summary>
		public int PresentBoxMultiRecvReceive(string jsonstr){
			// Only the first two pieces are used: ary[0] is the status and ary[1] the JSON body,
			// and anything after a second newline is dropped. For "S\n{...}", stat is "S" and
			// contents is "{...}". A reply with no newline gives one element, so contents is
			// empty. An empty jsonstr still gives one empty element, so ary[0] cannot go out of
			// range.
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			PresentBoxMultiRecvReceiveData data = new PresentBoxMultiRecvReceiveData();
			// A negative CommonReceive result and an empty body both reach the hook with a freshly
			// constructed object holding only its constructor defaults, so the hook cannot tell
			// these cases apart from the data alone.
			if (CommonReceive (stat) < 0) {
				return this.onPresentBoxMultiRecv(data);
			} else if (contents.Length == 0) {
				return this.onPresentBoxMultiRecv(data);
			}
			// MiniJSON returns a dictionary for a JSON object. If the body's top level is an array
			// or a scalar instead, this cast throws InvalidCastException.
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			IDictionary v;
			IList jlist;
			
			//PARSE REQUIRED: user 
			v = (IDictionary)json_var ["user"];
			// A missing key read through the non-generic IDictionary indexer gives null.
			// Convert.ToInt32(null) returns 0, so a missing number becomes 0 without any error. A
			// missing user object instead leaves v null, and this first lookup throws.
			data.user.userid = Convert.ToInt32(v["userid"]);
			data.user.name = (string)v["name"];
			// Convert.ToSByte throws OverflowException outside -128..127. A wider value in this
			// field, or in enter_state, navi_type or premium_service_grade, aborts the whole parse
			// before the hook runs.
			data.user.first_arthur_type = Convert.ToSByte(v["first_arthur_type"]);
			data.user.arthur_rank = Convert.ToInt32(v["arthur_rank"]);
			data.user.lv = Convert.ToInt32(v["lv"]);
			data.user.exp = Convert.ToInt32(v["exp"]);
			data.user.now_lv_exp = Convert.ToInt32(v["now_lv_exp"]);
			data.user.next_lv_exp = Convert.ToInt32(v["next_lv_exp"]);
			data.user.fame = Convert.ToInt32(v["fame"]);
			// Read with ToInt64, so ids above 2,147,483,647 are kept; the Int32 fields around it
			// throw OverflowException past that limit.
			data.user.leader_card_uniqid = Convert.ToInt64(v["leader_card_uniqid"]);
			data.user.leader_cardid = Convert.ToInt32(v["leader_cardid"]);
			// A direct cast: a missing key gives null, but a JSON number in this position throws
			// InvalidCastException.
			data.user.comment = (string)v["comment"];
			data.user.ap = Convert.ToInt32(v["ap"]);
			data.user.ap_max = Convert.ToInt32(v["ap_max"]);
			data.user.ap_next_sec = Convert.ToInt32(v["ap_next_sec"]);
			data.user.ap_heal_sec = Convert.ToInt32(v["ap_heal_sec"]);
			data.user.bp = Convert.ToInt32(v["bp"]);
			data.user.bp_max = Convert.ToInt32(v["bp_max"]);
			data.user.bp_next_sec = Convert.ToInt32(v["bp_next_sec"]);
			data.user.bp_heal_sec = Convert.ToInt32(v["bp_heal_sec"]);
			data.user.card_max_extend = Convert.ToInt32(v["card_max_extend"]);
			data.user.card_num = Convert.ToInt32(v["card_num"]);
			data.user.card_max = Convert.ToInt32(v["card_max"]);
			data.user.card_extend_limit = Convert.ToInt32(v["card_extend_limit"]);
			data.user.friend_max = Convert.ToInt32(v["friend_max"]);
			data.user.friend_max_extend = Convert.ToInt32(v["friend_max_extend"]);
			data.user.friend_extend_limit = Convert.ToInt32(v["friend_extend_limit"]);
			data.user.gold = Convert.ToInt32(v["gold"]);
			data.user.fp = Convert.ToInt32(v["fp"]);
			data.user.coin = Convert.ToInt32(v["coin"]);
			data.user.coin_free = Convert.ToInt32(v["coin_free"]);
			data.user.enter_state = Convert.ToSByte(v["enter_state"]);
			data.user.navi_type = Convert.ToSByte(v["navi_type"]);
			data.user.inviteid = (string)v["inviteid"];
			data.user.premium_service_grade = Convert.ToSByte(v["premium_service_grade"]);
			//PARSE ARRAY: jobs
			jlist = (IList)v["jobs"];
			if (jlist != null && jlist.Count > 0) {
				data.user.jobs = new JobInfo[jlist.Count];
					// The array length follows the JSON list. For example, a list of two objects
					// fills jobs[0] and jobs[1], each with hp, atkp, intp and mndp. Each element
					// must be an object or the cast on the next lines throws.
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.user.jobs[jjlist] = new JobInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.user.jobs[jjlist].hp = Convert.ToInt32(_d["hp"]);
						data.user.jobs[jjlist].atkp = Convert.ToInt32(_d["atkp"]);
						data.user.jobs[jjlist].intp = Convert.ToInt32(_d["intp"]);
						data.user.jobs[jjlist].mndp = Convert.ToInt32(_d["mndp"]);
					}
			}
			data.user.deck_max_per_arthur = Convert.ToInt32(v["deck_max_per_arthur"]);
			data.user.tag_name = (string)v["tag_name"];
            // PARSE ARRAY: result_rewards
            var resultRewards = (IList)json_var["result_rewards"];
            if (resultRewards != null && resultRewards.Count > 0)
            {
                data.result_rewards = new ResultRewardInfo[resultRewards.Count];
                for (int i = 0; i < resultRewards.Count; i++)
                {
                    data.result_rewards[i] = new ResultRewardInfo();
                    var _d = (IDictionary)resultRewards[i];
                    // reward is required inside each result entry: if it is missing, _d2 is null
                    // and the following lookup throws.
                    var _d2 = (IDictionary)_d["reward"];
                    data.result_rewards[i].reward.type = Convert.ToInt32(_d2["type"]);
                    data.result_rewards[i].reward.num = Convert.ToInt32(_d2["num"]);
                    data.result_rewards[i].reward.reward_typeid = Convert.ToInt32(_d2["reward_typeid"]);
                    // デシリアライズ ARRAY : uniqid
                    var lstId = (IList)_d["uniqid"];
                    if (lstId != null && lstId.Count > 0)
                    {
                        data.result_rewards[i].uniqid = new long[lstId.Count];
                        for (int j = 0; j < lstId.Count; j++)
                        {
                            data.result_rewards[i].uniqid[j] = Convert.ToInt64(lstId[j]);
                        }
                    }
                    // is_new is read after uniqid, and the same -128..127 limit of ToSByte
                    // applies.
                    data.result_rewards[i].is_new = Convert.ToSByte(_d["is_new"]);
                }
            }
            //PARSE ARRAY: new_cards
			jlist = (IList)json_var ["new_cards"];
			if (jlist != null && jlist.Count > 0) {
				data.new_cards = new CardInfo[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.new_cards[jjlist] = new CardInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.new_cards[jjlist].uniqid = Convert.ToInt64(_d["uniqid"]);
						data.new_cards[jjlist].cardid = Convert.ToInt32(_d["cardid"]);
						data.new_cards[jjlist].lv = Convert.ToInt32(_d["lv"]);
						data.new_cards[jjlist].lv_max = Convert.ToInt32(_d["lv_max"]);
						data.new_cards[jjlist].exp = Convert.ToInt32(_d["exp"]);
						data.new_cards[jjlist].love = Convert.ToInt32(_d["love"]);
						//PARSE ARRAY: skill_lv
						IList _dskill_lv = (IList)_d["skill_lv"];
						if (_dskill_lv != null && _dskill_lv.Count > 0) {
							data.new_cards[jjlist].skill_lv = new Int16[_dskill_lv.Count];
							for (int _dskill_lvi=0; _dskill_lvi<_dskill_lv.Count; _dskill_lvi++) {
								data.new_cards[jjlist].skill_lv[_dskill_lvi] = Convert.ToInt16(_dskill_lv[_dskill_lvi]);
							}
						}
						data.new_cards[jjlist].hp = Convert.ToInt32(_d["hp"]);
						data.new_cards[jjlist].atkp = Convert.ToInt32(_d["atkp"]);
						data.new_cards[jjlist].intp = Convert.ToInt32(_d["intp"]);
						data.new_cards[jjlist].mndp = Convert.ToInt32(_d["mndp"]);
						data.new_cards[jjlist].next_lv_exp = Convert.ToInt32(_d["next_lv_exp"]);
						data.new_cards[jjlist].now_lv_exp = Convert.ToInt32(_d["now_lv_exp"]);
						data.new_cards[jjlist].add_exp = Convert.ToInt32(_d["add_exp"]);
						data.new_cards[jjlist].base_add_price = Convert.ToInt32(_d["base_add_price"]);
						data.new_cards[jjlist].is_lock = Convert.ToSByte(_d["is_lock"]);
						// create_time is held as Int32, so a value above 2,147,483,647 throws
						// OverflowException here rather than wrapping.
						data.new_cards[jjlist].create_time = Convert.ToInt32(_d["create_time"]);
						data.new_cards[jjlist].fame = Convert.ToInt32(_d["fame"]);
						//PARSE ARRAY: passive
						IList _dpassive = (IList)_d["passive"];
						if (_dpassive != null && _dpassive.Count > 0) {
							data.new_cards[jjlist].passive = new PassiveInfo[_dpassive.Count];
							for (int _dpassivei=0; _dpassivei<_dpassive.Count; _dpassivei++) {
								data.new_cards[jjlist].passive[_dpassivei] = new PassiveInfo();
								IDictionary __d = (IDictionary)_dpassive[_dpassivei];
								data.new_cards[jjlist].passive[_dpassivei].hp = Convert.ToInt32(__d["hp"]);
								data.new_cards[jjlist].passive[_dpassivei].atkp = Convert.ToInt32(__d["atkp"]);
							}
						}
					}
			}
			//PARSE ARRAY: new_stack_cards
			jlist = (IList)json_var ["new_stack_cards"];
			if (jlist != null && jlist.Count > 0) {
				data.new_stack_cards = new CardStackInfo[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.new_stack_cards[jjlist] = new CardStackInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.new_stack_cards[jjlist].cardid = Convert.ToInt32(_d["cardid"]);
						data.new_stack_cards[jjlist].num = Convert.ToInt32(_d["num"]);
						data.new_stack_cards[jjlist].hp = Convert.ToInt32(_d["hp"]);
						data.new_stack_cards[jjlist].atkp = Convert.ToInt32(_d["atkp"]);
						data.new_stack_cards[jjlist].intp = Convert.ToInt32(_d["intp"]);
						data.new_stack_cards[jjlist].mndp = Convert.ToInt32(_d["mndp"]);
						data.new_stack_cards[jjlist].add_exp = Convert.ToInt32(_d["add_exp"]);
						data.new_stack_cards[jjlist].base_add_price = Convert.ToInt32(_d["base_add_price"]);
					}
			}
			//PARSE ARRAY: new_items
			jlist = (IList)json_var ["new_items"];
			if (jlist != null && jlist.Count > 0) {
				data.new_items = new ItemInfo[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.new_items[jjlist] = new ItemInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.new_items[jjlist].itemid = Convert.ToInt32(_d["itemid"]);
						data.new_items[jjlist].num = Convert.ToInt32(_d["num"]);
						data.new_items[jjlist].limit_time = Convert.ToInt32(_d["limit_time"]);
						//PARSE OPTIONAL STRUCT: exchange
						IDictionary _dexchange = (IDictionary)_d["exchange"];
						if (_dexchange != null) {
							data.new_items[jjlist].exchange.eventid = Convert.ToInt32(_dexchange["eventid"]);
							//PARSE STRUCT: reward
							IDictionary __dreward = (IDictionary)_dexchange["reward"];
							data.new_items[jjlist].exchange.reward.type = Convert.ToInt32(__dreward["type"]);
							data.new_items[jjlist].exchange.reward.num = Convert.ToInt32(__dreward["num"]);
							data.new_items[jjlist].exchange.reward.reward_typeid = Convert.ToInt32(__dreward["reward_typeid"]);
						}
					}
			}
			//PARSE ARRAY: presentid
			jlist = (IList)json_var ["presentid"];
			// presentid and failed_presentid are plain number lists. For example, [5,9] becomes
			// {5,9}. Missing or empty lists leave the field unassigned.
			if (jlist != null && jlist.Count > 0) {
				data.presentid = new long[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.presentid[jjlist] = Convert.ToInt64(jlist[jjlist]);
					}
			}
			//PARSE ARRAY: failed_presentid
			jlist = (IList)json_var ["failed_presentid"];
			if (jlist != null && jlist.Count > 0) {
				data.failed_presentid = new long[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.failed_presentid[jjlist] = Convert.ToInt64(jlist[jjlist]);
					}
			}

			// The hook's result is passed straight back as this method's return value.
			return this.onPresentBoxMultiRecv(data);
		}
		/// <summary>
		/// The default ignores the parsed data and returns 0. An override receives the same object
		/// that was filled above.
		/// </summary>
		protected virtual int onPresentBoxMultiRecv(PresentBoxMultiRecvReceiveData data) {
			return 0;
		}
		/// <summary>
		/// PresentBoxリクエスト: プレゼント一括受取り
		/// </summary>
		public int PresentBoxMultiRecvSend(PresentBoxMultiRecvSendData data){
			// args is serialized only on the null path; the request takes no argument fields.
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			// A null data sends "{}", the serialized empty dictionary. A non-null data sends an
			// empty string instead. No field of data is read in either case.
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				// The ProtoRecvFunc pairs this request with PresentBoxMultiRecvReceive, the method
				// that parses its reply. SendCall's result is returned unchanged.
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.PRESENTBOXMULTIRECV, new ProtoRecvFunc (PresentBoxMultiRecvReceive));
			}
			jsonstr = string.Empty;
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.PRESENTBOXMULTIRECV, new ProtoRecvFunc (PresentBoxMultiRecvReceive));
		}
	}
	/// <summary>
	/// PushOptionレスポンス: プッシュ設定の表示取得
	/// </summary>
	/// <returns>The show push option receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// Reads only option.enable_flag. For example, the body {"option":{"enable_flag":1}} gives
		/// enable_flag 1. A body without option leaves v null, and the lookup throws.
		/// </summary>
		public int ShowPushOptionReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			ShowPushOptionReceiveData data = new ShowPushOptionReceiveData();
			if (CommonReceive (stat) < 0) {
				return this.onShowPushOption(data);
			} else if (contents.Length == 0) {
				return this.onShowPushOption(data);
			}
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			IDictionary v;
			
			//PARSE REQUIRED: option 
			v = (IDictionary)json_var ["option"];
			// The enable_flag read here has the same name as the field that UpdPushOptionSend
			// writes inside its option object.
			data.option.enable_flag = Convert.ToInt32(v["enable_flag"]);

			return this.onShowPushOption(data);
		}
		protected virtual int onShowPushOption(ShowPushOptionReceiveData data) {
			return 0;
		}
		/// <summary>
		/// PushOptionリクエスト: プッシュ設定の表示取得
		/// </summary>
		public int ShowPushOptionSend(ShowPushOptionSendData data){
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			// As with the present request, null data sends "{}" while non-null data sends an empty
			// string, and data's contents are never used.
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.SHOWPUSHOPTION, new ProtoRecvFunc (ShowPushOptionReceive));
			}
			jsonstr = string.Empty;
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.SHOWPUSHOPTION, new ProtoRecvFunc (ShowPushOptionReceive));
		}
	}
	/// <summary>
	/// PushOptionレスポンス: プッシュ設定の更新
	/// </summary>
	/// <returns>The upd push option receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// data starts as null and is never assigned, so onUpdPushOption receives null on every
		/// path, including success. The body is not deserialized, and all three returns behave the
		/// same.
		/// </summary>
		public int UpdPushOptionReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			UpdPushOptionReceiveData data = null;
			if (CommonReceive (stat) < 0) {
				return this.onUpdPushOption(data);
			} else if (contents.Length == 0) {
				return this.onUpdPushOption (data);
			}
			return this.onUpdPushOption(data);
		}
		protected virtual int onUpdPushOption(UpdPushOptionReceiveData data) {
			return 0;
		}
		/// <summary>
		/// PushOptionリクエスト: プッシュ設定の更新
		/// </summary>
		public int UpdPushOptionSend(UpdPushOptionSendData data){
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.UPDPUSHOPTION, new ProtoRecvFunc (UpdPushOptionReceive));
			}
			//SERIALIZE STRUCT: option
			Dictionary<string, object> option = new Dictionary<string, object> ();
			// The option dictionary is added to args before it is filled. Because args holds a
			// reference to it, the enable_flag added next is still part of the output when
			// Serialize runs. For example, enable_flag 1 yields {"option":{"enable_flag":1}}.
			args.Add ("option", option);
			option.Add ("enable_flag",data.option.enable_flag);
			jsonstr = MiniJSON.Json.Serialize (args);
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.UPDPUSHOPTION, new ProtoRecvFunc (UpdPushOptionReceive));
		}
	}
	/// <summary>
	/// InviteCodeレスポンス: 招待コードの入力
	/// </summary>
	/// <returns>The invite code enter receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// As in UpdPushOptionReceive, the hook always receives null and the reply body is not
		/// parsed; only CommonReceive sees the status.
		/// </summary>
		public int InviteCodeEnterReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			InviteCodeEnterReceiveData data = null;
			if (CommonReceive (stat) < 0) {
				return this.onInviteCodeEnter(data);
			} else if (contents.Length == 0) {
				return this.onInviteCodeEnter (data);
			}
			return this.onInviteCodeEnter(data);
		}
		protected virtual int onInviteCodeEnter(InviteCodeEnterReceiveData data) {
			return 0;
		}
		/// <summary>
		/// InviteCodeリクエスト: 招待コードの入力
		/// </summary>
		public int InviteCodeEnterSend(InviteCodeEnterSendData data){
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.INVITECODEENTER, new ProtoRecvFunc (InviteCodeEnterReceive));
			}
			// The single argument is inviteid, serialized as {"inviteid":...}.
			args.Add ("inviteid",data.inviteid);
			jsonstr = MiniJSON.Json.Serialize (args);
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.INVITECODEENTER, new ProtoRecvFunc (InviteCodeEnterReceive));
		}
	}
	/// <summary>
	/// SerialCodeレスポンス: シリアルコードの入力
	/// </summary>
	/// <returns>The serial code enter receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// All three values are top-level keys. For example,
		/// {"gift_received":1,"next_gift_count":3,"lineup_name":"x"} gives 1, 3 and "x". A missing
		/// number becomes 0, and a missing name becomes null.
		/// </summary>
		public int SerialCodeEnterReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			SerialCodeEnterReceiveData data = new SerialCodeEnterReceiveData();
			if (CommonReceive (stat) < 0) {
				return this.onSerialCodeEnter(data);
			} else if (contents.Length == 0) {
				return this.onSerialCodeEnter(data);
			}
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			
			//PARSE REQUIRED: gift_received
			data.gift_received = Convert.ToSByte(json_var["gift_received"]);
			//PARSE REQUIRED: next_gift_count
			data.next_gift_count = Convert.ToInt32(json_var["next_gift_count"]);
			//PARSE REQUIRED: lineup_name
			data.lineup_name = (string)json_var["lineup_name"];
				
			return this.onSerialCodeEnter(data);
		}
		protected virtual int onSerialCodeEnter(SerialCodeEnterReceiveData data) {
			return 0;
		}
		/// <summary>
		/// SerialCodeリクエスト: シリアルコードの入力
		/// </summary>
		public int SerialCodeEnterSend(SerialCodeEnterSendData data){
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.SERIALCODEENTER, new ProtoRecvFunc (SerialCodeEnterReceive));
			}
			// Both values go into one flat object, {"lineupid":...,"serialcode":...}, in that
			// order.
			args.Add ("lineupid",data.lineupid);
			args.Add ("serialcode",data.serialcode);
			jsonstr = MiniJSON.Json.Serialize (args);
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.SERIALCODEENTER, new ProtoRecvFunc (SerialCodeEnterReceive));
		}
	}
	/// <summary>
	/// PvpShowレスポンス: PVPの表示取得
	/// </summary>
	/// <returns>The pvp show receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// Reads three top-level integers. Any that are missing become 0 through
		/// Convert.ToInt32(null), so a zero here may mean an absent key.
		/// </summary>
		public int PvpShowReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			PvpShowReceiveData data = new PvpShowReceiveData();
			if (CommonReceive (stat) < 0) {
				return this.onPvpShow(data);
			} else if (contents.Length == 0) {
				return this.onPvpShow(data);
			}
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			
			//PARSE REQUIRED: result
			data.result = Convert.ToInt32(json_var["result"]);
			//PARSE REQUIRED: pvp_point
			data.pvp_point = Convert.ToInt32(json_var["pvp_point"]);
			//PARSE REQUIRED: challenge
			data.challenge = Convert.ToInt32(json_var["challenge"]);
				
			return this.onPvpShow(data);
		}
		protected virtual int onPvpShow(PvpShowReceiveData data) {
			return 0;
		}
		/// <summary>
		/// PvpShowリクエスト: PVPの表示取得
		/// </summary>
		public int PvpShowSend(PvpShowSendData data){
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			// Null data sends "{}"; non-null data sends an empty string, and its fields are not
			// read.
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.PVPSHOW, new ProtoRecvFunc (PvpShowReceive));
			}
			jsonstr = string.Empty;
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.PVPSHOW, new ProtoRecvFunc (PvpShowReceive));
		}
	}
	/// <summary>
	/// PvpStartレスポンス: PVPの対戦開始
	/// </summary>
	/// <returns>The pvp start receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// Parses the battle-start reply: six top-level integers, a required enemy_info object, and
		/// an optional enemy deck array whose entries have an optional cards list and an optional
		/// avatars object.
		/// </summary>
		public int PvpStartReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			PvpStartReceiveData data = new PvpStartReceiveData();
			if (CommonReceive (stat) < 0) {
				return this.onPvpStart(data);
			} else if (contents.Length == 0) {
				return this.onPvpStart(data);
			}
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			IDictionary v;
			IList jlist;
			
			//PARSE REQUIRED: result
			data.result = Convert.ToInt32(json_var["result"]);
			//PARSE REQUIRED: btluid
			data.btluid = Convert.ToInt32(json_var["btluid"]);
			//PARSE REQUIRED: fieldid
			data.fieldid = Convert.ToInt32(json_var["fieldid"]);
			//PARSE REQUIRED: gimmickid
			data.gimmickid = Convert.ToInt32(json_var["gimmickid"]);
			//PARSE REQUIRED: cost_initial
			data.cost_initial = Convert.ToInt32(json_var["cost_initial"]);
			//PARSE REQUIRED: seed
			data.seed = Convert.ToInt32(json_var["seed"]);
			//PARSE REQUIRED: enemy_info 
			v = (IDictionary)json_var ["enemy_info"];
			// enemy_info is required: if it is missing, v is null and this lookup throws before
			// any deck is read.
			data.enemy_info.userid = Convert.ToInt32(v["userid"]);
			data.enemy_info.name = (string)v["name"];
			data.enemy_info.pvp_point = Convert.ToInt32(v["pvp_point"]);
			// state is narrowed to sbyte and throws outside -128..127.
			data.enemy_info.state = Convert.ToSByte(v["state"]);
			data.enemy_info.last_login_time = Convert.ToInt32(v["last_login_time"]);
			data.enemy_info.comment = (string)v["comment"];
			//PARSE ARRAY: pvp_enemy_deck
			jlist = (IList)json_var ["pvp_enemy_deck"];
			// pvp_enemy_deck is built only for a non-empty list. Otherwise it keeps its initial
			// value.
			if (jlist != null && jlist.Count > 0) {
				data.pvp_enemy_deck = new PvpEnemyDeckInfo[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.pvp_enemy_deck[jjlist] = new PvpEnemyDeckInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.pvp_enemy_deck[jjlist].arthur_type = Convert.ToSByte(_d["arthur_type"]);
						data.pvp_enemy_deck[jjlist].job_type = Convert.ToSByte(_d["job_type"]);
						data.pvp_enemy_deck[jjlist].lv = Convert.ToInt32(_d["lv"]);
						data.pvp_enemy_deck[jjlist].hp = Convert.ToInt32(_d["hp"]);
						data.pvp_enemy_deck[jjlist].atkp = Convert.ToInt32(_d["atkp"]);
						data.pvp_enemy_deck[jjlist].intp = Convert.ToInt32(_d["intp"]);
						data.pvp_enemy_deck[jjlist].mndp = Convert.ToInt32(_d["mndp"]);
						data.pvp_enemy_deck[jjlist].leader_card_idx = Convert.ToInt32(_d["leader_card_idx"]);
						//PARSE ARRAY: cards
						IList _dcards = (IList)_d["cards"];
						// Each deck's cards list is handled on its own. A deck with an empty list
						// leaves its own cards unassigned while other decks are still filled.
						if (_dcards != null && _dcards.Count > 0) {
							data.pvp_enemy_deck[jjlist].cards = new PvpEnemyCardInfo[_dcards.Count];
							for (int _dcardsi=0; _dcardsi<_dcards.Count; _dcardsi++) {
								data.pvp_enemy_deck[jjlist].cards[_dcardsi] = new PvpEnemyCardInfo();
								IDictionary __d = (IDictionary)_dcards[_dcardsi];
								data.pvp_enemy_deck[jjlist].cards[_dcardsi].cardid = Convert.ToInt32(__d["cardid"]);
								data.pvp_enemy_deck[jjlist].cards[_dcardsi].lv = Convert.ToInt32(__d["lv"]);
							}
						}
						//PARSE OPTIONAL STRUCT: avatars
						IDictionary _davatars = (IDictionary)_d["avatars"];
						// When avatars is present, only costumeid is copied. When it is absent,
						// that deck's avatars keeps its initial value.
						if (_davatars != null) data.pvp_enemy_deck[jjlist].avatars.costumeid = Convert.ToInt32(_davatars["costumeid"]);
					}
			}
				
			return this.onPvpStart(data);
		}
		protected virtual int onPvpStart(PvpStartReceiveData data) {
			return 0;
		}
		/// <summary>
		/// PvpStartリクエスト: PVPの対戦開始
		/// </summary>
		public int PvpStartSend(PvpStartSendData data){
			// With null data only "{}" is sent. Otherwise type is always sent, and pvp_my_deck is
			// sent only when it has entries.
			Dictionary<string, object> args = new Dictionary<string, object> ();
			string jsonstr = null;
	
			if (data == null) {
				jsonstr = MiniJSON.Json.Serialize (args);
				return this.SendCall (jsonstr, PROTO_METHOD_DEF.PVPSTART, new ProtoRecvFunc (PvpStartReceive));
			}
			args.Add ("type",data.type);
			//SERIALIZE ARRAY OF STRUCT: pvp_my_deck
			if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0) {
				// The list is sized to the deck count and added to args before it is filled. The
				// reference means the decks added in the loop still appear in the serialized text.
				// A null or empty pvp_my_deck omits the key entirely.
				List<object> lst_pvp_my_deck = new List<object> (data.pvp_my_deck.Length);
				args.Add ("pvp_my_deck", lst_pvp_my_deck);
				for (int _pvp_my_deck=0; _pvp_my_deck < data.pvp_my_deck.Length; _pvp_my_deck++) {
					// Each deck dictionary is added to the list first and filled afterwards, which
					// works for the same reference reason.
					Dictionary<string, object> _lst_pvp_my_deck = new Dictionary<string, object> ();
					lst_pvp_my_deck.Add (_lst_pvp_my_deck);
					_lst_pvp_my_deck.Add ("arthur_type",data.pvp_my_deck[_pvp_my_deck].arthur_type);
					_lst_pvp_my_deck.Add ("job_type",data.pvp_my_deck[_pvp_my_deck].job_type);
					_lst_pvp_my_deck.Add ("deck_idx",data.pvp_my_deck[_pvp_my_deck].deck_idx);
					_lst_pvp_my_deck.Add("leader_card_idx",data.pvp_my_deck[_pvp_my_deck].leader_card_idx);
					//SERIALIZE ARRAY OF VALUES: card_uniqid
					if (data.pvp_my_deck[_pvp_my_deck].card_uniqid != null && data.pvp_my_deck[_pvp_my_deck].card_uniqid.Length > 0) {
						// card_uniqid is written as a JSON array only when the deck has ids. For
						// example, {11,12} gives "card_uniqid":[11,12]. A null or empty array
						// omits the key for that deck.
						List<long> card_uniqid = new List<long> (data.pvp_my_deck[_pvp_my_deck].card_uniqid.Length);
						_lst_pvp_my_deck.Add ("card_uniqid", card_uniqid);
						for (int _card_uniqid=0; _card_uniqid< data.pvp_my_deck[_pvp_my_deck].card_uniqid.Length; _card_uniqid++) {
							card_uniqid.Add (data.pvp_my_deck [_pvp_my_deck].card_uniqid [_card_uniqid]);
						}
					}
				}
			}
			// Serialization happens once, after every nested list and dictionary has been filled.
			jsonstr = MiniJSON.Json.Serialize (args);
			return this.SendCall (jsonstr, PROTO_METHOD_DEF.PVPSTART, new ProtoRecvFunc (PvpStartReceive));
		}
	}
	/// <summary>
	/// DebugPvpStartレスポンス: PVPの対戦開始（デバッグ用）
	/// </summary>
	/// <returns>The debug pvp start receive.</returns>
	/// <param name="jsonstr">Jsonstr.</param>
	public partial class ProtoGen
	{
		/// <summary>
		/// Parses exactly the same fields, with the same required and optional rules, as
		/// PvpStartReceive, but into DebugPvpStartReceiveData. The two bodies are separate copies,
		/// so a layout change must be made in both. No Send method for this call is defined here.
		/// </summary>
		public int DebugPvpStartReceive(string jsonstr){
			string[] ary = jsonstr.Split ('\n');
			string stat = ary [0];
			string contents = (ary.Length<=1)?string.Empty:ary [1];
	
			DebugPvpStartReceiveData data = new DebugPvpStartReceiveData();
			if (CommonReceive (stat) < 0) {
				return this.onDebugPvpStart(data);
			} else if (contents.Length == 0) {
				return this.onDebugPvpStart(data);
			}
			IDictionary json_var = (IDictionary)MiniJSON.Json.Deserialize(contents);
			IDictionary v;
			IList jlist;
			
			//PARSE REQUIRED: result
			data.result = Convert.ToInt32(json_var["result"]);
			//PARSE REQUIRED: btluid
			data.btluid = Convert.ToInt32(json_var["btluid"]);
			//PARSE REQUIRED: fieldid
			data.fieldid = Convert.ToInt32(json_var["fieldid"]);
			//PARSE REQUIRED: gimmickid
			data.gimmickid = Convert.ToInt32(json_var["gimmickid"]);
			//PARSE REQUIRED: cost_initial
			data.cost_initial = Convert.ToInt32(json_var["cost_initial"]);
			//PARSE REQUIRED: seed
			data.seed = Convert.ToInt32(json_var["seed"]);
			//PARSE REQUIRED: enemy_info 
			v = (IDictionary)json_var ["enemy_info"];
			data.enemy_info.userid = Convert.ToInt32(v["userid"]);
			data.enemy_info.name = (string)v["name"];
			data.enemy_info.pvp_point = Convert.ToInt32(v["pvp_point"]);
			data.enemy_info.state = Convert.ToSByte(v["state"]);
			data.enemy_info.last_login_time = Convert.ToInt32(v["last_login_time"]);
			data.enemy_info.comment = (string)v["comment"];
			//PARSE ARRAY: pvp_enemy_deck
			jlist = (IList)json_var ["pvp_enemy_deck"];
			if (jlist != null && jlist.Count > 0) {
				data.pvp_enemy_deck = new PvpEnemyDeckInfo[jlist.Count];
					for (int jjlist=0; jjlist<jlist.Count; jjlist++) {
						data.pvp_enemy_deck[jjlist] = new PvpEnemyDeckInfo();
						IDictionary _d = (IDictionary)jlist[jjlist];
						data.pvp_enemy_deck[jjlist].arthur_type = Convert.ToSByte(_d["arthur_type"]);
						data.pvp_enemy_deck[jjlist].job_type = Convert.ToSByte(_d["job_type"]);
						data.pvp_enemy_deck[jjlist].lv = Convert.ToInt32(_d["lv"]);
						data.pvp_enemy_deck[jjlist].hp = Convert.ToInt32(_d["hp"]);
						data.pvp_enemy_deck[jjlist].atkp = Convert.ToInt32(_d["atkp"]);
						data.pvp_enemy_deck[jjlist].intp = Convert.ToInt32(_d["intp"]);
						data.pvp_enemy_deck[jjlist].mndp = Convert.ToInt32(_d["mndp"]);
						data.pvp_enemy_deck[jjlist].leader_card_idx = Convert.ToInt32(_d["leader_card_idx"]);
						//PARSE ARRAY: cards
						IList _dcards = (IList)_d["cards"];
						if (_dcards != null && _dcards.Count > 0) {
							data.pvp_enemy_deck[jjlist].cards = new PvpEnemyCardInfo[_dcards.Count];
							for (int _dcardsi=0; _dcardsi<_dcards.Count; _dcardsi++) {
								data.pvp_enemy_deck[jjlist].cards[_dcardsi] = new PvpEnemyCardInfo();
								IDictionary __d = (IDictionary)_dcards[_dcardsi];
								data.pvp_enemy_deck[jjlist].cards[_dcardsi].cardid = Convert.ToInt32(__d["cardid"]);
								data.pvp_enemy_deck[jjlist].cards[_dcardsi].lv = Convert.ToInt32(__d["lv"]);
							}
						}
						//PARSE OPTIONAL STRUCT: avatars
						IDictionary _davatars = (IDictionary)_d["avatars"];
						if (_davatars != null) data.pvp_enemy_deck[jjlist].avatars.costumeid = Convert.ToInt32(_davatars["costumeid"]);
					}
			}
				
			return this.onDebugPvpStart(data);
		}
		/// <summary>
		/// The default returns 0 and ignores the parsed debug data.
		/// </summary>
		protected virtual int onDebugPvpStart(DebugPvpStartReceiveData data) {
			return 0;
		}
	}
}
