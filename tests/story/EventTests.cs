using UnityEngine;
using Xunit;

namespace tests.story
{
	/// <summary>A tutorial script, played as its caller (Deck) plays it (the story battle's NPC event: StoryTests).</summary>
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

		// The text on the window once the line has been typed out.
		static string Shown(global::ui.common.MessageWindowBase w)
		{
			Story.Run(3f);
			return w.transform.Find("m_msg_lbl").GetComponent<UILabel>().text;
		}
	}
}
