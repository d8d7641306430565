// Stand-in for the game's server: the local-battle actions (solo boss battle, its continue and end; PvP against an NPC team).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
	public sealed partial class Account
	{
		// The solo boss battle in progress (its boss id), 0 when none; its continues left.
		public int solo_bossid;
		public int solo_free_continue = 1;
		public readonly HashSet<int> solo_fought = new HashSet<int>();	// the bosses fought once
		public readonly List<int[]> solo_partners = new List<int[]>();	// the other players fighting beside the account (userid, arthur type)
		public int pvp_point = 10;				// rank 3 of Container/pvp/pvp_rank.csv (a point a star, 5 a rank)
		public int pvp_btluid;
		public int pvp_type, pvp_opponent;		// the match going: PVP_BATTLE_TYPE, the other player
	}

	public sealed partial class GameServer
	{
		public const int ERR_BATTLE_NOT_STARTED = -1;
		public const int SOLO_BOSSID = 1, SOLO_BOSSID_HARD = 2, SOLO_BP = 1, SOLO_GOLD = 300, SOLO_EXP = 100, CONTINUE_COIN = 1;
		public const int SOLO_FP = 10, SOLO_FP_FRIEND = 20;		// friend points a partner brings (a friend more)
		// REWARD_TYPE values
		const int REWARD_FRIEND = 9;
		public const int PVP_POINT_WIN = 1, PVP_POINT_LOSE = 1;
		const int PVP_RANK = 1;				// PVP_BATTLE_TYPE (0 free)

		void registerBattleActions()
		{
			Actions["TeamBattleSoloShow"] = TeamBattleSoloShow;
			Actions["TeamBattleSoloStart"] = TeamBattleSoloStart;
			Actions["TeamBattleSoloContinue"] = TeamBattleSoloContinue;
			Actions["TeamBattleSoloEnd"] = TeamBattleSoloEnd;
			Actions["PvpShow"] = PvpShow;
			Actions["PvpStart"] = PvpStart;
			Actions["PvpEnd"] = PvpEnd;
		}

		// One boss group of two bosses: boss n fights enemy party n of Container/enemy/enemy_party.csv (1 a weak goblin, 2 an ogre no party outlasts).
		// A boss's stage fights the group's bosses in turn up to it (the ogre after the goblin); each boss's clear gives its gold, its exp and its card drop.
		static readonly int[][] s_solo_bosses = {
			new[] { SOLO_BOSSID, SOLO_GOLD, SOLO_EXP, Account.STARTER_CARDS[2] },
			new[] { SOLO_BOSSID_HARD, SOLO_GOLD * 10, SOLO_EXP * 10, Account.STARTER_CARDS[3] },
		};

		static int[] soloBossRow(long bossid)
		{
			return System.Array.Find(s_solo_bosses, b => b[0] == bossid);
		}

		// The bosses a boss's stage fights, in turn: the group's up to that boss.
		static IEnumerable<int[]> soloStage(long bossid)
		{
			return s_solo_bosses.Take(System.Array.IndexOf(s_solo_bosses, soloBossRow(bossid)) + 1);
		}

		// 1 while a boss was never fought (the quests' news).
		internal static int bossNew(Account a) { return System.Array.Exists(s_solo_bosses, b => !a.solo_fought.Contains(b[0])) ? 1 : 0; }

		static Dictionary<string, object> soloBoss(int bossid, string difficulty)
		{
			return new Dictionary<string, object> {
				{ "bossid", bossid }, { "is_only_my_deck", 0 }, { "arthur_limit", 0 }, { "difficulty", difficulty }, { "bp_use", SOLO_BP },
				{ "is_continue", 1 }, { "bg_num", 1 }, { "pictid", 1 }, { "state", 1 }, { "hint", bossHint(enemyParty(bossid)) },
				{ "reward_cardids", new List<object> { soloBossRow(bossid)[3] } }, { "is_model", 0 }, { "user_buff_id", new List<object>() },
				{ "unlock_expire_time", 0 }, { "enemy_partyid", bossid }, { "pickup_cardid", new List<object>() },
			};
		}

		static Dictionary<string, object> soloBossGroup()
		{
			return new Dictionary<string, object> {
				{ "boss_groupid", 1 }, { "stage_type", 0 }, { "name", bossGroupName(s_solo_bosses.Select(b => enemyParty(b[0]))) }, { "appear_end", 0 },
				{ "bosses", new List<object> { soloBoss(SOLO_BOSSID, "Normal"), soloBoss(SOLO_BOSSID_HARD, "Nightmare") } },
			};
		}

		// A partner's strength grows with its level.
		static int partnerStat(int lv, int at1) { return at1 + at1 * (lv - 1) / 10; }

		// The other players as partners of one arthur type (PartnerInfo), their friend state the account's.
		List<object> soloPartners(Account account, int arthur_type)
		{
			List<object> list = new List<object>();
			foreach (object[] p in s_players)
			{
				Dictionary<string, object> u = shopPlayer(account, (int)p[0]);
				int lv = Convert.ToInt32(u["lv"]), friend = Convert.ToInt32(u["state"]) == 3 ? 1 : 0;
				list.Add(new Dictionary<string, object> {
					{ "userid", u["userid"] }, { "name", u["name"] }, { "lv", lv }, { "arthur_type", arthur_type }, { "job_type", arthur_type },
					{ "hp", partnerStat(lv, Account.JOB_HP) }, { "atkp", partnerStat(lv, 100) }, { "intp", partnerStat(lv, 100) }, { "mndp", partnerStat(lv, 100) },
					{ "deck_rank", u["deck_rank"] }, { "get_fp", friend == 1 ? SOLO_FP_FRIEND : SOLO_FP }, { "comment", u["comment"] }, { "is_friend", friend },
					{ "leader_card", new Dictionary<string, object> { { "cardid", u["leader_cardid"] }, { "lv", 1 }, { "skill_lv", new List<object> { 1 } }, { "love", 0 } } },
				});
			}
			return list;
		}

		Reply TeamBattleSoloShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> arthurs = new List<object>();
			for (int t = 1; t <= CardDeck.ARTHUR_TYPE_MAX; t++)
				arthurs.Add(new Dictionary<string, object> { { "arthur_type", t }, { "partners", soloPartners(account, t) } });
			return Reply.Ok(new Dictionary<string, object> {
				{ "normal_groups", new List<object> { soloBossGroup() } }, { "event_groups", new List<object>() }, { "arthurs", arthurs },
			});
		}

		static Dictionary<string, object> partnerCard(int cardid, int lv)
		{
			return new Dictionary<string, object> { { "cardid", cardid }, { "lv", lv }, { "skill_lv", new List<object> { 1 } }, { "love", 0 } };
		}

		// A partner's deck (PartnerDeckInfo) as the client picked it: one of the account's own decks, or another player's leader
		// card with the starter cards.
		Dictionary<string, object> partnerDeck(Account account, Dictionary<string, object> select)
		{
			int userid = (int)Num(select, "userid"), type = (int)Num(select, "arthur_type"), idx = (int)Num(select, "deck_idx");
			List<object> deck = new List<object>();
			int lv = account.lv;
			if (userid == account.userid)
			{
				CardDeck d = account.Decks().Find(x => x.arthur_type == type && x.idx == idx);
				if (d != null)
					foreach (long uniqid in d.card_uniqid)
					{
						Card c = account.FindCard(uniqid);
						if (c != null) deck.Add(partnerCard(c.cardid, c.lv));
					}
			}
			else
			{
				object[] p = System.Array.Find(s_players, x => (int)x[0] == userid);
				if (p == null) return null;
				lv = (int)p[3];
				deck.Add(partnerCard((int)p[4], 1));
			}
			for (int i = 0; deck.Count < CardDeck.DECK_CARD_MAX; i++) deck.Add(partnerCard(Account.STARTER_CARDS[i % Account.STARTER_CARDS.Length], 1));
			return new Dictionary<string, object> {
				{ "userid", userid }, { "arthur_type", type }, { "job_type", type }, { "hp", partnerStat(lv, Account.JOB_HP) }, { "atkp", partnerStat(lv, 100) },
				{ "intp", partnerStat(lv, 100) }, { "mndp", partnerStat(lv, 100) }, { "avatar", new Dictionary<string, object> { { "costumeid", 0 } } }, { "deck", deck },
			};
		}

		// The partners the client picked fight beside the player; each boss of the stage drops its gold and its card.
		Reply TeamBattleSoloStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			int bossid = (int)Num(param, "bossid");
			int[] boss = soloBossRow(bossid);
			if (boss == null) return Reply.Error(ERR_GENERIC, "no such boss");
			if (account.bp < SOLO_BP) return Reply.Error(ERR_USER_NOTENOUGH_BP, "not enough BP");
			List<object> partners = new List<object>();
			account.solo_partners.Clear();
			foreach (object o in param.ContainsKey("partner_deck_selects") ? param["partner_deck_selects"] as List<object> : new List<object>())
			{
				Dictionary<string, object> deck = partnerDeck(account, (Dictionary<string, object>)o);
				if (deck == null) return Reply.Error(ERR_GENERIC, "no such partner");
				partners.Add(deck);
				if ((int)deck["userid"] != account.userid) account.solo_partners.Add(new[] { (int)deck["userid"], (int)deck["arthur_type"] });
			}
			account.bp -= SOLO_BP;
			account.solo_bossid = bossid;
			account.solo_fought.Add(bossid);
			account.solo_free_continue = 1;
			List<object> battles = new List<object>();
			foreach (int[] b in soloStage(bossid))
			{
				List<object> drops = new List<object> { reward(new[] { REWARD_GOLD, 0, b[1] }), reward(new[] { REWARD_CARD, b[3], 1 }) };
				battles.Add(new Dictionary<string, object> {
					{ "enemy_partyid", b[0] }, { "enemy_type", 1 },
					{ "drop", new List<object> { new Dictionary<string, object> { { "enemy_idx", 0 }, { "drops", drops } } } },
					{ "event_special_reward", new List<object>() },
				});
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "partner_deck", partners }, { "seed", s_random.Next(1, int.MaxValue) }, { "battles", battles },
				{ "is_unlimited_free_continue", 0 }, { "unlimited_free_continue_lv", 0 }, { "free_continue_remain", account.solo_free_continue }, { "cost_initial", -1 },
			});
		}
		// A free continue while one is left, else one paid with coins.
		Reply TeamBattleSoloContinue(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.solo_bossid == 0) return Reply.Error(ERR_BATTLE_NOT_STARTED, "no solo battle going");
			if (account.solo_free_continue > 0) account.solo_free_continue--;
			else if (!payContinue(ref account.coin, ref account.coin_free)) return Reply.Error(ERR_GENERIC, "not enough coins");
			return Reply.Ok(new Dictionary<string, object> {
				{ "coin", account.coin }, { "coin_free", account.coin_free }, { "free_continue_remain", account.solo_free_continue },
			});
		}

		// A paid continue, solo or on the battle server: CONTINUE_COIN crystals, the free ones first; false when too few.
		internal static bool payContinue(ref int coin, ref int coin_free)
		{
			if (coin + coin_free < CONTINUE_COIN) return false;
			int from_free = System.Math.Min(coin_free, CONTINUE_COIN);
			coin_free -= from_free;
			coin -= CONTINUE_COIN - from_free;
			return true;
		}

		// A cleared stage gives each of its bosses' gold, exp (levels up past 100 x level) and card, and the partners' friend points.
		Reply TeamBattleSoloEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.solo_bossid == 0) return Reply.Error(ERR_BATTLE_NOT_STARTED, "no solo battle going");
			IEnumerable<int[]> stage = soloStage(account.solo_bossid);
			account.solo_bossid = 0;
			List<object> rewards = new List<object>(), new_cards = new List<object>(), partners = new List<object>();
			if (Num(param, "is_clear") != 0)
			{
				foreach (int[] boss in stage)
				{
					account.gold += boss[1];
					rewards.Add(resultReward(new[] { REWARD_GOLD, 0, boss[1] }));
					account.addExp(boss[2]);
					rewards.Add(resultReward(new[] { REWARD_EXP, 0, boss[2] }));
					bool is_new = !account.cards.Exists(c => c.cardid == boss[3]);
					Card card = account.addCard(boss[3]);
					rewards.Add(resultReward(new[] { REWARD_CARD, boss[3], 1 }, new List<object> { card.uniqid }, is_new));
					new_cards.Add(CardInfo(account, card));
				}
				int fp = 0;
				foreach (int[] partner in account.solo_partners)
				{
					Dictionary<string, object> u = shopPlayer(account, partner[0]);
					u["arthur_type"] = partner[1];
					fp += Convert.ToInt32(u["state"]) == 3 ? SOLO_FP_FRIEND : SOLO_FP;
					partners.Add(u);
				}
				account.fp += fp;
				if (fp > 0) rewards.Add(resultReward(new[] { REWARD_FRIEND, 0, fp }));
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "result_rewards", rewards }, { "clear_rewards", new List<object>() }, { "fame_rewards", new List<object>() },
				{ "deck_cards", new List<object>() }, { "new_cards", new_cards }, { "new_stack_cards", new List<object>() },
				{ "new_items", new List<object>() }, { "partners", partners },
				{ "is_result_reward_in_present_box", 0 }, { "is_clear_reward_in_present_box", 0 }, { "is_fame_reward_in_present_box", 0 },
				{ "unlock_notice", new List<object>() }, { "user", account.UserInfo() },
			});
		}

		Reply PvpShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> { { "result", 0 }, { "pvp_point", account.pvp_point }, { "challenge", 0 } });
		}

		// The opponent: another player (not the last one met), its team of the four arthur types as strong as its level,
		// each deck its leader card with the starter cards.
		Reply PvpStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			object[][] others = System.Array.FindAll(s_players, x => (int)x[0] != account.pvp_opponent);
			object[] p = others[s_random.Next(others.Length)];
			int lv = (int)p[3];
			account.pvp_opponent = (int)p[0];
			account.pvp_type = (int)Num(param, "type");
			account.pvp_btluid = s_random.Next(1, int.MaxValue);
			List<object> decks = new List<object>();
			for (int t = 1; t <= CardDeck.ARTHUR_TYPE_MAX; t++)
			{
				List<object> cards = new List<object> { new Dictionary<string, object> { { "cardid", p[4] }, { "lv", 1 } } };
				for (int i = 0; cards.Count < CardDeck.DECK_CARD_MAX; i++) cards.Add(new Dictionary<string, object> { { "cardid", Account.STARTER_CARDS[i % Account.STARTER_CARDS.Length] }, { "lv", 1 } });
				decks.Add(new Dictionary<string, object> {
					{ "arthur_type", t }, { "job_type", t }, { "lv", lv }, { "hp", partnerStat(lv, Account.JOB_HP / 2) }, { "atkp", partnerStat(lv, 50) },
					{ "intp", partnerStat(lv, 50) }, { "mndp", partnerStat(lv, 50) },
					{ "leader_card_idx", 0 }, { "cards", cards }, { "avatars", new Dictionary<string, object> { { "costumeid", 0 } } },
				});
			}
			Dictionary<string, object> u = shopPlayer(account, (int)p[0]);
			return Reply.Ok(new Dictionary<string, object> {
				{ "result", 0 }, { "btluid", account.pvp_btluid }, { "fieldid", 1 }, { "gimmickid", 0 }, { "cost_initial", -1 },
				{ "seed", s_random.Next(1, int.MaxValue) }, { "pvp_enemy_deck", decks },
				{ "enemy_info", new Dictionary<string, object> { { "userid", p[0] }, { "name", p[1] }, { "pvp_point", account.pvp_point + lv - 10 }, { "state", u["state"] },
					{ "last_login_time", u["last_login_time"] }, { "comment", u["comment"] } } },
			});
		}

		// Points before and after: a ranked win adds, a ranked loss takes away; a free match keeps them.
		Reply PvpEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.pvp_btluid == 0 || Num(param, "btluid") != account.pvp_btluid) return Reply.Error(ERR_BATTLE_NOT_STARTED, "no such PvP battle");
			account.pvp_btluid = 0;
			int before = account.pvp_point;
			if (account.pvp_type == PVP_RANK) account.pvp_point = System.Math.Max(0, before + (Num(param, "is_win") != 0 ? PVP_POINT_WIN : -PVP_POINT_LOSE));
			return Reply.Ok(new Dictionary<string, object> { { "result", 0 }, { "bf_pvp_point", before }, { "af_pvp_point", account.pvp_point }, { "challenge", 0 } });
		}
	}
}
