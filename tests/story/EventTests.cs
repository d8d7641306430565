using UnityEngine;
using Xunit;

namespace tests.story
{
	/// <summary>A tutorial script and an NPC event, played as their callers (Deck, the story battle's direction) play them.</summary>
	[Collection("Engine")]
	public class EventTests
	{
		[Fact]
		public void TutorialRunsOnceAndIsRemembered()
		{
			Story.StartApp();
			tutorial.TutorialMgr tut = TSingleton<tutorial.TutorialMgr>.Instance;
			Assert.True(tut.initialize());							// as Home does
			Story.Scene("Deck");									// Deck.Awake runs the deck edit tutorial
			Story.RunUntil(() => Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>() != null);
			global::ui.cmn.CmnWindowNavi navi = Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>();
			Assert.Equal("This is your deck.", Shown(navi));
			Story.Tap(navi);
			Assert.Equal("Open the card list to change it.", Shown(navi));
			Story.Tap(navi);
			Assert.Equal("Open the card list to change it.", Shown(navi));	// paused by its ScriptPause signal
			GameObject.Find("Deck").SendMessage("OnOpenRecommendWidnow", null);	// a button that resumes it
			Assert.Equal("Well done.", Shown(navi));
			Story.Tap(navi);
			Story.RunUntil(() => navi == null);					// the script ended and let its window go
			Assert.True(tut.hasTutorial(tutorial.TutorialKind.DeckEdit));
			Assert.Null(tut.runScript(tutorial.TutorialKind.DeckEdit));

			TSingleton<tutorial.TutorialMgr>.delete();			// the next start of the app
			Assert.True(TSingleton<tutorial.TutorialMgr>.Instance.initialize());
			Assert.Null(TSingleton<tutorial.TutorialMgr>.Instance.runScript(tutorial.TutorialKind.DeckEdit));
			Assert.NotEqual(0, PlayerPrefs.GetInt("TutorialFlag") & (1 << (int)tutorial.TutorialKind.DeckEdit));
		}

		[Fact]
		public void NpcEventPlaysItsTalk()
		{
			Story.StartApp();
			StoryMgr.Instance.initialize();						// within a story: its scene holds the event's window
			Story.Scene("Story");
			NPCEventMgr npc = TSingleton<NPCEventMgr>.getInstance;
			Scriptor s = npc.play(NPCEventMgr.EVENT_TYPE.STORYBATTLE, 1, false, 1, BattleDirectionBase.STEP.USER_PHASE_START);
			Assert.NotNull(s);
			Assert.Null(npc.play(NPCEventMgr.EVENT_TYPE.STORYBATTLE, 1, false, 2, BattleDirectionBase.STEP.USER_PHASE_START));
			bool ended = false;
			s.start(false, sc => ended = true);					// as BattleDirection2D starts it
			Story.RunUntil(() => Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>() != null);
			global::ui.cmn.CmnWindowNavi navi = Object.FindObjectOfType<global::ui.cmn.CmnWindowNavi>();
			Assert.Equal("The enemy is strong. Watch its cost.", Shown(navi));
			Story.Tap(navi);
			Assert.Equal("Pick a card and attack.", Shown(navi));
			Story.Tap(navi);
			Story.RunUntil(() => ended && !npc.isEvent());
		}

		// The text on the window once the line has been typed out.
		static string Shown(global::ui.common.MessageWindowBase w)
		{
			Story.Run(3f);
			return w.transform.Find("m_msg_lbl").GetComponent<UILabel>().text;
		}
	}
}
