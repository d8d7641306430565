// Stand-in for Unity's engine API: Application (paths under Engine.WorkFolder, scenes, platform, log hook).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19,
		WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
		PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24,
		Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
		Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
		ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;
		static List<string> s_levels = new List<string>();

		public static event LogCallback logMessageReceived;
		static LogCallback s_registered;

		public static void RegisterLogCallback(LogCallback handler) { s_registered = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_registered = handler; }

		internal static void RaiseLog(string message, string stack, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(message, stack, type);
			if (s_registered != null) s_registered(message, stack, type);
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
		public static string streamingAssetsPath { get { return Dir(Path.Combine("data", "StreamingAssets")); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static bool isShowingSplashScreen { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static string version { get { return "1.0.0"; } }
		public static string bundleIdentifier { get { return "com.example.game"; } }
		public static string identifier { get { return bundleIdentifier; } }
		public static string productName { get { return "game"; } }
		public static string companyName { get { return "company"; } }
		public static string unityVersion { get { return "4.7.2f1"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int levelCount { get { return s_levels.Count; } }

		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }

		public static void LoadLevel(string name) { Engine.RequestScene(name, false, false); }
		public static void LoadLevel(int index) { LoadLevel(index < s_levels.Count ? s_levels[index] : index.ToString()); }
		public static void LoadLevelAdditive(string name) { Engine.RequestScene(name, true, false); }
		public static void LoadLevelAdditive(int index) { LoadLevelAdditive(index < s_levels.Count ? s_levels[index] : index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name, false, true); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(index < s_levels.Count ? s_levels[index] : index.ToString()); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestScene(name, true, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(index < s_levels.Count ? s_levels[index] : index.ToString()); }

		// Every scene can be built by the host's scene loader.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName); }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0; }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Quit();
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }

		public static void ExternalCall(string functionName, params object[] args) { Debug.Log("Application.ExternalCall: " + functionName); }
	}
}
