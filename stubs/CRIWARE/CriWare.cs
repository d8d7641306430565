// Stand-in for CRIWARE's CriWare (paths, memory use) and CriWareInitializer; CriWare also stands for the "CriWare" scene, whose object holds the initializer and CriAtom.
using UnityEngine;

public class CriWare : MonoBehaviour
{
	/// <summary>
	/// Where shipped CPK and sound files lie.
	/// </summary>
	public static string streamingAssetsPath
	{
		get { return Application.streamingAssetsPath; }
	}

	/// <summary>
	/// Where installed (downloaded) files go.
	/// </summary>
	public static string installTargetPath
	{
		get { return Application.persistentDataPath; }
	}

	// No native library runs here, so it holds no memory of its own.
	public static uint GetFsMemoryUsage()
	{
		return 0;
	}

	public static uint GetAtomMemoryUsage()
	{
		return 0;
	}

	public static uint GetManaMemoryUsage()
	{
		return 0;
	}

	// The library object lives as long as the game.
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<CriWareInitializer>();
		gameObject.AddComponent<CriAtom>();
	}
}

public class CriWareInitializer : MonoBehaviour
{
	private static bool s_initialized;

	/// <summary>
	/// True once an initializer component has started; it stays true, as the library stays set up.
	/// </summary>
	public static bool IsInitialized()
	{
		return s_initialized;
	}

	void Start()
	{
		s_initialized = true;
	}
}
