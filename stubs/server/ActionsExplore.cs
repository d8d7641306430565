// Stand-in for the game's server: the explore actions (a run's events when it starts, its rewards when it ends).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
	public sealed partial class Account
	{
		// The rewards of the run in progress (type, reward_typeid, num), given at its end; null when no run is going.
		public List<int[]> explore_rewards;

		public Card addCard(int cardid)
		{
			Card c = new Card { uniqid = m_next_uniqid++, cardid = cardid };
			cards.Add(c);
			return c;
		}
	}

	public sealed partial class GameServer
	{
		public const int ERR_EXPLORE_NOT_STARTED = -1;
		public const int EXPLORE_AP = 1;
		// REWARD_TYPE values
		const int REWARD_GOLD = 0, REWARD_ITEM = 3, REWARD_EXP = 4, REWARD_BP = 5, REWARD_CARD = 6;
		// The one stage: id, name, map (Container/explore/explore_stage_map.csv), floor.
		const int EXPLORE_STAGEID = 1, EXPLORE_MAPID = 1;

		void registerExploreActions()
		{
			Actions["ExploreStart"] = ExploreStart;
			Actions["ExploreEnd"] = ExploreEnd;
		}

		static Dictionary<string, object> reward(int[] r)
		{
			return new Dictionary<string, object> { { "type", r[0] }, { "reward_typeid", r[1] }, { "num", r[2] } };
		}

		// A result line (ResultRewardInfo) of one reward: the new cards' uniqids, whether the card is new.
		static Dictionary<string, object> resultReward(int[] r, List<object> uniqids = null, bool is_new = false)
		{
			return new Dictionary<string, object> { { "reward", reward(r) }, { "uniqid", uniqids ?? new List<object>() }, { "is_new", is_new ? 1 : 0 } };
		}

		// What a symbol can hold, by weight: gold, exp, BP, an item, a card.
		static readonly int[,] EXPLORE_FINDS = { { REWARD_GOLD, 4 }, { REWARD_EXP, 3 }, { REWARD_BP, 1 }, { REWARD_ITEM, 2 }, { REWARD_CARD, 1 } };
		const int EXPLORE_SYMBOL_EVENTS = 3;

		// One symbol's find, drawn by weight; gold and exp grow with the user's level and a rare floor (floor rarity 1 of
		// Container/explore/explore_stage_map.csv), a card is one of the master data no rarer than the floor allows.
		static int[] exploreFind(Account account, int floor_rarity)
		{
			int total = 0;
			for (int i = 0; i < EXPLORE_FINDS.GetLength(0); i++) total += EXPLORE_FINDS[i, 1];
			int pick = s_random.Next(total), type = 0;
			for (int i = 0; i < EXPLORE_FINDS.GetLength(0); i++)
				if ((pick -= EXPLORE_FINDS[i, 1]) < 0) { type = EXPLORE_FINDS[i, 0]; break; }
			switch (type)
			{
			case REWARD_GOLD: return new[] { REWARD_GOLD, 0, 100 * account.lv * (1 + floor_rarity) };
			case REWARD_EXP: return new[] { REWARD_EXP, 0, 20 * account.lv * (1 + floor_rarity) };
			case REWARD_BP: return new[] { REWARD_BP, 0, 1 };
			case REWARD_ITEM: return new[] { REWARD_ITEM, Account.STARTER_ITEMS[s_random.Next(Account.STARTER_ITEMS.GetLength(0)), 0], 1 + floor_rarity };
			}
			List<int> cards = CardMaster.AllCardIds().Where(id => CardMaster.Get(id).rarity <= 1 + 2 * floor_rarity).ToList();
			return new[] { REWARD_CARD, cards[s_random.Next(cards.Count)], 1 };
		}

		// A run: symbol events (a find each), then a treasure box of gold the deck's leader talks over. Costs AP; one run in
		// four is on the stage's rare floor, one symbol event longer.
		Reply ExploreStart(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account) ?? needCardRoom(account);
			if (no != null) return no;
			if (account.ap < EXPLORE_AP) return Reply.Error(ERR_GENERIC, "not enough AP");
			account.ap -= EXPLORE_AP;
			long arthur_type = Num(param, "arthur_type", account.arthur_type), deck_idx = Num(param, "deck_idx");
			CardDeck deck = account.Decks().Find(d => d.arthur_type == arthur_type && d.idx == deck_idx);
			Card leader = (deck != null ? account.FindCard(deck.card_uniqid[deck.leader_card_idx]) : null) ?? account.leaderCard();
			int floor_rarity = s_random.Next(4) == 0 ? 1 : 0;
			account.explore_rewards = new List<int[]>();
			List<object> events = new List<object>();
			for (int e = 0; e < EXPLORE_SYMBOL_EVENTS + floor_rarity; e++)
			{
				int[] find = exploreFind(account, floor_rarity);
				account.explore_rewards.Add(find);
				events.Add(new Dictionary<string, object> { { "symbols", new List<object> { new Dictionary<string, object> { { "reward", new List<object> { reward(find) } } } } } });
			}
			int[] gold = { REWARD_GOLD, 0, 300 * account.lv * (1 + floor_rarity) };
			account.explore_rewards.Add(gold);
			events.Add(new Dictionary<string, object> { { "treasureboxes", new List<object> { new Dictionary<string, object> {
				{ "reward", new List<object> { reward(gold) } }, { "talk_cardid", leader != null ? leader.cardid : 0 }, { "is_rare", floor_rarity } } } } });
			return Reply.Ok(new Dictionary<string, object> {
				{ "ap", account.ap }, { "ap_max", account.ap_max }, { "ap_next_sec", account.ap_points.nextSec() },
				{ "arthur_type", arthur_type },
				{ "leader_cardid", leader != null ? leader.cardid : 0 },
				{ "floor_rarity", floor_rarity },
				{ "stage", new Dictionary<string, object> {
					{ "explore_stageid", EXPLORE_STAGEID }, { "stage_name", "Meadow" }, { "stage_mapid", EXPLORE_MAPID },
					{ "stage_type", 0 }, { "state_flag", 1 }, { "limit_sec", 0 },
					{ "floors", new List<object> { new Dictionary<string, object> { { "explore_floorid", 1 }, { "floor_name", "Meadow 1" } } } } } },
				{ "avatar", new Dictionary<string, object> { { "costumeid", 0 } } },
				{ "events", events },
			});
		}

		// Gives the run's rewards: gold, exp, BP, items, cards (new: one the user had not).
		Reply ExploreEnd(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			if (account.explore_rewards == null) return Reply.Error(ERR_EXPLORE_NOT_STARTED, "no explore run to end");
			List<object> results = new List<object>();
			List<object> new_items = new List<object>();
			List<object> new_cards = new List<object>();
			foreach (int[] r in account.explore_rewards)
			{
				List<object> uniqids = new List<object>();
				bool is_new = r[0] == REWARD_CARD && !account.cards.Exists(c => c.cardid == r[1]);
				if (r[0] == REWARD_GOLD) account.gold += r[2];
				else if (r[0] == REWARD_EXP) account.addExp(r[2]);
				else if (r[0] == REWARD_BP) account.bp = Math.Min(account.bp_max, account.bp + r[2]);
				else if (r[0] == REWARD_ITEM)
				{
					Item it = account.items.Find(i => i.itemid == r[1]);
					if (it == null) account.items.Add(it = new Item { itemid = r[1] });
					it.num += r[2];
					new_items.Add(new Dictionary<string, object> { { "itemid", it.itemid }, { "num", it.num }, { "limit_time", 0 },
						{ "exchange", new Dictionary<string, object> { { "eventid", 0 }, { "reward", reward(new[] { 0, 0, 0 }) } } } });
				}
				else if (r[0] == REWARD_CARD)
				{
					Card c = account.addCard(r[1]);
					uniqids.Add(c.uniqid);
					new_cards.Add(CardInfo(account, c));
				}
				results.Add(resultReward(r, uniqids, is_new));
			}
			account.explore_rewards = null;
			return Reply.Ok(new Dictionary<string, object> {
				{ "result_rewards", results },
				{ "new_cards", new_cards },
				{ "new_items", new_items },
				{ "is_result_reward_in_present_box", 0 },
				{ "user", account.UserInfo() },
			});
		}
	}
}
