using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	[Collection("Engine")]
	public class Live2DTests
	{
		[Fact]
		public void HomeNaviLoadsItsModelAndIdles()
		{
			World.Reset();
			World.GoHome();
			LAppModel navi = Object.FindObjectOfType<LAppModel>();
			World.RunUntil(() => navi.isInitialized());
			Assert.Equal(1, navi.naviID);					// the user's navi_type
			World.RunUntil(() => navi.getForcePlayPriority() == 2, 5f);	// an idle motion runs at 1 once the scene is in
			World.Run(2.5f);								// each lasts a second; the next one follows
			Assert.Equal(2, navi.getForcePlayPriority());
			navi.Release();									// leaving Home
			Assert.False(navi.isInitialized());
			navi.Initialize(99);							// a navi the master data does not know
			World.Run(0.5f);
			Assert.False(navi.isInitialized());
		}

		// Live2D/navi01's moc: head and body areas; a touch is at the screen's centre, on the body.
		[Fact]
		public void ATapOnTheNaviPlaysItsTapMotionWithItsComment()
		{
			World.Reset();
			World.GoHome();
			LAppModel navi = Object.FindObjectOfType<LAppModel>();
			World.RunUntil(() => navi.isInitialized());
			UILabel said = navi.transform.Find("message_window/m_msg_lbl").GetComponent<UILabel>();
			World.Run(5f);													// Home's first comment said and gone
			Assert.Equal("", said.text);
			navi.tapEvent(50f, 50f);										// beside the model (canvas units): nothing
			World.Run(1f);
			Assert.Equal("", said.text);
			host.Program.Command("touch");									// a tap on the navi
			World.Run(0.1f);
			host.Program.Command("Home/live2dModel/inputObject OnPress true");
			host.Program.Command("Home/live2dModel/inputObject OnPress false");
			string comment = TSingleton<NaviCommentDataContainer>.getInstance.getCommentText(1, 8);
			World.RunUntil(() => said.text == comment, 2f);
		}
	}
}
