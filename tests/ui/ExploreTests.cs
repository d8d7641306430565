using System.Linq;
using Explore;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	[Collection("Engine")]
	public class ExploreTests
	{
		[Fact]
		public void ExploreRunsThroughItsEventsToItsResult()
		{
			World.Reset();
			GameServer server = World.GoHome();								// a first run: its tutorial not seen yet
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int gold = user.gold, cards = user.cards.Count;
			ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = 1;	// as the deck choice leaves it
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			mgr.ExploreStartSend();											// as the menu's explore button does
			World.RunUntil(() => Explore_StageAction.Instance != null);
			World.RunUntil(() => Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>() != null);	// the explore tutorial plays first
			global::ui.cmn.CmnWindowNavi navi = Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>();
			UILabel said = navi.transform.Find("m_msg_lbl").GetComponent<UILabel>();
			World.Run(3f);
			Assert.Equal("This is an explore run. Your leader goes ahead on their own.", said.text);
			navi.gameObject.SendMessage("onClick");
			World.Run(3f);
			Assert.Equal("Every event on the way brings a reward.", said.text);
			navi.gameObject.SendMessage("onClick");
			World.RunUntil(() => navi == null);								// it ended and let its window go
			Assert.NotEqual(0, PlayerPrefs.GetInt("TutorialFlag") & (1 << (int)global::tutorial.TutorialKind.Explore));	// remembered
			UILabel[] talk = Explore_StageAction.Instance.npc_msgwindow.GetComponentsInChildren<UILabel>(true);
			Assert.Equal(3, mgr.exec_data.event_count_max);
			string leader = TSingleton<CardDataContainer>.getInstance.getCardCsvData(user.leaderCard().cardid).name;
			World.RunUntil(() => talk.Any(l => l.text == leader));		// the leader speaks first
			World.RunUntil(() => Application.loadedLevelName == "Result", 60f);
			Assert.Equal(3, mgr.exec_data.event_count);
			Assert.Equal(3, mgr.exec_data.reward_list.Count);				// every pickup counted by its script
			Assert.Equal(gold + 500, user.gold);
			Assert.Equal(cards + 1, user.cards.Count);
			Assert.NotNull(TSingleton<ResultMgr>.getInstance.res_data);
		}

		[Fact]
		public void WithoutAPTheRunDoesNotStart()
		{
			World.Reset();
			GameServer server = World.GoHome();
			server.Accounts[GameServer.SAVED_USER_UUID].ap = 0;
			ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = 1;
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			mgr.ExploreStartSend();
			Assert.True(mgr.is_busy);
			World.RunUntil(() => !mgr.is_busy);								// the server says no: an error dialog, no scene change
			World.Run(1f);
			Assert.Equal("Home", Application.loadedLevelName);
			Assert.Null(mgr.exec_data.enter_data);
			Assert.Null(mgr.GetEventInfo());
		}
	}
}
