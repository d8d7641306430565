// Stand-in for the game's server: the local-battle actions (solo boss battle, its continue and end; PvP against an NPC team).
using System.Collections.Generic;

namespace StandInServer
{
	public sealed partial class Account
	{
		// The solo boss battle in progress (its boss id), 0 when none; its continues left.
		public int solo_bossid;
		public int solo_free_continue = 1;
		public int pvp_point = 10;				// rank 3 of Container/pvp/pvp_rank.csv (a point a star, 5 a rank)
		public int pvp_btluid;
	}

	public sealed partial class GameServer
	{
		public const int ERR_BATTLE_NOT_STARTED = -1;
		public const int SOLO_BOSSID = 1, SOLO_BOSSID_HARD = 2, SOLO_BP = 1, SOLO_GOLD = 300, CONTINUE_COIN = 5;
		public const int PVP_POINT_WIN = 1, PVP_POINT_LOSE = 1;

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
		static Dictionary<string, object> soloBoss(int bossid, string difficulty)
		{
			return new Dictionary<string, object> {
				{ "bossid", bossid }, { "is_only_my_deck", 0 }, { "arthur_limit", 0 }, { "difficulty", difficulty }, { "bp_use", SOLO_BP },
				{ "is_continue", 1 }, { "bg_num", 1 }, { "pictid", 1 }, { "state", 1 }, { "hint", string.Empty },
				{ "reward_cardids", new List<object>() }, { "is_model", 0 }, { "user_buff_id", new List<object>() },
				{ "unlock_expire_time", 0 }, { "enemy_partyid", bossid }, { "pickup_cardid", new List<object>() },
			};
		}

		static Dictionary<string, object> soloBossGroup()
		{
			return new Dictionary<string, object> {
				{ "boss_groupid", 1 }, { "stage_type", 0 }, { "name", "Goblin" }, { "appear_end", 0 },
				{ "bosses", new List<object> { soloBoss(SOLO_BOSSID, "Normal"), soloBoss(SOLO_BOSSID_HARD, "Nightmare") } },
			};
		}

		Reply TeamBattleSoloShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "normal_groups", new List<object> { soloBossGroup() } }, { "event_groups", new List<object>() }, { "arthurs", new List<object>() },
			});
		}

		// The deck of a computer partner: ten of the starter cards.
		static List<object> partnerDeck()
		{
			List<object> deck = new List<object>();
			for (int i = 0; i < 10; i++)
				deck.Add(new Dictionary<string, object> { { "cardid", Account.STARTER_CARDS[i % Account.STARTER_CARDS.Length] }, { "lv", 1 }, { "skill_lv", new List<object> { 1 } }, { "love", 0 } });
			return deck;
		}

		// The three partners fighting beside the player: the arthur types other than the deck's.
		Reply TeamBattleSoloStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int bossid = (int)Num(param, "bossid");
			if (bossid != SOLO_BOSSID && bossid != SOLO_BOSSID_HARD) return Reply.Error(ERR_GENERIC, "no such boss");
			if (account.bp < SOLO_BP) return Reply.Error(ERR_GENERIC, "not enough BP");
			account.bp -= SOLO_BP;
			account.solo_bossid = bossid;
			account.solo_free_continue = 1;
			long own = Num(param, "deck_arthur_type", 1);
			List<object> partners = new List<object>();
			for (int t = 1; t <= 4; t++)
			{
				if (t == own) continue;
				partners.Add(new Dictionary<string, object> {
					{ "userid", account.userid }, { "arthur_type", t }, { "job_type", 0 }, { "hp", Account.JOB_HP }, { "atkp", 100 }, { "intp", 100 }, { "mndp", 100 },
					{ "avatar", new Dictionary<string, object> { { "costumeid", 0 } } }, { "deck", partnerDeck() },
				});
			}
			Dictionary<string, object> gold = new Dictionary<string, object> { { "type", REWARD_GOLD }, { "reward_typeid", 0 }, { "num", SOLO_GOLD } };
			List<object> battles = new List<object> { new Dictionary<string, object> {
				{ "enemy_partyid", bossid }, { "enemy_type", 1 },
				{ "drop", new List<object> { new Dictionary<string, object> { { "enemy_idx", 0 }, { "drops", new List<object> { gold } } } } },
				{ "event_special_reward", new List<object>() },
			} };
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
			else if (account.coin + account.coin_free < CONTINUE_COIN) return Reply.Error(ERR_GENERIC, "not enough coins");
			else
			{
				int from_free = System.Math.Min(account.coin_free, CONTINUE_COIN);
				account.coin_free -= from_free;
				account.coin -= CONTINUE_COIN - from_free;
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "coin", account.coin }, { "coin_free", account.coin_free }, { "free_continue_remain", account.solo_free_continue },
			});
		}

		// A cleared battle gives its gold drop.
		Reply TeamBattleSoloEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.solo_bossid == 0) return Reply.Error(ERR_BATTLE_NOT_STARTED, "no solo battle going");
			account.solo_bossid = 0;
			List<object> rewards = new List<object>();
			if (Num(param, "is_clear") != 0)
			{
				account.gold += SOLO_GOLD;
				rewards.Add(new Dictionary<string, object> { { "reward", reward(new[] { REWARD_GOLD, 0, SOLO_GOLD }) }, { "uniqid", new List<object>() }, { "is_new", 0 } });
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "result_rewards", rewards }, { "clear_rewards", new List<object>() }, { "fame_rewards", new List<object>() },
				{ "deck_cards", new List<object>() }, { "new_cards", new List<object>() }, { "new_stack_cards", new List<object>() },
				{ "new_items", new List<object>() }, { "partners", new List<object>() },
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

		// An NPC team of the four arthur types with starter-card decks.
		Reply PvpStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			account.pvp_btluid = s_random.Next(1, int.MaxValue);
			List<object> decks = new List<object>();
			for (int t = 1; t <= 4; t++)
			{
				List<object> cards = new List<object>();
				for (int i = 0; i < 10; i++) cards.Add(new Dictionary<string, object> { { "cardid", Account.STARTER_CARDS[i % Account.STARTER_CARDS.Length] }, { "lv", 1 } });
				decks.Add(new Dictionary<string, object> {
					{ "arthur_type", t }, { "job_type", 0 }, { "lv", 1 }, { "hp", Account.JOB_HP / 2 }, { "atkp", 50 }, { "intp", 50 }, { "mndp", 50 },
					{ "leader_card_idx", 0 }, { "cards", cards }, { "avatars", new Dictionary<string, object> { { "costumeid", 0 } } },
				});
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "result", 0 }, { "btluid", account.pvp_btluid }, { "fieldid", 1 }, { "gimmickid", 0 }, { "cost_initial", -1 },
				{ "seed", s_random.Next(1, int.MaxValue) }, { "pvp_enemy_deck", decks },
				{ "enemy_info", new Dictionary<string, object> { { "userid", 0 }, { "name", "NPC" }, { "pvp_point", account.pvp_point }, { "state", 0 }, { "last_login_time", 0 }, { "comment", string.Empty } } },
			});
		}

		// Points before and after: a win adds, a loss takes away.
		Reply PvpEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.pvp_btluid == 0 || Num(param, "btluid") != account.pvp_btluid) return Reply.Error(ERR_BATTLE_NOT_STARTED, "no such PvP battle");
			account.pvp_btluid = 0;
			int before = account.pvp_point;
			account.pvp_point = System.Math.Max(0, before + (Num(param, "is_win") != 0 ? PVP_POINT_WIN : -PVP_POINT_LOSE));
			return Reply.Ok(new Dictionary<string, object> { { "result", 0 }, { "bf_pvp_point", before }, { "af_pvp_point", account.pvp_point }, { "challenge", 0 } });
		}
	}
}
