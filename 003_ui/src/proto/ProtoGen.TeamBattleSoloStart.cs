/*
 * Handles the team battle solo start exchange as JSON. TeamBattleSoloStartSend turns the request
 * data into a dictionary, serializes it and passes it to SendCall, together with
 * TeamBattleSoloStartReceive. TeamBattleSoloStartReceive splits a reply into a status line and a
 * JSON body and checks the status with CommonReceive. It then builds a
 * TeamBattleSoloStartReceiveData tree of partner decks, battles, drops and rewards. Every outcome
 * ends in onTeamBattleSoloStart, a virtual hook whose result becomes the method's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using proto;
namespace proto
{
public partial class ProtoGen
{
	public int TeamBattleSoloStartReceive(string jsonstr)
	{
		// The reply is expected as "status\nbody". Only the first two pieces are used, and a reply
		// with no newline yields an empty body.
		string[] strs = jsonstr.Split('\n');
		string statusStr = strs[0];
		string bodyStr = (strs.Length <= 1) ? string.Empty : strs[1];

		TeamBattleSoloStartReceiveData data = new TeamBattleSoloStartReceiveData();
		// On a negative status or an empty body the hook still runs, but it gets a newly
		// constructed data object that nothing here has filled in.
		if (CommonReceive(statusStr) < 0 || bodyStr.Length == 0) {
			return onTeamBattleSoloStart(data);
		}

		// The IDictionary indexer returns null for a missing key, and Convert turns null into 0. A
		// scalar field absent from the body therefore parses as 0 rather than failing.
		IDictionary allData = (IDictionary)Json.Deserialize(bodyStr);
		IList list1 = (IList)allData["partner_deck"];
		// A missing or empty list leaves the array field unassigned instead of setting it to a
		// zero-length array. The same rule applies to every nested list below.
		if (list1 != null && list1.Count > 0) {
			data.partner_deck = new PartnerDeckInfo[list1.Count];
			for (int i = 0; i < list1.Count; i++) {
				data.partner_deck[i] = new PartnerDeckInfo();
				IDictionary dictionary2 = (IDictionary)list1[i];
				data.partner_deck[i].userid = Convert.ToInt32(dictionary2["userid"]);
				// MiniJSON reads whole numbers as long. Convert.ToSByte accepts only -128..127 and
				// throws OverflowException outside that range, so an arthur_type of 200 would
				// abort parsing.
				data.partner_deck[i].arthur_type = Convert.ToSByte(dictionary2["arthur_type"]);
				data.partner_deck[i].job_type = Convert.ToSByte(dictionary2["job_type"]);
				data.partner_deck[i].hp = Convert.ToInt32(dictionary2["hp"]);
				data.partner_deck[i].atkp = Convert.ToInt32(dictionary2["atkp"]);
				data.partner_deck[i].intp = Convert.ToInt32(dictionary2["intp"]);
				data.partner_deck[i].mndp = Convert.ToInt32(dictionary2["mndp"]);
				IList list3 = (IList)dictionary2["deck"];
				if (list3 != null && list3.Count > 0) {
					data.partner_deck[i].deck = new PartnerCardInfo[list3.Count];
					for (int j = 0; j < list3.Count; j++) {
						data.partner_deck[i].deck[j] = new PartnerCardInfo();
						IDictionary dictionary4 = (IDictionary)list3[j];
						data.partner_deck[i].deck[j].cardid = Convert.ToInt32(dictionary4["cardid"]);
						data.partner_deck[i].deck[j].lv = Convert.ToInt32(dictionary4["lv"]);
						// skill_lv is a flat list of numbers, one short per entry. For example,
						// [3, 1] gives a two-element array.
						IList list5 = (IList)dictionary4["skill_lv"];
						if (list5 != null && list5.Count > 0) {
							data.partner_deck[i].deck[j].skill_lv = new short[list5.Count];
							for (int k = 0; k < list5.Count; k++) {
								data.partner_deck[i].deck[j].skill_lv[k] = Convert.ToInt16(list5[k]);
							}
						}
						data.partner_deck[i].deck[j].love = Convert.ToInt32(dictionary4["love"]);
					}
				}
				IDictionary dictionary6 = (IDictionary)dictionary2["avatar"];
				data.partner_deck[i].avatar.costumeid = Convert.ToInt32(dictionary6["costumeid"]);
			}
		}
		data.seed = Convert.ToInt32(allData["seed"]);
		IList list7 = (IList)allData["battles"];
		if (list7 != null && list7.Count > 0) {
			data.battles = new TeamBattleSoloBattleInfo[list7.Count];
			for (int l = 0; l < list7.Count; l++) {
				data.battles[l] = new TeamBattleSoloBattleInfo();
				IDictionary dictionary8 = (IDictionary)list7[l];
				data.battles[l].enemy_partyid = Convert.ToInt32(dictionary8["enemy_partyid"]);
				data.battles[l].enemy_type = Convert.ToSByte(dictionary8["enemy_type"]);
				// Each battle's drop list holds one entry per enemy_idx, and each entry carries
				// its own list of RewardInfo items.
				IList list9 = (IList)dictionary8["drop"];
				if (list9 != null && list9.Count > 0) {
					data.battles[l].drop = new TeamBattleSoloDropInfo[list9.Count];
					for (int m = 0; m < list9.Count; m++) {
						data.battles[l].drop[m] = new TeamBattleSoloDropInfo();
						IDictionary dictionary10 = (IDictionary)list9[m];
						data.battles[l].drop[m].enemy_idx = Convert.ToInt32(dictionary10["enemy_idx"]);
						IList list11 = (IList)dictionary10["drops"];
						if (list11 != null && list11.Count > 0) {
							data.battles[l].drop[m].drops = new RewardInfo[list11.Count];
							for (int n = 0; n < list11.Count; n++) {
								data.battles[l].drop[m].drops[n] = new RewardInfo();
								IDictionary dictionary12 = (IDictionary)list11[n];
								data.battles[l].drop[m].drops[n].type = Convert.ToInt32(dictionary12["type"]);
								data.battles[l].drop[m].drops[n].num = Convert.ToInt32(dictionary12["num"]);
								data.battles[l].drop[m].drops[n].reward_typeid = Convert.ToInt32(dictionary12["reward_typeid"]);
							}
						}
					}
				}
				// event_special_reward uses the same three RewardInfo keys as drops, but it hangs
				// directly off the battle rather than off an enemy.
				IList list13 = (IList)dictionary8["event_special_reward"];
				if (list13 != null && list13.Count > 0) {
					data.battles[l].event_special_reward = new RewardInfo[list13.Count];
					for (int num = 0; num < list13.Count; num++) {
						data.battles[l].event_special_reward[num] = new RewardInfo();
						IDictionary dictionary14 = (IDictionary)list13[num];
						data.battles[l].event_special_reward[num].type = Convert.ToInt32(dictionary14["type"]);
						data.battles[l].event_special_reward[num].num = Convert.ToInt32(dictionary14["num"]);
						data.battles[l].event_special_reward[num].reward_typeid = Convert.ToInt32(dictionary14["reward_typeid"]);
					}
				}
			}
		}
		// The continue settings are read last, at the top level of the body, and each one defaults
		// to 0 when absent.
		data.is_unlimited_free_continue = Convert.ToSByte(allData["is_unlimited_free_continue"]);
		data.unlimited_free_continue_lv = Convert.ToInt32(allData["unlimited_free_continue_lv"]);
		data.free_continue_remain = Convert.ToInt32(allData["free_continue_remain"]);
		data.cost_initial = Convert.ToInt32(allData["cost_initial"]);
		return onTeamBattleSoloStart(data);
	}
	/// <summary>
	/// Override this to consume the parsed data. The base version ignores the data and reports 0.
	/// </summary>
	protected virtual int onTeamBattleSoloStart(TeamBattleSoloStartReceiveData data)
	{
		return 0;
	}
	public int TeamBattleSoloStartSend(TeamBattleSoloStartSendData data)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		string jsonStr = null;
		// A null request still sends a call, with the empty JSON object "{}" as the body.
		if (data == null)
		{
			jsonStr = Json.Serialize(dictionary);
			return SendCall(jsonStr, PROTO_METHOD_DEF.TEAMBATTLESOLOSTART, TeamBattleSoloStartReceive);
		}
		dictionary.Add("bossid", data.bossid);
		dictionary.Add("deck_arthur_type", data.deck_arthur_type);
		dictionary.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);
		// When there are no partner selections, the "partner_deck_selects" key is left out of the
		// JSON altogether rather than sent as an empty array.
		if (data.partner_deck_selects != null && data.partner_deck_selects.Length > 0)
		{
			List<object> list1 = new List<object>(data.partner_deck_selects.Length);
			// The list is put into the outer dictionary before it is filled. This works because
			// the dictionary holds a reference to the list, so later additions still get
			// serialized.
			dictionary.Add("partner_deck_selects", list1);
			for (int i = 0; i < data.partner_deck_selects.Length; i++)
			{
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				list1.Add(dictionary2);
				dictionary2.Add("userid", data.partner_deck_selects[i].userid);
				dictionary2.Add("arthur_type", data.partner_deck_selects[i].arthur_type);
				dictionary2.Add("deck_idx", data.partner_deck_selects[i].deck_idx);
			}
		}
		jsonStr = Json.Serialize(dictionary);
		return SendCall(jsonStr, PROTO_METHOD_DEF.TEAMBATTLESOLOSTART, TeamBattleSoloStartReceive);
	}
}
}
