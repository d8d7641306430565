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

		/// <summary>The device uuid of the user that exists from the start (a client that saved it goes to Home).</summary>
		public const string SAVED_USER_UUID = "00000000-0000-0000-0000-000000000001";

		static readonly Random s_random = new Random();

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
			Accounts[SAVED_USER_UUID] = account;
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

		Reply HomeShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			// No login bonus, quests, banners or friend points: the client leaves those lists out.
			return Reply.Ok(new Dictionary<string, object> {
				{ "user", account.UserInfo() },
				{ "server_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
				{ "background", 1 },
				{ "purchase_bonus_end_time", 0 },
			});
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
			Reply no = needUser(account);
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
