/*
 * Tests, without a server, the rules the client applies before it sends. Gacha and User build a
 * gacha and a user info, and User hands that info to GameMgr. Items gives a fresh ItemCache
 * holding one item stack, as an ItemShow reply would fill it. GachaCalculator's draw counts and
 * holdings, GachaChecker's refusals and ItemChecker's refusals at full AP or BP are then asserted
 * against those, including each refusing branch.
 */
using proto;
using UnityEngine;
using Xunit;

namespace tests.screens
{
	/// <summary>
	/// The shop side's rules the client computes before it sends: gacha draws it can pay, whether a gacha or an
	/// item may be used; each with the branch that refuses.
	/// </summary>
	[Collection("Engine")]
	public class ShopRuleTests
	{
		static GachaInfo Gacha(GACHA_TYPE type, PAY_TYPE pay, int price, int card_num = 1, int card_num_max = 10)
		{
			// pay_typeid is always 3, the item id the Items calls stock, so a PAY_TYPE.ITEM gacha
			// pays from that item's count.
			return new GachaInfo { gacha_type = (sbyte)type, pay_type = pay, pay_typeid = 3, price = price, card_num = card_num, card_num_max = card_num_max };
		}

		static UserInfo User(int coin = 0, int coin_free = 0, int fp = 0, int card_num = 10, int card_max = 100)
		{
			// AP 5 of 20 and BP 1 of 3 leave room for the heal items until a test raises them to
			// their maximums.
			UserInfo u = new UserInfo { coin = coin, coin_free = coin_free, fp = fp, card_num = card_num, card_max = card_max, ap = 5, ap_max = 20, bp = 1, bp_max = 3 };
			TSingleton<GameMgr>.Instance.setUserInfo(ref u);
			return u;
		}

		// The item list as the ItemShow reply gives it.
		static ItemCache Items(int itemid, int num)
		{
			// The reset and the delete give a new ItemCache, so items from an earlier test do not
			// change this test's counts.
			Engine.Reset();
			ServiceLocator<ItemCache>.delete();
			ItemCache cache = ServiceLocator<ItemCache>.Instance;
			cache.OnGetItemData(new ItemShowReceiveData { items = new[] { new ItemInfo { itemid = itemid, num = num } } }, new CommonReceiveData());
			return cache;
		}

		[Fact]
		public void GachaCalculatorCountsDraws()
		{
			// as many draws as the points pay for, capped at card_num_max except for normal gachas
			Assert.Equal(9, GachaCalculator.PossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), 45));
			// 500 / 5 = 100 draws, capped at card_num_max 10 for a premium gacha, while the normal
			// gacha below keeps all 100.
			Assert.Equal(10, GachaCalculator.PossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), 500));
			Assert.Equal(100, GachaCalculator.PossibleExecutionNum(Gacha(GACHA_TYPE.NORMAL, PAY_TYPE.FP, 5), 500));
			// a gacha whose card_num is its maximum plays once
			Assert.Equal(1, GachaCalculator.PossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5, 10, 10), 500));
			// the play limit caps what is left to play
			GachaInfo limited = Gacha(GACHA_TYPE.NORMAL, PAY_TYPE.FP, 5);
			// Only 5 - 3 = 2 plays remain, although 500 points pay for 100.
			limited.play_count_max = 5;
			limited.play_count = 3;
			Assert.Equal(2, GachaCalculator.NoLimitPossibleExecutionNum(limited, 500));
			// refused: too few points, no points, a zero price
			Assert.Equal(0, GachaCalculator.PossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), 4));
			Assert.Equal(0, GachaCalculator.NoLimitPossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), 0));
			Assert.Equal(0, GachaCalculator.NoLimitPossibleExecutionNum(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 0), 50));
		}

		[Fact]
		public void GachaCalculatorCountsWhatPays()
		{
			ItemCache items = Items(3, 7);
			UserInfo user = User(coin: 30, coin_free: 20, fp: 15);
			// Coin counts paid and free crystals together: 30 + 20 = 50.
			Assert.Equal(50, GachaCalculator.GetPossessionNumFromPayType(PAY_TYPE.COIN, 0, user, items));
			Assert.Equal(15, GachaCalculator.GetPossessionNumFromPayType(PAY_TYPE.FP, 0, user, items));
			Assert.Equal(7, GachaCalculator.GetPossessionNumFromPayType(PAY_TYPE.ITEM, 3, user, items));
			// Item 4 is not held, so it counts 0.
			Assert.Equal(0, GachaCalculator.GetPossessionNumFromPayType(PAY_TYPE.ITEM, 4, user, items));
		}

		[Fact]
		public void GachaCheckerRefusesWhatCannotBePaid()
		{
			Items(3, 2);
			// Paid 1 plus free 4 covers the price of 5; the free 4 alone falls short.
			Assert.Equal(GachaChecker.ErrorType.None, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), User(coin: 1, coin_free: 4)));
			Assert.Equal(GachaChecker.ErrorType.Crystal, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), User(coin_free: 4)));
			Assert.Equal(GachaChecker.ErrorType.FriendPoint, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.FRIEND, PAY_TYPE.FP, 10), User(fp: 9)));
			// The cache holds 2 of item 3, enough for a price of 2 but not of 3.
			Assert.Equal(GachaChecker.ErrorType.None, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.EVENT, PAY_TYPE.ITEM, 2), User()));
			Assert.Equal(GachaChecker.ErrorType.Item, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.EVENT, PAY_TYPE.ITEM, 3), User()));
			// full card box: refused for premium gachas only once over the maximum; normal gachas never
			Assert.Equal(GachaChecker.ErrorType.None, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), User(coin: 50, card_num: 100)));
			Assert.Equal(GachaChecker.ErrorType.CardLimit, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.PREMIUM, PAY_TYPE.COIN, 5), User(coin: 50, card_num: 101)));
			Assert.Equal(GachaChecker.ErrorType.None, GachaChecker.IsGachaPlayPossible(Gacha(GACHA_TYPE.NORMAL, PAY_TYPE.FP, 5), User(fp: 50, card_num: 101)));
			Assert.Equal(GachaChecker.ErrorType.Other, GachaChecker.IsGachaPlayPossible(null, User()));
		}

		[Fact]
		public void GachaCheckerBoxes()
		{
			GachaInfo box = Gacha(GACHA_TYPE.EVENT, PAY_TYPE.FP, 5);
			// Box lineups and box_now are both read: with box_now 3 the draw passes and the box
			// cannot be reset yet.
			box.box_lineup = new[] { new GachaBoxLineupInfo { type = 0, now = 1 }, new GachaBoxLineupInfo { type = 1, now = 0 } };
			box.box_now = 3;
			Assert.Equal(GachaChecker.ErrorType.None, GachaChecker.IsGachaPlayPossible(box, User(fp: 50)));
			Assert.False(GachaChecker.IsResettableBox(box));
			box.box_now = 0;
			box.box_lineup[0].now = 0;
			// With box_now 0 and every lineup's now at 0, the box is empty and may be reset; a
			// gacha with no box lineup may not be reset.
			Assert.Equal(GachaChecker.ErrorType.BoxEmpty, GachaChecker.IsGachaPlayPossible(box, User(fp: 50)));
			Assert.True(GachaChecker.IsResettableBox(box));
			Assert.False(GachaChecker.IsResettableBox(Gacha(GACHA_TYPE.EVENT, PAY_TYPE.FP, 5)));
		}

		[Fact]
		public void ItemCheckerRefusesFullPoints()
		{
			ItemCsvData ap = new ItemCsvData { id = 1, item_type = ITEM_TYPE.AP_HEAL };
			ItemCsvData bp = new ItemCsvData { id = 2, item_type = ITEM_TYPE.BP_HEAL };
			UserInfo user = User();
			Assert.Equal(item.ErrorType.None, ItemChecker.IsUsable(ap));
			Assert.Equal(item.ErrorType.None, ItemChecker.IsUsable(bp));
			// ItemChecker takes no user, yet it sees these changes to the info that User handed to
			// GameMgr.
			user.ap = user.ap_max;
			user.bp = user.bp_max;
			Assert.Equal(item.ErrorType.ApMax, ItemChecker.IsUsable(ap));
			Assert.Equal(item.ErrorType.BpMax, ItemChecker.IsUsable(bp));
			Assert.Equal(item.ErrorType.None, ItemChecker.IsUsable(new ItemCsvData { id = 4, item_type = ITEM_TYPE.BOSS_KEY }));
			Assert.Equal(item.ErrorType.NotHave, ItemChecker.IsUsable(null));
		}
	}
}
