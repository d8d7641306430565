// Stand-in for the game's server: the story actions (main and side story lists, start and end of a story).
using System.Collections.Generic;

namespace StandInServer
{
	public sealed partial class Account
	{
		// Story ids cleared by this user (state_flag bit 1); every listed story is released (bit 0).
		public readonly HashSet<int> story_main_cleared = new HashSet<int> { 1 };
		public readonly HashSet<int> story_sub_cleared = new HashSet<int>();
		public int story_subid;
	}

	public sealed partial class GameServer
	{
		// The story catalogue: main chapters (section id, title, story ids) and one side story type (type 1, a card's chapter).
		static readonly object[][] MAIN_SECTIONS = { new object[] { 1, "Chapter 1", new[] { 1, 2 } } };
		static readonly object[][] SUB_SECTIONS = { new object[] { 1, "Knight", new[] { 10000001 } } };
		const int SUB_TYPE = 1;
		const int SUB_CARDID = 10010010;
		// SV_ERR value of a story, explore or team battle start refused for a full card box
		public const int ERR_CARD_SIZE_OVER = -2900;

		void registerStoryActions()
		{
			Actions["StoryMainShow"] = StoryMainShow;
			Actions["StoryMainEnd"] = StoryMainEnd;
			Actions["StorySubShow"] = StorySubShow;
			Actions["StorySubStart"] = StorySubStart;
			Actions["StorySubEnd"] = StorySubEnd;
		}

		static int storyFlag(HashSet<int> cleared, int id)
		{
			return cleared.Contains(id) ? 3 : 1;
		}

		// 1 while a listed main (or side) story is not cleared.
		internal static int storyNew(HashSet<int> cleared, bool main)
		{
			foreach (object[] s in main ? MAIN_SECTIONS : SUB_SECTIONS)
				foreach (int id in (int[])s[2]) if (!cleared.Contains(id)) return 1;
			return 0;
		}

		// A story, an explore run or a team battle starts only with room for one more card in the box (the client's IsCardSizeCheck: card_max <= card_num is full).
		static Reply needCardRoom(Account account)
		{
			return account.cardsFit(1) ? null : Reply.Error(ERR_CARD_SIZE_OVER, "the card box is full");
		}

		Reply StoryMainShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> sections = new List<object>();
			foreach (object[] s in MAIN_SECTIONS)
			{
				List<object> stories = new List<object>();
				foreach (int id in (int[])s[2])
				{
					stories.Add(new Dictionary<string, object> {
						{ "story_mainid", id }, { "state_flag", storyFlag(account.story_main_cleared, id) },
						{ "title", "Story " + id }, { "unlock_text", string.Empty }, { "reward_type_flag", 0 },
					});
				}
				sections.Add(new Dictionary<string, object> { { "story_main_sectionid", s[0] }, { "section_title", s[1] }, { "stories", stories } });
			}
			return Reply.Ok(new Dictionary<string, object> { { "sections", sections } });
		}

		// The first clear of a story gives a little gold, shown on its result.
		Dictionary<string, object> storyEnd(Account account, HashSet<int> cleared, int id, bool is_clear)
		{
			List<object> rewards = new List<object>();
			if (is_clear && cleared.Add(id))
			{
				account.gold += 100;
				rewards.Add(resultReward(new[] { REWARD_GOLD, 0, 100 }));
			}
			return new Dictionary<string, object> { { "user", account.UserInfo() }, { "clear_rewards", rewards } };
		}

		Reply StoryMainEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(storyEnd(account, account.story_main_cleared, account.story_mainid, Num(param, "is_clear") != 0));
		}

		Reply StorySubShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> sections = new List<object>();
			foreach (object[] s in SUB_SECTIONS)
			{
				List<object> stories = new List<object>();
				foreach (int id in (int[])s[2])
				{
					stories.Add(new Dictionary<string, object> {
						{ "story_subid", id }, { "cardid", SUB_CARDID }, { "state_flag", storyFlag(account.story_sub_cleared, id) },
						{ "title", "Side story " + id }, { "unlock_text", string.Empty }, { "unlock_base_cardid", SUB_CARDID },
						{ "feature_reward", new Dictionary<string, object> { { "type", 0 }, { "num", 0 }, { "reward_typeid", 0 } } },
					});
				}
				sections.Add(new Dictionary<string, object> { { "story_sub_sectionid", s[0] }, { "section_title", s[1] }, { "stories", stories } });
			}
			List<object> types = new List<object> { new Dictionary<string, object> { { "type", SUB_TYPE }, { "sections", sections } } };
			return Reply.Ok(new Dictionary<string, object> { { "types", types } });
		}

		Reply StorySubStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			account.story_subid = (int)Num(param, "story_subid");
			return Reply.Ok(new Dictionary<string, object> {
				{ "seed", s_random.Next(1, int.MaxValue) }, { "hp", Account.JOB_HP }, { "hp_max", Account.JOB_HP }, { "cost_initial", -1 },
			});
		}

		Reply StorySubEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(storyEnd(account, account.story_sub_cleared, account.story_subid, Num(param, "is_clear") != 0));
		}
	}
}
