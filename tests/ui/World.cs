using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	// A fresh player loop over the game's Resources folder as the host starts it, the App, the server.
	static class World
	{
		public static GameServer Server;
		// 003_ui/Resources, found from this file's place in the tree.
		static string Root([CallerFilePath] string self = "") { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(self))), "003_ui", "Resources"); }

		public static void Reset()
		{
			if (Server != null) Server.Stop();
			if (TSingleton<ScriptorMgr>.getInstance != null) TSingleton<ScriptorMgr>.getInstance.release();
			TSingleton<scene.SimpleSceneMgr>.delete(); TSingleton<HttpMgr>.delete(); TSingleton<LoginMgr>.delete();
			Engine.Reset();
			// after the reset: the objects' OnDisable/OnDestroy may have asked for a service as they went
			foreach (Type t in new[] { typeof(Loader), typeof(SoundMgr), typeof(ExploreMgr), typeof(CardMgr), typeof(BPTimer), typeof(ServiceLocatorRoot) }) Forget(t);
			PlayerPrefs.DeleteAll();
			Engine.ResourcesRoot = Root();
			Engine.SceneLoader = host.Scenes.Load;
			Engine.PrefabLoader = host.Prefabs.Load;
			InstallCpk();
		}

		// A service another test left behind (even one its engine reset destroyed) is dropped, as a fresh start has none;
		// with delete false its object is left to the engine reset and only the locator forgets it.
		internal static void Forget(Type service, bool delete = true)
		{
			Type locator = typeof(ServiceLocator<>).MakeGenericType(service);
			if (delete) locator.GetMethod("delete").Invoke(null, null);
			foreach (FieldInfo f in locator.GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}

		public static void Run(float seconds) { Engine.Run((int)(seconds / Engine.FixedDelta) + 1); }

		public static void RunUntil(Func<bool> done, float seconds = 20f)
		{
			for (float t = 0f; !done() && t < seconds; t += Engine.FixedDelta) Engine.Step();
			Assert.True(done(), "timed out");
		}

		// The CRIWARE library object the "CriWare" scene holds, started.
		public static void StartCriWare() { new GameObject("CriWare").AddComponent<CriWare>(); Engine.Step(); }

		// The game's App with its managers up, as the boot scene leaves it (sound after the CriWare scene).
		public static App StartApp()
		{
			App app = TMonoBehaviourSingleton<App>.createInstance;
			Assert.True(app.initialize());
			StartCriWare();
			RunUntil(() => app.lateinitialize());
			return app;
		}

		// The app logged in to a fresh stand-in server as the saved user through the game's own login,
		// then on to Home as the title leaves for it: the master data asked for, the scene changed.
		public static GameServer GoHome()
		{
			StartApp();
			Server = new GameServer();
			int port = Server.Start(0);
			SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
			settings.login_php_port = port.ToString();
			settings.login_uuid = GameServer.SAVED_USER_UUID;
			GlobalData.Instance.ST = "token";
			TSingleton<LoginMgr>.Instance.login(null, true, true);
			RunUntil(() => TSingleton<LoginMgr>.Instance.is_login);
			host.Scenes.Load("SceneBaseBehaviour");						// the title's UI
			TMonoBehaviourSingleton<App>.Instance.initializeAssets();
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
			RunUntil(() => Application.loadedLevelName == "Home" && TSingleton<GameMgr>.getInstance.user_info != null);
			return Server;
		}

		// The CPKs named, as the game's download installs them from the server stand-in: its package list and those packages.
		public static void InstallCpk(params string[] cpks)
		{
			string dir = CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory;
			string served = Path.Combine(Root(), "..", "..", "stubs", "server", "res", "Android", "CPK");
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, CPKVersionChecker.CPK_FILE_CSV_NAME), cpks.Length > 0 ? File.ReadAllText(Path.Combine(served, CPKVersionChecker.CPK_FILE_CSV_NAME)) : "");
			foreach (string f in cpks) File.Copy(Path.Combine(served, f), Path.Combine(dir, f));
			TSingleton<CpkFileDataContainer>.delete();
		}
	}
}
