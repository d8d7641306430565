/*
 * Bridges to the Android activity and a native helper class through Unity's Java interop. Awake
 * caches the current activity and the plugin class in statics and copies the SDK level, MCC and
 * permission flag into GlobalData; the static helpers then reuse those statics. DisableNavUI
 * stores the window's decor view and posts Run to the UI thread, which sets the immersive flags.
 */
using UnityEngine;

// OS判定
public class NativeUtility : MonoBehaviour
{

	/// <summary>
	/// App.initialize calls this and only logs a false result.
	/// </summary>
	public virtual bool initialize()
	{
		return true;
	}

	/// <summary>
	/// Android View system UI flag bits, OR-ed together in Run.
	/// </summary>
	const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2; // hide nav bar
	const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;
	const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512; // hide nav bar
	const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;

	const int SYSTEM_UI_FLAG_IMMERSIVE = 2048; // hide nav bar
	const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096; // Hide navigation bars - Make Transient - Touch -> reappear
	const int SYSTEM_UI_FLAG_FULLSCREEN = 4;

	/// <summary>
	/// Static, so they are shared across instances and stay null when Awake returns early.
	/// </summary>
	static AndroidJavaObject windowInstance;
	static AndroidJavaObject viewInstance;
	static AndroidJavaObject playerActivityContext;
	static AndroidJavaObject m_NativePlugin = null;
	static GameObject m_instance = null;

	void Awake()
	{
		// When checkPlayer returns false, no native setup happens and the statics and GlobalData
		// fields stay unset.
		if (!GlobalData.Instance.checkPlayer()) return;
		m_instance = this.gameObject;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			playerActivityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		if (playerActivityContext != null)
		{
			m_NativePlugin = new AndroidJavaClass("com.fenvirio.kma_util.NavitePlugin");
			m_NativePlugin.CallStatic("setActivity", playerActivityContext);
			m_NativePlugin.CallStatic("setDebug", GlobalData.Instance.isDebug());

			// These reads use m_NativePlugin, so they run only inside this branch; App's plugin
			// calls depend on the isPermission value stored here.
			getAndroidSdkVerion();
			getMCC();
			getPermission();
		}
		if (playerActivityContext == null)
		{
			Dbg.Log("playerActivityContext is null");
		}
	}

	public static void registerGCM(string projectNumber)
	{
		if (Application.platform != RuntimePlatform.Android) return;

		// The plugin call is wrapped in a runnable and run on the activity's UI thread.
		AndroidJavaRunnable jRunnable = delegate ()
		{
			if (m_NativePlugin == null) Dbg.Log("m_NativePlugin is null");

			if (m_NativePlugin != null)
			{
				m_NativePlugin.CallStatic("registerGCM", projectNumber);
			}
		};

		playerActivityContext.Call("runOnUiThread", jRunnable);
	}

	public static void updateFenvirioPushToken(bool isGetPush = true)
	{
		if (!GlobalData.Instance.checkPlayer())
			return;

		Dbg.Log("======================== SEND PUSH === " + GlobalData.Instance.PushToken);
		// Nothing is sent without a stored push token.
		if (string.IsNullOrEmpty(GlobalData.Instance.PushToken))
		{ return; }
		Dbg.Log("======================== SEND PUSH END === " + GlobalData.Instance.PushToken);
		Fenvirio.FenvirioSDK.Push.updateFenvirioPush(GlobalData.Instance.PushToken, isGetPush);
	}

	public delegate void RunPtr();

	public static void Run()
	{
		if (viewInstance != null)
		{
			// The flags add up to 2|4|256|512|1024|4096 = 5894, a sticky immersive fullscreen;
			// IMMERSIVE (2048) is left out. Does nothing until DisableNavUI has stored the view.
			viewInstance.Call("setSystemUiVisibility", SYSTEM_UI_FLAG_HIDE_NAVIGATION | SYSTEM_UI_FLAG_IMMERSIVE_STICKY | SYSTEM_UI_FLAG_LAYOUT_STABLE | SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN | SYSTEM_UI_FLAG_FULLSCREEN);
		}
	}

	public static void DisableNavUI()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		// Gated on SDK level 19, where immersive mode exists; the view change is posted to the UI
		// thread, which Android requires for view calls.
		if (GlobalData.Instance.AndroidSdkVerion >= 19)
		{
			Dbg.Log(":::::::::::::::::::: DisableNavUI()");
			// Immersive Full-Screen Mode  
			windowInstance = playerActivityContext.Call<AndroidJavaObject>("getWindow");
			viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");

			AndroidJavaRunnable jRunnable = new AndroidJavaRunnable(Run);

			playerActivityContext.Call("runOnUiThread", jRunnable);
		}
	}

	public static void getAndroidSdkVerion()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		// Stored for DisableNavUI's version check.
		GlobalData.Instance.AndroidSdkVerion = m_NativePlugin.CallStatic<int>("getSdkVersion");
		
		Dbg.Log(":::::::::::::::::::: getSdkVersion() - " + GlobalData.Instance.AndroidSdkVerion);
	}

	public static void getMCC()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		GlobalData.Instance.mcc = m_NativePlugin.CallStatic<string>("getMCC");
	}

	public static void getPermission()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		GlobalData.Instance.isPermission = m_NativePlugin.CallStatic<bool>("getPermission");
	}
}
