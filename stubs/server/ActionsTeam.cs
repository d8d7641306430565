// Stand-in for the game's server: the team-battle actions (boss list, rooms handed to the battle server, the result of a room's battle).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandInServer
{
	public sealed partial class Account
	{
		// Rooms whose result this user has taken.
		public readonly HashSet<long> team_results = new HashSet<long>();
	}

	public sealed partial class GameServer
	{
		// SV_ERR values of the team-battle actions
		public const int ERR_TEAMBATTLE_ROOM_NOT_FOUND = -3208;
		public const int ERR_TEAMBATTLE_BOSS_NOT_APPEAR = -3201, ERR_TEAMBATTLE_ROOM_ARTHUR_TYPE_FILL = BattleServer.ERR_ARTHUR_TYPE_FILL, ERR_TEAMBATTLE_REWARD_ALREADY_GET = -3204, ERR_TEAMBATTLE_REWARD_NOT_FOUND = -3207;
		// The boss group, named after its bosses in turn: a boss a row of Container/enemy/enemy_party.csv (boss TEAM_BOSSID + n - 1
		// fights party n), named, and as strong as, the party's first enemy in enemy.csv.
		public const int TEAM_BOSS_GROUPID = 1, TEAM_BOSSID = 101;
		// A won battle gives n x the gold and exp, and each player in the room a fame bonus of n x the fame gold, for boss n.
		public const int TEAM_WIN_GOLD = 300, TEAM_WIN_EXP = 50, TEAM_FAME_GOLD = 50, TEAM_BP = 1, TEAM_FREE_CONTINUE = 1;
		static List<string[]> s_team_parties, s_team_enemies;

		void registerTeamActions()
		{
			Actions["TeamBattleMultiShow"] = TeamBattleMultiShow;
			Actions["TeamBattleMultiRoomCreate"] = TeamBattleMultiRoomCreate;
			Actions["TeamBattleMultiRoomSearch"] = TeamBattleMultiRoomSearch;
			Actions["TeamBattleMultiRoomEnter"] = TeamBattleMultiRoomEnter;
			Actions["TeamBattleResult"] = TeamBattleResult;
			Actions["UserBuffExec"] = UserBuffExec;
		}

		// The row of Container/enemy/enemy_party.csv of that party id (null when there is none).
		static string[] enemyParty(long partyid)
		{
			if (s_team_parties == null)
			{
				string dir = CardMaster.findCardFolder();
				dir = dir == null ? string.Empty : Path.Combine(Path.GetDirectoryName(dir), "enemy");
				s_team_parties = CardMaster.rows(Path.Combine(dir, "enemy_party.csv")).ToList();
				s_team_enemies = CardMaster.rows(Path.Combine(dir, "enemy.csv")).ToList();
			}
			return s_team_parties.Find(p => p[0] == partyid.ToString());
		}

		static string[] teamParty(long bossid) { return enemyParty(bossid - TEAM_BOSSID + 1); }

		static string[] teamEnemy(string[] party) { return s_team_enemies.Find(e => e[0] == party[2]) ?? new string[8]; }

		// A boss's hint: its party's first enemy, that enemy's attribute and HP.
		static string bossHint(string[] party) { string[] e = teamEnemy(party); return e[4] + ": " + e[5] + ", HP " + e[6]; }

		// A boss group's name: its bosses' names in turn (each party's first enemy).
		static string bossGroupName(IEnumerable<string[]> parties) { return string.Join(" / ", parties.Select(p => teamEnemy(p)[4])); }

		/// <summary>TeamBattleBossGroupInfo of the boss group, or of one boss of it (a room's; a fresh copy each time: the client keeps what it gets).</summary>
		static Dictionary<string, object> teamBossGroup(long only = 0)
		{
			List<object> bosses = new List<object>();
			for (int bossid = TEAM_BOSSID; teamParty(bossid) != null; bossid++)
				if (only == 0 || only == bossid) bosses.Add(new Dictionary<string, object> {
					{ "bossid", bossid }, { "is_only_my_deck", 0 }, { "arthur_limit", 0 }, { "difficulty", teamEnemy(teamParty(bossid))[4] }, { "bp_use", TEAM_BP },
					{ "is_continue", 1 }, { "bg_num", 1 }, { "pictid", 1 }, { "state", 0 }, { "hint", bossHint(teamParty(bossid)) },
					{ "reward_cardids", new List<object>() }, { "is_model", 0 }, { "user_buff_id", new List<object>() },
					{ "unlock_expire_time", 0 }, { "enemy_partyid", int.Parse(teamParty(bossid)[0]) }, { "pickup_cardid", new List<object>() },
				});
			return new Dictionary<string, object> {
				{ "boss_groupid", TEAM_BOSS_GROUPID }, { "stage_type", 0 }, { "name", bossGroupName(s_team_parties) }, { "appear_end", 0 },
				{ "bosses", bosses },
			};
		}

		// The hero type of the deck the request names (the client keys a room's members by it).
		static int deckType(Account account, Dictionary<string, object> param) { return (int)Num(param, "deck_arthur_type", account.arthur_type); }

		// The leader card of the deck of that hero type that the request names (the account's leader when the account has no such deck).
		static Card deckLeader(Account account, int type, Dictionary<string, object> param)
		{
			long idx = Num(param, "deck_arthur_type_idx");
			CardDeck d = account.Decks().Find(x => x.arthur_type == type && x.idx == idx);
			return d != null ? account.FindCard(d.card_uniqid[d.leader_card_idx]) : account.leaderCard();
		}

		static BattlesvStage[] teamStages(long bossid)
		{
			string[] enemy = teamEnemy(teamParty(bossid));
			return new BattlesvStage[] { new BattlesvStage { enemy_partyid = int.Parse(teamParty(bossid)[0]), enemy_type = 1, enemy_hp = new int[] { int.Parse(enemy[6]) }, enemy_atk = int.Parse(enemy[7]) } };
		}

		static Dictionary<string, object> teamContinue(Dictionary<string, object> body)
		{
			body["is_unlimited_free_continue"] = 0;
			body["unlimited_free_continue_lv"] = 0;
			body["free_continue_remain"] = TEAM_FREE_CONTINUE;
			return body;
		}

		Reply TeamBattleMultiShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "normal_groups", new List<object> { teamBossGroup() } },
				{ "event_groups", new List<object>() },
			});
		}

		Reply TeamBattleMultiRoomCreate(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			if (teamParty(Num(param, "bossid")) == null) return Reply.Error(ERR_TEAMBATTLE_BOSS_NOT_APPEAR, "no such boss");
			if (account.bp < TEAM_BP) return Reply.Error(ERR_USER_NOTENOUGH_BP, "not enough BP");
			account.bp -= TEAM_BP;
			account.comment = Str(param, "comment") ?? account.comment;
			int type = deckType(account, param);
			return Reply.Ok(teamContinue(new Dictionary<string, object> { { "battlesv", BattlesvFor(account, type, deckLeader(account, type, param), teamStages(Num(param, "bossid")), true) } }));
		}

		// Waiting rooms of the boss (any boss for 0); when there is none a computer-run member opens one (of the boss searched, else the first).
		Reply TeamBattleMultiRoomSearch(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int bossid = (int)Num(param, "bossid");
			List<BattlesvRoom> rooms = Battlesv.FindRooms(bossid, Str(param, "pass"));
			int open = teamParty(bossid) != null ? bossid : TEAM_BOSSID;
			if (rooms.Count == 0 && string.IsNullOrEmpty(Str(param, "pass"))) rooms.Add(Battlesv.OpenComputerRoom(open, teamStages(open), true, deckType(account, param)));
			return Reply.Ok(new Dictionary<string, object> { { "rooms", rooms.ConvertAll(r => (object)BattlesvRoomInfo(r, teamBossGroup(r.bossid))) } });
		}

		Reply TeamBattleMultiRoomEnter(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			BattlesvRoom room = Battlesv.FindRoom(Num(param, "roomid"));
			if (room == null) return Reply.Error(ERR_TEAMBATTLE_ROOM_NOT_FOUND, "the room is gone");
			int type = deckType(account, param);
			if (room.userids[type - 1] != 0) return Reply.Error(ERR_TEAMBATTLE_ROOM_ARTHUR_TYPE_FILL, BattleServer.ARTHUR_TYPE_FILL_STR);
			if (account.bp < TEAM_BP) return Reply.Error(ERR_USER_NOTENOUGH_BP, "not enough BP");
			account.bp -= TEAM_BP;
			return Reply.Ok(teamContinue(new Dictionary<string, object> { { "battlesv", BattlesvFor(account, type, deckLeader(account, type, param), null, true) } }));
		}

		// The room's battle must have ended; a won battle gives each player in it the boss's gold and exp, and the fame bonus of each player in the room.
		Reply TeamBattleResult(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			BattlesvRoom room = Battlesv.FindRoom(Num(param, "roomid"));
			if (room == null) return Reply.Error(ERR_TEAMBATTLE_ROOM_NOT_FOUND, "the room is gone");
			if (!room.finished) return Reply.Error(ERR_TEAMBATTLE_REWARD_NOT_FOUND, "the battle has not ended");
			if (!account.team_results.Add(room.roomid)) return Reply.Error(ERR_TEAMBATTLE_REWARD_ALREADY_GET, "the result was taken already");
			List<object> rewards = new List<object>();
			List<object> members = new List<object>();
			List<object> online = new List<object>();
			List<object> fame = new List<object>();
			bool won = room.result == BattlesvRoom.END_USER_WIN && System.Array.IndexOf(room.userids, account.userid) >= 0;
			int n = room.bossid - TEAM_BOSSID + 1;
			foreach (BattlesvMember m in room.members)
			{
				if (m != null && won && findAccount(m.userid) != null)
				{
					account.gold += TEAM_FAME_GOLD * n;
					fame.Add(new Dictionary<string, object> { { "result_reward", resultReward(new[] { REWARD_GOLD, 0, TEAM_FAME_GOLD * n }) }, { "arthur_type", m.arthur_type } });
				}
				if (m == null || m.userid == account.userid) continue;
				// a player's friend state, login, comment and PvP points from its account; a computer-run member has none
				Dictionary<string, object> player = shopPlayer(account, m.userid) ?? new Dictionary<string, object> { { "state", 0 }, { "last_login_time", 0 }, { "comment", string.Empty }, { "pvp_point", 0 } };
				members.Add(new Dictionary<string, object> {
					{ "userid", m.userid }, { "name", m.name }, { "arthur_type", m.arthur_type }, { "lv", m.lv }, { "deck_rank", m.deck_rank },
					{ "state", player["state"] }, { "leader_cardid", m.leader_cardid }, { "leader_card_lv", m.leader_lv }, { "leader_card_fame", m.leader_fame },
					{ "last_login_time", player["last_login_time"] }, { "comment", player["comment"] }, { "pvp_point", player["pvp_point"] }, { "is_first_matching", 0 } });
				online.Add(findAccount(m.userid) != null ? 1 : 0);
			}
			if (won)
			{
				account.gold += TEAM_WIN_GOLD * n;
				rewards.Add(resultReward(new[] { REWARD_GOLD, 0, TEAM_WIN_GOLD * n }));
				account.addExp(TEAM_WIN_EXP * n);
				rewards.Add(resultReward(new[] { REWARD_EXP, 0, TEAM_WIN_EXP * n }));
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "result_rewards", rewards }, { "clear_rewards", new List<object>() }, { "fame_rewards", fame },
				{ "new_cards", new List<object>() }, { "new_items", new List<object>() },
				{ "is_result_reward_in_present_box", 0 }, { "is_clear_reward_in_present_box", 0 }, { "is_fame_reward_in_present_box", 0 },
				{ "members", members }, { "members_is_online", online }, { "unlock_notice", new List<object>() },
				{ "user", account.UserInfo() },
			});
		}

		// No boss is locked behind a buff here: nothing unlocks, no item is used.
		Reply UserBuffExec(Account account, Dictionary<string, object> param)
		{
			return Reply.Ok(new Dictionary<string, object> { { "unlock_bosses", new List<object>() }, { "update_items", new List<object>() } });
		}
	}
}
