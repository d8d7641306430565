using System.Linq;
using battle;
using proto;
using StandInServer;
using tests.uiparts;
using UnityEngine;
using Xunit;

namespace tests.battle
{
	/// <summary>Local battles from their start to their result screen, through the game's own managers and the native stand-in.</summary>
	[Collection("Engine")]
	public class BattleJobTests
	{
		static TeamBtMgr StartSolo(GameServer server, int difficulty)
		{
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			CardMgr cards = ServiceLocator<CardMgr>.Instance;
			cards.CardShowSend();											// the user's cards and decks, as the deck screen asks for them
			World.RunUntil(() => cards.decks != null && !cards.is_busy);
			cards.select_deck_arthur_type = 1;
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.Instance;
			mgr.Initialize(TeamBtMgr.PLAY_MODE.SOLO);				// as TeamStOne opens
			bool shown = false, started = false;
			mgr.TeamBattleSoloShowSend(c => shown = c.res_code == 0);
			World.RunUntil(() => shown);
			mgr.SetBossSelectGroupIndex(0);
			mgr.SetBossSelectDiffIndex(difficulty);
			TeamSlPl.PartnerData[] partners = Enumerable.Range(0, Const.TEAMBATTLE_OTHER_MEMBER_MAX).Select(i => new TeamSlPl.PartnerData {
				name = "NPC" + i, hp = 1000, atkp = 100, intp = 100, mndp = 100, leader_card = new CardInfo { cardid = Account.STARTER_CARDS[0], lv = 1 },
				select_info = new PartnerDeckSelectInfo { arthur_type = (sbyte)(i + 2) } }).ToArray();
			mgr.TeamBattleSoloStartSend(1, 0, ref partners, c => started = c.res_code == 0);
			World.RunUntil(() => started);
			mgr.GoToBattleScene();
			return mgr;
		}

		// A fresh app at Home; the scene manager left by an earlier test (at Home after a retire) goes too.
		static GameServer Home()
		{
			World.Reset();
			TSingleton<scene.SimpleSceneMgr>.delete();
			TSingleton<HttpMgr>.delete();
			TSingleton<LoginMgr>.delete();
			return World.GoHome();
		}

		// The battle under way, the party left to play itself (the player taps Auto).
		static void PlayAuto()
		{
			World.RunUntil(() => TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.is_battle, 30f);
			global::ui.battle.AutoBtn.Instance.gameObject.SendMessage("onClick");
		}

		static bool ContinueAsked()
		{
			return global::ui.cmn.CmnWindowContinue.Instance != null && global::ui.cmn.CmnWindowContinue.Instance.isOpen;
		}

		[Fact]
		public void SoloBattleIsWonToItsResult()
		{
			GameServer server = Home();
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int gold = user.gold, bp = user.bp;
			StartSolo(server, 0);
			PlayAuto();
			World.RunUntil(() => Application.loadedLevelName == "Result", 120f);
			Assert.Equal(gold + GameServer.SOLO_GOLD, user.gold);
			Assert.Equal(bp - GameServer.SOLO_BP, user.bp);
			Assert.NotNull(TSingleton<ResultMgr>.getInstance.res_data);
		}

		[Fact]
		public void SoloBattleLostIsContinuedThenRetired()
		{
			GameServer server = Home();
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int gold = user.gold;
			StartSolo(server, 1);											// the boss no party outlasts
			PlayAuto();
			World.RunUntil(ContinueAsked, 120f);
			MemberData player = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			Assert.Equal(0, player.hp);
			global::ui.cmn.CmnWindowContinue.Instance.gameObject.SendMessage("onYesClick");	// the free continue
			World.RunUntil(() => player.hp > 0, 30f);
			Assert.Equal(0, user.solo_free_continue);
			World.RunUntil(ContinueAsked, 120f);
			global::ui.cmn.CmnWindowContinue.Instance.gameObject.SendMessage("onNoClick");	// give up
			World.RunUntil(() => GameObject.Find("Cmn_Window02(Clone)") != null, 10f);
			GameObject confirm = GameObject.Find("Cmn_Window02(Clone)");
			confirm.SendMessage("OnLeftButton", confirm);				// yes, give up
			World.RunUntil(() => Application.loadedLevelName == "Home", 60f);
			Assert.Equal(gold, user.gold);
		}

		[Fact]
		public void StoryBattleIsWonBackIntoTheStory()
		{
			GameServer server = Home();
			StoryMgr story = TSingleton<StoryMgr>.Instance;
			story.initialize();												// as the story screen opens
			story.StoryMainShowSend();
			World.RunUntil(() => !story.is_busy);
			story.story_id = 1;
			story.StoryMainStartSend();										// the story chosen on the story screen
			World.RunUntil(() => Application.loadedLevelName == "Story", 30f);
			story.startStoryBattle(1);										// as the story script's Battle command
			World.RunUntil(() => TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.is_battle, 30f);
			Assert.Equal(BATTLE5_MODE.STORY, TSingleton<BattleMgr>.getInstance.battle_mode);
			Assert.Equal("Aldo", TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData().name);	// the story's own deck
			global::ui.battle.AutoBtn.Instance.gameObject.SendMessage("onClick");
			for (float t = 0f; Application.loadedLevelName != "Story" && t < 120f; t += 0.5f)
			{
				World.Run(0.5f);											// the navi's talk in the battle, tapped through
				global::ui.common.MessageWindowBase talk = Object.FindObjectOfType<global::ui.common.MessageWindowBase>();
				if (talk != null) talk.gameObject.SendMessage("onClick");
			}
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(1, story.part_id);									// the part after the battle
		}
	}
}
