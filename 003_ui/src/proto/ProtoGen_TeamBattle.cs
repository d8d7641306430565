/*
 * Builds the team-battle requests as JSON and turns each server reply back into typed data
 * objects. Every Send method fills a dictionary, serializes it with MiniJSON and passes it to
 * SendCall along with a protocol id and the matching Receive method as the reply callback. Every
 * Receive method splits the reply at newlines, checks the first line with CommonReceive and parses
 * the second line as a JSON object into a new data object. That object goes to a protected virtual
 * on-hook, whose result becomes the Receive method's result. The hook still runs with an unfilled
 * object when the header check fails or no body arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto {
/*
 * [チーム対戦]チームバトル
 */
public
partial class ProtoGen
{
	/*
	 * [チーム対戦]マルチ画面の情報を取得する
	 */
	public int TeamBattleMultiShowReceive(string jsonstr)
	{
		// The reply is read as a header line followed by one JSON body line, and any lines after
		// the second are ignored. For example, "H\n{...}" gives head "H" and the JSON text as
		// body, while "H" with no newline gives lines of length 1 and so an empty body.
		string[] lines = jsonstr.Split('\n');
		string head = lines[0];
		string body = (lines.Length > 1) ? lines[1] : string.Empty;
		// A fresh object is made on every call, so nothing carries over from an earlier reply, and
		// the early-return path hands this unfilled instance to the hook.
		TeamBattleMultiShowReceiveData data =
			new TeamBattleMultiShowReceiveData();

		// Both a negative header result and a missing body skip parsing but still call the hook,
		// so a subclass sees one hook call for failed replies as well as good ones and must be
		// able to handle default field values.
		if((CommonReceive(head) < 0) || (body.Length == 0)) {
			return onTeamBattleMultiShow(data);
		}

		/* JSON文字列からハッシュテーブルを生成 */
		IDictionary rows      = (IDictionary)Json.Deserialize(body);

		// rows must be a JSON object, because its indexer is used without a null check. Lists come
		// back as IList and their elements are cast to IDictionary, so a group that is not a JSON
		// object throws InvalidCastException.
		IList normal_groups   = (IList)rows["normal_groups"];
		// When the list is null or empty, data.normal_groups is not assigned here, so consumers
		// must handle a null array as well as a filled one.
		if((normal_groups != null) && (normal_groups.Count > 0)) {
			// The array is sized from the JSON count, so index j matches the reply's order. For
			// example, two groups with 3 and 0 bosses give a bosses array of length 3 for group 0,
			// and no bosses array is assigned for group 1.
			data.normal_groups = new TeamBattleBossGroupInfo[normal_groups.Count];
			for(int j=0; j<normal_groups.Count; j++) {
				data.normal_groups[j]   = new TeamBattleBossGroupInfo();
				IDictionary row_normal_groups    = (IDictionary)normal_groups[j];
				// Convert.ToInt32 returns 0 for a null value and rounds fractional numbers to the
				// nearest integer, with halves going to the even one. It throws OverflowException
				// outside the Int32 range. Convert.ToSByte, used for small flags and types such as
				// stage_type, throws for values outside -128 to 127.
				data.normal_groups[j].boss_groupid = Convert.ToInt32(row_normal_groups["boss_groupid"]);
				data.normal_groups[j].stage_type = Convert.ToSByte(row_normal_groups["stage_type"]);
				// The direct string cast keeps null as null but throws InvalidCastException if the
				// value is a number or any other non-string.
				data.normal_groups[j].name = (string)row_normal_groups["name"];
				data.normal_groups[j].appear_end = Convert.ToInt32(row_normal_groups["appear_end"]);

				// Each group's bosses are parsed in a nested loop with index k, and each boss gets
				// its own new TeamBattleBossInfo before its fields are written.
				IList bosses               = (IList)row_normal_groups["bosses"];
				if((bosses != null) && (bosses.Count > 0)) {
					data.normal_groups[j].bosses = new TeamBattleBossInfo[bosses.Count];
					for(int k=0; k<bosses.Count; k++) {
						data.normal_groups[j].bosses[k]         = new TeamBattleBossInfo();
						IDictionary row_bosses          = (IDictionary)bosses[k];
						data.normal_groups[j].bosses[k].bossid = Convert.ToInt32(row_bosses["bossid"]);
						data.normal_groups[j].bosses[k].is_only_my_deck = Convert.ToSByte(row_bosses["is_only_my_deck"]);
						data.normal_groups[j].bosses[k].arthur_limit = Convert.ToSByte(row_bosses["arthur_limit"]);
						data.normal_groups[j].bosses[k].difficulty = (string)row_bosses["difficulty"];
						data.normal_groups[j].bosses[k].bp_use = Convert.ToInt32(row_bosses["bp_use"]);
						data.normal_groups[j].bosses[k].is_continue = Convert.ToSByte(row_bosses["is_continue"]);
						data.normal_groups[j].bosses[k].bg_num = Convert.ToInt32(row_bosses["bg_num"]);
						data.normal_groups[j].bosses[k].pictid = Convert.ToInt32(row_bosses["pictid"]);
						data.normal_groups[j].bosses[k].state = Convert.ToInt32(row_bosses["state"]);
						data.normal_groups[j].bosses[k].hint = (string)row_bosses["hint"];

						// Card id lists use a third index l and follow the same rule: a null or
						// empty list leaves reward_cardids unassigned instead of making a
						// zero-length array.
						IList reward_cardids       = (IList)row_bosses["reward_cardids"];
						if((reward_cardids != null) && (reward_cardids.Count > 0)) {
							data.normal_groups[j].bosses[k].reward_cardids = new Int32[reward_cardids.Count];
							for(int l=0; l<reward_cardids.Count; l++) {
								data.normal_groups[j].bosses[k].reward_cardids[l] = Convert.ToInt32(reward_cardids[l]);
							}
						}
						data.normal_groups[j].bosses[k].is_model = Convert.ToInt32(row_bosses["is_model"]);

						// user_buff_id is stored as an Int32 array, so each element is converted
						// the same way as the scalar ids.
						IList user_buff_id         = (IList)row_bosses["user_buff_id"];
						if((user_buff_id != null) && (user_buff_id.Count > 0)) {
							data.normal_groups[j].bosses[k].user_buff_id = new Int32[user_buff_id.Count];
							for(int l=0; l<user_buff_id.Count; l++) {
								data.normal_groups[j].bosses[k].user_buff_id[l] = Convert.ToInt32(user_buff_id[l]);
							}
						}
						data.normal_groups[j].bosses[k].unlock_expire_time = Convert.ToInt32(row_bosses["unlock_expire_time"]);
						data.normal_groups[j].bosses[k].enemy_partyid = Convert.ToInt32(row_bosses["enemy_partyid"]);

						// pickup_cardid is the last field read for a boss, and the loop then moves
						// on to the next boss entry.
						IList pickup_cardid        = (IList)row_bosses["pickup_cardid"];
						if((pickup_cardid != null) && (pickup_cardid.Count > 0)) {
							data.normal_groups[j].bosses[k].pickup_cardid = new Int32[pickup_cardid.Count];
							for(int l=0; l<pickup_cardid.Count; l++) {
								data.normal_groups[j].bosses[k].pickup_cardid[l] = Convert.ToInt32(pickup_cardid[l]);
							}
						}
					}
				}
			}
		}
		// event_groups goes through exactly the same steps as normal_groups and fills the same
		// group and boss types. A change to the boss field list needs the same edit here, in the
		// normal_groups block and in the boss_group block of the room search parser.
		IList event_groups   = (IList)rows["event_groups"];
		if((event_groups != null) && (event_groups.Count > 0)) {
			data.event_groups = new TeamBattleBossGroupInfo[event_groups.Count];
			for(int j=0; j<event_groups.Count; j++) {
				data.event_groups[j]   = new TeamBattleBossGroupInfo();
				IDictionary row_event_groups    = (IDictionary)event_groups[j];
				data.event_groups[j].boss_groupid = Convert.ToInt32(row_event_groups["boss_groupid"]);
				data.event_groups[j].stage_type = Convert.ToSByte(row_event_groups["stage_type"]);
				data.event_groups[j].name = (string)row_event_groups["name"];
				data.event_groups[j].appear_end = Convert.ToInt32(row_event_groups["appear_end"]);

				IList bosses               = (IList)row_event_groups["bosses"];
				if((bosses != null) && (bosses.Count > 0)) {
					data.event_groups[j].bosses = new TeamBattleBossInfo[bosses.Count];
					for(int k=0; k<bosses.Count; k++) {
						data.event_groups[j].bosses[k]         = new TeamBattleBossInfo();
						IDictionary row_bosses          = (IDictionary)bosses[k];
						data.event_groups[j].bosses[k].bossid = Convert.ToInt32(row_bosses["bossid"]);
						data.event_groups[j].bosses[k].is_only_my_deck = Convert.ToSByte(row_bosses["is_only_my_deck"]);
						data.event_groups[j].bosses[k].arthur_limit = Convert.ToSByte(row_bosses["arthur_limit"]);
						data.event_groups[j].bosses[k].difficulty = (string)row_bosses["difficulty"];
						data.event_groups[j].bosses[k].bp_use = Convert.ToInt32(row_bosses["bp_use"]);
						data.event_groups[j].bosses[k].is_continue = Convert.ToSByte(row_bosses["is_continue"]);
						data.event_groups[j].bosses[k].bg_num = Convert.ToInt32(row_bosses["bg_num"]);
						data.event_groups[j].bosses[k].pictid = Convert.ToInt32(row_bosses["pictid"]);
						data.event_groups[j].bosses[k].state = Convert.ToInt32(row_bosses["state"]);
						data.event_groups[j].bosses[k].hint = (string)row_bosses["hint"];

						IList reward_cardids       = (IList)row_bosses["reward_cardids"];
						if((reward_cardids != null) && (reward_cardids.Count > 0)) {
							data.event_groups[j].bosses[k].reward_cardids = new Int32[reward_cardids.Count];
							for(int l=0; l<reward_cardids.Count; l++) {
								data.event_groups[j].bosses[k].reward_cardids[l] = Convert.ToInt32(reward_cardids[l]);
							}
						}
						data.event_groups[j].bosses[k].is_model = Convert.ToInt32(row_bosses["is_model"]);

						IList user_buff_id         = (IList)row_bosses["user_buff_id"];
						if((user_buff_id != null) && (user_buff_id.Count > 0)) {
							data.event_groups[j].bosses[k].user_buff_id = new Int32[user_buff_id.Count];
							for(int l=0; l<user_buff_id.Count; l++) {
								data.event_groups[j].bosses[k].user_buff_id[l] = Convert.ToInt32(user_buff_id[l]);
							}
						}
						data.event_groups[j].bosses[k].unlock_expire_time = Convert.ToInt32(row_bosses["unlock_expire_time"]);
						data.event_groups[j].bosses[k].enemy_partyid = Convert.ToInt32(row_bosses["enemy_partyid"]);

						IList pickup_cardid        = (IList)row_bosses["pickup_cardid"];
						if((pickup_cardid != null) && (pickup_cardid.Count > 0)) {
							data.event_groups[j].bosses[k].pickup_cardid = new Int32[pickup_cardid.Count];
							for(int l=0; l<pickup_cardid.Count; l++) {
								data.event_groups[j].bosses[k].pickup_cardid[l] = Convert.ToInt32(pickup_cardid[l]);
							}
						}
					}
				}
			}
		}
		// This line is reached only when every cast and conversion above succeeded. An exception
		// from any of them leaves the hook uncalled for this reply.
		return onTeamBattleMultiShow(data);
	}
	/// <summary>
	/// The default hook ignores the parsed data and returns 0. A subclass overrides it to act on
	/// the reply, and whatever it returns is passed back by TeamBattleMultiShowReceive.
	/// </summary>
	protected virtual int onTeamBattleMultiShow(TeamBattleMultiShowReceiveData data){ return 0;}

	/*
	 * [チーム対戦]マルチ画面の情報を取得する
	 */
	public int TeamBattleMultiShowSend(TeamBattleMultiShowSendData data)
	{
		// With no data the request body is an empty JSON object. The protocol id chooses the
		// server method, and the Receive method is registered as the callback that parses the
		// answer.
		IDictionary row = new Dictionary<string, object>();
		string jsonstr;
		if(data == null) {
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW, TeamBattleMultiShowReceive);
		} else {
			jsonstr = string.Empty;
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW, TeamBattleMultiShowReceive);
		}
	}

	/*
	 * [チーム対戦]マルチ出撃先を検索
	 */
	public int TeamBattleMultiRoomSearchReceive(string jsonstr)
	{
		string[] lines = jsonstr.Split('\n');
		string head = lines[0];
		string body = (lines.Length > 1) ? lines[1] : string.Empty;
		TeamBattleMultiRoomSearchReceiveData data =
			new TeamBattleMultiRoomSearchReceiveData();

		if((CommonReceive(head) < 0) || (body.Length == 0)) {
			return onTeamBattleMultiRoomSearch(data);
		}

		/* JSON文字列からハッシュテーブルを生成 */
		IDictionary rows      = (IDictionary)Json.Deserialize(body);

		// Each room entry is parsed into a TeamBattleRoomInfo, with its owner, the owner's leader
		// card and its boss group read from nested JSON objects.
		IList rooms           = (IList)rows["rooms"];
		if((rooms != null) && (rooms.Count > 0)) {
			data.rooms = new TeamBattleRoomInfo[rooms.Count];
			for(int j=0; j<rooms.Count; j++) {
				data.rooms[j]   = new TeamBattleRoomInfo();
				IDictionary row_rooms    = (IDictionary)rooms[j];
				// roomid is read as Int64, unlike the Int32 boss and user ids, so values beyond
				// the Int32 range still convert.
				data.rooms[j].roomid = Convert.ToInt64(row_rooms["roomid"]);
				data.rooms[j].bossid = Convert.ToInt32(row_rooms["bossid"]);

				// owner is written field by field into data.rooms[j].owner instead of being
				// constructed here. A new TeamBattleRoomInfo must therefore already provide owner,
				// leader_card and boss_group. The JSON owner object must be present, because its
				// indexer is used with no null check.
				IDictionary owner        = (IDictionary)row_rooms["owner"];
				data.rooms[j].owner.userid = Convert.ToInt32(owner["userid"]);
				data.rooms[j].owner.name = (string)owner["name"];
				data.rooms[j].owner.lv = Convert.ToInt32(owner["lv"]);
				data.rooms[j].owner.arthur_type = Convert.ToSByte(owner["arthur_type"]);
				data.rooms[j].owner.job_type = Convert.ToSByte(owner["job_type"]);
				data.rooms[j].owner.hp = Convert.ToInt32(owner["hp"]);
				data.rooms[j].owner.atkp = Convert.ToInt32(owner["atkp"]);
				data.rooms[j].owner.intp = Convert.ToInt32(owner["intp"]);
				data.rooms[j].owner.mndp = Convert.ToInt32(owner["mndp"]);
				data.rooms[j].owner.deck_rank = Convert.ToSByte(owner["deck_rank"]);

				IDictionary owner_leader_card =(IDictionary)owner["leader_card"];
				data.rooms[j].owner.leader_card.cardid = Convert.ToInt32(owner_leader_card["cardid"]);
				data.rooms[j].owner.leader_card.lv = Convert.ToInt32(owner_leader_card["lv"]);

				// Skill levels are converted to Int16, so each value must lie between -32768 and
				// 32767 or Convert throws OverflowException.
				IList owner_leader_card_skill_lv      = (IList)owner_leader_card["skill_lv"];
				if((owner_leader_card_skill_lv != null) && (owner_leader_card_skill_lv.Count > 0)) {
					data.rooms[j].owner.leader_card.skill_lv = new Int16[owner_leader_card_skill_lv.Count];
					for(int k=0; k<owner_leader_card_skill_lv.Count; k++) {
						data.rooms[j].owner.leader_card.skill_lv[k] = Convert.ToInt16(owner_leader_card_skill_lv[k]);
					}
				}
				data.rooms[j].owner.leader_card.love = Convert.ToInt32(owner_leader_card["love"]);
				data.rooms[j].owner.get_fp = Convert.ToInt32(owner["get_fp"]);
				data.rooms[j].owner.comment = (string)owner["comment"];
				data.rooms[j].owner.is_friend = Convert.ToInt32(owner["is_friend"]);
				// owner_leader_card_fame is read from the room entry, not from the owner object,
				// even though it is stored beside the owner data.
				data.rooms[j].owner_leader_card_fame = Convert.ToInt16(row_rooms["owner_leader_card_fame"]);
				data.rooms[j].need_deck_rank = Convert.ToInt32(row_rooms["need_deck_rank"]);
				data.rooms[j].need_hp = Convert.ToInt32(row_rooms["need_hp"]);
				data.rooms[j].need_fame = Convert.ToInt16(row_rooms["need_fame"]);
				data.rooms[j].comment = (string)row_rooms["comment"];

				// boss_group is one object rather than a list, and its bosses are parsed with the
				// same field set and conversions as the boss lists in TeamBattleMultiShowReceive.
				IDictionary boss_group   =(IDictionary)row_rooms["boss_group"];
				data.rooms[j].boss_group.boss_groupid = Convert.ToInt32(boss_group["boss_groupid"]);
				data.rooms[j].boss_group.stage_type = Convert.ToSByte(boss_group["stage_type"]);
				data.rooms[j].boss_group.name = (string)boss_group["name"];
				data.rooms[j].boss_group.appear_end = Convert.ToInt32(boss_group["appear_end"]);

				IList boss_group_bosses      = (IList)boss_group["bosses"];
				if((boss_group_bosses != null) && (boss_group_bosses.Count > 0)) {
					data.rooms[j].boss_group.bosses = new TeamBattleBossInfo[boss_group_bosses.Count];
					for(int k=0; k<boss_group_bosses.Count; k++) {
						data.rooms[j].boss_group.bosses[k]         = new TeamBattleBossInfo();
						// boss_group_bosses0 names the current boss element, and the names of its
						// nested lists are built from that prefix.
						IDictionary boss_group_bosses0   = (IDictionary)boss_group_bosses[k];
						data.rooms[j].boss_group.bosses[k].bossid = Convert.ToInt32(boss_group_bosses0["bossid"]);
						data.rooms[j].boss_group.bosses[k].is_only_my_deck = Convert.ToSByte(boss_group_bosses0["is_only_my_deck"]);
						data.rooms[j].boss_group.bosses[k].arthur_limit = Convert.ToSByte(boss_group_bosses0["arthur_limit"]);
						data.rooms[j].boss_group.bosses[k].difficulty = (string)boss_group_bosses0["difficulty"];
						data.rooms[j].boss_group.bosses[k].bp_use = Convert.ToInt32(boss_group_bosses0["bp_use"]);
						data.rooms[j].boss_group.bosses[k].is_continue = Convert.ToSByte(boss_group_bosses0["is_continue"]);
						data.rooms[j].boss_group.bosses[k].bg_num = Convert.ToInt32(boss_group_bosses0["bg_num"]);
						data.rooms[j].boss_group.bosses[k].pictid = Convert.ToInt32(boss_group_bosses0["pictid"]);
						data.rooms[j].boss_group.bosses[k].state = Convert.ToInt32(boss_group_bosses0["state"]);
						data.rooms[j].boss_group.bosses[k].hint = (string)boss_group_bosses0["hint"];

						IList boss_group_bosses0_reward_cardids      = (IList)boss_group_bosses0["reward_cardids"];
						if((boss_group_bosses0_reward_cardids != null) && (boss_group_bosses0_reward_cardids.Count > 0)) {
							data.rooms[j].boss_group.bosses[k].reward_cardids = new Int32[boss_group_bosses0_reward_cardids.Count];
							for(int l=0; l<boss_group_bosses0_reward_cardids.Count; l++) {
								data.rooms[j].boss_group.bosses[k].reward_cardids[l] = Convert.ToInt32(boss_group_bosses0_reward_cardids[l]);
							}
						}
						data.rooms[j].boss_group.bosses[k].is_model = Convert.ToInt32(boss_group_bosses0["is_model"]);

						IList boss_group_bosses0_user_buff_id      = (IList)boss_group_bosses0["user_buff_id"];
						if((boss_group_bosses0_user_buff_id != null) && (boss_group_bosses0_user_buff_id.Count > 0)) {
							data.rooms[j].boss_group.bosses[k].user_buff_id = new Int32[boss_group_bosses0_user_buff_id.Count];
							for(int l=0; l<boss_group_bosses0_user_buff_id.Count; l++) {
								data.rooms[j].boss_group.bosses[k].user_buff_id[l] = Convert.ToInt32(boss_group_bosses0_user_buff_id[l]);
							}
						}
						data.rooms[j].boss_group.bosses[k].unlock_expire_time = Convert.ToInt32(boss_group_bosses0["unlock_expire_time"]);
						data.rooms[j].boss_group.bosses[k].enemy_partyid = Convert.ToInt32(boss_group_bosses0["enemy_partyid"]);

						IList boss_group_bosses0_pickup_cardid      = (IList)boss_group_bosses0["pickup_cardid"];
						if((boss_group_bosses0_pickup_cardid != null) && (boss_group_bosses0_pickup_cardid.Count > 0)) {
							data.rooms[j].boss_group.bosses[k].pickup_cardid = new Int32[boss_group_bosses0_pickup_cardid.Count];
							for(int l=0; l<boss_group_bosses0_pickup_cardid.Count; l++) {
								data.rooms[j].boss_group.bosses[k].pickup_cardid[l] = Convert.ToInt32(boss_group_bosses0_pickup_cardid[l]);
							}
						}
					}
				}

				// The entry user ids of each room are copied into an Int32 array. The array is
				// left unassigned when the list is missing or empty.
				IList entry_userids        = (IList)row_rooms["entry_userids"];
				if((entry_userids != null) && (entry_userids.Count > 0)) {
					data.rooms[j].entry_userids = new Int32[entry_userids.Count];
					for(int k=0; k<entry_userids.Count; k++) {
						data.rooms[j].entry_userids[k] = Convert.ToInt32(entry_userids[k]);
					}
				}
			}
		}
		// Reached after every room has been parsed. Rooms keep the order in which the server
		// listed them.
		return onTeamBattleMultiRoomSearch(data);
	}
	/// <summary>
	/// The default hook returns 0 and discards the rooms, so a subclass override is needed for the
	/// search result to take effect.
	/// </summary>
	protected virtual int onTeamBattleMultiRoomSearch(TeamBattleMultiRoomSearchReceiveData data){ return 0;}

	/*
	 * [チーム対戦]マルチ出撃先を検索
	 */
	public int TeamBattleMultiRoomSearchSend(TeamBattleMultiRoomSearchSendData data)
	{
		// The send follows the same pattern for every request: build a dictionary, serialize it
		// with MiniJSON, then pass the protocol id and the matching Receive callback to SendCall.
		IDictionary row = new Dictionary<string, object>();
		string jsonstr;
		if(data == null) {
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH, TeamBattleMultiRoomSearchReceive);
		} else {
			// The four keys are the wire names read by the server. Their values are added exactly
			// as stored in data, and MiniJSON writes them as JSON numbers or strings according to
			// their runtime type.
			row.Add("deck_arthur_type", data.deck_arthur_type);
			row.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);
			row.Add("bossid", data.bossid);
			row.Add("pass", data.pass);
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH, TeamBattleMultiRoomSearchReceive);
		}
	}

	/*
	 * [チーム対戦]マルチ出撃先を検索(アーサータイプを取得)
	 */
	public int TeamBattleMultiRoomSearchArthurTypeReceive(string jsonstr)
	{
		string[] lines = jsonstr.Split('\n');
		string head = lines[0];
		string body = (lines.Length > 1) ? lines[1] : string.Empty;
		TeamBattleMultiRoomSearchArthurTypeReceiveData data =
			new TeamBattleMultiRoomSearchArthurTypeReceiveData();

		if((CommonReceive(head) < 0) || (body.Length == 0)) {
			return onTeamBattleMultiRoomSearchArthurType(data);
		}

		/* JSON文字列からハッシュテーブルを生成 */
		IDictionary rows      = (IDictionary)Json.Deserialize(body);

		// Only two small values come back, and both are converted with ToSByte, so each must fit
		// in -128 to 127.
		data.arthur_type = Convert.ToSByte(rows["arthur_type"]);
		data.matching_room_num = Convert.ToSByte(rows["matching_room_num"]);

		return onTeamBattleMultiRoomSearchArthurType(data);
	}
	/// <summary>
	/// The default hook returns 0, and an override receives arthur_type and matching_room_num
	/// already converted.
	/// </summary>
	protected virtual int onTeamBattleMultiRoomSearchArthurType(TeamBattleMultiRoomSearchArthurTypeReceiveData data){ return 0;}

	/*
	 * [チーム対戦]マルチ出撃先を検索(アーサータイプを取得)
	 */
	public int TeamBattleMultiRoomSearchArthurTypeSend(TeamBattleMultiRoomSearchArthurTypeSendData data)
	{
		// With no data the body is an empty JSON object, and the reply is routed to
		// TeamBattleMultiRoomSearchArthurTypeReceive.
		IDictionary row = new Dictionary<string, object>();
		string jsonstr;
		if(data == null) {
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE, TeamBattleMultiRoomSearchArthurTypeReceive);
		} else {
			jsonstr = string.Empty;
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE, TeamBattleMultiRoomSearchArthurTypeReceive);
		}
	}

	/*
	 * [チーム対戦]マルチ出撃先を検索
	 */
	public int TeamBattleMultiRoomSearchForStressReceive(string jsonstr)
	{
		string[] lines = jsonstr.Split('\n');
		string head = lines[0];
		string body = (lines.Length > 1) ? lines[1] : string.Empty;
		TeamBattleMultiRoomSearchForStressReceiveData data =
			new TeamBattleMultiRoomSearchForStressReceiveData();

		if((CommonReceive(head) < 0) || (body.Length == 0)) {
			return onTeamBattleMultiRoomSearchForStress(data);
		}

		/* JSON文字列からハッシュテーブルを生成 */
		IDictionary rows      = (IDictionary)Json.Deserialize(body);

		// This reply carries one room id, read as Int64 like the ids in the room list, together
		// with an arthur_type byte.
		data.roomid = Convert.ToInt64(rows["roomid"]);
		data.arthur_type = Convert.ToSByte(rows["arthur_type"]);

		return onTeamBattleMultiRoomSearchForStress(data);
	}
	/// <summary>
	/// The default hook returns 0, and an override receives the single roomid and arthur_type from
	/// the reply.
	/// </summary>
	protected virtual int onTeamBattleMultiRoomSearchForStress(TeamBattleMultiRoomSearchForStressReceiveData data){ return 0;}

	/*
	 * [チーム対戦]マルチ出撃先を検索
	 */
	public int TeamBattleMultiRoomSearchForStressSend(TeamBattleMultiRoomSearchForStressSendData data)
	{
		// With no data the body is an empty JSON object, and the reply is parsed by
		// TeamBattleMultiRoomSearchForStressReceive.
		IDictionary row = new Dictionary<string, object>();
		string jsonstr;
		if(data == null) {
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS, TeamBattleMultiRoomSearchForStressReceive);
		} else {
			jsonstr = string.Empty;
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS, TeamBattleMultiRoomSearchForStressReceive);
		}
	}

	/*
	 * [チーム対戦]マルチ出撃
	 */
	public int TeamBattleMultiRoomEnterReceive(string jsonstr)
	{
		string[] lines = jsonstr.Split('\n');
		string head = lines[0];
		string body = (lines.Length > 1) ? lines[1] : string.Empty;
		TeamBattleMultiRoomEnterReceiveData data =
			new TeamBattleMultiRoomEnterReceiveData();

		if((CommonReceive(head) < 0) || (body.Length == 0)) {
			return onTeamBattleMultiRoomEnter(data);
		}

		/* JSON文字列からハッシュテーブルを生成 */
		IDictionary rows      = (IDictionary)Json.Deserialize(body);

		// battlesv holds the host, port, token and signature. It is written in place, so a new
		// TeamBattleMultiRoomEnterReceiveData must already provide it. The port goes through
		// ToUInt16, so values outside 0 to 65535 throw OverflowException.
		IDictionary battlesv  = (IDictionary)rows["battlesv"];
		data.battlesv.host    = (string)battlesv["host"];
		data.battlesv.port    = Convert.ToUInt16(battlesv["port"]);
		data.battlesv.auth_token =  (string)battlesv["auth_token"];
		data.battlesv.signature =  (string)battlesv["signature"];

		// The continue settings are read from the top level of the body, not from battlesv. The
		// flag is converted to a signed byte, and the level and remaining count are converted to
		// Int32.
		data.is_unlimited_free_continue = Convert.ToSByte(rows["is_unlimited_free_continue"]);
		data.unlimited_free_continue_lv = Convert.ToInt32(rows["unlimited_free_continue_lv"]);
		data.free_continue_remain = Convert.ToInt32(rows["free_continue_remain"]);

		return onTeamBattleMultiRoomEnter(data);
	}
	/// <summary>
	/// The default hook returns 0, and an override receives the parsed server details and continue
	/// counts.
	/// </summary>
	protected virtual int onTeamBattleMultiRoomEnter(TeamBattleMultiRoomEnterReceiveData data){ return 0;}

	/*
	 * [チーム対戦]マルチ出撃
	 */
	public int TeamBattleMultiRoomEnterSend(TeamBattleMultiRoomEnterSendData data)
	{
		IDictionary row = new Dictionary<string, object>();
		string jsonstr;
		if(data == null) {
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER, TeamBattleMultiRoomEnterReceive);
		} else {
			// The room to enter is sent by its id together with the deck arthur type and its
			// index. The key names must match what the server reads.
			row.Add("roomid", data.roomid);
			row.Add("deck_arthur_type", data.deck_arthur_type);
			row.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);
			jsonstr = Json.Serialize(row);
			return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER, TeamBattleMultiRoomEnterReceive);
		}
	}

}
}
