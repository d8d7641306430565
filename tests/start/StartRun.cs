using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandInServer;
using UnityEngine;
using Xunit;

namespace tests.start
{
	/// <summary>
	/// The game started in-process as the host starts it (host.Program, Scenes, the stand-in player loop), with the
	/// server stand-in on a free loopback port; the client finds that port in its settings.cfg, in a Resources
	/// root that is the game's own except for that one line.
	/// </summary>
	sealed class StartRun : IDisposable
	{
		public readonly GameServer server = new GameServer();
		readonly string work = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N"));
		// One device folder for the process, emptied for each run: the game fixes its folders at its first start
		// (CPKAssetbundleConst.cpk_install_directory = <device>/persistent/CPK), as a device's never move.
		static string Device()
		{
			Engine.WorkFolder = Path.Combine(Path.GetTempPath(), "start_device_" + Environment.ProcessId);
			return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory)));
		}

		// device: what the device holds before the start (PlayerPrefs).
		public StartRun(Action device = null)
		{
			ResetGame();
			string folder = Device();
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
			Engine.WorkFolder = folder;
			// the Loader's files on that device, named as its type initializer names them in a new process
			Loader.PATCH_LOCATION = Application.persistentDataPath + "/patch/";
			LoaderPath("LOCAL_VER_PATH", "version.txt");
			LoaderPath("LOCAL_VER_BAK_PATH", "version.bak");
			LoaderPath("AB_TABLE_PATH", "ab_table.dat");
			LoaderPath("AB_TABLE_BAK_PATH", "ab_table.bak");
			if (device != null) device();
			int port = server.Start(0);
			string root = Root();
			resources = Resources(Path.Combine(root, "003_ui", "Resources"), port);
			host.Program.Start(root, resources);
		}

		string resources;

		// The game closed and started again on the same device; the server goes on.
		public void Restart()
		{
			ResetGame();
			host.Program.Start(Root(), resources);
		}

		static void LoaderPath(string field, string file)
		{
			typeof(Loader).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Loader.PATCH_LOCATION + file);
		}

		// The repo's root, found from this file's place in the tree.
		static string Root([CallerFilePath] string self = "")
		{
			return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(self)));
		}

		// What a device the user has played on keeps: its uuid, the terms accepted.
		public static void SavedUser(string uuid)
		{
			PlayerPrefs.SetString(AES2.EncryptRJ256(Global.key_uuid), AES2.EncryptRJ256(uuid));
			PlayerPrefs.SetInt("fenvirio_agreement", 1);
			PlayerPrefs.Save();
		}

		// The title waits for the user's touch once its touch prompt shows (and no connecting mark).
		public static bool AtTouchPrompt()
		{
			return Scene == "Title" && TSingleton<GlobalData>.Instance.isVersionCheck
				&& GameObject.Find("Title/Title_Touch_Screen") != null && GameObject.Find("Title/Title_Connect") == null;
		}

		// A device with no game data yet, from the title to Home with the user's taps: the touch, the full download
		// (the sounds included), the title again and its touch.
		public void FirstStartHome()
		{
			Assert.True(RunUntil(AtTouchPrompt));
			Tap("Title OnTouchScreen");
			Assert.True(RunUntil(() => GameObject.Find("Intro/DownloadSound") != null));
			Tap("Intro/DownloadSound/Anm_Scale/Btn01 OnClick");
			Assert.True(RunUntil(AtTouchPrompt));
			Tap("Title OnTouchScreen");
			Assert.True(RunUntil(() => Scene == "Home" && GameMgr.getInstance.user_info != null && TSingleton<scene.SimpleSceneMgr>.Instance.step_none));
		}

		// One line as the host reads it from standard input.
		public void Tap(string line)
		{
			host.Program.Command(line);
		}

		// Runs frames until the condition holds (true) or the frames run out (false); each frame waits for the
		// server's replies and the installs started before it.
		public bool RunUntil(Func<bool> done, int frames = 3000)
		{
			return Until(done, frames);
		}

		public static bool Until(Func<bool> done, int frames = 3000)
		{
			for (int i = 0; i < frames; i++)
			{
				if (done()) return true;
				Engine.Step();
			}
			return done();
		}

		public static string Scene { get { return Application.loadedLevelName; } }

		public void Dispose()
		{
			ResetGame();
			server.Stop();
			try { Directory.Delete(work, true); } catch (IOException) { }
			// nothing of this device is left to a later test (the game's fixed folders are every test's)
			try { Directory.Delete(Engine.WorkFolder, true); } catch (IOException) { }
		}

		string Resources(string game, int port)
		{
			string dir = Path.Combine(work, "Resources");
			Directory.CreateDirectory(Path.Combine(dir, "settings"));
			foreach (string d in Directory.GetDirectories(game))
				if (Path.GetFileName(d) != "settings") Directory.CreateSymbolicLink(Path.Combine(dir, Path.GetFileName(d)), d);
			foreach (string f in Directory.GetFiles(Path.Combine(game, "settings")))
			{
				string to = Path.Combine(dir, "settings", Path.GetFileName(f));
				if (Path.GetFileName(f) != "settings.cfg") { File.Copy(f, to); continue; }
				string[] lines = File.ReadAllLines(f);
				for (int i = 0; i < lines.Length; i++)
					if (lines[i].StartsWith("login_php_port,")) lines[i] = "login_php_port," + port;
				File.WriteAllLines(to, lines);
			}
			return dir;
		}

		static void ResetServices(bool delete)
		{
			foreach (Type t in typeof(App).Assembly.GetTypes())
				if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsGenericTypeDefinition) tests.uiparts.World.Forget(t, delete);
		}

		// A new process would start with no managers: the game's singletons are dropped with the scene objects.
		internal static void ResetGame()
		{
			ResetServices(true);
			Engine.Reset();
			// services the objects' OnDestroy asked for while they went are forgotten too
			ResetServices(false);
			// every plain-class singleton, whether or not the class derives from TSingleton
			foreach (Type t in typeof(App).Assembly.GetTypes())
				if (t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
					typeof(TSingleton<>).MakeGenericType(t).GetMethod("delete").Invoke(null, null);
		}
	}
}
