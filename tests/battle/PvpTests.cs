using System.Collections.Generic;
using battle;
using StandInServer;
using tests.uiparts;
using UnityEngine;
using Xunit;

namespace tests.battle
{
	/// <summary>PvP against other players' teams, from the arena button to the rank result, as a user taps it.</summary>
	[Collection("Engine")]
	public class PvpTests
	{
		static void Tap(string line) { host.Program.Command(line); World.Run(0.5f); }

		// The arena button, the deck, the recommended partners, ranked PvP: the battle under way, against whom.
		static int StartMatch()
		{
			Tap("Menu/m_itemm_mgr/m_items[1] onClickArena");
			World.RunUntil(() => PvPStNPC.Instance != null && TSingleton<PvPMgr>.getInstance != null && TSingleton<PvPMgr>.getInstance.mp_pvp_show_data != null, 30f);
			World.Run(1f);														// the deck picker open
			Tap("DeckSl/ok_btn onClick");
			World.Run(1f);														// the partner picker open
			Tap("TeamSlPl/m_sidebtn OnClickRecommended");
			Tap("TeamSlPl/m_sidebtn OnClickPvPRank");
			World.RunUntil(() => TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.is_battle, 60f);
			Assert.Equal(BATTLE5_MODE.PVP, TSingleton<BattleMgr>.getInstance.battle_mode);
			return TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.enemy_info.userid;
		}

		// The rank and its first star the result shows once the points are counted up or down; then Next, Home.
		static string BackHome()
		{
			World.RunUntil(() => global::ui.result.PvPRankResultSet.Instance != null && global::ui.result.PvPRankResultSet.Instance.isDirectionEnd(), 60f);
			string rank = GameObject.Find("m_rank_label").GetComponent<UILabel>().text + " " + GameObject.Find("m_rank_star[0]/m_sprite").GetComponent<UISprite>().spriteName;
			World.Run(1f);														// the Next button in
			Tap("Result/NextBtn onClick");
			World.RunUntil(() => Application.loadedLevelName == "Home", 60f);
			return rank;
		}

		[Fact]
		public void TwoMatchesInOneRunAWinAndALossMoveTheRank()
		{
			World.Reset();
			World.GoHome();
			int first = StartMatch();
			Assert.NotNull(TSingleton<PvPModelMgr>.getInstance.getPlayerModel(BATTLE5_MEMBER_TYPE.USER1));	// the user's hero on the field too, not only the opponents
			GameObject opponent = null;											// the first opponent shown, its HP gauge's attribute too (the cover off)
			World.RunUntil(() => (opponent = GameObject.Find("BattleUI/EnemySet/EnemyPos00/Battle_EnemyArthur(Clone)")) != null, 30f);
			Transform gauge = opponent.GetComponentInChildren<global::ui.battle.EnemyHPSet>().transform;
			Assert.False(gauge.Find("m_attr_cover").GetComponent<UISprite>().enabled);
			Assert.Equal("Spr_01", gauge.Find("m_job_icon").GetComponent<UISprite>().spriteName);	// the job of its hero (the mercenary), as its deck carries it
			Transform bar = gauge.Find("m_bar");
			Assert.Equal(1f, bar.localScale.x);									// its bar full
			Tap("BattleUI/AutoBtn onClick");									// the party left to play itself
			World.RunUntil(() => bar.localScale.x < 1f, 60f);					// the bar falls as the opponent takes damage
			World.RunUntil(() => Application.loadedLevelName == "Result", 300f);
			Assert.Equal("3 star_on", BackHome());								// rank 3 of the rank table, a star up (a point a star, 5 a rank)
			int second = StartMatch();											// the camera control of the first match gone with it
			Assert.NotEqual(first, second);										// another player's team
			Tap("BattleUI/RetireBtn onClick");
			GameObject confirm = GameObject.Find("Cmn_Window02(Clone)");
			confirm.SendMessage("OnLeftButton", confirm);						// yes, give up: a loss
			World.RunUntil(() => Application.loadedLevelName == "Result", 60f);
			Assert.Equal("3 star_off", BackHome());								// the star lost
		}

		[Fact]
		public void TheMemberTappedGoesOnForTheFallenHero()
		{
			World.Reset();
			GameServer server = World.GoHome();
			GameServer.ActionHandler start = server.Actions["PvpStart"];
			server.Actions["PvpStart"] = (account, param) => {					// an opponent that fells the user's hero in a turn, the next member left standing
				Reply reply = start(account, param);
				Dictionary<string, object> body = (Dictionary<string, object>)reply.body;
				body["seed"] = 1;												// the same draws every run
				foreach (Dictionary<string, object> deck in (List<object>)body["pvp_enemy_deck"]) { deck["hp"] = 5000; deck["atkp"] = 1500; }
				return reply;
			};
			StartMatch();
			World.RunUntil(() => global::ui.battle.HandSet.Instance.mode == global::ui.battle.HandSet.MODE.IN, 30f);
			Tap("BattleUI/EndBtn onClick");										// not on auto: the turn played
			GameObject window = null;
			World.RunUntil(() => (window = GameObject.Find("Cmn_PvpWindow01(Clone)")) != null, 60f);
			Assert.Equal("Your hero has fallen. Tap another member to go on.", window.transform.Find("m_msg_lbl").GetComponent<UILabel>().text);
			UILabel name = GameObject.Find("Party/ArthurPanelSet/m_arthurpanels[0]/m_arthur_name_lbl").GetComponent<UILabel>();
			string member = GameObject.Find("Party/ArthurPanelSet/m_arthurpanels[2]/m_arthur_name_lbl").GetComponent<UILabel>().text;
			Tap("Party/ArthurPanelSet/m_arthurpanels[2] onClickTargetChangePlayer");	// a living member
			World.RunUntil(() => !window.activeSelf);
			Assert.Equal(member, name.text);										// the hero's panel now the member's
			World.RunUntil(() => global::ui.battle.HandSet.Instance.mode == global::ui.battle.HandSet.MODE.IN, 30f);	// its turn to play
			Tap("BattleUI/AutoBtn onClick");
			World.RunUntil(() => Application.loadedLevelName == "Result" && !HttpMgr.Instance.isBusy(), 300f);
			Assert.Contains("PvpEnd", server.Answered);
			Assert.Equal("2 star_on", BackHome());								// the match lost: a point down from rank 3
		}
	}
}
