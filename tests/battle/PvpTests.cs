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

		// The rank the result shows once the points are counted up or down; then Next, Home.
		static string BackHome()
		{
			World.RunUntil(() => global::ui.result.PvPRankResultSet.Instance != null && global::ui.result.PvPRankResultSet.Instance.isDirectionEnd(), 60f);
			string rank = GameObject.Find("m_rank_label").GetComponent<UILabel>().text;
			World.Run(1f);														// the Next button in
			Tap("Result/NextBtn onClick");
			World.RunUntil(() => Application.loadedLevelName == "Home", 60f);
			return rank;
		}

		[Fact]
		public void TwoMatchesInOneRunAWinAndALossMoveTheRank()
		{
			World.Reset();
			TSingleton<scene.SimpleSceneMgr>.delete();
			TSingleton<HttpMgr>.delete();
			TSingleton<LoginMgr>.delete();
			GameServer server = World.GoHome();
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int point = user.pvp_point;
			int first = StartMatch();
			Tap("BattleUI/AutoBtn onClick");									// the party left to play itself
			World.RunUntil(() => Application.loadedLevelName == "Result", 300f);
			Assert.Equal(point + GameServer.PVP_POINT_WIN, user.pvp_point);
			Assert.Equal("3", BackHome());										// rank 3 of the rank table (a point a star, 5 a rank)
			int second = StartMatch();											// the camera control of the first match gone with it
			Assert.NotEqual(first, second);										// another player's team
			Tap("BattleUI/RetireBtn onClick");
			GameObject confirm = GameObject.Find("Cmn_Window02(Clone)");
			confirm.SendMessage("OnLeftButton", confirm);						// yes, give up: a loss
			World.RunUntil(() => Application.loadedLevelName == "Result", 60f);
			Assert.Equal(point, user.pvp_point);
			ResultMgr.PvPResultData result = (ResultMgr.PvPResultData)TSingleton<ResultMgr>.getInstance.res_data;
			Assert.Equal(point + GameServer.PVP_POINT_WIN, result.pvp.bf_pvp_point);
			Assert.Equal("3", BackHome());
		}
	}
}
