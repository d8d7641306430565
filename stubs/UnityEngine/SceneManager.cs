// Stand-in for Unity's engine API: UnityEngine.SceneManagement (scenes are loaded through Engine.SceneLoader, as Application.LoadLevel*).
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
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_name = Application.loadedLevelName;
			s.m_index = Application.loadedLevel;
			return s;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
	}
}
