/*
 * Holds process-wide login, session and UI state as plain settable properties on one singleton, so
 * login, menu and version code can share values without passing them around. Nothing here checks
 * or resets the values; whoever writes a property decides what it holds. The query methods answer
 * from the platform or from fixed choices: both market getters give Google Play, and the host
 * getter reads the live login host from the settings.
 */
using UnityEngine;

public class GlobalData : TSingleton<GlobalData>
{

    /// <summary>
    /// The members take the default values 0 to 4 in order, and Utype stores them as a plain int,
    /// so the check Utype == 4 in the login code means GOOGLE_MEMBER.
    /// </summary>
    public enum FENVIRIO_UTYPE
    {
        NONE,
        FENVIRIO_MEMBER,
        GUEST_MEMBER,
        FACEBOOK_MEMBER,
        GOOGLE_MEMBER
    }


    public string ST { get;  set; }
    public string ET { get;  set; }

    public bool isFenvirioLogin { get; set; }
    public bool isFenvirioLoginFail { get; set; }
    public string LoginFailCode { get; set; }
    public string PushToken { get; set; }

    public string UserNo { get; set; }

    public bool isFenvirioFloatingMenuInit { get; set; }
    public bool isShowFenvirioFloatingMenu { get; set; }

    public bool isLoginButton { get; set; }
    public int Utype { get; set; }
    public bool isShowLoginUI { get; set; }
    public int AndroidSdkVerion { get; set; }

    public bool isLoginStart { get; set; }
    public int agreement { get; set; }
    public bool isExitPopup { get; set; }
    public bool isGuestButton { get; set; }
    
    public FenvirioCommon.GameMarketId marketId { get; set; }
    public bool isLiveVersion { get; set; }
    public bool isVersionCheck { get; set; }

    public string mcc { get; set; }
    public bool isPermission { get; set; }
    /// <summary>
    /// True only on Android; every other runtime platform, the editor included, gives false.
    /// </summary>
    public bool checkPlayer(){
        if (Application.platform == RuntimePlatform.Android){
            return true;
        }
        return false;
    }
    public bool isLive(){
        bool flag = false;
        flag = true;
        return flag;
    }

    public bool isDebug(){
        bool flag = false;
        flag = false;
        return flag;
    }

    public FenvirioCommon.GameMarketId getMarketId(){
        FenvirioCommon.GameMarketId marketId = FenvirioCommon.GameMarketId.GOOGLE_PLAY;
        return marketId;
    }
    public FenvirioCommon.PayMarketId getPayMarketId(){
        FenvirioCommon.PayMarketId marketId = FenvirioCommon.PayMarketId.GOOGLE_PLAY;
        return marketId;
    }

    public string getHostURL(){
            SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
            string URL = string.Empty;
            URL = settings.login_php_host_live;
            return URL;
    }
}
