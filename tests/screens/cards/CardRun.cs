using System;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.screens
{
	/// <summary>
	/// The game started as tests/start starts it (host, server stand-in on a free loopback port), the saved user
	/// holding the cards the test gives it, taken from the title to Home with the user's taps; then the card
	/// screens are entered with the main menu's items.
	/// </summary>
	sealed class CardRun : IDisposable
	{
		public readonly tests.start.StartRun run;
		public readonly Account user;

		public CardRun(params int[] cardids)
		{
			run = new tests.start.StartRun(() => tests.start.StartRun.SavedUser(GameServer.SAVED_USER_UUID));
			user = run.server.Accounts[GameServer.SAVED_USER_UUID];
			user.cards.Clear();
			foreach (int id in cardids) user.addCard(id);
			// the start as tests/start takes it (frames at the host's pace)
			run.FirstStartHome();
			Settle();
		}

		// Frames until the condition holds (each waits for the stand-in server's replies).
		public static void Until(Func<bool> done)
		{
			Assert.True(tests.start.StartRun.Until(done), "timed out");
		}

		// Runs until the network is quiet for a few frames.
		public static void Settle()
		{
			int quiet = 0;
			Until(() => (quiet = TSingleton<HttpMgr>.getInstance.isBusy() ? 0 : quiet + 1) > 10);
		}

		// A main menu item's button (e.g. the knight item's onClickDeck), then the scene it opens.
		public void Menu<T>(string method, string scene) where T : Component
		{
			UnityEngine.Object.FindObjectOfType<T>().SendMessage(method);
			Until(() => Application.loadedLevelName == scene && TSingleton<scene.SimpleSceneMgr>.Instance.step_none);
			Settle();
		}

		public void Dispose()
		{
			run.Dispose();
		}
	}
}
