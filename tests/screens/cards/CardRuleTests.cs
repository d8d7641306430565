/*
 * Checks the client's card rules directly, with no screens. The constructor loads master data, and
 * each test sets the user's gold, decks and cards through Master.Give. It then calls the
 * calculators, checkers and deck helpers, asserting the allowed result and then each refusal. Box
 * gives uniqids 1..12 one family each, plus uniqid 13 as a second card of family 1002. Its
 * parameters set card 1's level and card 2's lock, so each later Give changes one condition to
 * reach the next refusal.
 */
using System.Linq;
using fusion;
using Xunit;

namespace tests.screens
{
	/// <summary>The card rules the screens compute on the client, each with its refusing branch, on the master data.</summary>
	[Collection("Engine")]
	public class CardRuleTests
	{
		// Twelve families at level 1 (uniqids 1..12) and a second card of family 1002 (uniqid 13).
		static proto.CardInfo[] Box(int base_lv = 1, sbyte lock2 = 0)
		{
			proto.CardInfo[] cards = Enumerable.Range(1, 12).Select(n => Master.Card(n, Master.Family(n))).Concat(new[] { Master.Card(13, 10020050, 1, 20) }).ToArray();
			cards[0].lv = base_lv;
			cards[1].is_lock = lock2;
			return cards;
		}

		/// <summary>
		/// xunit makes a new instance for each test, so master data is loaded before every test.
		/// </summary>
		public CardRuleTests() { Master.Load(); }

		[Fact]
		public void FusionCalculator()
		{
			Master.Give(10000, null, Box());
			Assert.Equal(100, global::FusionCalculator.CalcAddExp(new long[] { 13, 0 }, new int[0]));
			// A base of 0 charges nothing, whatever the materials.
			Assert.Equal(200, global::FusionCalculator.CalcExpPrice(1, new long[] { 13, 0 }));	// empty slots are paid for too
			Assert.Equal(0, global::FusionCalculator.CalcExpPrice(0, new long[] { 13 }));		// no base, no price
			Assert.Equal(1000, global::FusionCalculator.CalcEvoPrice(1, 0));
			// The level-up case moves from level 5 to level 6, crossing one level boundary.
			proto.CardInfo old_card = new proto.CardInfo { lv = 5, now_lv_exp = 10, next_lv_exp = 30 }, new_card = new proto.CardInfo { lv = 6, now_lv_exp = 30, next_lv_exp = 10 };
			Assert.Equal(150, global::FusionCalculator.CalcGrowthRate(old_card, new_card));
			Assert.Equal(50, global::FusionCalculator.CalcGrowthRate(new proto.CardInfo { lv = 9, now_lv_exp = 40, next_lv_exp = 40 }, new proto.CardInfo { lv = 10 }));	// the maximum level holds no exp
		}

		[Fact]
		public void FusionCheckerKeepsTenFamilies()
		{
			Master.Give(10000, null, Box());
			// Card 13 is a second card of family 1002, so feeding it still leaves all twelve
			// families.
			Assert.Equal(ErrorType.None, FusionChecker.IsExpFusionable(1, new long[] { 13 }));
			// Taking uniqids 2, 3 and 4 removes families 1003 and 1004, but 1002 stays through
			// card 13: 12 - 2 = 10.
			Assert.Equal(10, CardUtility.GetCardTypeNum(new long[] { 2, 3, 4 }));
			Assert.Equal(ErrorType.LessTenType, FusionChecker.IsExpFusionable(1, new long[] { 2, 3, 4, 13 }));	// nine families would be left
			Assert.Equal(ErrorType.NoBase, FusionChecker.IsExpFusionable(0, new long[] { 13 }));
			// With 50 gold the same fusion that passed above must be refused for money.
			Master.Give(50, null, Box());
			Assert.Equal(ErrorType.NoMoney, FusionChecker.IsExpFusionable(1, new long[] { 13 }));
		}

		[Fact]
		public void FusionCheckerEvolution()
		{
			// Card 2 sits in the first material slot; the other slots are empty.
			long[] mats = { 2, 0, 0, 0, 0, 0 };
			int[] none = new int[6];
			// Card 1 is set to level 10 so the level check passes; later Box(9) makes it fail.
			Master.Give(10000, null, Box(10));
			Assert.True(FusionChecker.IsExistFutureEvolutionCard(1));
			Assert.False(FusionChecker.IsExistFutureEvolutionCard(3));
			Assert.Equal(ErrorType.None, FusionChecker.IsEvoFusionable(1, mats, none, 0));
			Assert.Equal(ErrorType.NoMaterial, FusionChecker.IsEvoFusionable(1, new long[6], none, 0));
			Assert.Equal(ErrorType.NoBase, FusionChecker.IsEvoFusionable(0, mats, none, 0));
			// 999 gold is one less than the evolution price of 1000.
			Master.Give(999, null, Box(10));
			Assert.Equal(ErrorType.NoMoney, FusionChecker.IsEvoFusionable(1, mats, none, 0));
			Master.Give(10000, null, Box(10, 1));
			Assert.Equal(ErrorType.MaterialLock, FusionChecker.IsEvoFusionable(1, mats, none, 0));
			Master.Give(10000, null, Box(9));
			Assert.Equal(ErrorType.NoLvMax, FusionChecker.IsEvoFusionable(1, mats, none, 0));
		}

		[Fact]
		public void CardSellCalculatorAndChecker()
		{
			// Card 2 is locked by Box(1, 1), and card 5 is placed in a deck.
			Master.Give(10000, new[] { Master.Deck(1, 1, 1, 5) }, Box(1, 1));
			// 400 matches the job test's sale of the same two kinds of card: 300 + 100.
			Assert.Equal(400, global::CardSellCalculator.CalcSellPrice(new long[] { 13, 3 }, new int[2]));
			Assert.Equal(0, global::CardSellCalculator.CalcSellPrice(new long[0], new int[0]));
			Assert.True(CardSellChecker.IsEmptyCards(new long[0]));
			Assert.False(CardSellChecker.IsEmptyCards(new long[] { 3 }));
			// Card 2 is locked, so a list holding it is refused; uniqid 0 matches no card.
			Assert.True(CardSellChecker.IsLockInCards(new long[] { 3, 2 }));
			Assert.False(CardSellChecker.IsLockInCards(new long[] { 3, 0 }));
			Assert.True(CardSellChecker.IsExistsCardInDeck(new long[] { 5 }));
			Assert.False(CardSellChecker.IsExistsCardInDeck(new long[] { 3 }));
		}

		[Fact]
		public void DeckChecker()
		{
			Master.Give(10000, null, Box());
			// full holds uniqids 1..10; short_deck holds only 1..3.
			proto.DeckInfo full = Master.Deck(1, 1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10), short_deck = Master.Deck(1, 1, 1, 1, 2, 3);
			Assert.True(global::DeckChecker.HasCardOfAll(full));
			Assert.False(global::DeckChecker.HasCardOfAll(short_deck));
			Assert.True(global::DeckChecker.IsCorrectRentalDeck(new[] { full, Master.Deck(2, 1, 0) }));
			Assert.False(global::DeckChecker.IsCorrectRentalDeck(new[] { short_deck }));
			Assert.True(global::DeckChecker.HasCardOfAllArray(new[] { full, Master.Deck(1, 0, 0, 1) }));	// an inactive deck may be short
			Assert.False(global::DeckChecker.HasCardOfAllArray(new[] { short_deck }));
			Assert.False(global::DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(full)));
			// Uniqids 2 and 13 are both of family 1002.
			Assert.True(global::DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(Master.Deck(1, 1, 0, 2, 13))));	// one family twice
			Assert.False(global::DeckChecker.IsEqualDeckInfo(full, DeckUtility.CloneDeckInfo(short_deck)));
			// A clone of the same deck must compare equal; the short clone must not.
			Assert.True(global::DeckChecker.IsEqualDeckInfo(full, DeckUtility.CloneDeckInfo(full)));
		}

		[Fact]
		public void DeckUtilityRankAndRecommend()
		{
			Master.Give(10000, null, Box());
			// jobs[1] is used as the hero whose status is rated.
			proto.JobInfo job = TSingleton<GameMgr>.getInstance.user_info.jobs[1];
			proto.DeckInfo full = Master.Deck(1, 1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
			// status 3300 + 4200 / 6 = 4000 (B), skill 3 x 501 + 7 x 201 = 2910 (C): the lower one
			Assert.Equal(4000, DeckUtility.CalcArthurStatusEvaluation(job, DeckUtility.GetDeckCardInfoArray(full), 0));
			Assert.Equal(DECK_RANK.C, Rank(full, job));
			Assert.Equal(DECK_RANK.F, Rank(Master.Deck(1, 1, 0), job));
			long[] ids = DeckUtility.CreateRecommendDeckUniqueIDArray(ARTHUR_TYPE.MERCENARY, ServiceLocator<CardMgr>.Instance.cards, CardDataContainer.Instance, TSingleton<SkillDataContainer>.Instance);
			Assert.Equal(new long[] { 9, 5, 1, 12, 11, 10, 8, 7, 6, 4 }, ids);	// the hero's own type first, one card a family
			// Families 1010..1012 lose their bonus skill, and card 12 (cards[11]) is raised to
			// level 5 so it outranks cards 10 and 11 among them.
			foreach (int n in new[] { 10, 11, 12 }) CardDataContainer.Instance.getCardCsvData(Master.Family(n)).skill_id.arthur_skillid = 0;	// no bonus skill: type NON
			ServiceLocator<CardMgr>.Instance.cards[11].lv = 5;
			ids = DeckUtility.CreateRecommendDeckUniqueIDArray(ARTHUR_TYPE.MERCENARY, ServiceLocator<CardMgr>.Instance.cards, CardDataContainer.Instance, TSingleton<SkillDataContainer>.Instance);
			Assert.Equal(12, ids[9]);											// the NON cards last, the strongest of them first
		}

		static DECK_RANK Rank(proto.DeckInfo deck, proto.JobInfo job)
		{
			return DeckUtility.CalcDeckRank(deck, job, CardDataContainer.Instance, TSingleton<SkillDataContainer>.Instance, TSingleton<ArthurStatusRankContainer>.Instance, TSingleton<SkillRankContainer>.Instance);
		}

		[Fact]
		public void CardUtilityLevelFromExp()
		{
			// The first argument selects the exp table, the second is the total exp, and the third
			// the level cap.
			Assert.Equal(1, CardUtility.GetLevelFromTotalExp(1, 0, 10));
			Assert.Equal(3, CardUtility.GetLevelFromTotalExp(1, 35, 10));	// 10 + 20 spent, 5 short of 30
			// Any exp past the table stops at the cap given.
			Assert.Equal(10, CardUtility.GetLevelFromTotalExp(1, 100000, 10));
			Assert.Equal(5, CardUtility.GetLevelFromTotalExp(2, 100000, 5));	// capped at the card's max
			Assert.Equal(1, CardUtility.GetLevelFromTotalExp(99, 500, 10));	// no table: level 1
		}
	}
}
