// Stand-in for the game's server: the gacha, item, shop, present, mission, friend, profile, costume and option actions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
	public sealed partial class Account
	{
		// Gacha plays by gacha id (the play counts the list shows).
		public readonly Dictionary<int, int> gacha_plays = new Dictionary<int, int>();
		// Item shop buys by lineup id (the stock the list shows).
		public readonly Dictionary<int, int> shop_buys = new Dictionary<int, int>();
		// The present box: each is { presentid, reward type, reward_typeid, num, the time it came }, with its comment;
		// a present is kept in the box for PresentDays days from the time it came.
		public const int PresentDays = 30;
		public readonly List<long[]> presents = new List<long[]> {
			new long[] { 1, GameServer.REWARD_ITEM_TYPE, 1, 2, DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
			new long[] { 2, 0, 0, 1000, DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
			new long[] { 3, 6, 10020050, 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
		};
		public readonly Dictionary<long, string> present_comments = new Dictionary<long, string> {
			{ 1, "Welcome gift" }, { 2, "Starter gold" }, { 3, "A new companion" },
		};
		public readonly List<long[]> present_history = new List<long[]>();
		public int presents_received;
		// Missions whose reward was taken; whether the list was shown.
		public readonly HashSet<int> missions_rewarded = new HashSet<int>();
		public bool missions_seen;
		// Friend states by user id: 1 asked by us, 2 asking us, 3 friends.
		public readonly Dictionary<int, int> friend_states = new Dictionary<int, int> { { 900002, 2 }, { 900003, 3 } };
		public int card_max_extend, friend_max_extend;
		// whether n more cards fit in the card box (a full box takes none)
		public bool cardsFit(long n) { return cards.Count + n <= card_max; }
		public int push_enable_flag = 1;
		public readonly Dictionary<int, int> costume_by_arthur = new Dictionary<int, int>();
	}

	public sealed partial class GameServer
	{
		// SV_ERR values used below
		public const int ERR_USER_NOTENOUGH_COIN = -1060;
		public const int ERR_ITEM_NOT_HAVE = -1200;
		public const int ERR_ITEM_SHOP_LINEUP_BUY_LIMIT_OVER_FOR_DAY = -3601;
		public const int ERR_FRIEND_NOT_FOUND = ERR_GENERIC;
		public const int ERR_INVITECODE_NOT_FOUND = -601;
		// REWARD_TYPE values (0 gold, 1 coin, 2 fp, 3 item, 6 card)
		public const int REWARD_ITEM_TYPE = 3;
		// PAY_TYPE values
		const int PAY_COIN = 1, PAY_FP = 2;
		// friend points a friend gacha draw costs (the notices count the draws the user's points pay for)
		public const int FRIEND_GACHA_FP = 10;
		// COIN_USE_TYPE values and how many slots one extension adds (Const.COIN_USE_*)
		const int COIN_USE_AP = 1, COIN_USE_BP = 2, COIN_USE_CARD_MAX = 3, COIN_USE_FRIEND_MAX = 4, EXTEND_NUM = 5;

		// The gachas: id, group, gacha_type (2 premium, 4 friend), pay_type, price a draw, most draws a play (1 single; more:
		// as many as the user can pay, as GachaCalculator.PossibleExecutionNum counts them), order, name. One card a draw.
		static readonly object[][] s_gachas = {
			new object[] { 1, 1, 2, PAY_COIN, 5, 1, 1, "Premium draw" },
			new object[] { 2, 1, 2, PAY_COIN, 5, 10, 1, "Premium draws" },
			new object[] { 3, 2, 4, PAY_FP, FRIEND_GACHA_FP, 10, 2, "Friend draws" },
		};
		// The item shop: lineup id, item id, items, price in crystals, stock (0 unlimited), name.
		static readonly object[][] s_lineups = {
			new object[] { 1, 1, 1, 3, 0, "AP potion" },
			new object[] { 2, 2, 1, 3, 2, "BP potion (2 left a day)" },
		};
		// The missions: id, title, counter (0 always, 1 gacha plays, 2 presents received), needed, reward type, typeid, num.
		static readonly object[][] s_missions = {
			new object[] { 1, "Log in", 0, 1, 1, 0, 5 },
			new object[] { 2, "Draw a gacha", 1, 1, 3, 1, 1 },
			new object[] { 3, "Receive a present", 2, 1, 0, 0, 500 },
		};
		// Other players: userid, name, inviteid, lv, leader card.
		static readonly object[][] s_players = {
			new object[] { 900001, "Alto", "npc000001", 8, 10010010 },
			new object[] { 900002, "Bree", "npc000002", 12, 10020010 },
			new object[] { 900003, "Cid", "npc000003", 20, 10020050 },
		};
		// the costumes on offer; 0 is the class's own look, which CostumeSet always takes back
		static readonly int[] s_costumes = { 1, 2 };
		// Items that are the key of an event, exchanged for its reward: item id, event id, reward type, reward_typeid, num
		// (the boss key for a draw ticket).
		static readonly int[][] s_exchanges = { new[] { 4, 1, REWARD_ITEM_TYPE, 3, 1 } };

		void registerShopActions()
		{
			Actions["GachaShow"] = GachaShow;
			Actions["GachaPlay"] = GachaPlay;
			Actions["ItemShow"] = ItemShow;
			Actions["ItemUse"] = ItemUse;
			Actions["ItemShopShow"] = ItemShopShow;
			Actions["ItemShopBuy"] = ItemShopBuy;
			Actions["CoinUse"] = CoinUse;
			Actions["PresentBoxShow"] = PresentBoxShow;
			Actions["PresentBoxRecv"] = PresentBoxRecv;
			Actions["PresentBoxMultiRecv"] = PresentBoxMultiRecv;
			Actions["MissionShow"] = MissionShow;
			Actions["MissionReward"] = MissionReward;
			Actions["FriendShow"] = FriendShow;
			Actions["FriendSearch"] = FriendSearch;
			Actions["FriendRequest"] = FriendRequest;
			Actions["FriendAgree"] = FriendAgree;
			Actions["FriendRemove"] = FriendRemove;
			Actions["FriendReject"] = FriendReject;
			Actions["UserProfileShow"] = UserProfileShow;
			Actions["UserSetName"] = UserSetName;
			Actions["UserSetComment"] = UserSetComment;
			Actions["CostumeShow"] = CostumeShow;
			Actions["CostumeSet"] = CostumeSet;
			Actions["NaviSelect"] = NaviSelect;
			Actions["ShowPushOption"] = ShowPushOption;
			Actions["UpdPushOption"] = UpdPushOption;
			Actions["GooglePlayPurchaseProductShow"] = GooglePlayPurchaseProductShow;
		}

		#region shared pieces
		static Dictionary<string, object> shopReward(long type, long typeid, long num)
		{
			return new Dictionary<string, object> { { "type", type }, { "reward_typeid", typeid }, { "num", num } };
		}

		static Dictionary<string, object> shopItem(Item it)
		{
			int[] ex = Array.Find(s_exchanges, x => x[0] == it.itemid);
			return new Dictionary<string, object> {
				{ "itemid", it.itemid }, { "num", it.num }, { "limit_time", 0 },
				{ "exchange", new Dictionary<string, object> { { "eventid", ex != null ? ex[1] : 0 }, { "reward", ex != null ? shopReward(ex[2], ex[3], ex[4]) : shopReward(0, 0, 0) } } } };
		}

		static Item shopAddItem(Account a, int itemid, int num)
		{
			Item it = a.items.Find(i => i.itemid == itemid);
			if (it == null) a.items.Add(it = new Item { itemid = itemid });
			it.num += num;
			return it;
		}

		// Takes crystals, the free ones first; false when there are not enough.
		static bool shopPayCoin(Account a, int price)
		{
			if (a.coin + a.coin_free < price) return false;
			int from_free = Math.Min(a.coin_free, price);
			a.coin_free -= from_free;
			a.coin -= price - from_free;
			return true;
		}

		// Gives one reward; the result line (ResultRewardInfo) with the new card's uniqid; new cards and items go to the lists.
		static Dictionary<string, object> shopGrant(Account a, long type, long typeid, long num, List<object> new_cards, List<object> new_items)
		{
			List<object> uniqids = new List<object>();
			switch (type)
			{
			case REWARD_GOLD: a.gold += (int)num; break;
			case 1: a.coin_free += (int)num; break;
			case 2: a.fp += (int)num; break;
			case REWARD_ITEM_TYPE: new_items.Add(shopItem(shopAddItem(a, (int)typeid, (int)num))); break;
			case REWARD_CARD:
				for (int i = 0; i < num; i++)
				{
					Card c = a.addCard((int)typeid);
					uniqids.Add(c.uniqid);
					new_cards.Add(CardInfo(a, c));
				}
				break;
			}
			return new Dictionary<string, object> { { "reward", shopReward(type, typeid, num) }, { "uniqid", uniqids }, { "is_new", uniqids.Count > 0 ? 1 : 0 } };
		}
		#endregion

		#region gacha
		List<object> gachaList(Account a)
		{
			List<object> list = new List<object>();
			foreach (object[] g in s_gachas)
			{
				int played;
				a.gacha_plays.TryGetValue((int)g[0], out played);
				list.Add(new Dictionary<string, object> {
					{ "gachaid", g[0] }, { "groupid", g[1] }, { "gacha_type", g[2] }, { "pay_type", g[3] }, { "pay_typeid", 0 },
					{ "price", g[4] }, { "card_num", 1 }, { "card_num_max", g[5] }, { "order_num", g[6] }, { "gacha_name", g[7] },
					{ "buymsg", g[7] + "?" }, { "arthur_type", 0 }, { "play_count", played }, { "play_count_priority_price", 0 },
					{ "play_count_max", 0 }, { "is_stepup_price", 0 }, { "is_daily_first", 0 }, { "box_now", 0 }, { "box_max", 0 },
					{ "is_enable_box_reset", 0 } });
			}
			return list;
		}

		Reply GachaShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "gacha_list", gachaList(account) },
				{ "banners", new List<object> { new Dictionary<string, object> {
					{ "home_banner_type", 0 }, { "image_url", BaseUrl + RESOURCE_ROOT + "/banner/gacha.png" }, { "open_url", BaseUrl + WEB_ROOT + "/gacha" },
					{ "infomation", new List<object> { "Draw new companions." } } } } },
			});
		}

		// Pays the price of each draw, then draws one card each from the card master data; a card the user had not is new.
		Reply GachaPlay(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			object[] g = Array.Find(s_gachas, x => (int)x[0] == Num(param, "gachaid"));
			if (g == null) return Reply.Error(ERR_GENERIC, "no such gacha");
			int price = (int)g[4];
			int have = (int)g[3] == PAY_COIN ? account.coin + account.coin_free : account.fp;
			int draws = Math.Max(1, Math.Min(have / price, (int)g[5]));
			if (have < price) return Reply.Error((int)g[3] == PAY_COIN ? ERR_USER_NOTENOUGH_COIN : ERR_GENERIC, "not enough to pay");
			if ((int)g[3] == PAY_COIN) shopPayCoin(account, draws * price);
			else account.fp -= draws * price;
			int played;
			account.gacha_plays.TryGetValue((int)g[0], out played);
			account.gacha_plays[(int)g[0]] = played + draws;
			List<object> cards = new List<object>(), rewards = new List<object>(), expectancy = new List<object>();
			int[] pool = CardMaster.AllCardIds().ToArray();
			for (int i = 0; i < draws; i++)
			{
				int cardid = pool[s_random.Next(pool.Length)];
				bool is_new = !account.cards.Exists(c => c.cardid == cardid);
				Dictionary<string, object> got = shopGrant(account, REWARD_CARD, cardid, 1, cards, cards);
				got["is_new"] = is_new ? 1 : 0;
				rewards.Add(got);
				expectancy.Add(0);
			}
			Item none = new Item();
			return Reply.Ok(new Dictionary<string, object> {
				{ "expectancy", expectancy },
				{ "cards", cards },
				{ "rewards", rewards },
				{ "gacha_list", gachaList(account) },
				{ "is_reward_in_present_box", 0 },
				{ "user", account.UserInfo() },
				{ "item", shopItem(none) },
			});
		}
		#endregion

		#region items and the item shop
		Reply ItemShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> items = new List<object>();
			foreach (Item it in account.items) if (it.num > 0) items.Add(shopItem(it));
			return Reply.Ok(new Dictionary<string, object> { { "items", items } });
		}

		// Item 1 fills AP, item 2 fills BP (item.csv AP_HEAL / BP_HEAL).
		Reply ItemUse(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			Item it = account.items.Find(i => i.itemid == Num(param, "itemid"));
			if (it == null || it.num <= 0) return Reply.Error(ERR_ITEM_NOT_HAVE, "you have no such item");
			it.num--;
			if (it.itemid == 1) account.ap = account.ap_max;
			else if (it.itemid == 2) account.bp = account.bp_max;
			return Reply.Ok(new Dictionary<string, object> {
				{ "ap", account.ap }, { "ap_max", account.ap_max }, { "ap_next_sec", account.ap_points.nextSec() },
				{ "bp", account.bp }, { "bp_max", account.bp_max }, { "bp_next_sec", account.bp_points.nextSec() },
				{ "item", shopItem(it) },
			});
		}

		Reply ItemShopShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> lineup = new List<object>();
			foreach (object[] l in s_lineups)
			{
				int bought;
				account.shop_buys.TryGetValue((int)l[0], out bought);
				int stock = (int)l[4];
				lineup.Add(new Dictionary<string, object> {
					{ "item_shop_lineupid", l[0] }, { "pictid", l[1] }, { "lineup_name", l[5] }, { "price", l[3] },
					{ "stock_num", stock }, { "stock_remain_num", Math.Max(0, stock - bought) }, { "stock_type", stock != 0 ? 1 : 0 },
					{ "appear_end", -1 }, { "note", l[5] }, { "item_num", l[2] }, { "is_set_item", 0 } });
			}
			return Reply.Ok(new Dictionary<string, object> { { "lineup", lineup } });
		}

		Reply ItemShopBuy(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			object[] l = Array.Find(s_lineups, x => (int)x[0] == Num(param, "item_shop_lineupid"));
			if (l == null) return Reply.Error(ERR_GENERIC, "no such lineup");
			int bought;
			account.shop_buys.TryGetValue((int)l[0], out bought);
			if ((int)l[4] != 0 && bought >= (int)l[4]) return Reply.Error(ERR_ITEM_SHOP_LINEUP_BUY_LIMIT_OVER_FOR_DAY, "sold out");
			if (!shopPayCoin(account, (int)l[3])) return Reply.Error(ERR_USER_NOTENOUGH_COIN, "not enough crystals");
			account.shop_buys[(int)l[0]] = bought + 1;
			Item it = shopAddItem(account, (int)l[1], (int)l[2]);
			return Reply.Ok(new Dictionary<string, object> {
				{ "items", new List<object> { shopItem(it) } }, { "is_item_in_present_box", 0 },
				{ "coin", account.coin }, { "coin_free", account.coin_free },
			});
		}

		// Crystals for a full AP/BP refill or for more card/friend slots.
		Reply CoinUse(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int type = (int)Num(param, "type");
			if (type < COIN_USE_AP || type > COIN_USE_FRIEND_MAX) return Reply.Error(ERR_GENERIC, "unknown use");
			if (!shopPayCoin(account, 1)) return Reply.Error(ERR_USER_NOTENOUGH_COIN, "not enough crystals");
			if (type == COIN_USE_AP) account.ap = account.ap_max;
			else if (type == COIN_USE_BP) account.bp = account.bp_max;
			else if (type == COIN_USE_CARD_MAX) account.card_max_extend += EXTEND_NUM;
			else account.friend_max_extend += EXTEND_NUM;
			return Reply.Ok(new Dictionary<string, object> { { "type", type }, { "user", account.UserInfo() } });
		}

		// The crystal packs the store sells (the purchase itself goes through the publisher SDK).
		Reply GooglePlayPurchaseProductShow(Account account, Dictionary<string, object> param)
		{
			List<object> products = new List<object>();
			int[] nums = { 10, 60 };
			int[] prices = { 120, 600 };
			for (int i = 0; i < nums.Length; i++)
			{
				products.Add(new Dictionary<string, object> {
					{ "productid", "crystal_" + nums[i] }, { "product_name", nums[i] + " crystals" }, { "service_type", 0 },
					{ "product_type", 1 }, { "product_type_id", 0 }, { "product_type_num", nums[i] }, { "free_product_type", 0 },
					{ "free_product_type_num", 0 }, { "price", prices[i] }, { "formatted_price", prices[i] + " JPY" }, { "currency_code", 0 } });
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "products", products }, { "limit_currency", 0 }, { "bonus_end_time", 0 },
				{ "monthry_purchase", new Dictionary<string, object> { { "now_currency", 0 }, { "max_currency", 0 } } },
			});
		}
		#endregion

		#region presents
		static Dictionary<string, object> shopPresent(Account a, long[] p)
		{
			string comment;
			a.present_comments.TryGetValue(p[0], out comment);
			return new Dictionary<string, object> {
				{ "presentid", p[0] }, { "add_elapsed_sec", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - p[4] }, { "limit_tm", p[4] + Account.PresentDays * 86400 }, { "comment", comment ?? string.Empty },
				{ "reward", shopReward(p[1], p[2], p[3]) } };
		}

		Reply PresentBoxShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "presents", account.presents.ConvertAll(p => (object)shopPresent(account, p)) },
				{ "histories", account.present_history.ConvertAll(p => (object)shopPresent(account, p)) },
			});
		}

		Reply presentsRecv(Account account, List<long[]> taken)
		{
			List<object> results = new List<object>(), new_cards = new List<object>(), new_items = new List<object>(), ids = new List<object>(), failed = new List<object>();
			foreach (long[] p in taken)
			{
				// a card stays in the box while the user's card box is full
				if (p[1] == 6 && !account.cardsFit(p[3])) { failed.Add(p[0]); continue; }
				results.Add(shopGrant(account, p[1], p[2], p[3], new_cards, new_items));
				ids.Add(p[0]);
				account.presents.Remove(p);
				account.present_history.Add(p);
				account.presents_received++;
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "result_rewards", results }, { "new_cards", new_cards }, { "new_items", new_items },
				{ "presentid", ids }, { "failed_presentid", failed }, { "user", account.UserInfo() },
			});
		}

		Reply PresentBoxRecv(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			long[] p = account.presents.Find(x => x[0] == Num(param, "presentid"));
			if (p == null) return Reply.Error(ERR_GENERIC, "no such present");
			return presentsRecv(account, new List<long[]> { p });
		}

		Reply PresentBoxMultiRecv(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return presentsRecv(account, new List<long[]>(account.presents));
		}
		#endregion

		#region missions
		// MissionInfo; state 0 under way, 1 cleared, 2 rewarded; a mission a login clears is on tab 3 (log in only), the others on 1.
		// A tab-3 mission is the day's: it ends when the day does (UTC, the login bonus's day); tab 1 has no end.
		static Dictionary<string, object> shopMission(Account a, object[] m)
		{
			int counter = (int)m[2], max = (int)m[3];
			int now = counter == 0 ? max : counter == 1 ? Sum(a.gacha_plays.Values) : a.presents_received;
			now = Math.Min(now, max);
			int state = a.missions_rewarded.Contains((int)m[0]) ? 2 : now >= max ? 1 : 0;
			return new Dictionary<string, object> {
				{ "missionid", m[0] }, { "tab_type", counter == 0 ? 3 : 1 }, { "view_prio", state == 1 ? 1 : state == 0 ? 2 : 3 }, { "title", m[1] },
				{ "description", m[1] + "." }, { "rewards", new List<object> { shopReward((int)m[4], (int)m[5], (int)m[6]) } },
				{ "state", state }, { "progress_show_type", 1 }, { "progress_now", now }, { "progress_max", max },
				{ "clear_limit_time", counter == 0 ? new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeSeconds() : 0 }, { "open_url", string.Empty } };
		}

		// Missions cleared whose reward is not taken yet (Home's mission badge).
		internal static int missionsCleared(Account a) { return s_missions.Count(m => (int)shopMission(a, m)["state"] == 1); }

		static int Sum(IEnumerable<int> values)
		{
			int s = 0;
			foreach (int v in values) s += v;
			return s;
		}

		Reply MissionShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			bool with_rewarded = Num(param, "is_reward") != 0;
			account.missions_seen = true;
			List<object> list = new List<object>();
			foreach (object[] m in s_missions)
				if (with_rewarded || !account.missions_rewarded.Contains((int)m[0])) list.Add(shopMission(account, m));
			return Reply.Ok(new Dictionary<string, object> { { "missions", list } });
		}

		// Gives the rewards of the cleared missions asked for.
		Reply MissionReward(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> ids = param.ContainsKey("missionids") ? param["missionids"] as List<object> : null;
			List<object> rewarded = new List<object>(), rest = new List<object>(), unused = new List<object>();
			foreach (object[] m in s_missions)
			{
				bool asked = ids != null && ids.Exists(x => Convert.ToInt64(x) == (int)m[0]);
				if (asked && (int)shopMission(account, m)["state"] == 1)
				{
					shopGrant(account, (int)m[4], (int)m[5], (int)m[6], unused, unused);
					account.missions_rewarded.Add((int)m[0]);
					rewarded.Add(shopMission(account, m));
				}
				else if (!account.missions_rewarded.Contains((int)m[0])) rest.Add(shopMission(account, m));
			}
			return Reply.Ok(new Dictionary<string, object> { { "reward_missions", rewarded }, { "receive_missions", rest } });
		}
		#endregion

		#region friends and profile
		readonly long m_started = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		// FriendUserInfo of another player (or of an account on this server, the user's own too); the other players have been
		// on since the server started; the deck rank grows with the level.
		Dictionary<string, object> shopPlayer(Account a, int userid)
		{
			object[] p = Array.Find(s_players, x => (int)x[0] == userid);
			Account other = p == null ? findAccount(userid) : null;
			if (p == null && other == null) return null;
			int state, lv = p != null ? (int)p[3] : other.lv;
			a.friend_states.TryGetValue(userid, out state);
			Card leader = other != null ? other.leaderCard() : null;
			return new Dictionary<string, object> {
				{ "userid", userid }, { "name", p != null ? p[1] : other.name }, { "arthur_type", other != null ? other.arthur_type : 1 }, { "lv", lv },
				{ "deck_rank", lv / 5 }, { "state", state }, { "leader_cardid", p != null ? p[4] : leader != null ? leader.cardid : 0 },
				{ "leader_card_lv", leader != null ? leader.lv : 1 }, { "leader_card_fame", 0 }, { "last_login_time", other != null ? other.login_time : m_started },
				{ "comment", p != null ? "Hello." : other.comment }, { "pvp_point", other != null ? other.pvp_point : 0 }, { "is_first_matching", 0 } };
		}

		Account findAccount(int userid)
		{
			foreach (Account x in Accounts.Values) if (x.userid == userid && x.created) return x;
			return null;
		}

		List<object> shopPlayers(Account a, int state)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, int> kv in a.friend_states)
				if (kv.Value == state) list.Add(shopPlayer(a, kv.Key));
			list.RemoveAll(x => x == null);
			return list;
		}

		Reply FriendShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "friend_max", 20 + account.friend_max_extend }, { "friends", shopPlayers(account, 3) }, { "request_users", shopPlayers(account, 2) },
			});
		}

		Reply FriendSearch(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			string inviteid = Str(param, "inviteid");
			object[] p = Array.Find(s_players, x => (string)x[2] == inviteid);
			int userid = p != null ? (int)p[0] : 0;
			foreach (Account x in Accounts.Values) if (x.created && x.authid == inviteid && x != account) userid = x.userid;
			if (userid == 0) return Reply.Error(ERR_INVITECODE_NOT_FOUND, "no player with that id");
			return Reply.Ok(new Dictionary<string, object> { { "user", new List<object> { shopPlayer(account, userid) } } });
		}

		Reply FriendRequest(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> asked = new List<object>();
			List<object> ids = param.ContainsKey("userids") ? param["userids"] as List<object> : null;
			if (ids != null)
				foreach (object o in ids)
				{
					int userid = Convert.ToInt32(o);
					if (shopPlayer(account, userid) == null || account.friend_states.ContainsKey(userid)) continue;
					account.friend_states[userid] = 1;
					Account other = findAccount(userid);
					if (other != null) other.friend_states[account.userid] = 2;
					asked.Add(userid);
				}
			return Reply.Ok(new Dictionary<string, object> { { "request_userids", asked } });
		}

		// Agree (2 -> 3 on both sides), remove (3 -> none), reject (2 -> none).
		Reply friendChange(Account account, Dictionary<string, object> param, int from, int to)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int userid = (int)Num(param, "userid");
			int state;
			if (!account.friend_states.TryGetValue(userid, out state) || state != from) return Reply.Error(ERR_FRIEND_NOT_FOUND, "no such friend or request");
			Account other = findAccount(userid);
			if (to == 0)
			{
				account.friend_states.Remove(userid);
				if (other != null) other.friend_states.Remove(account.userid);
			}
			else
			{
				account.friend_states[userid] = to;
				if (other != null) other.friend_states[account.userid] = to;
			}
			return Reply.Ok(null);
		}

		Reply FriendAgree(Account account, Dictionary<string, object> param) { return friendChange(account, param, 2, 3); }
		Reply FriendRemove(Account account, Dictionary<string, object> param) { return friendChange(account, param, 3, 0); }
		Reply FriendReject(Account account, Dictionary<string, object> param) { return friendChange(account, param, 2, 0); }

		Reply UserProfileShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int userid = (int)Num(param, "userid", account.userid);
			Dictionary<string, object> p = shopPlayer(account, userid == 0 ? account.userid : userid);
			if (p == null) return Reply.Error(ERR_FRIEND_NOT_FOUND, "no such player");
			Dictionary<string, object> profile = new Dictionary<string, object> {
				{ "name", p["name"] }, { "lv", p["lv"] }, { "comment", p["comment"] }, { "friend_state", p["state"] },
				{ "deck", new Dictionary<string, object> { { "arthur_type", p["arthur_type"] }, { "job_type", p["arthur_type"] }, { "deck_rank", p["deck_rank"] },
					{ "leader_cardid", p["leader_cardid"] }, { "leader_card_lv", p["leader_card_lv"] }, { "leader_card_fame", 0 } } } };
			profile["hp"] = Account.JOB_HP;
			profile["atkp"] = profile["intp"] = profile["mndp"] = 100;
			profile["last_login_time"] = p["last_login_time"];
			profile["pvp_point"] = p["pvp_point"];
			return Reply.Ok(new Dictionary<string, object> { { "profile", profile } });
		}

		Reply UserSetName(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			string name = Str(param, "name");
			if (string.IsNullOrWhiteSpace(name)) return Reply.Error(ERR_USER_NAME_TOOSHORT, "enter a name");
			account.name = name.Trim();
			return Reply.Ok(null);
		}

		Reply UserSetComment(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			account.comment = Str(param, "comment") ?? string.Empty;
			return Reply.Ok(null);
		}
		#endregion

		#region costume and options
		Reply CostumeShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> ids = new List<object>();
			foreach (int id in s_costumes) ids.Add(id);
			return Reply.Ok(new Dictionary<string, object> { { "costumeids", ids } });
		}

		Reply CostumeSet(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			int costumeid = (int)Num(param, "costumeid");
			if (costumeid != 0 && Array.IndexOf(s_costumes, costumeid) < 0) return Reply.Error(ERR_GENERIC, "no such costume");
			int arthur_type = (int)Num(param, "arthur_type");
			account.costume_by_arthur[arthur_type] = costumeid;
			return Reply.Ok(new Dictionary<string, object> { { "arthur_type", arthur_type }, { "costumeid", costumeid } });
		}

		Reply NaviSelect(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			account.navi_type = (sbyte)Num(param, "navi_type", account.navi_type);
			return Reply.Ok(null);
		}

		Reply ShowPushOption(Account account, Dictionary<string, object> param)
		{
			return Reply.Ok(new Dictionary<string, object> { { "option", new Dictionary<string, object> { { "enable_flag", account.push_enable_flag } } } });
		}

		Reply UpdPushOption(Account account, Dictionary<string, object> param)
		{
			Dictionary<string, object> option = param.ContainsKey("option") ? param["option"] as Dictionary<string, object> : null;
			if (option != null) account.push_enable_flag = (int)Num(option, "enable_flag");
			return Reply.Ok(null);
		}
		#endregion
	}
}
