using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.screens
{
	/// <summary>The card jobs, each through its screen's own classes as the taps drive them, answered by the server stand-in.</summary>
	[Collection("Engine")]
	public class CardJobTests
	{
		// Families 1001..1012 at level 1, and 10020050, a rare card of family 1002.
		static readonly int[] BOX = Enumerable.Range(1, 12).Select(Master.Family).Concat(new[] { 10020050 }).ToArray();

		// A tap on a button: NGUI's button message carries the button.
		static void Tap(Component target, string method)
		{
			// The new GameObject stands for the button the handler receives; Settle then lets the
			// screen act on the tap before the next step.
			target.SendMessage(method, new GameObject("button"));
			CardRun.Settle();
		}

		// A tap on the row of the open inventory that shows the card, as the host sends it ("<row>#k notifyClick true").
		static void Pick(long uniqid)
		{
			// The index of the card in CardMgr.cards is looked up in nowCardIndexList, giving its
			// place in the current sorted and filtered list; a card not found gives -1 at both
			// steps.
			CardMgr mgr = ServiceLocator<CardMgr>.Instance;
			int at = ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList.IndexOf(System.Array.FindIndex(mgr.cards, c => c.uniqid == uniqid));
			// k counts only the active Item(Clone) rows before the row whose index matches, and
			// becomes the #k suffix of the host command; if no row matches, k ends at the number
			// of such rows.
			int k = 0;
			foreach (Transform row in GameObject.Find("/CardInve/listUpdater/Connect").transform)
			{
				if (!row.gameObject.activeSelf || row.name != "Item(Clone)") continue;
				if (row.GetComponent<CardInventoryItem>().index == at) break;
				k++;
			}
			host.Program.Command("/CardInve/listUpdater/Connect/Item(Clone)#" + k + " notifyClick true");
			CardRun.Settle();
		}

		/// <summary>
		/// Base cards[0] (family 1001) is fed cards[11] (family 1012), so every family other than
		/// 1012 still has a card.
		/// </summary>
		[Fact]
		public void ExpFusionFeedsACardToAnother()
		{
			using (CardRun run = new CardRun(BOX))
			{
				// The second argument is the scene of the screen; the test later waits for
				// "Fusion" again on the way back.
				run.Menu<menu.Menu_KnightItem>("onClickExp", "Fusion");
				ExpFusion screen = Object.FindObjectOfType<ExpFusion>();
				StandInServer.Card base_card = run.user.cards[0], material = run.user.cards[11];
				// Gold is read before any tap so the charge can be checked as a difference.
				int gold = run.user.gold;
				Tap(screen, "OnBaseSelectButton");
				Pick(base_card.uniqid);									// the base list closes on the first tap
				Tap(screen, "OnMaterialSelectButton");
				Pick(material.uniqid);
				// Unlike the base list, the material list needs the inventory's decision button to
				// close.
				Tap(Object.FindObjectOfType<CardInventory>(), "OnDecisionButton");
				Tap(screen, "OnFusionButton");
				CardRun.Until(() => Application.loadedLevelName == "FusionRe");
				// Server side: the material is gone, its 100 exp went to the base, and 100 gold
				// was charged.
				Assert.Null(run.user.FindCard(material.uniqid));
				Assert.Equal(100, base_card.exp);
				Assert.Equal(gold - 100, run.user.gold);
				// Client side: CardMgr holds the updated base, and the result screen's first digit
				// sprite shows the same level.
				Assert.Equal(5, ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(base_card.uniqid).lv);	// 10+20+30+40 exp
				Assert.Equal("FusionRe_Num_5", GameObject.Find("FusionRe/expUIController/statusDisplay/newLevelNumber/sp_num[0]").GetComponent<UISprite>().spriteName);
				Assert.Equal("I feel stronger!", GameObject.Find("FusionRe/expUIController/charaCommentLabel").GetComponent<UILabel>().text);	// the card's level-up comment
				// The command sits inside the condition, so a tap is sent on every poll until the
				// scene is Fusion.
				CardRun.Until(() => { host.Program.Command("FusionRe/expUIController OnClick"); return Application.loadedLevelName == "Fusion"; });	// taps skip, then leave
				CardRun.Settle();
				Assert.Equal(base_card.uniqid, ServiceLocator<fusion.CardFusionDataPool>.Instance.expBaseUniqueID);	// back with the base still chosen
			}
		}

		[Fact]
		public void EvolutionTurnsAMaxLevelCardIntoItsNextForm()
		{
			// An extra 10020010 is appended; as cards[13] it sits in no deck, which lets the
			// screen choose it as material.
			using (CardRun run = new CardRun(BOX.Concat(new[] { 10020010 }).ToArray()))
			{
				StandInServer.Card base_card = run.user.cards[0], material = run.user.cards[13];	// a 10020010 in no deck
				base_card.exp = 450;									// level 10 of 10
				run.Menu<menu.Menu_KnightItem>("onClickEvo", "FusionEv");
				EvoFusion screen = Object.FindObjectOfType<EvoFusion>();
				int gold = run.user.gold;
				Tap(screen, "OnBaseSelectButton");
				Pick(base_card.uniqid);									// its material slots fill themselves
				// Evolution fills its own material slots; slot 0 must hold the added card.
				Assert.Equal(material.uniqid, ServiceLocator<fusion.CardFusionDataPool>.Instance.evoMaterialUniqueIDArray[0]);
				Tap(screen, "OnFusionButton");
				CardRun.Until(() => Application.loadedLevelName == "FusionRe");
				// As in the exp test, a tap is sent on every poll until the card detail has
				// card_info set.
				CardRun.Until(() => { host.Program.Command("FusionRe/evoUIController OnClick"); return CardDetail.Instance.card_info != null; });	// the new form's detail ends the result
				Assert.Equal(10010020, CardDetail.Instance.card_info.cardid);
				Transform new_mark = GameObject.Find("/CardInfo/card_info_window/Anm_Card/Link_Card").GetComponentInChildren<ui.common.CardIcon10_00>().transform.Find("newIconForCardInfoWindow");
				Assert.True(new_mark.gameObject.activeSelf && new_mark.GetComponent<UISprite>().spriteName != "");	// the new form's NEW mark
				// Closing the detail is what leads back to the FusionEv scene.
				host.Program.Command("/CardInfo closeWindow");
				CardRun.Until(() => Application.loadedLevelName == "FusionEv");
				Assert.Equal(10010020, base_card.cardid);
				Assert.Equal(0, base_card.exp);							// the new form starts again at level 1
				Assert.Null(run.user.FindCard(material.uniqid));
				// 1000 gold is the same price CalcEvoPrice(1, 0) gives in the rule tests.
				Assert.Equal(gold - 1000, run.user.gold);
				Assert.Equal(10010020, ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(base_card.uniqid).cardid);
			}
		}

		[Fact]
		public void SoldCardsAreGoneAndPaid()
		{
			// The rare card is in no deck; the plain one is, which brings up the extra deck
			// warning.
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");
				CardSell screen = Object.FindObjectOfType<CardSell>();
				long rare = run.user.cards[12].uniqid, plain = run.user.cards[1].uniqid;	// in no deck, in the first deck
				int gold = run.user.gold;
				// The screen starts in another mode; the toggle must switch it to selling before
				// rows can be picked for sale.
				Object.FindObjectOfType<ui.common.ToggleSprite>().SendMessage("OnClick");	// the mode button: sell
				Pick(rare);
				Pick(plain);
				Tap(screen, "OnSellButton");
				Tap(Object.FindObjectOfType<ui.card.DeckCardUseCheckWindow>(), "OnLeftButton");	// a deck card: sold all the same
				Tap(Object.FindObjectOfType<ui.card.CardSellCheckWindow>(), "OnLeftButton");
				// 400 matches CalcSellPrice for the same two kinds of card in the rule tests.
				CardRun.Until(() => run.user.gold == gold + 400);						// 300 + 100 from card.csv
				Assert.Null(run.user.FindCard(rare));
				Assert.Null(run.user.FindCard(plain));
				// The server updates first; Settle lets the client catch up before CardMgr and
				// GameMgr are checked.
				CardRun.Settle();
				Assert.Null(ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(rare));
				Assert.Equal(gold + 400, TSingleton<GameMgr>.getInstance.user_info.gold);
			}
		}

		// A tap on a card of the open inventory that shows its details.
		static void Detail(long uniqid)
		{
			// The same index mapping as Pick, but the detail is opened by calling OpenCardInfo
			// directly, with no row tap.
			int card = System.Array.FindIndex(ServiceLocator<CardMgr>.Instance.cards, c => c.uniqid == uniqid);
			Object.FindObjectOfType<CardInventory>().OpenCardInfo(ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList.IndexOf(card));
			CardRun.Settle();
		}

		[Fact]
		public void LockedCardStaysLockedUntilUnlocked()
		{
			// The lock is set through the detail, checked after a reload from the server, then
			// cleared again.
			using (CardRun run = new CardRun(BOX))
			{
				// cards[5] is in the first deck, which holds the first ten families.
				long id = run.user.cards[5].uniqid;
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");
				Detail(id);
				Tap(CardDetail.Instance, "lockCardData");
				CardRun.Until(() => run.user.locked_cards.Contains(id));
				Tap(CardDetail.Instance, "closeWindow");
				run.Menu<menu.Menu_KnightItem>("onClickExp", "Fusion");
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");	// the list comes again from the server
				Detail(id);
				// is_lock comes from the reloaded list, not from the earlier client state.
				Assert.Equal(1, CardDetail.Instance.card_info.is_lock);
				proto.CardInfo info = CardDetail.Instance.card_info;		// the detail's status shows the card box's values; the row its lock mark
				Transform status = GameObject.Find("/CardInfo/card_info_window/Anm_Card/CardInfo_Status/Status").transform;
				Assert.Equal(new[] { info.lv_max + "", info.fame + "", "3" }, new[] { "maxLvLabel", "fameLabel", "costLabel" }.Select(l => status.Find(l).GetComponent<UILabel>().text));
				Assert.Equal("CardInfo_Num_" + info.lv, status.Find("currentLvNumber/sp_num[0]").GetComponent<UISprite>().spriteName);
				// At least one CardIcon20_00 on show must belong to this card and show a visible
				// lock icon.
				Assert.Contains(Object.FindObjectsOfType<ui.common.CardIcon20_00>(), i => i.info != null && i.info.uniqid == id && i.transform.Find("m_lock_icon").gameObject.activeSelf && i.transform.Find("m_lock_icon").GetComponent<UISprite>().spriteName != "");
				Tap(CardDetail.Instance, "unlockCardData");
				CardRun.Until(() => !run.user.locked_cards.Contains(id));
			}
		}

		[Fact]
		public void CardTapEnlargesTheCardAndTheBackKeyShrinksItThenClosesTheDetail()
		{
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");
				Detail(run.user.cards[0].uniqid);
				// Both objects are looked up before the tap so their activeSelf can be watched
				// afterwards.
				GameObject image = CardDetail.Instance.transform.Find("card_image").gameObject, filter = CardDetail.Instance.transform.Find("card_filter_inout").gameObject;
				host.Program.Command("/CardInfo/card_info_window/Anm_Card/Link_Card/Card10_00(Clone) OnClick");	// the tap on the detail's card
				CardRun.Until(() => image.activeSelf);
				Assert.Equal(4, image.GetComponentInChildren<UITexture>().mainTexture.width);	// the server's blank chr51/chr50_10010010.png
				Assert.True(filter.activeSelf);
				System.Collections.Generic.List<Texture2D> got = new System.Collections.Generic.List<Texture2D>();
				// The prefix plus "10010.png" names the first card's picture, and plus "20010.png"
				// another one.
				string url = TSingleton<SettingsMgr>.Instance.settings.resource_url + "chr51/chr50_100";
				ServiceLocator<CardEnlargedImageMgr>.Instance.LoadImage(url + "10010.png", got.Add);	// the same picture, already here: one call
				// No wait comes between the call and the check: a picture already loaded reaches
				// the callback at once.
				Assert.Single(got);
				ServiceLocator<CardEnlargedImageMgr>.Instance.LoadImage(url + "20010.png", got.Add);	// another one asked twice while it downloads
				ServiceLocator<CardEnlargedImageMgr>.Instance.LoadImage(url + "20010.png", got.Add);
				// Settle after the first callback gives the second request time to be answered
				// too, so the count is final.
				CardRun.Until(() => got.Count > 1);
				CardRun.Settle();
				Assert.Equal(new[] { 4, 4 }, got.Select(t => t == null ? 0 : t.width));	// the picture each time, no empty call
				// Escape is sent as a key through the host; each press undoes one step.
				host.Program.Command("key Escape");
				CardRun.Until(() => !image.activeSelf && !filter.activeSelf);	// the first back shrinks the card
				Assert.False(CardDetail.Instance.is_hide);
				host.Program.Command("key Escape");
				CardRun.Until(() => CardDetail.Instance.is_hide);			// the second closes the detail
			}
		}

		[Fact]
		public void CollectionCountsTheCardsEverHeld()
		{
			using (CardRun run = new CardRun(BOX))
			{
				// The collection opens from the home menu item rather than the knight one.
				run.Menu<menu.Menu_HomeItem>("onClickCardCl", "CardCl");
				proto.CardCollectionShowReceiveData shown = ServiceLocator<CardClMgr>.Instance.card_collection_data;
				Assert.Equal(13, shown.find_card_num);						// all but 10010020, not yet made
				Assert.Equal(14, shown.find_card_max);
				// A card never held is reported with cardid 0.
				Assert.Equal(0, shown.pages[0].cards[1].cardid);
				Assert.Equal("13", GameObject.Find("cardTitle/Label_FindNumL").GetComponent<UILabel>().text);
				// A press then a release together make the tap that opens the detail.
				host.Program.Command("CardCl/cardList/List/Connect/Item(Clone)/Link_Card03 pressCard");	// the first page's third picture
				host.Program.Command("CardCl/cardList/List/Connect/Item(Clone)/Link_Card03 releaseCard");
				CardRun.Until(() => !CardDetail.Instance.is_hide);
				Assert.Equal(10020010, GameObject.Find("/CardInfo/card_info_window/Anm_Card/Link_Card").GetComponentInChildren<ui.common.CardIcon10_00>().data.id);
				host.Program.Command("/CardInfo closeWindow");
				UILabel pages = GameObject.Find("CardCl/cardList/Label_PageNumR").GetComponent<UILabel>();
				string all = pages.text;
				// Six presses cycle through the attribute filters and back to all, so the sprite
				// and the page count must match the start.
				for (int i = 0; i < 6; i++) host.Program.Command("CardCl OnFilterChangeButton");		// fire, ice, wind, light, dark, then all again
				Assert.Equal("SortBtn01_99", GameObject.Find("CardCl/attrBtn/Sprite").GetComponent<UISprite>().spriteName);
				Assert.Equal(all, pages.text);
				// Leaving the collection must land back on Home.
				host.Program.Command("CardCl OnReturnHomeButton");
				CardRun.Until(() => Application.loadedLevelName == "Home");
			}
		}

		[Fact]
		public void CardBoxGrowsForACrystal()
		{
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");
				UILabel crystals = GameObject.Find("Menu/m_status/m_crystal_label").GetComponent<UILabel>();
				// Both numbers are read before buying; the crystal label is parsed as an int, so
				// it must show a plain number.
				int coins = int.Parse(crystals.text), max = TSingleton<GameMgr>.getInstance.user_info.card_max;
				Object.FindObjectOfType<menu.Menu_ShopItem>().SendMessage("onClickCardExpansion");
				CardRun.Settle();
				Tap(Object.FindObjectOfType<ui.cmn.CmnWindowBuy2>(), "OnCenterButton");
				// The box grows by Const.COIN_USE_CARD_MAX_EXTEND_NUM; the menu label must then
				// show one crystal less.
				CardRun.Until(() => TSingleton<GameMgr>.getInstance.user_info.card_max == max + Const.COIN_USE_CARD_MAX_EXTEND_NUM);
				Assert.Equal((coins - 1).ToString(), crystals.text);		// the menu's crystals
			}
		}

		[Fact]
		public void FullBoxRefusesTheQuestWithADialogWhoseButtonsSayWhatTheyDo()
		{
			using (CardRun run = new CardRun(Enumerable.Repeat(Master.Family(1), 100).ToArray()))	// as many cards as the box holds
			{
				// The quest is opened through the main menu item's path, as the host sends it.
				host.Program.Command("Menu/m_itemm_mgr/m_items[1] onClickMain");
				host.Program.Command("Menu/m_itemm_mgr/m_items[1] onClickQuest");
				CardRun.Until(() => Object.FindObjectOfType<ui.cmn.CmnWindow04>() != null);
				Transform w = Object.FindObjectOfType<ui.cmn.CmnWindow04>().transform;
				Assert.Equal(new[] { "Card box full", "You hold 100 of 100 cards.", "Power up", "Sell", "Extend" },
					new[] { "titleText", "bodyText", "leftButton/label", "centerButton/label", "rightButton/label" }.Select(l => w.Find(l).GetComponent<UILabel>().text));
				// The right button, labelled Extend, must open the buy window.
				Tap(w, "OnRightButton");
				CardRun.Until(() => Object.FindObjectOfType<ui.cmn.CmnWindowBuy2>() != null);
				Assert.Equal("Extend the card box", Object.FindObjectOfType<ui.cmn.CmnWindowBuy2>().transform.Find("titleText").GetComponent<UILabel>().text);
				Tap(Object.FindObjectOfType<ui.cmn.CmnWindowBuy2>(), "OnCloseButton");
				// AP and the count of open CmnWindow04 are taken first, so the explore refusal
				// shows as a new window and unchanged AP.
				int ap = run.user.ap, windows = Object.FindObjectsOfType<ui.cmn.CmnWindow04>().Length;
				host.Program.Command("Menu/m_itemm_mgr/m_items[2] onClickMain");
				host.Program.Command("Menu/m_itemm_mgr/m_items[2] onClickExplore");	// explore has no card check of its own: the server refuses the run
				CardRun.Until(() => Object.FindObjectsOfType<ui.cmn.CmnWindow04>().Length > windows);			// and the card box window opens again
				Assert.Equal(ap, run.user.ap);
				Assert.Null(run.user.explore_rewards);
			}
		}

		[Fact]
		public void DeckTakesTheRecommendedCardsOneSwapAndSavesThem()
		{
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickDeck", "Deck");
				// cards[11] starts outside the first deck; the recommendation must bring it in.
				long rare = run.user.cards[12].uniqid, plain = run.user.cards[1].uniqid, last = run.user.cards[11].uniqid;	// 10020050, 10020010, family 1012
				CardDeck deck = run.user.decks.Find(d => d.arthur_type == run.user.arthur_type && d.idx == 0);
				Assert.DoesNotContain(last, deck.card_uniqid);			// the first deck holds the first ten families
				Tap(global::Deck.Instance, "OnOpenRecommendWidnow");
				// The left button accepts the recommended deck.
				Tap(Object.FindObjectOfType<ui.cmn.CmnWindow02>(), "OnLeftButton");	// the hero's own type first, then the strongest
				// The test builds the same recommendation the client builds, to find the slot the
				// rare card lands in.
				long[] recommended = DeckUtility.CreateRecommendDeckUniqueIDArray((ARTHUR_TYPE)run.user.arthur_type, ServiceLocator<CardMgr>.Instance.cards, CardDataContainer.Instance, TSingleton<SkillDataContainer>.Instance);
				Assert.Contains(rare, recommended);
				int slot = System.Array.IndexOf(recommended, rare);					// the rare card's slot: one card to swap
				// Slot 0 is the leader control; slot n is otherCardLinkTransforms[n - 1].
				host.Program.Command("/DeckSl/deckList/Connect/Item(Clone)#0/" + (slot == 0 ? "leaderCardControl" : "otherCardLinkTransforms[" + (slot - 1) + "]") + " onClickIcon");
				CardRun.Settle();
				Pick(plain);
				Tap(global::Deck.Instance, "OnBackHome");					// leaving saves the edited decks
				// Waiting on the server deck confirms that the save happened on leaving.
				CardRun.Until(() => deck.card_uniqid.Contains(last));
				Assert.Contains(plain, deck.card_uniqid);
				Assert.DoesNotContain(rare, deck.card_uniqid);
				// A full deck has ten non-zero uniqids; the client's copy must match the server's
				// exactly.
				Assert.Equal(10, deck.card_uniqid.Count(id => id != 0));
				Assert.Equal(deck.card_uniqid, ServiceLocator<CardMgr>.Instance.GetDeckInfo((sbyte)run.user.arthur_type, 0).card_uniqid);
			}
		}
		[Fact]
		public void DeckTwoSwipedToIsFilledAndMadeTheRentalDeck()
		{
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickDeck", "Deck");
				CardDeck first = run.user.decks.Find(d => d.arthur_type == run.user.arthur_type && d.idx == 0), second = run.user.decks.Find(d => d.arthur_type == run.user.arthur_type && d.idx == 1);
				// A swipe of -300 moves the list one deck on, to index 1.
				host.Program.Command("swipe /DeckSl/deckList -300 0");
				CardRun.Until(() => DeckSl.Instance.selectedDeckIndex == 1);
				Tap(global::Deck.Instance, "OnOpenRecommendWidnow");
				Tap(Object.FindObjectOfType<ui.cmn.CmnWindow02>(), "OnLeftButton");
				// The rental toggle of deck 1 is set before leaving, so the save carries it.
				host.Program.Command("/DeckSl/deckList/Connect/Item(Clone)#1/rentalToggle OnClick");
				Tap(global::Deck.Instance, "OnBackHome");
				CardRun.Until(() => second.is_rental == 1);
				Assert.Equal(10, second.card_uniqid.Count(id => id != 0));
				// Deck 1 becoming the rental deck leaves deck 0 not rental.
				Assert.Equal(0, first.is_rental);
			}
		}

		[Fact]
		public void DeckLeaderAndCostumeAreSavedAndComeBackFromTheServer()
		{
			using (CardRun run = new CardRun(BOX))
			{
				run.Menu<menu.Menu_KnightItem>("onClickDeck", "Deck");
				long outside = run.user.cards[10].uniqid, member = run.user.cards[5].uniqid;	// family 1011 in no deck; one of the first deck
				CardDeck deck = run.user.decks.Find(d => d.arthur_type == run.user.arthur_type && d.idx == 0);
				host.Program.Command("/DeckSl/deckList/Connect/Item(Clone)#0/leaderCardControl onClickIcon");
				CardRun.Settle();
				// The leader slot takes cards[10], family 1011, which is in no deck.
				Pick(outside);											// the leader's slot takes it
				Tap(global::Deck.Instance, "OnEditButton");
				Pick(member);											// a hole: leaving is refused
				Tap(Object.FindObjectOfType<CardInventory>(), "OnDecisionButton");
				Tap(global::Deck.Instance, "OnBackHome");
				Assert.Contains(Object.FindObjectsOfType<ui.cmn.CmnWindow06>(), w => w.isOpen);
				Assert.Equal("Deck", Application.loadedLevelName);
				Tap(global::Deck.Instance, "OnEditButton");
				// Picking the member again fills the hole, so the later leave is allowed.
				Pick(member);
				Tap(Object.FindObjectOfType<CardInventory>(), "OnDecisionButton");
				host.Program.Command("/DeckSl/modelChangeBtn onClick");					// the costume window: the first costume
				CardRun.Settle();
				// Row #1 of the costume list is chosen; closing the window sends it to the server.
				host.Program.Command("Cmn_WindowModelChange(Clone)/m_model_list/Connect/Item(Clone)#1 notifyClick true");
				host.Program.Command("Cmn_WindowModelChange(Clone) onCloseButton");
				CardRun.Until(() => run.user.costume_by_arthur.ContainsKey(1));
				Tap(global::Deck.Instance, "OnBackHome");
				CardRun.Until(() => deck.card_uniqid[0] == outside);
				Assert.Equal(outside, run.user.leader_card_uniqid);
				// Reopening the deck only after the home scene has fully settled makes the card
				// list come from the server again.
				CardRun.Until(() => Application.loadedLevelName == "Home" && TSingleton<scene.SimpleSceneMgr>.Instance.step_none);
				run.Menu<menu.Menu_KnightItem>("onClickDeck", "Deck");					// the card list comes again from the server
				// The costume must survive that round trip through the server.
				Assert.Equal(1, ServiceLocator<CardMgr>.Instance.avatars[0].costumeid);
			}
		}

		[Fact]
		public void SortAndHeroFilterReorderTheList()
		{
			using (CardRun run = new CardRun(BOX))
			{
				// create_time is raised on the server record before the screen loads it, so card
				// 12 is the newest.
				run.user.cards[11].create_time += 60;								// made a minute after the others
				run.Menu<menu.Menu_KnightItem>("onClickSell", "CardSell");
				host.Program.Command("/CardInve OnOpenFilterSortWindow");
				Assert.True(Object.FindObjectOfType<ui.card.FilterSortMenuWindow>().isOpen);
				host.Program.Command("/CardInve/filterSortWindow/sortMenuToggleGroup/toggles[9] OnClick");	// date obtained: the newest first
				host.Program.Command("/CardInve/filterSortWindow OnChangeButton");
				CardRun.Settle();
				// The first shown index must point at that newest card.
				Assert.Equal(run.user.cards[11].uniqid, ServiceLocator<CardMgr>.Instance.cards[ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList[0]].uniqid);
				host.Program.Command("/CardInve OnOpenFilterSortWindow");
				host.Program.Command("/CardInve/filterSortWindow/sortMenuToggleGroup/toggles[2] OnClick");	// rarity
				host.Program.Command("/CardInve/filterSortWindow/arthurFilterToggles[0] OnClick");		// the first hero's cards off
				host.Program.Command("/CardInve/filterSortWindow OnChangeButton");
				CardRun.Settle();
				proto.CardInfo[] cards = ServiceLocator<CardMgr>.Instance.cards;
				System.Collections.Generic.List<int> shown = ServiceLocator<CardInventorySettings>.Instance.nowCardIndexList;
				// The rarity sort puts the rare 10020050 first; with the first hero's cards
				// filtered off, the last card shown belongs to MERCENARY.
				Assert.Equal(10020050, cards[shown[0]].cardid);
				Assert.Equal(ARTHUR_TYPE.MERCENARY, CardDataContainer.Instance.getCardCsvData(cards[shown[shown.Count - 1]].cardid).GetArthurType());
			}
		}
	}
}
