// Stand-in for the game's server: the action handlers, one small function per PROTO_METHOD_NAME; add new actions to registerActions.
using System;
using System.Collections.Generic;

namespace StandInServer
{
	public sealed partial class GameServer
	{
		// SV_ERR values used below
		public const int ERR_USER_CREATE_DONE = -1000;
		public const int ERR_USER_NAME_TOOSHORT = -1010;
		public const int ERR_USER_NOTENOUGH_BP = -1041;

		/// <summary>The device uuid of the user that exists from the start (a client that saved it goes to Home).</summary>
		public const string SAVED_USER_UUID = "00000000-0000-0000-0000-000000000001";
		/// <summary>The device uuid of the other user there from the start, whose card box is full.</summary>
		public const string FULL_BOX_USER_UUID = "00000000-0000-0000-0000-000000000002";

		// The draws of the actions (seeds, finds, pulls); a test that must know its draws seeds it.
		public static Random s_random = new Random();

		void registerActions()
		{
			Actions["Connect"] = Connect;
			Actions["Ping"] = Ping;
			Actions["HomeShow"] = HomeShow;
			Actions["UserCreate"] = UserCreate;
			Actions["TutorialProgress"] = TutorialProgress;
			Actions["StoryMainStart"] = StoryMainStart;
			registerStoryActions();
			registerExploreActions();
			registerTeamActions();
			registerCardActions();
			registerBattleActions();
			registerShopActions();
			registerSystemActions();
		}

		void addSavedUser()
		{
			Account account = new Account(SAVED_USER_UUID, m_next_userid++);
			account.create("Tester", 1);
			account.lv = 5;
			account.exp = 420;
			account.ap = 12;
			// has had today's login bonus
			account.login_days = 10;
			account.bonus_day = DateTime.UtcNow.Date;
			Accounts[SAVED_USER_UUID] = account;
			// a second user, whose card box is full: a card present stays in its box
			Account full = new Account(FULL_BOX_USER_UUID, m_next_userid++);
			full.create("Veteran", 2);
			while (full.cards.Count < full.card_max) full.addCard(Account.STARTER_CARDS[full.cards.Count % Account.STARTER_CARDS.Length]);
			full.login_days = account.login_days;
			full.bonus_day = account.bonus_day;
			Accounts[FULL_BOX_USER_UUID] = full;
		}

		static Reply needUser(Account account)
		{
			return account.created ? null : Reply.Error(ERR_GENERIC, "no user yet: UserCreate first");
		}

		Reply Connect(Account account, Dictionary<string, object> param)
		{
			return Reply.Ok(new Dictionary<string, object> {
				{ "is_user", account.created ? 1 : 0 },
				{ "push_option", new Dictionary<string, object> { { "enable_flag", account.push_enable_flag } } },
				{ "revision", new List<object>() },
				{ "navi_unlock_flag", account.created ? account.naviUnlockFlag() : 0 },
				{ "cl_behavior_flag", 0 },
			});
		}

		Reply Ping(Account account, Dictionary<string, object> param)
		{
			return Reply.Ok(new Dictionary<string, object> { { "stamp", Num(param, "stamp") } });
		}

		// The first days' login bonus, one reward a day (type, reward_typeid, num: AP potion, gold, BP potion, gold,
		// friend points, gold, a card); later days each give DAILY_BONUS_GOLD.
		static readonly int[][] s_beginner_bonus = {
			new[] { REWARD_ITEM_TYPE, 1, 1 }, new[] { REWARD_GOLD, 0, 1000 }, new[] { REWARD_ITEM_TYPE, 2, 1 }, new[] { REWARD_GOLD, 0, 2000 },
			new[] { 2, 0, 50 }, new[] { REWARD_GOLD, 0, 3000 }, new[] { REWARD_CARD, 10020050, 1 },
		};
		public const int DAILY_BONUS_GOLD = 500, FIRST_QUEST_GOLD = 300;

		// The day's login bonus, once a day (UTC): the first days' one while they last, then the daily one; null when
		// today's is given already. The reward goes to the account.
		Dictionary<string, object> loginBonus(Account account)
		{
			DateTime today = DateTime.UtcNow.Date;
			if (account.bonus_day == today) return null;
			account.bonus_day = today;
			account.login_days++;
			List<object> unused = new List<object>();
			if (account.login_days <= s_beginner_bonus.Length)
			{
				int[] r = s_beginner_bonus[account.login_days - 1];
				shopGrant(account, r[0], r[1], r[2], unused, unused);
				List<object> rewards = new List<object>();
				foreach (int[] day in s_beginner_bonus) rewards.Add(new Dictionary<string, object> { { "reward", shopReward(day[0], day[1], day[2]) } });
				return new Dictionary<string, object> { { "login_bonus_beginner", new List<object> { new Dictionary<string, object> {
					{ "reward", rewards }, { "day_num", account.login_days }, { "comment", "Day " + account.login_days + " of your first week!" },
					{ "is_result_reward_in_present_box", 0 } } } } };
			}
			return new Dictionary<string, object> { { "login_bonus_daily", new List<object> { new Dictionary<string, object> {
				{ "day_num", account.login_days }, { "comment", "Welcome back!" }, { "is_result_reward_in_present_box", 0 },
				{ "reward", shopGrant(account, REWARD_GOLD, 0, DAILY_BONUS_GOLD, unused, unused) } } } } };
		}

		// The home banners (type 1, home): the gacha's, whose tap goes to the gacha, and the notices' web page.
		List<object> homeBanners()
		{
			List<object> list = new List<object>();
			foreach (string open in new[] { "gacha", BaseUrl + WEB_ROOT + "/info" })
				list.Add(new Dictionary<string, object> {
					{ "home_banner_type", 1 }, { "image_url", BaseUrl + RESOURCE_ROOT + "/banner/Banner" + (list.Count + 1) + ".png" },
					{ "open_url", open }, { "infomation", new List<object>() } });
			return list;
		}

		Reply HomeShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			// No friend point rewards: the client leaves that list out.
			Dictionary<string, object> home = loginBonus(account) ?? new Dictionary<string, object>();
			// the quest a first login clears, told once, its reward given
			if (account.login_days == 1 && !account.first_quest_told)
			{
				account.first_quest_told = true;
				List<object> unused = new List<object>();
				home["quests"] = new List<object> { new Dictionary<string, object> { { "clear_quest", new List<object> { new Dictionary<string, object> {
					{ "questid", 1 }, { "reward", new List<object> { shopGrant(account, REWARD_GOLD, 0, FIRST_QUEST_GOLD, unused, unused) } }, { "feature_flag", 0 },
					{ "title", "First steps" }, { "description", "Log in for the first time." },
					{ "clear_comment", new List<object> { "You made it!", "Here is some gold for the road." } } } } } } };
			}
			home["banners"] = homeBanners();
			home["user"] = account.UserInfo();
			home["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			home["background"] = 1;
			home["purchase_bonus_end_time"] = 0;
			return Reply.Ok(home);
		}

		Reply UserCreate(Account account, Dictionary<string, object> param)
		{
			if (account.created) return Reply.Error(ERR_USER_CREATE_DONE, "this device already has a user");
			string name = Str(param, "name");
			if (string.IsNullOrWhiteSpace(name)) return Reply.Error(ERR_USER_NAME_TOOSHORT, "enter a name");
			account.create(name.Trim(), (sbyte)Num(param, "arthur_type", 1));
			return Reply.Ok(new Dictionary<string, object> { { "user", account.UserInfo() } });
		}

		Reply TutorialProgress(Account account, Dictionary<string, object> param)
		{
			account.tutorial_step = (int)Num(param, "stepid");
			return Reply.Ok(null);
		}

		Reply StoryMainStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			account.story_mainid = (int)Num(param, "story_mainid");
			int hp = Account.JOB_HP;
			// cost_initial -1: the battle keeps its own starting cost.
			return Reply.Ok(new Dictionary<string, object> {
				{ "seed", s_random.Next(1, int.MaxValue) },
				{ "hp", hp },
				{ "hp_max", hp },
				{ "cost_initial", -1 },
			});
		}
	}
}
