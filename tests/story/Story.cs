using System;
using System.IO;
using System.Runtime.CompilerServices;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.story
{
	/// <summary>
	/// A fresh player loop over the game's Resources folder, as the host starts it; Server is the
	/// stand-in server a test started (tests.uiparts.World.GoHome), stopped at the next reset.
	/// </summary>
	static class Story
	{
		public static GameServer Server;
		static string s_work;

		static string Root([CallerFilePath] string self = "")
		{
			return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(self))), "003_ui", "Resources");
		}

		// A new process would start with no managers: the game's singletons go with the scene objects.
		public static void Reset()
		{
			if (Server != null) Server.Stop();
			Server = null;
			tests.start.StartRun.ResetGame();
			if (s_work != null && Directory.Exists(s_work)) Directory.Delete(s_work, true);
			s_work = Path.Combine(Path.GetTempPath(), "story_" + Guid.NewGuid().ToString("N"));
			Engine.WorkFolder = s_work;							// a device with nothing saved
			Engine.ResourcesRoot = Root();
			Engine.SceneLoader = host.Scenes.Load;
			Engine.PrefabLoader = host.Prefabs.Load;
		}

		public static void Run(float seconds)
		{
			Engine.Run((int)(seconds / Engine.FixedDelta) + 1);
		}

		// Runs frames until the condition holds (at most the given seconds).
		public static void RunUntil(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0f; !done() && t < seconds; t += Engine.FixedDelta) Engine.Step();
			Assert.True(done(), "timed out");
		}

		// The app started as the first scene starts it, its late part (sound) up once the CriWare scene is in.
		public static void StartApp()
		{
			Reset();
			TMonoBehaviourSingleton<App>.createInstance.initialize();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<CriAtom>() != null && TMonoBehaviourSingleton<App>.Instance.lateinitialize());
		}

		// Loads a scene by name as Application.LoadLevel does (the scene's UI root with it).
		public static void Scene(string name)
		{
			Application.LoadLevel(name);
			Engine.Step();
		}

		// A tap on a message window: the window's button sends it onClick.
		public static void Tap(global::ui.common.MessageWindowBase window)
		{
			window.gameObject.SendMessage("onClick");
			Engine.Step();
		}
	}
}
