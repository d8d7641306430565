// Stand-in for the game's server: the card actions (card list, decks, exp fusion, evolution, sell, lock, collection).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace StandInServer
{
	/// <summary>One deck slot (arthur type x index) as the client's DeckInfo holds it.</summary>
	public sealed class CardDeck
	{
		public int arthur_type;
		public int idx;
		public int job_type;
		public int leader_card_idx;
		public long[] card_uniqid = new long[DECK_CARD_MAX];
		public string name = string.Empty;
		public int is_active;
		public int is_rental;

		public const int DECK_CARD_MAX = 10;
		public const int DECK_MAX_PER_ARTHUR = 3;
		public const int ARTHUR_TYPE_MAX = 4;
	}

	public sealed partial class Account
	{
		public readonly List<CardDeck> decks = new List<CardDeck>();
		public readonly HashSet<long> locked_cards = new HashSet<long>();
		// Card ids ever held (the collection).
		public readonly HashSet<int> found_cards = new HashSet<int>();

		/// <summary>The decks, made on first use: each arthur type's first deck is active and holds
		/// the first cards of different families; the user's hero's first deck is the rental one.</summary>
		public List<CardDeck> Decks()
		{
			foreach (Card c in cards) found_cards.Add(c.cardid);
			if (decks.Count > 0) return decks;
			List<long> starter = new List<long>();
			HashSet<int> families = new HashSet<int>();
			foreach (Card c in cards)
			{
				CardMaster.Row row = CardMaster.Get(c.cardid);
				if (starter.Count < CardDeck.DECK_CARD_MAX && families.Add(row != null ? row.same_cardid : c.cardid)) starter.Add(c.uniqid);
			}
			int rental_type = arthur_type >= 1 && arthur_type <= CardDeck.ARTHUR_TYPE_MAX ? arthur_type : 1;
			for (int type = 1; type <= CardDeck.ARTHUR_TYPE_MAX; type++)
				for (int idx = 0; idx < CardDeck.DECK_MAX_PER_ARTHUR; idx++)
				{
					CardDeck d = new CardDeck { arthur_type = type, idx = idx, job_type = type, is_active = idx == 0 ? 1 : 0 };
					d.is_rental = type == rental_type && idx == 0 ? 1 : 0;
					if (idx == 0) starter.CopyTo(d.card_uniqid);
					decks.Add(d);
				}
			return decks;
		}

		public Card FindCard(long uniqid)
		{
			return cards.Find(c => c.uniqid == uniqid);
		}

		/// <summary>Takes the cards out of the box and out of every deck.</summary>
		public void RemoveCards(IEnumerable<long> uniqids)
		{
			foreach (long id in uniqids.ToList())
			{
				cards.RemoveAll(c => c.uniqid == id);
				locked_cards.Remove(id);
				foreach (CardDeck d in Decks())
					for (int i = 0; i < d.card_uniqid.Length; i++)
						if (d.card_uniqid[i] == id) d.card_uniqid[i] = 0;
			}
		}
	}

	/// <summary>The card master data the server shares with the client: Container/card/*.csv under the game's Resources.</summary>
	public static class CardMaster
	{
		public sealed class Row
		{
			public int id, same_cardid, rarity, lv_max, exp_table_id, sell;
			public int[] init = new int[4], max = new int[4];
		}

		public sealed class Evolution
		{
			public int base_cardid, price, cardid;
			public bool is_lv_takeover;
			public int[] mat_cardids;
		}

		static Dictionary<int, Row> s_cards;
		static List<Evolution> s_evolutions;
		static Dictionary<int, int[]> s_exp_tables;

		public static Row Get(int cardid)
		{
			load();
			Row r;
			return s_cards.TryGetValue(cardid, out r) ? r : null;
		}

		public static IEnumerable<int> AllCardIds() { load(); return s_cards.Keys.OrderBy(id => id); }

		public static Evolution FindEvolution(int base_cardid, int to_cardid)
		{
			load();
			return s_evolutions.Find(e => e.base_cardid == base_cardid && e.cardid == to_cardid);
		}

		public static int[] ExpTable(int id)
		{
			load();
			int[] t;
			return s_exp_tables.TryGetValue(id, out t) ? t : new int[0];
		}

		static readonly string[] RARITY = { "", "NORMAL", "HIGHNORMAL", "RARE", "SUPERRARE", "ULTRARARE", "MILLIONRARE", "LEGEND" };

		static void load()
		{
			if (s_cards != null) return;
			string dir = findCardFolder();
			s_cards = new Dictionary<int, Row>();
			s_evolutions = new List<Evolution>();
			s_exp_tables = new Dictionary<int, int[]>();
			if (dir == null) return;
			foreach (string[] c in rows(Path.Combine(dir, "card.csv")))
			{
				Row r = new Row { id = num(c, 0), same_cardid = num(c, 2), rarity = Math.Max(1, Array.IndexOf(RARITY, c[8])) };
				for (int p = 0; p < 4; p++) { r.init[p] = num(c, 10 + p * 3); r.max[p] = num(c, 11 + p * 3); }
				r.lv_max = num(c, 22);
				r.exp_table_id = num(c, 55);
				r.sell = num(c, 56);
				s_cards[r.id] = r;
			}
			foreach (string[] c in rows(Path.Combine(dir, "card_evolution.csv")))
			{
				Evolution e = new Evolution { base_cardid = num(c, 0), is_lv_takeover = num(c, 2) >= 1, price = num(c, 3), cardid = num(c, 4) };
				List<int> mats = new List<int>();
				for (int i = 5; i < c.Length; i += 2) if (num(c, i) != 0) mats.Add(num(c, i));
				e.mat_cardids = mats.ToArray();
				s_evolutions.Add(e);
			}
			foreach (string[] c in rows(Path.Combine(dir, "card_lvup_exp.csv")))
				s_exp_tables[num(c, 0)] = c.Skip(1).Where(s => s.Trim().Length > 0).Select(s => int.Parse(s.Trim())).ToArray();
		}

		internal static IEnumerable<string[]> rows(string file)
		{
			if (!File.Exists(file)) yield break;
			foreach (string line in File.ReadAllLines(file))
				if (line.Trim().Length > 0 && !line.StartsWith("#")) yield return line.Split(',');
		}

		static int num(string[] c, int i)
		{
			int v;
			return i < c.Length && int.TryParse(c[i].Trim(), out v) ? v : 0;
		}

		// 003_ui/Resources/Container/card: above the running program, else above this source file.
		internal static string findCardFolder([CallerFilePath] string self = "")
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(self) })
				for (string d = start; !string.IsNullOrEmpty(d); d = Path.GetDirectoryName(d))
				{
					string f = Path.Combine(d, "003_ui", "Resources", "Container", "card");
					if (Directory.Exists(f)) return f;
				}
			return null;
		}
	}

	public sealed partial class GameServer
	{
		// SV_ERR values used below
		public const int ERR_CARD_NOT_FOUND = -2000;
		public const int ERR_GOLD_SHORTAGE = -2001;
		public const int ERR_CARD_LOCKED = -2002;
		// Gold a material costs in exp fusion, exp a material gives per rarity step.
		public const int FUSION_PRICE_PER_MATERIAL = 100;
		public const int FUSION_EXP_PER_RARITY = 100;
		// REWARD_TYPE of a card
		const int REWARD_TYPE_CARD = 6;

		void registerCardActions()
		{
			Actions["CardShow2"] = CardShow2;
			Actions["CardDeckSet"] = CardDeckSet;
			Actions["CardFusion"] = CardFusion;
			Actions["CardEvolution"] = CardEvolution;
			Actions["CardSell"] = CardSell;
			Actions["CardLock"] = (a, p) => setLock(a, p, true);
			Actions["CardUnlock"] = (a, p) => setLock(a, p, false);
			Actions["CardCollectionShow"] = CardCollectionShow;
		}

		#region card and deck as the client reads them
		/// <summary>CardInfo of a card: level from its exp through the exp table, stats between the
		/// level-1 and max-level values.</summary>
		public static Dictionary<string, object> CardInfo(Account account, Card c)
		{
			CardMaster.Row row = CardMaster.Get(c.cardid) ?? new CardMaster.Row { id = c.cardid, rarity = 1, lv_max = 1 };
			int[] table = CardMaster.ExpTable(row.exp_table_id);
			int lv = 1;
			while (lv < row.lv_max && lv - 1 < table.Length && table[lv - 1] > 0 && c.exp >= sum(table, lv)) lv++;
			c.lv = lv;
			int now = c.exp - sum(table, lv - 1);
			int next = lv < row.lv_max && lv - 1 < table.Length ? sum(table, lv) - c.exp : 0;
			int[] p = new int[4];
			for (int i = 0; i < 4; i++) p[i] = row.lv_max > 1 ? row.init[i] + (row.max[i] - row.init[i]) * (lv - 1) / (row.lv_max - 1) : row.init[i];
			return new Dictionary<string, object> {
				{ "uniqid", c.uniqid }, { "cardid", c.cardid }, { "lv", lv }, { "lv_max", row.lv_max }, { "exp", c.exp }, { "love", 0 },
				{ "skill_lv", new List<object> { 1 } },
				{ "hp", p[0] }, { "atkp", p[1] }, { "intp", p[2] }, { "mndp", p[3] },
				{ "next_lv_exp", next }, { "now_lv_exp", now },
				{ "add_exp", row.rarity * FUSION_EXP_PER_RARITY }, { "base_add_price", FUSION_PRICE_PER_MATERIAL },
				{ "is_lock", account.locked_cards.Contains(c.uniqid) ? 1 : 0 },
				{ "create_time", c.create_time }, { "fame", 0 }, { "passive", new List<object>() },
			};
		}

		static int sum(int[] table, int levels)
		{
			int s = 0;
			for (int i = 0; i < levels && i < table.Length; i++) s += table[i];
			return s;
		}

		static Dictionary<string, object> deckInfo(CardDeck d)
		{
			return new Dictionary<string, object> {
				{ "arthur_type", d.arthur_type }, { "idx", d.idx }, { "job_type", d.job_type }, { "leader_card_idx", d.leader_card_idx },
				{ "card_uniqid", d.card_uniqid.Cast<object>().ToList() }, { "name", d.name },
				{ "is_active", d.is_active }, { "is_rental", d.is_rental }, { "deck_rank", 0 },
			};
		}

		static List<object> deckInfos(Account account)
		{
			return account.Decks().ConvertAll(d => (object)deckInfo(d));
		}

		// The compact form CardShow2 answers in: each object's values under their field positions "0", "1", ...
		static Dictionary<string, object> compact(Dictionary<string, object> named)
		{
			Dictionary<string, object> r = new Dictionary<string, object>();
			int i = 0;
			foreach (KeyValuePair<string, object> kv in named) r[(i++).ToString()] = kv.Value;
			return r;
		}
		#endregion

		Reply CardShow2(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			return Reply.Ok(new Dictionary<string, object> {
				{ "0", account.cards.ConvertAll(c => (object)compact(CardInfo(account, c))) },
				{ "1", new List<object>() },
				{ "2", account.Decks().ConvertAll(d => (object)compact(deckInfo(d))) },
				{ "3", Enumerable.Range(1, CardDeck.ARTHUR_TYPE_MAX).Select(type => (object)new Dictionary<string, object> { { "0", account.costume_by_arthur.ContainsKey(type) ? account.costume_by_arthur[type] : 0 } }).ToList() },
			});
		}

		// Stores the decks sent (matched by arthur type and index); card ids not held are refused.
		Reply CardDeckSet(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<object> sent = param.ContainsKey("decks") ? param["decks"] as List<object> : null;
			foreach (Dictionary<string, object> s in sent ?? new List<object>())
			{
				long[] ids = new long[CardDeck.DECK_CARD_MAX];
				List<object> list = s.ContainsKey("card_uniqid") ? s["card_uniqid"] as List<object> : null;
				for (int i = 0; list != null && i < list.Count && i < ids.Length; i++) ids[i] = Convert.ToInt64(list[i]);
				if (ids.Any(id => id != 0 && account.FindCard(id) == null)) return Reply.Error(ERR_CARD_NOT_FOUND, "deck holds a card you don't have");
				int type = (int)Num(s, "arthur_type"), idx = (int)Num(s, "idx");
				CardDeck d = account.Decks().Find(x => x.arthur_type == type && x.idx == idx);
				if (d == null) account.decks.Add(d = new CardDeck { arthur_type = type, idx = idx });
				d.job_type = (int)Num(s, "job_type");
				d.leader_card_idx = (int)Num(s, "leader_card_idx");
				d.card_uniqid = ids;
				d.name = Str(s, "name") ?? string.Empty;
				d.is_active = (int)Num(s, "is_active");
				d.is_rental = (int)Num(s, "is_rental");
				// the hero's active deck's leader is the user's leader
				if (type == account.arthur_type && d.is_active != 0 && ids[d.leader_card_idx] != 0) account.leader_card_uniqid = ids[d.leader_card_idx];
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "cards", account.cards.ConvertAll(c => (object)CardInfo(account, c)) },
				{ "decks", deckInfos(account) },
			});
		}

		static List<long> ids(Dictionary<string, object> param, string key)
		{
			List<object> list = param.ContainsKey(key) ? param[key] as List<object> : null;
			return list == null ? new List<long>() : list.Select(o => Convert.ToInt64(o)).Where(id => id != 0).ToList();
		}

		// Checks the materials: held, not the base, not locked.
		static Reply checkMaterials(Account account, long base_uniqid, List<long> materials)
		{
			foreach (long id in materials)
			{
				if (id == base_uniqid || account.FindCard(id) == null) return Reply.Error(ERR_CARD_NOT_FOUND, "no such material card");
				if (account.locked_cards.Contains(id)) return Reply.Error(ERR_CARD_LOCKED, "a locked card can't be a material");
			}
			return null;
		}

		// Exp fusion: the materials' exp go to the base, they are used up, each costs gold.
		Reply CardFusion(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			Card base_card = account.FindCard(Num(param, "base_uniqid"));
			List<long> materials = ids(param, "add_uniqids");
			if (base_card == null || materials.Count == 0) return Reply.Error(ERR_CARD_NOT_FOUND, "no base card or no material");
			Reply bad = checkMaterials(account, base_card.uniqid, materials);
			if (bad != null) return bad;
			int price = FUSION_PRICE_PER_MATERIAL * materials.Count;
			if (account.gold < price) return Reply.Error(ERR_GOLD_SHORTAGE, "not enough gold");
			account.gold -= price;
			foreach (long id in materials) base_card.exp += Convert.ToInt32(CardInfo(account, account.FindCard(id))["add_exp"]);
			CardMaster.Row row = CardMaster.Get(base_card.cardid);
			if (row != null) base_card.exp = Math.Min(base_card.exp, sum(CardMaster.ExpTable(row.exp_table_id), row.lv_max - 1));
			account.RemoveCards(materials);
			return Reply.Ok(new Dictionary<string, object> {
				{ "gold", account.gold }, { "card_num", account.cards.Count }, { "decks", deckInfos(account) },
				{ "success_type", 0 }, { "base_card", CardInfo(account, base_card) },
			});
		}

		// Evolution along a card_evolution.csv row: the base at its max level, the row's materials, its price.
		Reply CardEvolution(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			Card base_card = account.FindCard(Num(param, "base_uniqid"));
			if (base_card == null) return Reply.Error(ERR_CARD_NOT_FOUND, "no base card");
			CardMaster.Evolution evo = CardMaster.FindEvolution(base_card.cardid, (int)Num(param, "to_cardid"));
			if (evo == null) return Reply.Error(ERR_CARD_NOT_FOUND, "this card doesn't evolve into that one");
			if ((int)CardInfo(account, base_card)["lv"] < CardMaster.Get(base_card.cardid).lv_max) return Reply.Error(ERR_GENERIC, "the base card is not at its max level");
			List<long> materials = ids(param, "add_uniqids");
			Reply bad = checkMaterials(account, base_card.uniqid, materials);
			if (bad != null) return bad;
			List<int> need = evo.mat_cardids.ToList();
			foreach (long id in materials) need.Remove(account.FindCard(id).cardid);
			if (need.Count > 0) return Reply.Error(ERR_CARD_NOT_FOUND, "materials missing");
			if (account.gold < evo.price) return Reply.Error(ERR_GOLD_SHORTAGE, "not enough gold");
			account.gold -= evo.price;
			account.RemoveCards(materials);
			bool is_new = !account.found_cards.Contains(evo.cardid);
			base_card.cardid = evo.cardid;
			if (!evo.is_lv_takeover) base_card.exp = 0;
			account.found_cards.Add(evo.cardid);
			return Reply.Ok(new Dictionary<string, object> {
				{ "gold", account.gold }, { "card_num", account.cards.Count }, { "decks", deckInfos(account) },
				{ "base_card", CardInfo(account, base_card) },
				{ "reward", new Dictionary<string, object> {
					{ "reward", new Dictionary<string, object> { { "type", REWARD_TYPE_CARD }, { "num", 1 }, { "reward_typeid", evo.cardid } } },
					{ "uniqid", new List<object> { base_card.uniqid } }, { "is_new", is_new ? 1 : 0 } } },
			});
		}

		// Sells the cards for their card.csv price; locked ones are refused.
		Reply CardSell(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			List<long> sold = ids(param, "uniqids");
			if (sold.Count == 0) return Reply.Error(ERR_CARD_NOT_FOUND, "nothing to sell");
			int gold = 0;
			foreach (long id in sold)
			{
				Card c = account.FindCard(id);
				if (c == null) return Reply.Error(ERR_CARD_NOT_FOUND, "no such card");
				if (account.locked_cards.Contains(id)) return Reply.Error(ERR_CARD_LOCKED, "a locked card can't be sold");
				CardMaster.Row row = CardMaster.Get(c.cardid);
				gold += row != null ? row.sell : 0;
			}
			account.RemoveCards(sold);
			account.gold += gold;
			return Reply.Ok(new Dictionary<string, object> { { "card_num", account.cards.Count }, { "get_gold", gold }, { "decks", deckInfos(account) } });
		}

		Reply setLock(Account account, Dictionary<string, object> param, bool locked)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			long id = Num(param, "uniqid");
			if (account.FindCard(id) == null) return Reply.Error(ERR_CARD_NOT_FOUND, "no such card");
			if (locked) account.locked_cards.Add(id);
			else account.locked_cards.Remove(id);
			return Reply.Ok(new Dictionary<string, object>());
		}

		// Every master card in id order, ten a page; one never held reads as cardid 0.
		Reply CardCollectionShow(Account account, Dictionary<string, object> param)
		{
			Reply no = needUser(account);
			if (no != null) return no;
			account.Decks();
			List<int> all = CardMaster.AllCardIds().ToList();
			List<object> pages = new List<object>();
			for (int i = 0; i < all.Count; i += 10)
			{
				List<object> cards = all.Skip(i).Take(10).Select(id => (object)new Dictionary<string, object> {
					{ "cardid", account.found_cards.Contains(id) ? id : 0 }, { "is_love_max", 0 } }).ToList();
				pages.Add(new Dictionary<string, object> { { "cards", cards } });
			}
			return Reply.Ok(new Dictionary<string, object> {
				{ "pages", pages }, { "find_card_num", all.Count(id => account.found_cards.Contains(id)) }, { "find_card_max", all.Count },
			});
		}
	}
}
