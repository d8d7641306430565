// Stand-in for the Igaworks analytics plug-in (IgaworksUnityPluginAOS: Common, Adbrix): every call is only logged.
using UnityEngine;

/// <summary>
/// Each call here only writes a log line; the real plug-in passes these calls on to the native
/// Igaworks Android SDK.
/// </summary>
public class IgaworksUnityPluginAOS
{
	public static void InitPlugin()
	{
		Debug.Log("IgaworksUnityPluginAOS.InitPlugin");
	}

	public class Common
	{
		public static void startApplication()
		{
			Debug.Log("IgaworksUnityPluginAOS.Common.startApplication");
		}

		public static void setClientRewardEventListener()
		{
			Debug.Log("IgaworksUnityPluginAOS.Common.setClientRewardEventListener");
		}

		public static void startSession()
		{
			Debug.Log("IgaworksUnityPluginAOS.Common.startSession");
		}

		public static void endSession()
		{
			Debug.Log("IgaworksUnityPluginAOS.Common.endSession");
		}
	}

	public class Adbrix
	{
		public static void firstTimeExperience(string name)
		{
			Debug.Log("IgaworksUnityPluginAOS.Adbrix.firstTimeExperience " + name);
		}

		public static void retention(string name)
		{
			Debug.Log("IgaworksUnityPluginAOS.Adbrix.retention " + name);
		}

		public static void buy(string productId)
		{
			Debug.Log("IgaworksUnityPluginAOS.Adbrix.buy " + productId);
		}
	}
}
