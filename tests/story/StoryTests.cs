using System.Linq;
using UnityEngine;
using Xunit;

namespace tests.story
{
	/// <summary>
	/// Story select and play as the screens drive them: StMainSl / StSubSl ask the server, their start buttons
	/// start the story, the Story scene plays its script parts in the message window until StoryEnd.
	/// </summary>
	[Collection("Engine")]
	public class StoryTests : System.IDisposable
	{
		public void Dispose()
		{
			Story.Server.Stop();
		}

		static global::ui.story.StoryMessageWindow Window()
		{
			return Object.FindObjectOfType<global::ui.story.StoryMessageWindow>();
		}

		static string Shown(global::ui.story.StoryMessageWindow w, string label = "m_msg_lbl")
		{
			Story.Run(3f);
			return w.transform.Find(label).GetComponent<UILabel>().text;
		}

		[Fact]
		public void MainStorySelectedAndPlayedToItsEnd()
		{
			Story.Reset();										// a fresh device
			Story.Server = tests.uiparts.World.GoHome();
			host.Program.Command("Menu/m_itemm_mgr/m_items[0] onClickMainStory");	// the menu's main story button
			Story.RunUntil(() => StMainSl.Instance != null && StoryMgr.getInstance.main_storyinfo != null);
			StoryMgr mgr = StoryMgr.getInstance;
			Assert.Equal(new[] { 1, 2 }, System.Array.ConvertAll(mgr.main_storyinfo.sections[0].stories, st => st.story_mainid));
			Story.Run(0.5f);
			Assert.Equal("Story 2", GameObject.Find("StMainSl/NewBase/m_subtitle_lbl").GetComponent<UILabel>().text);	// the newest story
			host.Program.Command("StMainSl onEnter");				// the start button: the newest story (2)
			Story.RunUntil(() => Window() != null && Window().is_open);
			Assert.Equal(2, mgr.story_id);
			Assert.Equal("Night falls on the border fort.", Shown(Window()));
			Assert.Equal("Navi", Shown(Window(), "m_name_lbl"));
			Window().SendMessage("onLogOpen");						// the log button
			Assert.True(global::ui.story.StoryLog.Instance.gameObject.activeSelf);
			global::ui.story.StoryLogListItem row = Assert.Single(global::ui.story.StoryLog.Instance.GetComponentsInChildren<global::ui.story.StoryLogListItem>());	// a row a line said
			Assert.Equal("Night falls on the border fort.", row.transform.Find("m_body_lbl").GetComponent<UILabel>().text);
			Assert.Equal("Navi", row.transform.Find("m_title_lbl").GetComponent<UILabel>().text);
			global::ui.story.StoryLog.Instance.close();
			global::ui.story.StoryMessageWindow part0 = Window();
			Story.Tap(part0);
			Story.RunUntil(() => TSingleton<global::battle.BattleMgr>.getInstance != null && TSingleton<global::battle.BattleMgr>.getInstance.is_battle, 30f);	// StoryBattle 1
			Assert.Equal("Aldo", TSingleton<global::battle.BattleParamMgr>.getInstance.getPlayerMemberData().name);	// the story's own deck
			global::ui.battle.AutoBtn.Instance.gameObject.SendMessage("onClick");	// the battle left to play itself, its navi talk tapped through
			bool npc_talk = false, npc_next = false;
			int turns = 0;
			System.Collections.Generic.HashSet<GameObject> navis = new System.Collections.Generic.HashSet<GameObject>();
			for (float t = 0f; Application.loadedLevelName != "Story" && t < 120f; t += 0.5f)
			{
				Story.Run(0.5f);
				global::battle.BattleParamMgr param = TSingleton<global::battle.BattleParamMgr>.getInstance;	// none once the battle has ended
				if (param != null) turns = System.Math.Max(turns, param.turn);
				GameObject navi = GameObject.Find("Cmn_NaviWindow(Clone)");		// the NPC event of the battle's first turn
				string said = navi != null ? navi.transform.Find("m_msg_lbl").GetComponent<UILabel>().text : null;
				npc_talk |= said == "The enemy is strong. Watch its cost.";
				npc_next |= npc_talk && said == "Pick a card and attack.";		// its next line, after a tap
				if (navi != null) navis.Add(navi);
				if (navi != null) navi.SendMessage("onClick");
			}
			Assert.True(npc_talk);
			Assert.True(npc_next);
			Assert.Single(navis);									// the talk played once: not again on the turns after the first
			Assert.True(turns >= 2);
			Story.RunUntil(() => Window() != null && Window() != part0 && Window().is_open, 30f);	// won: on to part 1
			Assert.Equal(1, mgr.part_id);
			Assert.Equal("By dawn the fort is ours.", Shown(Window()));
			Story.Tap(Window());
			Story.RunUntil(() => mgr.mainexit_data != null);		// StoryEnd: StoryMainEnd answered
			Assert.Contains(2, Story.Server.Accounts[StandInServer.GameServer.SAVED_USER_UUID].story_main_cleared);
			Story.RunUntil(() => Application.loadedLevelName == "Result");
			Story.RunUntil(() => global::ui.result.ArthurResultSet.Instance != null && global::ui.result.ArthurResultSet.Instance.isDirectionEnd());
			Assert.Equal("+100", GameObject.Find("Result/ArthurResultSet/m_get_money_lbl").GetComponent<UILabel>().text);	// the first clear's gold
			Story.Run(1f);
			host.Program.Command("Result/NextBtn onClick");
			Story.RunUntil(() => Application.loadedLevelName == "StMainSl");	// back to the story list
		}

		[Fact]
		public void SideStorySkippedToItsEnd()
		{
			Story.Reset();										// a fresh device
			Story.Server = tests.uiparts.World.GoHome();
			host.Program.Command("Menu/m_itemm_mgr/m_items[0] onClickSubStory");	// the menu's side story button
			Story.RunUntil(() => TSingleton<scene.SimpleSceneMgr>.Instance.step_none && StoryMgr.getInstance.sub_storyinfo != null && Object.FindObjectOfType<StSubSl>() != null);
			StoryMgr mgr = StoryMgr.getInstance;
			Story.Run(0.5f);
			Object.FindObjectOfType<StSubSl>().SubStoryChrPanelClick();	// a tap on the knight's row
			GameObject.Find("Instance/btn_StSubSlSideBtn/Start").SendMessage("OnClick");	// the start button: its first story
			Story.RunUntil(() => Window() != null && Window().is_open);
			Assert.Equal(10000001, mgr.story_id);
			global::ui.story.StorySkipBtn.Instance.onClick();			// skip: the lines run through
			Story.RunUntil(() => mgr.subexit_data != null);
			global::ui.story.StoryLog.Instance.open();				// the log lists both lines said, a row each
			Assert.Equal(new[] { "I was a squire once.", "The old blade still remembers." }, global::ui.story.StoryLog.Instance.GetComponentsInChildren<global::ui.story.StoryLogListItem>()
				.OrderBy(r => r.index).Select(r => r.transform.Find("m_body_lbl").GetComponent<UILabel>().text));
			Assert.Contains(10000001, Story.Server.Accounts[StandInServer.GameServer.SAVED_USER_UUID].story_sub_cleared);
		}
	}
}
