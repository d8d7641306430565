using System;
using System.Linq;
using UnityEngine;

namespace tests.screens
{
	/// <summary>
	/// A fresh player loop over the game's Resources, the App's managers up and the card master data
	/// (Container/card, skill, deck) loaded by their containers; the user's cards and gold given to CardMgr
	/// and GameMgr the way their replies give them.
	/// </summary>
	static class Master
	{
		public static void Load()
		{
			tests.start.StartRun.ResetGame();
			Engine.ResourcesRoot = Root();
			Engine.SceneLoader = host.Scenes.Load;
			Engine.PrefabLoader = host.Prefabs.Load;
			App app = TMonoBehaviourSingleton<App>.createInstance;
			app.initialize();
			new GameObject("CriWare").AddComponent<CriWare>();
			CardRun.Until(() => app.lateinitialize());
			Loaded();
		}

		// The card, skill and deck master data loaded by their containers.
		public static void Loaded()
		{
			Func<bool>[] loaded = {
				init(CardDataContainer.Instance), init(TSingleton<CardEvoDataContainer>.Instance), init(TSingleton<CardExpDataContainer>.Instance),
				init(TSingleton<SkillDataContainer>.Instance), init(TSingleton<ArthurStatusRankContainer>.Instance), init(TSingleton<SkillRankContainer>.Instance),
			};
			CardRun.Until(() => loaded.All(f => f()));
		}

		// 003_ui/Resources, found from this file's place in the tree (tests/screens/cards).
		static string Root([System.Runtime.CompilerServices.CallerFilePath] string self = "")
		{
			for (string d = System.IO.Path.GetDirectoryName(self); d != null; d = System.IO.Path.GetDirectoryName(d))
				if (System.IO.Directory.Exists(System.IO.Path.Combine(d, "003_ui", "Resources"))) return System.IO.Path.Combine(d, "003_ui", "Resources");
			return null;
		}

		static Func<bool> init<TC, TD>(DataContainerBase<TC, TD> c) where TC : class, new()
		{
			c.initialize(null);
			return () => c.initialized;
		}

		// A card as the server reports it.
		public static proto.CardInfo Card(long uniqid, int cardid, int lv = 1, int lv_max = 10, sbyte is_lock = 0)
		{
			return new proto.CardInfo { uniqid = uniqid, cardid = cardid, lv = lv, lv_max = lv_max, is_lock = is_lock, skill_lv = new short[] { 1 },
				hp = 300, atkp = 100, intp = 100, mndp = 100, add_exp = 100, base_add_price = 100 };
		}

		// The cards, decks and gold as CardShow2 and HomeShow hand them to CardMgr and GameMgr.
		public static void Give(int gold, proto.DeckInfo[] decks, params proto.CardInfo[] cards)
		{
			proto.CardShow2ReceiveData data = new proto.CardShow2ReceiveData { cards = cards, decks = decks ?? new[] { Deck(1, 0, 1) } };
			ServiceLocator<CardMgr>.Instance.onCardShow2(ref data, new proto.CommonReceiveData());
			proto.UserInfo user = new proto.UserInfo { gold = gold, deck_max_per_arthur = 3,
				jobs = Enumerable.Range(0, 5).Select(i => new proto.JobInfo { hp = 1200, atkp = 100, intp = 100, mndp = 100 }).ToArray() };
			TSingleton<GameMgr>.getInstance.setUserInfo(ref user);
		}

		public static proto.DeckInfo Deck(int arthur_type, int is_active, int is_rental, params long[] uniqids)
		{
			long[] ids = new long[Const.DECK_CARD_MAX];
			uniqids.CopyTo(ids, 0);
			return new proto.DeckInfo { arthur_type = (sbyte)arthur_type, job_type = (sbyte)arthur_type, card_uniqid = ids, name = "", is_active = (sbyte)is_active, is_rental = (sbyte)is_rental };
		}

		// Card ids of the master data: families 1001..1012 at level 1, 10020050 shares 1002, 10010010 evolves into 10010020.
		public static int Family(int n) { return (1000 + n) * 10000 + 10; }
	}
}
