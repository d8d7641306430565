// Stand-in for Unity's engine API: UnityEngine.SceneManagement (scenes are loaded through Engine.SceneLoader).
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_name;
		internal int m_index;

		public string name { get { return m_name; } }
		public int buildIndex { get { return m_index; } }
		public bool isLoaded { get { return m_name != null; } }
		public bool IsValid() { return m_name != null; }
		public string path { get { return m_name; } }

		public GameObject[] GetRootGameObjects()
		{
			System.Collections.Generic.List<GameObject> r = new System.Collections.Generic.List<GameObject>();
			foreach (GameObject go in Engine.AllGameObjects())
				if ((object)go.transform.parent == null && !go.m_dontDestroy) r.Add(go);
			return r.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
		public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
		public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
		public override int GetHashCode() { return m_name == null ? 0 : m_name.GetHashCode(); }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseLoaded(string name, bool additive)
		{
			if (sceneLoaded == null) return;
			Scene s = new Scene();
			s.m_name = name;
			s.m_index = Application.LevelIndex(name);
			try { sceneLoaded(s, additive ? LoadSceneMode.Additive : LoadSceneMode.Single); }
			catch (Exception e) { Debug.LogException(e); }
		}

		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return Application.levelCount; } }

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_name = Application.loadedLevelName;
			s.m_index = Application.loadedLevel;
			return s;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive, false); }
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive, true); }
	}
}
