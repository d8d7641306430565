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
	}
}
