using System.Collections.Generic;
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
			int[] held = user.cards.Select(c => c.cardid).ToArray();		// a find of one of these is not new
			user.ap = 1;
			GameServer.s_random = new System.Random(305);					// this run's draw: a rare floor, a card the user holds, then one it does not
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			Tap("Menu/m_itemm_mgr/m_items[2] onClickMain");					// the menu's explore button
			Tap("Menu/m_itemm_mgr/m_items[2] onClickExplore");
			World.RunUntil(() => Explore_StageAction.Instance != null);
			GameServer.s_random = new System.Random();						// the draw made: no later test's draws seeded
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
			int[][] finds = user.explore_rewards.ToArray();					// the server's draw for this run
			Assert.Equal(finds.Length, mgr.exec_data.event_count_max);				// a symbol event a find, then the treasure box
			Assert.Equal(new[] { true, false }, finds.Where(f => f[0] == (int)REWARD_TYPE.CARD).Select(f => held.Contains(f[1])));
			CardCsvData leader = TSingleton<CardDataContainer>.getInstance.getCardCsvData(user.leaderCard().cardid);
			string line = leader.GetComment(CardCsvData.COMMENT_TYPE.EXPLORE_START);
			Assert.NotEmpty(line);
			World.RunUntil(() => talk.Any(l => l.text == leader.name) && talk.Any(l => l.text == line));	// the leader's line first
			World.RunUntil(() => mgr.exec_data.reward_list.Count == finds.Length, 60f);	// every pickup counted by its script
			World.Run(0.5f);
			int found_gold = finds.Where(f => f[0] == (int)REWARD_TYPE.GOLD).Sum(f => f[2]);
			Assert.Equal(found_gold.ToString(), Explore_StageAction.Instance.get_item.transform.Find("m_gold_lbl").GetComponent<UILabel>().text);	// the run's counter
			World.RunUntil(() => Application.loadedLevelName == "Result", 60f);
			Assert.Equal(mgr.exec_data.event_count_max, mgr.exec_data.event_count);
			Assert.NotNull(TSingleton<ResultMgr>.getInstance.res_data);
			// The result's taps: a touch closes the level-up window, another the new card's show (its card's detail
			// then closed by its OK); the next button goes Home.
			global::ui.result.ArthurResultSet arthur = global::ui.result.ArthurResultSet.Instance;
			global::ui.result.NewCardAnimSet card_show = Object.FindObjectOfType<global::ui.result.NewCardAnimSet>();
			UILabel card_comment = card_show.transform.Find("m_comment_lbl").GetComponent<UILabel>();
			List<string> shown = new List<string>();
			while (!arthur.isDirectionEnd())
			{
				World.RunUntil(() => GameObject.Find("Cmn_LevelUp(Clone)") != null || card_show.isPlay() || arthur.isDirectionEnd(), 30f);
				World.Run(1f);
				bool showing = card_show.isPlay();
				Tap("touch");
				if (showing)
				{
					shown.Add(card_comment.text);
					World.RunUntil(() => !CardDetail.Instance.is_hide);
					World.Run(1f);
					Tap("/CardInfo closeWindow");
				}
			}
			IEnumerable<string> unheld = finds.Where(f => f[0] == (int)REWARD_TYPE.CARD && !held.Contains(f[1])).Select(f => TSingleton<CardDataContainer>.getInstance.getCardCsvData(f[1]).GetComment(CardCsvData.COMMENT_TYPE.GACHA));
			Assert.Equal(unheld, shown);									// only the card the user did not hold is shown as new
			string next_lv = GameObject.Find("Result/ArthurResultSet/m_nextlv_exp_lbl").GetComponent<UILabel>().text;
			Assert.Equal((100 * user.lv - user.exp) + " EXP to the next level", next_lv);	// the found exp counted toward the next level
			Tap("Result/NextBtn onClick");
			World.RunUntil(() => Application.loadedLevelName == "Home", 30f);
			// the run took the last AP, which comes back in its time: the explore button offers the AP potions
			World.Run(2f);
			Assert.Equal(0, TSingleton<GameMgr>.getInstance.user_info.ap);
			Tap("Menu/m_itemm_mgr/m_items[2] onClickExplore");
			World.RunUntil(() => Object.FindObjectOfType<global::ui.cmn.CmnWindowItemUse>() != null);
		}

		static void Tap(string line) { host.Program.Command(line); World.Run(0.5f); }

		[Fact]
		public void WithoutAPTheRunDoesNotStart()
		{
			World.Reset();
			GameServer server = World.GoHome();
			server.Accounts[GameServer.SAVED_USER_UUID].ap = 0;
			ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = 1;
			ExploreMgr mgr = ServiceLocator<ExploreMgr>.Instance;
			mgr.ExploreStartSend();
			World.RunUntil(() => !mgr.is_busy);								// the server says no: an error dialog, no scene change
			World.Run(1f);
			Assert.Equal("Home", Application.loadedLevelName);
			Assert.Equal("not enough AP", Object.FindObjectOfType<global::ui.cmn.CmnWindow01>().GetComponentInChildren<UILabel>().text);
		}
	}
}
