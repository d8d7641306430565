// Stand-in for the publisher SDK Fenvirio (FenvirioSDK Core/Auth/Push/InGameSP/Pay, FenvirioCommon, FenvirioSDKAndroidManager): sign-in reports a fixed local user, its terms, sign-in and exit screens wait for the user's tap, push and menus do nothing, Pay always answers unpaid.
using UnityEngine;

namespace Fenvirio
{
	/// <summary>
	/// What the SDK reports to the game; the game hands its listener over with FenvirioSDK.setListener.
	/// </summary>
	public interface IFenvirioSDKListener
	{
		void onLoginSuccess(string userNo, string token);
		void onAgreement(bool agreed);
		void onPaySuccess(string payInfo);
		void onPayFailed(string error);
	}
}

namespace Fenvirio.FenvirioSDK
{
	public class Core
	{
		// The one local user this stand-in signs in.
		public const string LOCAL_USER_NO = "local0001";
		public const string LOCAL_TOKEN = "local-session-token";

		public static IFenvirioSDKListener listener;

		public static void initCore()
		{
			Debug.Log("FenvirioSDK.Core.initCore");
		}

		public static void setUserInfo(string userNo, string gameUserId, int serverId, int characterId, string characterName)
		{
			Debug.Log("FenvirioSDK.Core.setUserInfo " + userNo + " " + gameUserId);
		}
	}

	public static class Auth
	{
		public static void initAuth()
		{
			Debug.Log("FenvirioSDK.Auth.initAuth");
		}

		// The SDK's sign-in screen: the local user signs in with the user's tap (FenvirioLogin Login).
		public static void showLoginView()
		{
			Debug.Log("FenvirioSDK.Auth.showLoginView: waiting for the user's tap (FenvirioLogin Login)");
			new GameObject("FenvirioLogin").AddComponent<FenvirioView>().answer = reportLogin;
		}

		public static void checkAutoLogin()
		{
			reportLogin();
		}

		public static void logout()
		{
			Debug.Log("FenvirioSDK.Auth.logout");
		}

		internal static void reportLogin()
		{
			Debug.Log("FenvirioSDK.Auth login: " + Core.LOCAL_USER_NO);
			if (Core.listener != null)
			{
				Core.listener.onLoginSuccess(Core.LOCAL_USER_NO, Core.LOCAL_TOKEN);
			}
		}
	}

	public static class Push
	{
		public static void registerPush(string appCode)
		{
			Debug.Log("FenvirioSDK.Push.registerPush " + appCode);
		}

		public static void updateFenvirioPush(string token, bool isGetPush)
		{
			Debug.Log("FenvirioSDK.Push.updateFenvirioPush " + isGetPush);
		}
	}

	public static class InGameSP
	{
		public static void initFloatingMenu(int x, int y)
		{
		}

		public static void showFloatingMenu()
		{
		}

		public static void hideFloatingMenu()
		{
		}

		public static void requestFloatingMenuInfo()
		{
		}

		public static void sendLogForOfferWall(int type)
		{
		}

		public static void initExitPopup()
		{
		}

		public static void requestExitPopupInfo()
		{
		}

		// The SDK's exit popup: the user's tap ends the game (FenvirioExitPopup Exit) or goes back (Cancel).
		public static void showExitPopup()
		{
			Debug.Log("FenvirioSDK.InGameSP.showExitPopup: waiting for the user's tap (FenvirioExitPopup Exit / Cancel)");
			FenvirioView view = new GameObject("FenvirioExitPopup").AddComponent<FenvirioView>();
			view.answer = Application.Quit;
		}

		/// <summary>
		/// The SDK's terms screen: only the user's tap answers it (FenvirioAgreement Agree / Decline).
		/// </summary>
		public static void showAgreement()
		{
			Debug.Log("FenvirioSDK.InGameSP.showAgreement: waiting for the user's tap (FenvirioAgreement Agree / Decline)");
			FenvirioView view = new GameObject("FenvirioAgreement").AddComponent<FenvirioView>();
			view.answer = () => { if (Core.listener != null) Core.listener.onAgreement(true); };
			view.decline = () => { if (Core.listener != null) Core.listener.onAgreement(false); };
		}
	}

	/// <summary>
	/// A screen of the SDK's own, up until the user taps one of its buttons.
	/// </summary>
	public class FenvirioView : MonoBehaviour
	{
		public System.Action answer;
		public System.Action decline;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Login() { close(answer); }
		void Agree() { close(answer); }
		void Decline() { close(decline); }
		void Exit() { close(answer); }
		void Cancel() { close(decline); }

		void close(System.Action a)
		{
			Destroy(gameObject);
			if (a != null) a();
		}
	}

	public static class Pay
	{
		public static void initPay()
		{
			Debug.Log("FenvirioSDK.Pay.initPay");
		}

		/// <summary>
		/// Nothing is ever bought here: the answer is always the failure report.
		/// </summary>
		public static void pay(string productId, string option, string payload)
		{
			Debug.Log("FenvirioSDK.Pay.pay " + productId + ": unpaid");
			if (Core.listener != null)
			{
				Core.listener.onPayFailed("unpaid");
			}
		}
	}
}

/// <summary>
/// The SDK's entry object: FenvirioSDK.setListener and FenvirioSDK.Core as the game's files name them
/// (the other parts are reached as Fenvirio.FenvirioSDK.*).
/// </summary>
public static class FenvirioSDK
{
	public static void setListener(Fenvirio.IFenvirioSDKListener listener)
	{
		Fenvirio.FenvirioSDK.Core.listener = listener;
	}

	public class Core : Fenvirio.FenvirioSDK.Core
	{
	}
}

public class FenvirioCommon
{
	public enum GameMarketId
	{
		GOOGLE_PLAY,
	}

	public enum PayMarketId
	{
		GOOGLE_PLAY,
	}
}

public class FenvirioSDKAndroidManager
{
	public static readonly FenvirioSDKAndroidManager instance = new FenvirioSDKAndroidManager();

	public void setFenvirioSDK_Android()
	{
		Debug.Log("FenvirioSDKAndroidManager.setFenvirioSDK_Android");
	}
}
