using UnityEngine;

/// <summary>
/// The game's side of the publisher SDK (set by FenvirioScene): a sign-in fills GlobalData for
/// the title to pick up, the agreement is kept and starts the login, purchase results go to
/// StoreMgr.
/// </summary>
public class FenvirioSDKListener : Fenvirio.IFenvirioSDKListener
{
	public void onLoginSuccess(string userNo, string token)
	{
		TSingleton<GlobalData>.Instance.UserNo = userNo;
		TSingleton<GlobalData>.Instance.ST = token;
		TSingleton<GlobalData>.Instance.isFenvirioLogin = true;
	}

	public void onAgreement(bool agreed)
	{
		if (!agreed) {
			return;
		}
		TSingleton<GlobalData>.Instance.agreement = 1;
		PlayerPrefs.SetInt("fenvirio_agreement", 1);
		TSingleton<GlobalData>.Instance.isLoginStart = true;
	}

	public void onPaySuccess(string payInfo)
	{
		ServiceLocator<StoreMgr>.Instance.OnPurchaseSuccess(payInfo);
	}

	public void onPayFailed(string error)
	{
		ServiceLocator<StoreMgr>.Instance.OnPurchaseFailed(error);
	}
}
