// Stand-in for Unity's engine API: Application (an Android player; paths under Engine.WorkFolder, the shipped StreamingAssets beside Resources; scenes go through Engine.SceneLoader; log hook).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;
		static List<string> s_levels = new List<string>();

		public static event LogCallback logMessageReceived;

		// A handler that throws is skipped (the log goes on to the others), as Unity does.
		internal static void RaiseLog(string message, string stack, LogType type)
		{
			LogCallback all = logMessageReceived;
			if (all == null) return;
			foreach (LogCallback h in all.GetInvocationList())
			{
				try { h(message, stack, type); }
				catch (Exception) { }
			}
		}

		internal static int LevelIndex(string name)
		{
			int i = s_levels.IndexOf(name);
			if (i < 0) { s_levels.Add(name); i = s_levels.Count - 1; }
			return i;
		}

		static string Dir(string sub)
		{
			string p = Path.Combine(Engine.WorkFolder, sub);
			Directory.CreateDirectory(p);
			return p;
		}

		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }
		// The game's shipped folder beside its Resources folder, as Assets/StreamingAssets beside Assets/Resources.
		public static string streamingAssetsPath { get { return Path.Combine(Path.GetDirectoryName(Engine.ResourcesRoot), "StreamingAssets"); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }

		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }

		public static void LoadLevel(string name) { Engine.RequestScene(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestScene(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestScene(name, true); }

		// Every scene can be built by the host's scene loader.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Quit();
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}
}
