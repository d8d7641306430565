using System.Linq;
using battle;
using proto;
using StandInServer;
using tests.uiparts;
using UnityEngine;
using Xunit;

namespace tests.battle
{
	/// <summary>PvP against the server's NPC team, from the start request to the rank result, through the game's own managers.</summary>
	[Collection("Engine")]
	public class PvpTests
	{
		[Fact]
		public void PvpAgainstNpcTeamEndsWithItsRank()
		{
			World.Reset();
			TSingleton<scene.SimpleSceneMgr>.delete();
			TSingleton<HttpMgr>.delete();
			TSingleton<LoginMgr>.delete();
			GameServer server = World.GoHome();
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int point = user.pvp_point;
			TSingleton<scene.SimpleSceneMgr>.getInstance.pushNowAndChange((int)scene.SCENE_ID.SCENE_PVP_START_NPC, 0);	// the PvP button on the battle menu
			World.RunUntil(() => PvPStNPC.Instance != null && TSingleton<PvPMgr>.getInstance != null && TSingleton<PvPMgr>.getInstance.mp_pvp_show_data != null, 30f);
			World.Run(1f);													// the deck picker open
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.gameObject.SendMessage("onClick");	// the deck shown: OK
			World.Run(1f);													// the partner picker open
			TeamSlPl team = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance;
			team.onRecommended();											// partners from the player's own decks
			team.onNext(TeamSlPl.NEXT.PVP_RANK);							// ranked PvP: PvPStNPC asks the server to start
			World.RunUntil(() => TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.is_battle, 60f);
			Assert.Equal(BATTLE5_MODE.PVP, TSingleton<BattleMgr>.getInstance.battle_mode);
			global::ui.battle.AutoBtn.Instance.gameObject.SendMessage("onClick");	// the party left to play itself
			World.RunUntil(() => Application.loadedLevelName == "Result", 300f);
			ResultMgr.PvPResultData result = (ResultMgr.PvPResultData)TSingleton<ResultMgr>.getInstance.res_data;
			Assert.Equal(point, result.pvp.bf_pvp_point);
			Assert.Equal(user.pvp_point, result.pvp.af_pvp_point);
			Assert.NotEqual(point, user.pvp_point);
			World.RunUntil(() => global::ui.result.PvPRankResultSet.Instance != null && global::ui.result.PvPRankResultSet.Instance.isDirectionEnd(), 60f);	// the points counted up or down
			UILabel rank = GameObject.Find("m_rank_label").GetComponent<UILabel>();
			Assert.Equal(user.pvp_point > point ? "3" : "2", rank.text);	// rank 3 of the rank table, one point more, or one less: rank 2
		}
	}
}
