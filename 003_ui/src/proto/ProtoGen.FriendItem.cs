/*
 * Sends friend and item requests to the server as JSON and turns each reply into a typed data
 * object for a matching overridable handler. Each protocol has a Send method that builds a
 * dictionary from the request data, serializes it with MiniJSON and hands it to SendCall with a
 * method id and that protocol's Receive method. Each Receive method splits the reply into a header
 * line and a body line, lets CommonReceive judge the header, parses the body into a data object,
 * and returns whatever the on* handler returns. The on* handlers here return 0, so any real
 * handling comes from a subclass override.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto
{
	public partial class ProtoGen
	{
		/*
		#define FRIENDSHOW
		##### 説明 #####
		フレンド一覧とフレンド申請ユーザ一覧取得プロトコル
		##### リクエストデータ #####
		{}
		##### レスポンスデータ #####
		{
			"friend_max":int
			"friends":[{"userid":int,"name":string, "arthur_type":int,"lv":int, "deck_rank":int,"state":int,"leader_cardid":int, "leader_card_lv":int,"leader_card_fame":int,"last_login_time":int,"comment":string, "pvp_point":int,"is_first_matching":int},・・・]
			"request_users":[{"userid":int,"name":string, "arthur_type":int,"lv":int, "deck_rank":int,"state":int,"leader_cardid":int, "leader_card_lv":int,"leader_card_fame":int,"last_login_time":int,"comment":string,"pvp_point":int, "is_first_matching":int},・・・]
		}
		*/
		public int FriendShowReceive(string jsonstr)
		{
			// The reply is expected as header, newline, body. For example "H\n{\"friend_max\":50}"
			// splits into "H" and the JSON text. Only wk[1] is used, so any text after a second
			// newline is dropped, and the body must be single-line JSON.
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			// A reply with no newline has no body, and the empty string here sends it to the
			// early-return branch below.
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			// The data object is created before the status check, so the handler gets a non-null
			// object even when parsing is skipped.
			FriendShowReceiveData data = new FriendShowReceiveData();
			// CommonReceive is the left operand, so it always runs on the header first. A negative
			// result or an empty body skips all parsing, and the handler receives the unfilled
			// object.
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onFriendShow(data);
			}
			// The cast requires the body's top level to be a JSON object; an array or a bare value
			// at the root throws InvalidCastException.
			IDictionary json = (IDictionary)Json.Deserialize(body);
			// Convert.ToInt32 turns a null value into 0 and throws OverflowException for a number
			// outside the int range.
			data.friend_max = System.Convert.ToInt32(json["friend_max"]);
			IList frist_json_friends = (IList)json["friends"];
			// A null or empty list skips the block, so data.friends keeps whatever value
			// FriendShowReceiveData starts with instead of becoming a zero-length array.
			if (frist_json_friends != null && frist_json_friends.Count > 0)
			{
				data.friends = new FriendUserInfo[frist_json_friends.Count];
				for (int frist_index_friends=0;frist_index_friends<frist_json_friends.Count;frist_index_friends++)
				{
					data.friends[frist_index_friends] = new FriendUserInfo();
					// Each list element must be a JSON object, or the cast throws.
					IDictionary second_json_friends = (IDictionary)frist_json_friends[frist_index_friends];
					
					data.friends[frist_index_friends].userid = System.Convert.ToInt32(second_json_friends["userid"]);
					data.friends[frist_index_friends].name = (string)second_json_friends["name"];
					// Convert.ToSByte accepts only -128 to 127, so for example an arthur_type of
					// 200 throws OverflowException and aborts the whole parse.
					data.friends[frist_index_friends].arthur_type = System.Convert.ToSByte(second_json_friends["arthur_type"]);
					data.friends[frist_index_friends].lv = System.Convert.ToInt32(second_json_friends["lv"]);
					data.friends[frist_index_friends].deck_rank = System.Convert.ToSByte(second_json_friends["deck_rank"]);
					data.friends[frist_index_friends].state = System.Convert.ToSByte(second_json_friends["state"]);
					data.friends[frist_index_friends].leader_cardid = System.Convert.ToInt32(second_json_friends["leader_cardid"]);
					data.friends[frist_index_friends].leader_card_lv = System.Convert.ToInt32(second_json_friends["leader_card_lv"]);
					data.friends[frist_index_friends].leader_card_fame = System.Convert.ToInt32(second_json_friends["leader_card_fame"]);
					data.friends[frist_index_friends].last_login_time = System.Convert.ToInt32(second_json_friends["last_login_time"]);
					data.friends[frist_index_friends].comment = (string)second_json_friends["comment"];
					data.friends[frist_index_friends].pvp_point = System.Convert.ToInt32(second_json_friends["pvp_point"]);
					data.friends[frist_index_friends].is_first_matching = System.Convert.ToSByte(second_json_friends["is_first_matching"]);
				}
			}
			// Pending requests have the same fields as friends and are filled into a separate
			// array. An empty friends list does not stop this list from being read.
			IList frist_json_request_users = (IList)json["request_users"];
			if (frist_json_request_users != null && frist_json_request_users.Count > 0)
			{
				data.request_users = new FriendUserInfo[frist_json_request_users.Count];
				for (int frist_index_request_users=0;frist_index_request_users<frist_json_request_users.Count;frist_index_request_users++)
				{
					data.request_users[frist_index_request_users] = new FriendUserInfo();
					IDictionary second_json_request_users = (IDictionary)frist_json_request_users[frist_index_request_users];
					
					data.request_users[frist_index_request_users].userid = System.Convert.ToInt32(second_json_request_users["userid"]);
					data.request_users[frist_index_request_users].name = (string)second_json_request_users["name"];
					data.request_users[frist_index_request_users].arthur_type = System.Convert.ToSByte(second_json_request_users["arthur_type"]);
					data.request_users[frist_index_request_users].lv = System.Convert.ToInt32(second_json_request_users["lv"]);
					data.request_users[frist_index_request_users].deck_rank = System.Convert.ToSByte(second_json_request_users["deck_rank"]);
					data.request_users[frist_index_request_users].state = System.Convert.ToSByte(second_json_request_users["state"]);
					data.request_users[frist_index_request_users].leader_cardid = System.Convert.ToInt32(second_json_request_users["leader_cardid"]);
					data.request_users[frist_index_request_users].leader_card_lv = System.Convert.ToInt32(second_json_request_users["leader_card_lv"]);
					data.request_users[frist_index_request_users].leader_card_fame = System.Convert.ToInt32(second_json_request_users["leader_card_fame"]);
					data.request_users[frist_index_request_users].last_login_time = System.Convert.ToInt32(second_json_request_users["last_login_time"]);
					data.request_users[frist_index_request_users].comment = (string)second_json_request_users["comment"];
					data.request_users[frist_index_request_users].pvp_point = System.Convert.ToInt32(second_json_request_users["pvp_point"]);
					data.request_users[frist_index_request_users].is_first_matching = System.Convert.ToSByte(second_json_request_users["is_first_matching"]);
				}
			}
			// 共通処理
			return onFriendShow(data);
		}
		/// <summary>
		/// The hook receives the parsed data, or the unfilled object on failure, and its return
		/// value becomes the return value of FriendShowReceive.
		/// </summary>
		protected virtual int onFriendShow(FriendShowReceiveData data)
		{
			return 0;
		}
		public int FriendShowSend(FriendShowSendData data)
		{
			// No request fields are ever added to this dictionary, so it is serialized only in the
			// null branch.
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				// With no data the request body is "{}".
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDSHOW, FriendShowReceive);
			}

			// With non-null data the request body is an empty string rather than "{}", so the two
			// cases send different bodies.
			jsonstr = string.Empty;

			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDSHOW, FriendShowReceive);
		}
		
		/*
		#define FRIENDREQUEST
		##### 説明 #####
		フレンド申請プロトコル
		##### リクエストデータ #####
		{"userids":[int,・・・]}
		##### レスポンスデータ #####
		{"request_userids":[int,・・・]}
		*/
		public int FriendRequestReceive(string jsonstr)
		{
			// For example "H\n{\"request_userids\":[5,7]}" yields header "H" and a body that fills
			// request_userids with {5, 7}.
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			FriendRequestReceiveData data = new FriendRequestReceiveData();
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onFriendRequest(data);
			}
			IDictionary json = (IDictionary)Json.Deserialize(body);
			IList frist_json_request_userids = (IList)json["request_userids"];
			if (frist_json_request_userids != null && frist_json_request_userids.Count > 0)
			{
				data.request_userids = new int[frist_json_request_userids.Count];
				for (int frist_index_request_userids=0;frist_index_request_userids<frist_json_request_userids.Count;frist_index_request_userids++)
				{
					// Each id is converted separately; a null entry becomes 0, and a value outside
					// the int range throws.
					data.request_userids[frist_index_request_userids] = System.Convert.ToInt32(frist_json_request_userids[frist_index_request_userids]);
				}
			}
			// 共通処理
			return onFriendRequest(data);
		}
		/// <summary>
		/// The hook sees the user ids returned in the reply, or the unfilled object when the header
		/// check fails or the body is empty.
		/// </summary>
		protected virtual int onFriendRequest(FriendRequestReceiveData data)
		{
			return 0;
		}
		public int FriendRequestSend(FriendRequestSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				// A null request serializes to "{}" and still goes out under FRIENDREQUEST.
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREQUEST, FriendRequestReceive);
			}

			// A null or empty userids array leaves out the "userids" key, so the request becomes
			// "{}".
			if (data.userids != null && data.userids.Length > 0)
			{
				List<int> userids_tmp = new List<int>(data.userids.Length);
				// The list is added to the dictionary before it is filled. That works because the
				// dictionary holds a reference, and the later Add calls are visible when the
				// dictionary is serialized. For example userids {3, 9} produces {"userids":[3,9]}.
				jsonDic.Add("userids", userids_tmp);
				for (int index = 0; index < data.userids.Length; index++)
				{
					userids_tmp.Add(data.userids[index]);
				}
			}
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREQUEST, FriendRequestReceive);
		}
		
		/*
		#define FRIENDAGREE
		##### 説明 #####
		フレンド許諾プロトコル
		##### リクエストデータ #####
		{"userid":int}
		##### レスポンスデータ #####
		{}
		*/
		public int FriendAgreeReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			// This reply has no fields, so the data object stays null on every path and the body
			// is never parsed.
			FriendAgreeReceiveData data = null;
			// CommonReceive still runs on the header. Both branches pass null to the handler, so
			// the check only affects what happens inside CommonReceive.
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onFriendAgree(data);
			}
			// 共通処理
			return onFriendAgree(data);
		}
		/// <summary>
		/// Overrides must accept a null argument, because FriendAgreeReceive never builds a data
		/// object.
		/// </summary>
		protected virtual int onFriendAgree(FriendAgreeReceiveData data)
		{
			return 0;
		}
		public int FriendAgreeSend(FriendAgreeSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDAGREE, FriendAgreeReceive);
			}
			// A non-null request sends exactly one key, for example {"userid":42}. A null request
			// sends "{}" above without a userid.
			jsonDic.Add("userid", data.userid);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDAGREE, FriendAgreeReceive);
		}
		
		/*
		#define FRIENDREMOVE
		##### 説明 #####
		フレンド削除プロトコル
		##### リクエストデータ #####
		{"userid":int}
		##### レスポンスデータ #####
		{}
		*/
		public int FriendRemoveReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			// As with FriendAgreeReceive, the reply carries no fields, so the handler is always
			// called with null.
			FriendRemoveReceiveData data = null;
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onFriendRemove(data);
			}
			// 共通処理
			return onFriendRemove(data);
		}
		/// <summary>
		/// The argument is always null when it comes from FriendRemoveReceive.
		/// </summary>
		protected virtual int onFriendRemove(FriendRemoveReceiveData data)
		{
			return 0;
		}
		public int FriendRemoveSend(FriendRemoveSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREMOVE, FriendRemoveReceive);
			}
			// The request has the single "userid" key, taken as-is from the send data.
			jsonDic.Add("userid", data.userid);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREMOVE, FriendRemoveReceive);
		}
		
		/*
		#define FRIENDREJECT
		##### 説明 #####
		フレンド拒否プロトコル
		##### リクエストデータ #####
		{"userid":int}
		##### レスポンスデータ #####
		{}
		*/
		public int FriendRejectReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			// The reject reply is handled like the agree and remove replies: the header is checked
			// and the handler always gets null.
			FriendRejectReceiveData data = null;
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onFriendReject(data);
			}
			// 共通処理
			return onFriendReject(data);
		}
		/// <summary>
		/// The argument is always null when it comes from FriendRejectReceive.
		/// </summary>
		protected virtual int onFriendReject(FriendRejectReceiveData data)
		{
			return 0;
		}
		public int FriendRejectSend(FriendRejectSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREJECT, FriendRejectReceive);
			}
			// Same one-key body as agree and remove, sent under the FRIENDREJECT method id.
			jsonDic.Add("userid", data.userid);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.FRIENDREJECT, FriendRejectReceive);
		}
		
		/*
		#define USERPROFILESHOW
		##### 説明 #####
		フレンド、対戦相手のユーザプロフィールを取得
		##### リクエストデータ #####
		{"userid":int}
		##### レスポンスデータ #####
		{"profile":{"name":string,"lv":int,"hp":int,"atkp":int,"intp":int,"mndp":int,"deck":{"arthur_type":int,"job_type":int,"deck_rank":int,"leader_cardid":int,"leader_card_lv":int,"leader_card_fame":int},"comment":string,"last_login_time":int,"friend_state":int,"pvp_point":int}
		*/
		public int UserProfileShowReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			// The reply's fields are written into nested members of this object, so it must
			// already hold profile and deck values before parsing starts.
			UserProfileShowReceiveData data = new UserProfileShowReceiveData();
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onUserProfileShow(data);
			}
			IDictionary json = (IDictionary)Json.Deserialize(body);
			// The body must contain a "profile" object. If it is null, the first field read on the
			// next lines throws NullReferenceException.
			IDictionary second_json_profile = (IDictionary)json["profile"];
			
			// Fields are assigned into data.profile in place rather than replacing it with a new
			// object.
			data.profile.name = (string)second_json_profile["name"];
			data.profile.lv = System.Convert.ToInt32(second_json_profile["lv"]);
			data.profile.hp = System.Convert.ToInt32(second_json_profile["hp"]);
			data.profile.atkp = System.Convert.ToInt32(second_json_profile["atkp"]);
			data.profile.intp = System.Convert.ToInt32(second_json_profile["intp"]);
			data.profile.mndp = System.Convert.ToInt32(second_json_profile["mndp"]);
			// The deck is a second level of nesting inside profile and must also be present, for
			// the same reason as profile.
			IDictionary third_json_deck = (IDictionary)second_json_profile["deck"];
			
			data.profile.deck.arthur_type = System.Convert.ToSByte(third_json_deck["arthur_type"]);
			data.profile.deck.job_type = System.Convert.ToSByte(third_json_deck["job_type"]);
			data.profile.deck.deck_rank = System.Convert.ToSByte(third_json_deck["deck_rank"]);
			data.profile.deck.leader_cardid = System.Convert.ToInt32(third_json_deck["leader_cardid"]);
			data.profile.deck.leader_card_lv = System.Convert.ToInt32(third_json_deck["leader_card_lv"]);
			data.profile.deck.leader_card_fame = System.Convert.ToInt32(third_json_deck["leader_card_fame"]);
			data.profile.comment = (string)second_json_profile["comment"];
			data.profile.last_login_time = System.Convert.ToInt32(second_json_profile["last_login_time"]);
			// friend_state is narrowed to sbyte, so it must lie between -128 and 127.
			data.profile.friend_state = System.Convert.ToSByte(second_json_profile["friend_state"]);
			data.profile.pvp_point = System.Convert.ToInt32(second_json_profile["pvp_point"]);
			// 共通処理
			return onUserProfileShow(data);
		}
		protected virtual int onUserProfileShow(UserProfileShowReceiveData data)
		{
			return 0;
		}
		public int UserProfileShowSend(UserProfileShowSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.USERPROFILESHOW, UserProfileShowReceive);
			}
			// The requested user's id is the only request field.
			jsonDic.Add("userid", data.userid);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.USERPROFILESHOW, UserProfileShowReceive);
		}
		
		/*
		#define ITEMSHOW
		##### 説明 #####
		アイテム所持一覧取得
		##### リクエストデータ #####
		{"item_type":int} #0を指定すると全アイテム取得
		##### レスポンスデータ #####
		{"items":[{"itemid":int,"num":int,"limit_time":int,"exchange":{"eventid":int,"reward":{"type":int,"num":int,"reward_typeid":int}}},・・・]}
		*/
		public int ItemShowReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			ItemShowReceiveData data = new ItemShowReceiveData();
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onItemShow(data);
			}
			IDictionary json = (IDictionary)Json.Deserialize(body);
			// Each entry becomes one ItemInfo. A null or empty list leaves data.items at its
			// initial value.
			IList frist_json_items = (IList)json["items"];
			if (frist_json_items != null && frist_json_items.Count > 0)
			{
				data.items = new ItemInfo[frist_json_items.Count];
				for (int frist_index_items=0;frist_index_items<frist_json_items.Count;frist_index_items++)
				{
					data.items[frist_index_items] = new ItemInfo();
					IDictionary second_json_items = (IDictionary)frist_json_items[frist_index_items];
					
					data.items[frist_index_items].itemid = System.Convert.ToInt32(second_json_items["itemid"]);
					data.items[frist_index_items].num = System.Convert.ToInt32(second_json_items["num"]);
					data.items[frist_index_items].limit_time = System.Convert.ToInt32(second_json_items["limit_time"]);
					// Every item must carry an "exchange" object with a nested "reward" object; a
					// null at either level throws when its first field is read.
					IDictionary third_json_exchange = (IDictionary)second_json_items["exchange"];
					
					data.items[frist_index_items].exchange.eventid = System.Convert.ToInt32(third_json_exchange["eventid"]);
					IDictionary fourth_json_reward = (IDictionary)third_json_exchange["reward"];
					
					data.items[frist_index_items].exchange.reward.type = System.Convert.ToInt32(fourth_json_reward["type"]);
					data.items[frist_index_items].exchange.reward.num = System.Convert.ToInt32(fourth_json_reward["num"]);
					data.items[frist_index_items].exchange.reward.reward_typeid = System.Convert.ToInt32(fourth_json_reward["reward_typeid"]);
				}
			}
			// 共通処理
			return onItemShow(data);
		}
		/// <summary>
		/// The hook gets the item list, or the unfilled object when the header check fails or the
		/// body is empty.
		/// </summary>
		protected virtual int onItemShow(ItemShowReceiveData data)
		{
			return 0;
		}
		public int ItemShowSend(ItemShowSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.ITEMSHOW, ItemShowReceive);
			}
			// item_type is sent as given, with no check on its value here.
			jsonDic.Add("item_type", data.item_type);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.ITEMSHOW, ItemShowReceive);
		}
		
		/*
		#define ITEMUSE
		##### 説明 #####
		アイテム使用プロトコル
		##### リクエストデータ #####
		{"itemid":int}
		##### レスポンスデータ #####
		{"item":{"itemid":int,"num":int,"limit_time":int,"exchange":{"eventid":int,"reward":{"type":int,"num":int,"reward_typeid":int}}},"ap":int, "ap_max":int,"ap_next_sec":int,"bp":int, "bp_max":int,"bp_next_sec":int}
		*/
		public int ItemUseReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			ItemUseReceiveData data = new ItemUseReceiveData();
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onItemUse(data);
			}
			IDictionary json = (IDictionary)Json.Deserialize(body);
			// A single item is read from the "item" key, with the same nested exchange and reward
			// layout as each entry in ItemShowReceive.
			IDictionary second_json_item = (IDictionary)json["item"];
			
			data.item.itemid = System.Convert.ToInt32(second_json_item["itemid"]);
			data.item.num = System.Convert.ToInt32(second_json_item["num"]);
			data.item.limit_time = System.Convert.ToInt32(second_json_item["limit_time"]);
			IDictionary third_json_exchange = (IDictionary)second_json_item["exchange"];
			
			data.item.exchange.eventid = System.Convert.ToInt32(third_json_exchange["eventid"]);
			IDictionary fourth_json_reward = (IDictionary)third_json_exchange["reward"];
			
			data.item.exchange.reward.type = System.Convert.ToInt32(fourth_json_reward["type"]);
			data.item.exchange.reward.num = System.Convert.ToInt32(fourth_json_reward["num"]);
			data.item.exchange.reward.reward_typeid = System.Convert.ToInt32(fourth_json_reward["reward_typeid"]);
			// The ap and bp values are read from the top level of the reply, not from inside
			// "item".
			data.ap = System.Convert.ToInt32(json["ap"]);
			data.ap_max = System.Convert.ToInt32(json["ap_max"]);
			data.ap_next_sec = System.Convert.ToInt32(json["ap_next_sec"]);
			data.bp = System.Convert.ToInt32(json["bp"]);
			data.bp_max = System.Convert.ToInt32(json["bp_max"]);
			data.bp_next_sec = System.Convert.ToInt32(json["bp_next_sec"]);
			// 共通処理
			return onItemUse(data);
		}
		/// <summary>
		/// The hook receives the updated item together with the ap and bp values, or the unfilled
		/// object on failure.
		/// </summary>
		protected virtual int onItemUse(ItemUseReceiveData data)
		{
			return 0;
		}
		public int ItemUseSend(ItemUseSendData data)
		{
			Dictionary<string, object> jsonDic = new Dictionary<string, object>();

			string jsonstr = null;
			// リクエストデータのセット
			if (data == null)
			{
				jsonstr = Json.Serialize(jsonDic);
				return SendCall(jsonstr, PROTO_METHOD_DEF.ITEMUSE, ItemUseReceive);
			}
			// Only itemid is sent; the request format above has no other field for this protocol.
			jsonDic.Add("itemid", data.itemid);
			
			jsonstr = Json.Serialize(jsonDic);
			return SendCall(jsonstr, PROTO_METHOD_DEF.ITEMUSE, ItemUseReceive);
		}
		
		/*
		#define ITEMEXCHANGE
		##### 説明 #####
		アイテム交換
		##### リクエストデータ #####
		{"itemid":int, "eventid":int}
		##### レスポンスデータ #####
		{"result_rewards":[{"reward":{"type":int,"num":int,"reward_typeid":int}, "uniqid"    :[],"is_new":int}],"user":{...},"new_cards":[{...},・・・], "new_stack_cards":[{...}],"new_items":[{...}], "use_item":{...},"is_reward_in_present_box":int}
		*/
		public int ItemExchangeReceive(string jsonstr)
		{
			string[] wk = jsonstr.Split('\n');
			string header = wk[0];
			string body = (wk.Length > 1) ? wk[1] : string.Empty;

			ItemExchangeReceiveData data = new ItemExchangeReceiveData();
			if (CommonReceive(header) < 0 || body.Length == 0)
			{
				return onItemExchange(data);
			}
			IDictionary json = (IDictionary)Json.Deserialize(body);
			// Each reward entry has a nested reward object, an optional list of ids and a flag. A
			// null or empty list leaves data.result_rewards at its initial value.
			IList frist_json_result_rewards = (IList)json["result_rewards"];
			if (frist_json_result_rewards != null && frist_json_result_rewards.Count > 0)
			{
				data.result_rewards = new ResultRewardInfo[frist_json_result_rewards.Count];
				for (int frist_index_result_rewards=0;frist_index_result_rewards<frist_json_result_rewards.Count;frist_index_result_rewards++)
				{
					data.result_rewards[frist_index_result_rewards] = new ResultRewardInfo();
					IDictionary second_json_result_rewards = (IDictionary)frist_json_result_rewards[frist_index_result_rewards];
					
					// The "reward" object is required for every entry; if it is null, the read on
					// the next line throws.
					IDictionary third_json_reward = (IDictionary)second_json_result_rewards["reward"];
					
					data.result_rewards[frist_index_result_rewards].reward.type = System.Convert.ToInt32(third_json_reward["type"]);
					data.result_rewards[frist_index_result_rewards].reward.num = System.Convert.ToInt32(third_json_reward["num"]);
					data.result_rewards[frist_index_result_rewards].reward.reward_typeid = System.Convert.ToInt32(third_json_reward["reward_typeid"]);
					// uniqid is a list inside each reward entry and is read as 64-bit values. An
					// empty list, for example [] as in the request format above, leaves that
					// entry's uniqid at its initial value.
					IList fourth_json_uniqid = (IList)second_json_result_rewards["uniqid"];
					if (fourth_json_uniqid != null && fourth_json_uniqid.Count > 0)
					{
						data.result_rewards[frist_index_result_rewards].uniqid = new long[fourth_json_uniqid.Count];
						for (int fourth_index_uniqid=0;fourth_index_uniqid<fourth_json_uniqid.Count;fourth_index_uniqid++)
						{
							data.result_rewards[frist_index_result_rewards].uniqid[fourth_index_uniqid] = System.Convert.ToInt64(fourth_json_uniqid[fourth_index_uniqid]);
						}
					}
					// is_new is read after the uniqid list and must fit in an sbyte.
					data.result_rewards[frist_index_result_rewards].is_new = System.Convert.ToSByte(second_json_result_rewards["is_new"]);
				}
			}
			// The "user" object is required; if it is null, the reads below throw before any later
			// section is parsed.
			IDictionary second_json_user = (IDictionary)json["user"];
			
			data.user.userid = System.Convert.ToInt32(second_json_user["userid"]);
			data.user.name = (string)second_json_user["name"];
			data.user.first_arthur_type = System.Convert.ToSByte(second_json_user["first_arthur_type"]);
			data.user.arthur_rank = System.Convert.ToInt32(second_json_user["arthur_rank"]);
			data.user.lv = System.Convert.ToInt32(second_json_user["lv"]);
			data.user.exp = System.Convert.ToInt32(second_json_user["exp"]);
			data.user.now_lv_exp = System.Convert.ToInt32(second_json_user["now_lv_exp"]);
			data.user.next_lv_exp = System.Convert.ToInt32(second_json_user["next_lv_exp"]);
			data.user.fame = System.Convert.ToInt32(second_json_user["fame"]);
			// leader_card_uniqid is the one user field read as 64-bit, matching the uniqid values
			// of cards.
			data.user.leader_card_uniqid = System.Convert.ToInt64(second_json_user["leader_card_uniqid"]);
			data.user.leader_cardid = System.Convert.ToInt32(second_json_user["leader_cardid"]);
			data.user.comment = (string)second_json_user["comment"];
			data.user.ap = System.Convert.ToInt32(second_json_user["ap"]);
			data.user.ap_max = System.Convert.ToInt32(second_json_user["ap_max"]);
			data.user.ap_next_sec = System.Convert.ToInt32(second_json_user["ap_next_sec"]);
			data.user.ap_heal_sec = System.Convert.ToInt32(second_json_user["ap_heal_sec"]);
			data.user.bp = System.Convert.ToInt32(second_json_user["bp"]);
			data.user.bp_max = System.Convert.ToInt32(second_json_user["bp_max"]);
			data.user.bp_next_sec = System.Convert.ToInt32(second_json_user["bp_next_sec"]);
			data.user.bp_heal_sec = System.Convert.ToInt32(second_json_user["bp_heal_sec"]);
			data.user.card_max_extend = System.Convert.ToInt32(second_json_user["card_max_extend"]);
			data.user.card_num = System.Convert.ToInt32(second_json_user["card_num"]);
			data.user.card_max = System.Convert.ToInt32(second_json_user["card_max"]);
			data.user.card_extend_limit = System.Convert.ToInt32(second_json_user["card_extend_limit"]);
			data.user.friend_max = System.Convert.ToInt32(second_json_user["friend_max"]);
			data.user.friend_max_extend = System.Convert.ToInt32(second_json_user["friend_max_extend"]);
			data.user.friend_extend_limit = System.Convert.ToInt32(second_json_user["friend_extend_limit"]);
			data.user.gold = System.Convert.ToInt32(second_json_user["gold"]);
			data.user.fp = System.Convert.ToInt32(second_json_user["fp"]);
			data.user.coin = System.Convert.ToInt32(second_json_user["coin"]);
			data.user.coin_free = System.Convert.ToInt32(second_json_user["coin_free"]);
			// enter_state, navi_type and premium_service_grade are each narrowed to sbyte and must
			// lie between -128 and 127.
			data.user.enter_state = System.Convert.ToSByte(second_json_user["enter_state"]);
			data.user.navi_type = System.Convert.ToSByte(second_json_user["navi_type"]);
			data.user.inviteid = (string)second_json_user["inviteid"];
			data.user.premium_service_grade = System.Convert.ToSByte(second_json_user["premium_service_grade"]);
			// jobs is a list nested inside the user object. Only hp, atkp, intp and mndp are read
			// from each entry.
			IList third_json_jobs = (IList)second_json_user["jobs"];
			if (third_json_jobs != null && third_json_jobs.Count > 0)
			{
				data.user.jobs = new JobInfo[third_json_jobs.Count];
				for (int third_index_jobs=0;third_index_jobs<third_json_jobs.Count;third_index_jobs++)
				{
					data.user.jobs[third_index_jobs] = new JobInfo();
					IDictionary fourth_json_jobs = (IDictionary)third_json_jobs[third_index_jobs];
					
					data.user.jobs[third_index_jobs].hp = System.Convert.ToInt32(fourth_json_jobs["hp"]);
					data.user.jobs[third_index_jobs].atkp = System.Convert.ToInt32(fourth_json_jobs["atkp"]);
					data.user.jobs[third_index_jobs].intp = System.Convert.ToInt32(fourth_json_jobs["intp"]);
					data.user.jobs[third_index_jobs].mndp = System.Convert.ToInt32(fourth_json_jobs["mndp"]);
				}
			}
			// These two user fields are read after the jobs list, so a failure while parsing jobs
			// leaves them unset.
			data.user.deck_max_per_arthur = System.Convert.ToInt32(second_json_user["deck_max_per_arthur"]);
			data.user.tag_name = (string)second_json_user["tag_name"];
			// Each new card becomes a CardInfo. Two nested lists, skill_lv and passive, are filled
			// per card only when present and non-empty.
			IList frist_json_new_cards = (IList)json["new_cards"];
			if (frist_json_new_cards != null && frist_json_new_cards.Count > 0)
			{
				data.new_cards = new CardInfo[frist_json_new_cards.Count];
				for (int frist_index_new_cards=0;frist_index_new_cards<frist_json_new_cards.Count;frist_index_new_cards++)
				{
					data.new_cards[frist_index_new_cards] = new CardInfo();
					IDictionary second_json_new_cards = (IDictionary)frist_json_new_cards[frist_index_new_cards];
					
					data.new_cards[frist_index_new_cards].uniqid = System.Convert.ToInt64(second_json_new_cards["uniqid"]);
					data.new_cards[frist_index_new_cards].cardid = System.Convert.ToInt32(second_json_new_cards["cardid"]);
					data.new_cards[frist_index_new_cards].lv = System.Convert.ToInt32(second_json_new_cards["lv"]);
					data.new_cards[frist_index_new_cards].lv_max = System.Convert.ToInt32(second_json_new_cards["lv_max"]);
					data.new_cards[frist_index_new_cards].exp = System.Convert.ToInt32(second_json_new_cards["exp"]);
					data.new_cards[frist_index_new_cards].love = System.Convert.ToInt32(second_json_new_cards["love"]);
					// Skill levels are narrowed to short, so each must lie between -32768 and
					// 32767.
					IList third_json_skill_lv = (IList)second_json_new_cards["skill_lv"];
					if (third_json_skill_lv != null && third_json_skill_lv.Count > 0)
					{
						data.new_cards[frist_index_new_cards].skill_lv = new short[third_json_skill_lv.Count];
						for (int third_index_skill_lv=0;third_index_skill_lv<third_json_skill_lv.Count;third_index_skill_lv++)
						{
							data.new_cards[frist_index_new_cards].skill_lv[third_index_skill_lv] = System.Convert.ToInt16(third_json_skill_lv[third_index_skill_lv]);
						}
					}
					data.new_cards[frist_index_new_cards].hp = System.Convert.ToInt32(second_json_new_cards["hp"]);
					data.new_cards[frist_index_new_cards].atkp = System.Convert.ToInt32(second_json_new_cards["atkp"]);
					data.new_cards[frist_index_new_cards].intp = System.Convert.ToInt32(second_json_new_cards["intp"]);
					data.new_cards[frist_index_new_cards].mndp = System.Convert.ToInt32(second_json_new_cards["mndp"]);
					data.new_cards[frist_index_new_cards].next_lv_exp = System.Convert.ToInt32(second_json_new_cards["next_lv_exp"]);
					data.new_cards[frist_index_new_cards].now_lv_exp = System.Convert.ToInt32(second_json_new_cards["now_lv_exp"]);
					data.new_cards[frist_index_new_cards].add_exp = System.Convert.ToInt32(second_json_new_cards["add_exp"]);
					data.new_cards[frist_index_new_cards].base_add_price = System.Convert.ToInt32(second_json_new_cards["base_add_price"]);
					data.new_cards[frist_index_new_cards].is_lock = System.Convert.ToSByte(second_json_new_cards["is_lock"]);
					data.new_cards[frist_index_new_cards].create_time = System.Convert.ToInt32(second_json_new_cards["create_time"]);
					data.new_cards[frist_index_new_cards].fame = System.Convert.ToInt32(second_json_new_cards["fame"]);
					// Only hp and atkp are read from each passive entry.
					IList fourth_json_passive = (IList)second_json_new_cards["passive"];
					if (fourth_json_passive != null && fourth_json_passive.Count > 0)
					{
						data.new_cards[frist_index_new_cards].passive = new PassiveInfo[fourth_json_passive.Count];
						for (int fourth_index_passive=0;fourth_index_passive<fourth_json_passive.Count;fourth_index_passive++)
						{
							data.new_cards[frist_index_new_cards].passive[fourth_index_passive] = new PassiveInfo();
							IDictionary ninth_json_passive = (IDictionary)fourth_json_passive[fourth_index_passive];
							
							data.new_cards[frist_index_new_cards].passive[fourth_index_passive].hp = System.Convert.ToInt32(ninth_json_passive["hp"]);
							data.new_cards[frist_index_new_cards].passive[fourth_index_passive].atkp = System.Convert.ToInt32(ninth_json_passive["atkp"]);
						}
					}
				}
			}
			// Stacked cards form a flat list with no nested lists or objects.
			IList frist_json_new_stack_cards = (IList)json["new_stack_cards"];
			if (frist_json_new_stack_cards != null && frist_json_new_stack_cards.Count > 0)
			{
				data.new_stack_cards = new CardStackInfo[frist_json_new_stack_cards.Count];
				for (int frist_index_new_stack_cards=0;frist_index_new_stack_cards<frist_json_new_stack_cards.Count;frist_index_new_stack_cards++)
				{
					data.new_stack_cards[frist_index_new_stack_cards] = new CardStackInfo();
					IDictionary second_json_new_stack_cards = (IDictionary)frist_json_new_stack_cards[frist_index_new_stack_cards];
					
					data.new_stack_cards[frist_index_new_stack_cards].cardid = System.Convert.ToInt32(second_json_new_stack_cards["cardid"]);
					data.new_stack_cards[frist_index_new_stack_cards].num = System.Convert.ToInt32(second_json_new_stack_cards["num"]);
					data.new_stack_cards[frist_index_new_stack_cards].hp = System.Convert.ToInt32(second_json_new_stack_cards["hp"]);
					data.new_stack_cards[frist_index_new_stack_cards].atkp = System.Convert.ToInt32(second_json_new_stack_cards["atkp"]);
					data.new_stack_cards[frist_index_new_stack_cards].intp = System.Convert.ToInt32(second_json_new_stack_cards["intp"]);
					data.new_stack_cards[frist_index_new_stack_cards].mndp = System.Convert.ToInt32(second_json_new_stack_cards["mndp"]);
					data.new_stack_cards[frist_index_new_stack_cards].add_exp = System.Convert.ToInt32(second_json_new_stack_cards["add_exp"]);
					data.new_stack_cards[frist_index_new_stack_cards].base_add_price = System.Convert.ToInt32(second_json_new_stack_cards["base_add_price"]);
				}
			}
			// New items use the same nested exchange and reward layout as ItemShowReceive, and
			// each level must be present.
			IList frist_json_new_items = (IList)json["new_items"];
			if (frist_json_new_items != null && frist_json_new_items.Count > 0)
			{
				data.new_items = new ItemInfo[frist_json_new_items.Count];
				for (int frist_index_new_items=0;frist_index_new_items<frist_json_new_items.Count;frist_index_new_items++)
				{
					data.new_items[frist_index_new_items] = new ItemInfo();
					IDictionary second_json_new_items = (IDictionary)frist_json_new_items[frist_index_new_items];
					
					data.new_items[frist_index_new_items].itemid = System.Convert.ToInt32(second_json_new_items["itemid"]);
					data.new_items[frist_index_new_items].num = System.Convert.ToInt32(second_json_new_items["num"]);
					data.new_items[frist_index_new_items].limit_time = System.Convert.ToInt32(second_json_new_items["limit_time"]);
					IDictionary third_json_exchange = (IDictionary)second_json_new_items["exchange"];
					
					data.new_items[frist_index_new_items].exchange.eventid = System.Convert.ToInt32(third_json_exchange["eventid"]);
					IDictionary fourth_json_reward = (IDictionary)third_json_exchange["reward"];
					
					data.new_items[frist_index_new_items].exchange.reward.type = System.Convert.ToInt32(fourth_json_reward["type"]);
					data.new_items[frist_index_new_items].exchange.reward.num = System.Convert.ToInt32(fourth_json_reward["num"]);
					data.new_items[frist_index_new_items].exchange.reward.reward_typeid = System.Convert.ToInt32(fourth_json_reward["reward_typeid"]);
				}
			}
			// "use_item" is required; if it is null, the reads below throw.
			IDictionary second_json_use_item = (IDictionary)json["use_item"];
			
			data.use_item.itemid = System.Convert.ToInt32(second_json_use_item["itemid"]);
			data.use_item.num = System.Convert.ToInt32(second_json_use_item["num"]);
			data.use_item.limit_time = System.Convert.ToInt32(second_json_use_item["limit_time"]);
			// These locals need names different from the ones used in the new_items loop. That
			// loop declares third_json_exchange and fourth_json_reward in a nested block, and C#
			// rejects a local in an enclosing block with the same name.
			IDictionary third_json_use_item_exchange = (IDictionary)second_json_use_item["exchange"];
			
			data.use_item.exchange.eventid = System.Convert.ToInt32(third_json_use_item_exchange["eventid"]);
			IDictionary fourth_json_use_item_reward = (IDictionary)third_json_use_item_exchange["reward"];
			
			data.use_item.exchange.reward.type = System.Convert.ToInt32(fourth_json_use_item_reward["type"]);
			data.use_item.exchange.reward.num = System.Convert.ToInt32(fourth_json_use_item_reward["num"]);
			data.use_item.exchange.reward.reward_typeid = System.Convert.ToInt32(fourth_json_use_item_reward["reward_typeid"]);
			// The present-box flag is the last field read and must fit in an sbyte. An overflow
			// here discards everything parsed so far, because the handler is never reached.
			data.is_reward_in_present_box = System.Convert.ToSByte(json["is_reward_in_present_box"]);
			// 共通処理
			return onItemExchange(data);
		}
		/// <summary>
		/// The hook receives the full exchange result, or the unfilled object when the header check
		/// fails or the body is empty.
		/// </summary>
		protected virtual int onItemExchange(ItemExchangeReceiveData data)
		{
			return 0;
		}
	}
}
