using System;
using System.Collections.Generic;
using StandInServer;
using tests.start;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace tests.screens
{
	/// <summary>
	/// The menu screens' jobs from Home, each through the screen's own classes (their buttons' methods, as the taps
	/// call them) and the server stand-in; what a screen sends changes what the server user holds.
	/// </summary>
	[Collection("Engine")]
	public class ShopJobTests : IDisposable
	{
		StartRun run;
		Account user;
		readonly List<string> logged = new List<string>();

		public ShopJobTests() { Application.logMessageReceived += Log; }
		public void Dispose() { Application.logMessageReceived -= Log; }
		void Log(string text, string stack, LogType type) { lock (logged) logged.Add(text); }

		// The saved user (or another the server has) at Home, through the game's own start; it has spent some AP.
		StartRun AtHome(int crystals = 50, string uuid = GameServer.SAVED_USER_UUID, Action<Account> before = null)
		{
			run = new StartRun(() => StartRun.SavedUser(uuid));
			user = run.server.Accounts[uuid];
			user.ap = 12;
			user.coin_free = crystals;
			if (before != null) before(user);
			run.FirstStartHome();
			return run;
		}

		static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

		// The list's row showing item index (a shown copy of the template).
		static T Row<T>(int index) where T : ui.common.DynamicPickerItem
		{
			return Array.Find(Object.FindObjectsOfType<T>(), r => r.index == index && r.gameObject.activeInHierarchy);
		}

		// A tap on a button of the object holding the component: its message, as UIButtonMessage sends it.
		static void Tap(Component c, string method, object arg = null) { c.gameObject.SendMessage(method, arg); }

		// A tap on the main menu's item (m_items[0] home, [4] friend, [5] shop, [6] gacha), then the scene ready.
		void Go(string menu_tap, Func<bool> ready)
		{
			run.Tap("Menu/m_itemm_mgr/m_items" + menu_tap);
			Assert.True(run.RunUntil(ready));
			run.RunUntil(() => false, 120);
		}

		static string Text(string path)
		{
			GameObject go = GameObject.Find(path);
			return go != null ? go.GetComponent<UILabel>().text : null;
		}

		// A label of the list's k-th shown row (as the host line "<list>/Connect/<row>#<k>" names the row).
		static string Text(string list, int k, string label)
		{
			GameObject connect = GameObject.Find(list + "/Connect");
			if (connect == null) return null;
			foreach (Transform row in connect.transform)
				if (row.gameObject.activeInHierarchy && k-- == 0) return row.Find(label).GetComponent<UILabel>().text;
			return null;
		}

		// A label of the gacha result's counts (the cards held, the crystals left).
		static string Shown(string label) { return Find<GachaResult>().transform.Find("resultInfo/" + label).GetComponent<UILabel>().text; }

		bool Open<T>() where T : ui.cmn.CmnWindowBase
		{
			return run.RunUntil(() => Array.Exists(Object.FindObjectsOfType<T>(), w => w.isOpen), 600);
		}

		[Fact]
		public void GachaSingleThenMulti()
		{
			using (AtHome())
			{
				int cards = user.cards.Count;
				List<int> had = user.cards.ConvertAll(c => c.cardid);
				Go("[6] onClickMain", () => StartRun.Scene == "Gacha" && !ServiceLocator<GachaMgr>.Instance.is_busy);
				// one draw: the premium row of the gacha list, then the single button of the confirm window
				run.Tap("Gacha/lineupList/Connect/item(Clone)#0 notifyClick true");
				Assert.True(Open<ui.gacha.GachaCheckWindow>());
				Tap(Find<ui.gacha.GachaCheckWindow>(), "OnLeftButton");
				// the result tells the cards held and the crystals left
				Assert.True(run.RunUntil(() => Find<GachaResult>() != null && Shown("haveCardNumLabel") == "Cards " + (cards + 1) + "/100"));
				Assert.Equal(GachaPlayType.Single, ServiceLocator<GachaMgr>.Instance.gachaPlayType);
				Assert.Equal("45", Shown("havePayPointLabel"));
				// the draw cleared a mission: Home's mission badge counts two
				Assert.Equal(2, GameMgr.getInstance.notification_info.mission_clear_receive);
				// taps through the result's effects, then its back button
				run.RunUntil(() => TSingleton<scene.SimpleSceneMgr>.Instance.step_none);
				for (int i = 0; i < 3; i++) { run.RunUntil(() => false, 120); Tap(Find<GachaResult>(), "OnClick"); }
				Tap(Find<GachaResult>(), "OnBackButton");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Gacha"));
				run.RunUntil(() => false, 120);
				// as many draws as the crystals pay for: nine
				run.Tap("Gacha/lineupList/Connect/item(Clone)#0 notifyClick true");
				Assert.True(Open<ui.gacha.GachaCheckWindow>());
				Tap(Find<ui.gacha.GachaCheckWindow>(), "OnRightButton");
				Assert.True(run.RunUntil(() => Find<GachaResult>() != null && Shown("haveCardNumLabel") == "Cards " + (cards + 10) + "/100"));
				Assert.Equal(GachaPlayType.Multi, ServiceLocator<GachaMgr>.Instance.gachaPlayType);
				Assert.Equal("0", Shown("havePayPointLabel"));
				// the rows of the cards drawn show each card's name, those the user had not marked new
				run.RunUntil(() => TSingleton<scene.SimpleSceneMgr>.Instance.step_none);
				Tap(Find<GachaResult>(), "OnSkipButton");
				run.RunUntil(() => false, 120);
				Assert.Equal(9, Find<GachaResult>().transform.Find("cardGetList").GetComponent<ui.common.DynamicPicker>().item_count);
				for (int i = 0; i < 5; i++)
				{
					int cardid = user.cards[cards + 1 + i].cardid;
					Transform row = Row<GachaGetCardListItem>(i).transform;
					Assert.Equal(TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardid).name, row.Find("cardNameLabel").GetComponent<UILabel>().text);
					bool is_new = !had.Contains(cardid) && user.cards.FindIndex(cards, c => c.cardid == cardid) == cards + 1 + i;
					Assert.Equal(is_new, row.GetComponentInChildren<ui.common.CardIcon20_00>().transform.Find("m_left_top_icon").gameObject.activeSelf);
				}
				Tap(Find<GachaResult>(), "OnBackButton");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Gacha"));
				// back Home: its menu's mission button carries a badge with the missions to receive
				run.RunUntil(() => TSingleton<scene.SimpleSceneMgr>.Instance.step_none);
				Tap(Find<global::Gacha>(), "OnBackHomeButton");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Home" && Text("Menu/m_itemm_mgr/m_items[0]/m_sub_menu[1]/mission/Icon_01/Menu_Pop01(Clone)/Label_Num") == "2"));
			}
		}

		[Fact]
		public void GachaRefusedForCrystalsThenPurchaseUnpaid()
		{
			using (AtHome(3))
			{
				Go("[6] onClickMain", () => StartRun.Scene == "Gacha" && !ServiceLocator<GachaMgr>.Instance.is_busy);
				// too few crystals: the confirm window offers one draw, which is refused before sending
				Tap(Find<global::Gacha>(), "SelectGachaGroup", 0);
				Assert.True(Open<ui.gacha.GachaCheckWindow>());
				Tap(Find<ui.gacha.GachaCheckWindow>(), "OnCenterButton");
				Assert.True(Open<ui.cmn.CmnWindow02>());
				Assert.Equal(Account.STARTER_CARDS.Length, user.cards.Count);
				// buying crystals: the first pack row of those the store sells, the publisher's payment answers unpaid
				Tap(Array.Find(Object.FindObjectsOfType<ui.cmn.CmnWindow02>(), w => w.isOpen), "OnLeftButton");
				Assert.True(Open<ui.cmn.CmnBuyCrystalWindow>());
				Assert.True(run.RunUntil(() => ServiceLocator<StoreMgr>.Instance.item_list != null && ServiceLocator<StoreMgr>.Instance.item_list.Count == 2));
				run.Tap("Cmn_WindowBuy01(Clone)/lineupList/Connect/item(Clone)#0 OnBuyButton");
				run.RunUntil(() => false, 120);
				Assert.Equal(3, user.coin + user.coin_free);
				Assert.Equal(3, GameMgr.getInstance.coin);
				Assert.Contains(logged, l => l.Contains("unpaid"));
				Assert.DoesNotContain("GooglePlayPurchaseProductComplete", run.server.Answered);
			}
		}

		[Fact]
		public void ShopBuysAnItemForCrystals()
		{
			using (AtHome())
			{
				Go("[5] onClickItemShop", () => StartRun.Scene == "Shop" && ServiceLocator<ShopMgr>.Instance.item_shop_data_list.Count == 2);
				// the BP potion (2 in stock): its list row's tap, then the confirm window's buy button
				Tap(Row<ShopItemListItem>(1), "onClick");
				Assert.True(Open<ui.cmn.CmnBuyCrystalConfirmWindow>());
				Tap(Find<ui.cmn.CmnBuyCrystalConfirmWindow>(), "OnBuyButton");
				Assert.True(run.RunUntil(() => user.items.Find(i => i.itemid == 2).num == 4));
				Assert.Equal(47, user.coin + user.coin_free);
				Assert.Equal(47, GameMgr.getInstance.coin);
				Assert.True(run.RunUntil(() => ServiceLocator<ShopMgr>.Instance.item_shop_data_list.Count == 2 && ServiceLocator<ShopMgr>.Instance.item_shop_data_list[1].info.stock_remain_num == 1));
			}
		}

		// The error dialog open now: its text, then a tap that closes it.
		string ErrorDialog()
		{
			Assert.True(Open<ui.cmn.CmnWindow01>());
			ui.cmn.CmnWindow01 w = Array.Find(Object.FindObjectsOfType<ui.cmn.CmnWindow01>(), x => x.isOpen);
			string text = w.transform.Find("m_msg_lbl").GetComponent<UILabel>().text;
			Tap(w, "onEventCallBack");
			run.RunUntil(() => !w.isOpen, 600);
			return text;
		}

		[Fact]
		public void ShopAndCoinPreChecksRefuseBeforeSending()
		{
			using (AtHome(2))
			{
				Go("[5] onClickItemShop", () => StartRun.Scene == "Shop" && ServiceLocator<ShopMgr>.Instance.item_shop_data_list.Count == 2);
				ShopMgr shop = ServiceLocator<ShopMgr>.Instance;
				// a lineup as the list reply gives it: a sale that has ended, one sold out, one dearer than the 2 crystals, one that is fine
				shop.onItemShopShow(new proto.ItemShopShowReceiveData { lineup = new[] {
					new proto.ItemShopLineupInfo { item_shop_lineupid = 1, price = 1, appear_end = 1 },
					new proto.ItemShopLineupInfo { item_shop_lineupid = 2, price = 1, appear_end = -1, stock_type = 1, stock_num = 2 },
					new proto.ItemShopLineupInfo { item_shop_lineupid = 1, price = 3, appear_end = -1 },
					new proto.ItemShopLineupInfo { item_shop_lineupid = 1, price = 2, appear_end = -1 } } }, new proto.CommonReceiveData());
				Tap(Row<ShopItemListItem>(0), "onClick");
				Assert.Equal(StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 2), ErrorDialog());
				Tap(Row<ShopItemListItem>(1), "onClick");
				Assert.Equal(StrTable.getString(StrTable.MAIN_ID.SHOP, 40, 3), ErrorDialog());
				Tap(Row<ShopItemListItem>(2), "onClick");
				Assert.True(Open<ui.cmn.CmnWindow02>());
				Assert.False(Array.Exists(Object.FindObjectsOfType<ui.cmn.CmnBuyCrystalConfirmWindow>(), w => w.isOpen));
				Tap(Row<ShopItemListItem>(3), "onClick");
				Assert.True(Open<ui.cmn.CmnBuyCrystalConfirmWindow>());
				Assert.DoesNotContain("ItemShopBuy", run.server.Answered);

				// crystals for more card slots: refused at the extension limit and when short of crystals (sent: CardJobTests.CardBoxGrowsForACrystal)
				proto.UserInfo info = GameMgr.getInstance.user_info;
				info.card_max_extend = info.card_extend_limit;
				Assert.False(TSingleton<CoinCache>.Instance.CoinUseSend(COIN_USE_TYPE.CARD_MAX_EXTEND));
				Assert.Equal(StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 0), ErrorDialog());
				info.card_max_extend = 0;
				GameMgr.getInstance.setUserInfoCoin(0, 0);
				Assert.False(TSingleton<CoinCache>.Instance.CoinUseSend(COIN_USE_TYPE.CARD_MAX_EXTEND));
				Assert.Equal(StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 10), ErrorDialog());
				Assert.DoesNotContain("CoinUse", run.server.Answered);
			}
		}

		[Fact]
		public void ItemUseRefillsAp()
		{
			using (AtHome())
			{
				Go("[5] onClickItemInventory", () => StartRun.Scene == "ItemInve" && Text("ItemInve/itemList", 2, "nameLabel") == "Boss Key");
				// the AP potion's row's use button, then the confirm window's use button
				run.Tap("ItemInve/itemList/Connect/item(Clone)#0 OnUseButton");
				Assert.True(Open<ui.cmn.CmnWindow02>());
				Tap(Array.Find(Object.FindObjectsOfType<ui.cmn.CmnWindow02>(), w => w.isOpen), "OnLeftButton");
				Assert.True(run.RunUntil(() => ServiceLocator<ItemCache>.Instance.GetHaveItemNumFromID(1) == 4));
				Assert.Equal(20, user.ap);
				Assert.Equal(20, GameMgr.getInstance.user_info.ap);
				// AP is full now: a second use is refused before sending
				Tap(Find<ItemInventory>(), "OnUseButton", 0);
				Assert.True(Open<ui.cmn.CmnWindow06>());
				Assert.Equal(4, user.items.Find(i => i.itemid == 1).num);
				Assert.Equal("4", Text("ItemInve/itemList", 0, "haveNumLabel"));
				// the boss key's row offers its exchange: the exchange check opens
				run.Tap("ItemInve/itemList/Connect/item(Clone)#2 OnExchangeButton");
				Assert.True(Open<ui.cmn.CmnItemExchangeWindow>());
			}
		}

		// The present box's buttons: the history's and back, a row's get button, the get-all button, the box's and the
		// history's empty texts.
		[Fact]
		public void PresentsOneThenAll()
		{
			using (AtHome())
			{
				Go("[0] onClickPresent", () => StartRun.Scene == "Present" && !ServiceLocator<PresentMgr>.Instance.is_busy);
				Assert.Equal(3, ServiceLocator<PresentMgr>.Instance.GetPresentList().Length);
				// the history button: nothing received yet; the same button goes back to the box
				Press("Present/m_btn_log OnClick", () => Text("Present/m_present_log/Brank") == "Empty");
				Press("Present/m_btn_log OnClick", () => Text("Present/m_present_box/List", 0, "Label_Message") == "Welcome gift");
				// one: the first present row's get button (2 AP potions)
				run.Tap("Present/m_present_box/List/Connect/Item(Clone)#0/GetBtn OnClick");
				Assert.True(run.RunUntil(() => user.presents.Count == 2 && !ServiceLocator<PresentMgr>.Instance.is_busy));
				Assert.Equal(7, user.items.Find(i => i.itemid == 1).num);
				// all: the get-all button (gold and a card)
				int gold = user.gold, cards = user.cards.Count;
				run.Tap("Present/m_btn_getall OnClick");
				Assert.True(run.RunUntil(() => user.presents.Count == 0 && !ServiceLocator<PresentMgr>.Instance.is_busy));
				Assert.Equal(gold + 1000, user.gold);
				Assert.Equal(cards + 1, user.cards.Count);
				Assert.True(run.RunUntil(() => Text("Cmn_Belt(Clone)/bodyText") == "You received the gifts."));
				Assert.False(run.RunUntil(() => GameObject.Find("Cmn_Belt(Clone)") == null, 30));	// the belt stays while its clip plays
				Assert.Equal(gold + 1000, GameMgr.getInstance.user_info.gold);
				Assert.Equal("Empty", Text("Present/m_present_box/Brank"));
				// the history lists the three, the first received last; back Home
				Press("Present/m_btn_log OnClick", () => Text("Present/m_present_log/List", 2, "Label_Message") == "Welcome gift");
				run.Tap("Present/m_btn_back OnClick");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Home"));
			}
		}

		// A tap on a button, then what it shows, then the frames its slide in takes (its buttons take taps after).
		void Press(string line, Func<bool> shown)
		{
			run.Tap(line);
			Assert.True(run.RunUntil(shown));
			run.RunUntil(() => false, 30);
		}

		[Fact]
		public void MissionRewardTaken()
		{
			using (AtHome())
			{
				Go("[0] onClickMission", () => StartRun.Scene == "Mission" && !TSingleton<MissionMgr>.Instance.is_busy);
				MissionMgr missions = TSingleton<MissionMgr>.Instance;
				Assert.Equal(1, Array.FindAll(missions.missionInfos, m => m.state == 1).Length);
				int coin = user.coin_free;
				// the receive-all button: only the cleared mission (log in) gives its reward
				run.Tap("/Mission OnMissionRewardAllReceiveSend");
				Assert.True(run.RunUntil(() => !missions.is_busy && missions.receivedMissionInfos.Length == 1));
				Assert.Equal(coin + 5, user.coin_free);
				Assert.Equal(2, missions.missionInfos.Length);
				Assert.Contains(1, user.missions_rewarded);
			}
		}

		[Fact]
		public void FriendSearchRequestAgreeRemove()
		{
			using (AtHome())
			{
				Go("[4] onClickFriend", () => StartRun.Scene == "Friend" && ServiceLocator<FriendMgr>.Instance.show_data != null);
				FriendMgr friends = ServiceLocator<FriendMgr>.Instance;
				Assert.Single(friends.show_data.friends);
				// search by invite id: the menu's friend search window, another user's id typed, its search button
				Account other = run.server.Accounts[GameServer.FULL_BOX_USER_UUID];
				run.Tap("Menu/m_itemm_mgr/m_items[4] onClickFriendSearch");
				Assert.True(Open<ui.friend.FriendSearchWindow>());
				ui.friend.FriendSearchWindow search = Find<ui.friend.FriendSearchWindow>();
				Tap(search.transform.Find("m_input"), "OnInput", other.authid);
				Tap(search, "onClickSearch");
				Assert.True(Open<ui.friend.FriendSearchResultWindow>());
				Assert.Equal(other.userid, friends.search_data.user[0].userid);
				Assert.Equal("Veteran", Text("Cmn_WindowSearch02(Clone)/m_name"));
				// the result's detail: the profile, with its own hero, whose side button asks
				Tap(Find<ui.friend.FriendSearchResultWindow>(), "onClickDetail");
				Assert.True(run.RunUntil(() => Find<profile.Profile>() != null && Find<profile.Profile>().is_open));
				Assert.True(run.RunUntil(() => Array.Exists(Object.FindObjectsOfType<UISprite>(), s => s.spriteName == "Prof_Face02_00")));
				Tap(Find<profile.Profile>(), "onClickSide");
				Assert.True(run.RunUntil(() => user.friend_states.ContainsKey(other.userid)));
				Assert.Equal(1, user.friend_states[other.userid]);
				// the request received: agree from the notice tab's row, the friend list has two
				Tap(Find<profile.Profile>(), "onClickBack");
				run.RunUntil(() => false, 120);
				Tap(Find<global::Friend>(), "onClickTab", 1);
				Assert.True(run.RunUntil(() => Row<FriendListItem>(0) != null));
				Assert.EndsWith(string.Format(StrTable.getString(StrTable.MAIN_ID.FRIEND, 1, 0), ""), Row<FriendListItem>(0).transform.Find("m_player_time_num").GetComponent<UILabel>().text);
				Tap(Row<FriendListItem>(0), "onClickOK");
				Assert.True(run.RunUntil(() => user.friend_states[900002] == 3 && friends.show_data.friends != null && friends.show_data.friends.Length == 2));
				Tap(Find<global::Friend>(), "onClickTab", 0);
				run.RunUntil(() => false, 60);
				// remove the first friend, confirmed in the dialog
				Tap(Row<FriendListItem>(0), "onClickRelease");
				Assert.True(Open<ui.cmn.CmnWindow02>());
				Tap(Array.Find(Object.FindObjectsOfType<ui.cmn.CmnWindow02>(), w => w.isOpen), "OnLeftButton");
				Assert.True(run.RunUntil(() => friends.show_data.friends != null && friends.show_data.friends.Length == 1));
				Assert.Single(Array.FindAll(new List<int>(user.friend_states.Values).ToArray(), v => v == 3));
			}
		}

		[Fact]
		public void ProfileNameAndComment()
		{
			using (AtHome())
			{
				// the menu's profile item: the user's profile
				run.Tap("Menu/m_itemm_mgr/m_items[2] onClickProfile");
				Assert.True(run.RunUntil(() => Text("/Profile/m_info/m_player_name") == "Tester"));
				Assert.Equal("Mercenary", Text("/Profile/m_status/m_job_label"));	// the hero's job
				// the native text input's answers, as host lines
				run.Tap("/Profile onSubmitEdit Ayla");
				Assert.True(run.RunUntil(() => user.name == "Ayla" && GameMgr.getInstance.user_info.name == "Ayla"));
				run.Tap("/Profile onSubmitComment Hi all");
				Assert.True(run.RunUntil(() => user.comment == "Hi all"));
				// an empty name is not sent
				Tap(Find<profile.Profile>(), "onSubmitEdit", "");
				run.RunUntil(() => false, 120);
				Assert.Equal("Ayla", user.name);
				// back Home
				run.Tap("/Profile onClickBack");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Home"));
			}
		}

		// A user's first day: the first days' bonus window shows the navi's words (the day's AP potion given: the items
		// list a sixth); its close shows the first login's quest cleared and its gold, whose close opens the home menu;
		// the next HomeShow that day brings no bonus window.
		[Fact]
		public void FirstLoginBonusAndQuestWindows()
		{
			using (AtHome(before: u => { u.login_days = 0; u.bonus_day = default(DateTime); }))
			{
				Assert.True(Open<ui.home.BeginnerLoginBonusWindow>());
				Assert.True(run.RunUntil(() => Text("Home_FtLoginWindow(Clone)/messageWindow/m_msg_lbl") == "Day 1 of your first week!"));
				run.Tap("Home_FtLoginWindow(Clone) OnCloseButton");
				Assert.True(Open<ui.home.TutorialWindow>());
				Assert.Equal("Log in for the first time.", Text("Home_TutorialWindow(Clone)/tutorialText"));
				Assert.Equal(GameServer.FIRST_QUEST_GOLD + " gold", Text("Home_TutorialWindow(Clone)/rewardDisp/itemRewardLabel").TrimEnd());
				run.Tap("Home_TutorialWindow(Clone) OnCloseButton");
				Assert.True(run.RunUntil(() => GameObject.Find("Home_TutorialWindow(Clone)") == null && menu.Menu.Instance.is_open));
				run.Tap("Menu/m_itemm_mgr/m_items[5] onClickItemInventory");
				Assert.True(run.RunUntil(() => StartRun.Scene == "ItemInve" && Text("ItemInve/itemList", 0, "haveNumLabel") == "6"));
				run.Tap("ItemInve OnHomeBackButton");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Home" && run.server.Answered.FindAll(a => a == "HomeShow").Count == 2));
				run.RunUntil(() => false, 120);
				Assert.False(Array.Exists(Object.FindObjectsOfType<ui.home.BeginnerLoginBonusWindow>(), w => w.isOpen));
			}
		}

		// A user whose card box is full: receiving all leaves the card present in the box and says so; the history
		// then lists what came.
		[Fact]
		public void CardPresentRefusedWhileBoxFullAndHistory()
		{
			using (AtHome(uuid: GameServer.FULL_BOX_USER_UUID))
			{
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickPresent");
				Assert.True(run.RunUntil(() => Text("Present/m_present_box/List", 2, "Label_Message") == "A new companion"));
				run.Tap("/Present getAll");
				Assert.True(Open<ui.cmn.CmnWindow06>());
				Assert.Equal("Some gifts could not be received because your box is full.", Text("Cmn_Window06(Clone)/bodyText"));
				run.Tap("Cmn_Window06(Clone) OnCenterButton");
				Assert.True(run.RunUntil(() => Text("Present/m_present_box/List", 0, "Label_Message") == "A new companion"));	// the card's present kept
				run.Tap("/Present closePresentBox");
				Assert.True(run.RunUntil(() => Text("Present/m_present_log/List", 1, "Label_Message") == "Welcome gift"));
			}
		}

		// The home banners' row: a tap on the gacha's banner goes to the gacha.
		[Fact]
		public void BannerRowJumps()
		{
			using (AtHome())
			{
				// the home menu's two banners' rows shown; a row takes taps once its picture (downloaded from the
				// banner's image_url) shows
				Assert.True(run.RunUntil(() => Array.FindAll(Object.FindObjectsOfType<ui.common.BannerListItem>(), r => r.gameObject.activeInHierarchy).Length == 2
					&& TSingleton<BannerCache>.getInstance.GetBannerList(BannerCache.KIND.HOME).TrueForAll(b => b.tex != null)));
				// the gacha banner's row (the first banner)
				Tap(Array.Find(Object.FindObjectsOfType<ui.common.BannerListItem>(), r => r.index == 0 && r.gameObject.activeInHierarchy), "notifyClick", true);
				Assert.True(run.RunUntil(() => StartRun.Scene == "Gacha"));
			}
		}

		// The missions' tabs: the log-in tab lists the log-in mission only; its detail button opens its window.
		[Fact]
		public void MissionTabsAndDetail()
		{
			using (AtHome())
			{
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickMission");
				Assert.True(run.RunUntil(() => Text("/Mission/missionList", 0, "missionNameLabel") == "Draw a gacha"));
				run.Tap("/Mission/missionTypeToggleGroup/toggles[3] OnClick");
				Assert.True(run.RunUntil(() => Text("/Mission/missionList", 0, "missionNameLabel") == "Log in"));
				Assert.Null(Text("/Mission/missionList", 1, "missionNameLabel"));
				// it ends with the day (UTC): its row shows the hours left to that end (the minutes in its last hour, the seconds in its last minute)
				long end = Array.Find(TSingleton<MissionMgr>.Instance.missionInfos, m => m.missionid == 1).clear_limit_time;
				// (the row reads the client's clock once a second: it may tell the time left as of up to a second ago)
				Assert.True(run.RunUntil(() => Array.IndexOf(new[] { Left(end), Left(end, 1) }, Text("/Mission/missionList", 0, "limitTimeLabel")) >= 0));
				run.Tap("/Mission/missionList/Connect/item(Clone)#0 OnMissionDetailButton");
				Assert.True(Open<MissionDetailWindow>());
				Assert.Equal("Log in", Text("Mission_InfoWindow(Clone)/titleLabel"));
			}
		}

		// The time left to a deadline within a day as the missions' rows write it from the client's clock, as of ago seconds
		// back: the largest whole unit of hours, minutes and seconds, or that it has passed.
		static string Left(long end, int ago = 0)
		{
			TimeSpan left = DateTimeOffset.FromUnixTimeSeconds(end) - new DateTimeOffset(TSingleton<SVTime>.getInstance.GetNow()).AddSeconds(-ago);
			double[] units = { left.TotalHours, left.TotalMinutes, left.TotalSeconds };
			int unit = Array.FindIndex(units, n => n >= 1);
			return unit < 0 ? StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 14)
				: StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 11 + unit, new object[] { (int)units[unit] });
		}

		// An invite id nobody has is refused in a dialog whose close leaves the search open (a user found:
		// FriendSearchRequestAgreeRemove).
		[Fact]
		public void FriendSearchUnknownIdRefused()
		{
			using (AtHome())
			{
				run.Tap("Menu/m_itemm_mgr/m_items[4] onClickFriendSearch");
				Assert.True(Open<ui.friend.FriendSearchWindow>());
				run.Tap("Cmn_WindowSearch01(Clone)/m_input OnInput zzz999999");
				run.Tap("Cmn_WindowSearch01(Clone) onClickSearch");
				Assert.True(Open<ui.cmn.CmnWindow01>());
				run.Tap("Cmn_Window01(Clone) onEventCallBack");
				run.RunUntil(() => false, 120);
				Assert.Equal("Home", StartRun.Scene);
				Assert.True(Object.FindObjectOfType<ui.friend.FriendSearchWindow>().isOpen);
			}
		}

		[Fact]
		public void OptionsNaviPush()
		{
			using (AtHome())
			{
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickOption");
				Assert.True(Open<menu.OptionWindow>());
				menu.OptionWindow options = Find<menu.OptionWindow>();
				run.RunUntil(() => false, 60);
				// the second navi, push notices off (the SE slider: tests/start's VolumeSlider)
				Tap(options, "OnOpenNaviSelect");
				Assert.True(Open<ui.cmn.CmnTextPickerWindow>());
				// the second row's tap, then the picker's decide button
				ui.cmn.CmnTextPickerWindow picker = Array.Find(Object.FindObjectsOfType<ui.cmn.CmnTextPickerWindow>(), w => w.isOpen);
				Tap(Row<ui.cmn.CmnTextPickerItem>(1), "notifyClick", true);
				run.RunUntil(() => false, 60);
				Tap(picker, "OnDecisionButton");
				Assert.True(run.RunUntil(() => user.navi_type == 2));
				Tap(options.transform.Find("pushNoticeButtonGroup/toggles[1]"), "OnClick");
				Assert.True(run.RunUntil(() => user.push_enable_flag == 0));
			}
		}
	}
}
