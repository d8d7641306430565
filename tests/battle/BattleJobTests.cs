using battle;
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
		static void Tap(string line) { host.Program.Command(line); World.Run(0.5f); }

		// From Home as a user taps it: the battle menu's solo quest, the stage select's boss group and difficulty,
		// the deck, the recommended partners.
		static void StartSolo(int difficulty)
		{
			Tap("Menu/m_itemm_mgr/m_items[1] onClickMain");
			Tap("Menu/m_itemm_mgr/m_items[1] onClickQuest");
			Tap("Menu/m_itemm_mgr/m_items[1] onClickOne");
			World.RunUntil(() => GameObject.Find("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)") != null, 30f);
			Tap("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)#0 notifyClick true");
			Tap("TeamSlSt/m_middle_item_list/m_picker/Connect/item(Clone)#" + difficulty + " notifyClick true");
			Tap("DeckSl/ok_btn onClick");
			Tap("TeamSlPl/m_sidebtn OnClickRecommended");
			Tap("TeamSlPl/m_sidebtn OnClickQuest");
		}

		// A fresh app at Home, the battle music downloaded.
		static GameServer Home()
		{
			World.Reset();
			World.InstallCpk("bgm_e.cpk");
			return World.GoHome();
		}

		// The battle under way, the party left to play itself (the player taps Auto).
		static void PlayAuto()
		{
			World.RunUntil(() => TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.is_battle, 30f);
			Tap("BattleUI/AutoBtn onClick");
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
			int lv = user.lv;
			StartSolo(0);
			World.RunUntil(() => GameObject.Find("BattleUI/EnemySet/EnemyPos00/Battle_EnemyS(Clone)/m_link_hpset_obj/HPSet") != null, 30f);	// the boss shown, its HP gauge
			UserHandData hands = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData().user.hand_data;
			World.RunUntil(() => global::ui.battle.HandSet.Instance.mode == global::ui.battle.HandSet.MODE.IN, 30f);	// the input: the card's cost digit
			Assert.Equal("num_0" + hands.getHand(0).cost, GameObject.Find("BattleUI/HandSet/m_hands[0]/m_icon/m_cost_num/sp_num[0]").GetComponent<UISprite>().spriteName);
			Assert.Equal((int)Sound.BGM_ID.TEAMBATTLE_BATTLE00, Sound.getBGMID());	// the battle music: the boss's party names none (-1), the solo default
			Tap("BattleUI/HandSet/m_hands[0] onClick");
			Tap("BattleUI/EnemySet/EnemyPos00/Battle_EnemyS(Clone) onClickTarget");	// the card aimed by a tap on the boss
			Assert.Equal(BATTLE5_MEMBER_TYPE.ENEMY1, Assert.Single(hands.decide_hands).getTarget());
			PlayAuto();
			World.RunUntil(() => Application.loadedLevelName == "Result", 120f);
			ResultMgr.ResultData result = TSingleton<ResultMgr>.getInstance.res_data;
			Assert.Equal(GameServer.SOLO_GOLD, result.money.get_money);
			Assert.Equal(GameServer.SOLO_EXP, result.exp.get_exp);
			Assert.Single(result.drop.rewards);
			for (int i = 0; i < 20 && !global::ui.result.ArthurResultSet.Instance.isDirectionEnd(); i++) Tap("touch");	// the exp bar, the level-up, the drop
			Tap("Result/NextBtn onClick");
			World.RunUntil(() => GameObject.Find("Result_Window01(Clone)") != null, 30f);	// the partners who fought beside
			Tap("Result_Window01(Clone) onClickClose");
			World.RunUntil(() => Application.loadedLevelName == "Home", 60f);
			Assert.Equal(user.bp, ServiceLocator<BPTimer>.Instance.mp_now);		// the status bar's BP, the spent one still coming back
			World.RunUntil(() => GameObject.Find("Menu/m_status/m_lv_num/sp_num[0]").GetComponent<UISprite>().spriteName == "menu_lv_" + (lv + 1));	// its level: the boss's exp took the user past its own
		}

		[Fact]
		public void SoloBattleLostIsContinuedThenRetired()
		{
			GameServer server = Home();
			UILabel crystal_label = GameObject.Find("Menu/m_status/m_crystal_label").GetComponent<UILabel>();
			World.RunUntil(() => crystal_label.text != "");						// the status bar's crystals, as HomeShow fills them
			int crystals = int.Parse(crystal_label.text);
			StartSolo(1);														// the goblin, then the boss no party outlasts
			PlayAuto();
			World.RunUntil(ContinueAsked, 120f);
			Assert.Equal((int)Sound.BGM_ID.TEAMBATTLE_BATTLE01, Sound.getBGMID());	// the cue its party names
			MemberData player = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			Assert.Equal(0, player.hp);
			Assert.Equal("Free continues left: 1", GameObject.Find("Cmn_WindowContinue(Clone)/m_set01_obj/m_set01_text_lbl").GetComponent<UILabel>().text);
			Tap("Cmn_WindowContinue(Clone) onYesClick");						// the free continue
			World.RunUntil(() => player.hp > 0, 30f);
			World.RunUntil(() => ContinueAsked() && player.hp == 0, 120f);		// down again: the free one used, a paid continue, its window the paid set
			Assert.Null(GameObject.Find("Cmn_WindowContinue(Clone)/m_set01_obj"));
			Assert.Equal(crystals.ToString(), GameObject.Find("Cmn_WindowContinue(Clone)/m_set02_obj/m_set02_crystalnum_lbl").GetComponent<UILabel>().text);
			Tap("Cmn_WindowContinue(Clone) onYesClick");
			World.RunUntil(() => player.hp > 0, 30f);
			Tap("BattleUI/RetireBtn onClick");									// the pause window, then its retire window
			Tap("Cmn_WindowPause(Clone) onRetireClick");
			Assert.Equal("Retire?", GameObject.Find("Cmn_WindowRetire(Clone)/m_text_lbl").GetComponent<UILabel>().text);
			Tap("Cmn_WindowRetire(Clone) onRetireClick");
			World.RunUntil(() => Application.loadedLevelName == "Home", 60f);
			World.RunUntil(() => GameObject.Find("Menu/m_status/m_crystal_label").GetComponent<UILabel>().text == (crystals - Const.COIN_USE_CONTINUE_COIN_NUM).ToString());	// the price the window names spent
			World.RunUntil(() => !HttpMgr.Instance.isBusy());					// Home's requests answered
			Assert.DoesNotContain("TeamBattleSoloEnd", server.Answered);		// no clear told: the boss's gold not given
		}
	}
}
