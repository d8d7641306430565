/*
 * Drives a two-step sign-in. _login posts a JSON login request through HttpMgr, and onLogin
 * applies the reply to HttpMgr, the settings, the loader and the game state. connect then sends a
 * connect message through ProtoMgr, and onConnect handles a connect result. m_is_busy guards each
 * step, so login, relogin and connect calls made while a step is outstanding return without
 * calling their listener. HttpMgr.reconnect reuses relogin and connect with its own listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using MiniJSON;
using proto;
using proto_cl;
using Fenvirio;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public sealed class LoginMgr : TSingleton<LoginMgr>
{
	public delegate void onLoginListener(int res_code);
	public delegate void onConnectListener(ref ConnectReceiveData data, CommonReceiveData cmndata);
	
	private onLoginListener m_onlogin;
	private onConnectListener m_onconnect;

	private bool m_is_login;
	private bool m_is_connect;
	private bool m_is_busy;
	private bool m_is_uuid;
	/// <summary>
	/// Kept, like m_is_uuid, so relogin can repeat the same kind of login; clear() leaves this one
	/// unchanged.
	/// </summary>
	private bool m_is_fenvirio;

	public bool is_login { get { return m_is_login; } }
	public bool is_connect { get { return m_is_connect; } }
	public bool is_busy { get { return m_is_busy; } }
	public bool is_uuid { get { return m_is_uuid; } }

	public void clear()
	{
		m_onlogin = null;
		m_onconnect = null;
		m_is_login = false;
		m_is_connect = false;
		m_is_busy = false;
		m_is_uuid = false;
	}
	
	/// <summary>
	/// Unlike relogin, this also wipes HttpMgr's session key, API URL and ping state before logging
	/// in.
	/// </summary>
	public void login(onLoginListener listener = null, bool is_uuid = true, bool is_fenvirio = false)
	{
		if (is_busy)
		{
			return;
		}

		clear();
		HttpMgr.Instance.clear();
		_login(listener, is_uuid, is_fenvirio);
	}

	/// <summary>
	/// Keeps HttpMgr's session key and API URL, so the relogin request still carries the old
	/// session headers.
	/// </summary>
	public void relogin(onLoginListener listener = null)
	{
		if (is_busy)
		{
			return;
		}
		bool is_uuid_ = m_is_uuid;
		// The login mode is the previous login's, captured before clear() resets the uuid flag.
		bool is_fenvirio_ = m_is_fenvirio;
		clear();
		_login(listener, is_uuid_,is_fenvirio_);
	}
	
	/// <summary>
	/// Sends an empty connect message. is_connect stays false and is_busy stays true until
	/// onConnect runs.
	/// </summary>
	public void connect(onConnectListener listener = null)
	{
		if (is_busy)
		{
			return;
		}

		ProtoMgr prt = ProtoMgr.Instance;
		
		ConnectSendData data = new ConnectSendData();
		
		m_is_connect = false;
		m_is_busy = true;
		m_onconnect = listener;
		
		prt.ConnectSend( data );
	}

	/// <summary>
	/// Every field is read and applied whatever res_code says, so the reply must carry all these
	/// keys even on failure. The listener runs before m_is_login is set, so inside it is_login is
	/// still false, even on success. Returns 1 for a negative code and 0 otherwise.
	/// </summary>
	public int onLogin(string jsonstr)
	{
		m_is_busy = false;


		IDictionary dict = Json.Deserialize(jsonstr) as IDictionary;
		int res_code = Convert.ToInt32(dict["res_code"]);

		// These feed the sess_key and api_url headers of every later HttpMgr request; the prefix
		// of each later response body replaces sess_key again.
		HttpMgr.Instance.sess_key = (string)dict["sess_key"];
		HttpMgr.Instance.api_url = (string)dict["api_url"];

		SettingsMgr.Instance.settings.resource_url = (string)dict["resource_url"];
		ServiceLocator<Loader>.Instance.PatchURL = SettingsMgr.Instance.settings.resource_url;
		ServiceLocator<Loader>.Instance.initialize();

		SettingsMgr.getInstance.settings.info_url   = (string)dict["web_url"];

		GameMgr.getInstance.user_id = Convert.ToInt32(dict["userid"]);

		GlobalData.Instance.UserNo = (string)dict["authid"];

		// Keeps the screen on for the rest of the session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	   initGooglePlay();
       
	   Debug.Log("CANDY :: ADBRIX :: 로그인 완료 했을때");
	   //ADBRIX :: 로그인 완료 했을때
	   if(GlobalData.Instance.isPermission)
	   IgaworksUnityPluginAOS.Adbrix.retention("terms_complete");

		if (m_onlogin != null)
		{
			m_onlogin(res_code);
		}

		if (res_code < 0)
		{
			m_is_login = false;
			return 1;
		}
		m_is_login = true;

		//로그인 성공 시 호출
		FenvirioSDK.Core.setUserInfo(GlobalData.Instance.UserNo, Convert.ToString(GameMgr.getInstance.user_id), 1, 1, GlobalData.Instance.UserNo);

		return 0;
	}

#region GOOGLE
private void initGooglePlay()
{
	Dbg.Log("CANDY :: initGooglePlay");
	PlayGamesClientConfiguration.Builder builder = new PlayGamesClientConfiguration.Builder();
    PlayGamesClientConfiguration config = builder.Build();
    PlayGamesPlatform.InitializeInstance(config);
     PlayGamesPlatform.Activate();
     
		// Google Play 로그인 확인 해보자.
	    if(TSingleton<GlobalData>.Instance.Utype == 4)
	    {
	        Social.localUser.Authenticate((bool success) =>
				        {
	                if (!success)
	                {
	                    Dbg.LogError("CANDY :: PlayGamesPlatform Authenticate Fail!!");
	                }
        		}
        		);
        
    	}
}
    #endregion 

    /// <summary>
    /// Both paths clear is_busy and call the listener. Only success sets is_connect, which lets
    /// HttpMgr start pinging, and starts the store session after the listener has run.
    /// </summary>
    public void onConnect(ref ConnectReceiveData data, CommonReceiveData cmndata)
	{
		m_is_busy = false;

		if (cmndata.res_code != 0)
		{
			if (m_onconnect != null)
			{
				m_onconnect(ref data, cmndata);
			}
			return;
		}

		m_is_connect = true;
		
		if (m_onconnect != null)
		{
			m_onconnect(ref data, cmndata);
		}

		if(ServiceLocator<StoreMgr>.getInstance != null)
		{
			ServiceLocator<StoreMgr>.getInstance.SessionStart();
		}

	}
	
	/// <summary>
	/// Resets state and records the mode for relogin, then builds one JSON object: the uuid fields
	/// when is_uuid is set, the st and et fields when is_fenvirio is set, and the client and device
	/// fields always. It is posted with a null method, so the URL is built from the login host,
	/// port and root alone.
	/// </summary>
	private void _login(onLoginListener listener, bool is_uuid, bool is_fenvirio)
	{
		HttpMgr.RequestData req_data = new HttpMgr.RequestData();
		Dictionary<string, object> req = new Dictionary<string, object>();
		string request_str = string.Empty;
		
		SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
		
		m_is_login = false;
		m_is_connect = false;
		m_is_busy = true;
		m_onlogin = listener;
		m_is_uuid = is_uuid;
		m_is_fenvirio = is_fenvirio;
		
		if (is_uuid)
		{

			int[] crypto_mask = new int[12];

			for (int index = 0; index < 12; index++)
			{
				switch(index){
					case 0: crypto_mask[index] = 0; break;
					case 1: crypto_mask[index] = 0; break;
					case 2: crypto_mask[index] = 0; break;
					case 3: crypto_mask[index] = 0; break; 
					case 4: crypto_mask[index] = 0; break; 
					case 5: crypto_mask[index] = 0; break; 
					case 6: crypto_mask[index] = 0; break;
					case 7: crypto_mask[index] = 0; break;
					case 8: crypto_mask[index] = 0; break;
					case 9: crypto_mask[index] = 0; break;
					case 10:crypto_mask[index]=  0; break;
					case 11: crypto_mask[index] = 0; break;
				}
			}

			// The hash input is the login UUID followed by twelve characters built from
			// crypto_mask, some of them first parsed as hex digits. The token is Base64 of its
			// SHA-1, so 20 bytes become 28 characters.
			byte[] strData = System.Text.Encoding.UTF8.GetBytes(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
				settings.login_uuid,
				Convert.ToChar(Convert.ToInt32(crypto_mask[0].ToString(), 16)), 
				Convert.ToChar(crypto_mask[1]),
				Convert.ToChar(crypto_mask[2]),
				Convert.ToChar(Convert.ToInt32(crypto_mask[3].ToString(), 16)), 
				Convert.ToChar(crypto_mask[4]),
				Convert.ToChar(Convert.ToInt32(crypto_mask[5].ToString(), 16)), 
				Convert.ToChar(crypto_mask[6]),
				Convert.ToChar(crypto_mask[7]), 
				Convert.ToChar(Convert.ToInt32(crypto_mask[8].ToString(), 16)), 
				Convert.ToChar(Convert.ToInt32(crypto_mask[9].ToString(), 16)),
				Convert.ToChar(crypto_mask[10]),
				Convert.ToChar(Convert.ToInt32(crypto_mask[11].ToString(), 16))));

			SHA1 sha = new SHA1Managed();
			req.Add("uuid", settings.login_uuid);
			req.Add("hash_token", System.Convert.ToBase64String(sha.ComputeHash(strData)));
		}
		
		
		if (is_fenvirio)
		{
			
			// Only whether each value is set gets logged, never the value itself.
			Dbg.Log("ST : " + (string.IsNullOrEmpty(GlobalData.Instance.ST) ? "empty" : "set"));
			Dbg.Log("ET : " + (string.IsNullOrEmpty(GlobalData.Instance.ET) ? "empty" : "set"));
			req.Add("st", GlobalData.Instance.ST);
            req.Add("et", GlobalData.Instance.ET);
		}
		
		req.Add("clver", settings.login_clver);
		req.Add("os", settings.os);
		req.Add("carrier", settings.carrier);
		req.Add("market", settings.market);
		req.Add("lang", settings.lang);
		req.Add("device", settings.device);
		req.Add("token", GlobalData.Instance.PushToken);
		req.Add("os_ver", settings.os_ver);
        req.Add("fenvirio_utype",GlobalData.Instance.Utype);
		req.Add("mcc",GlobalData.Instance.mcc);

		request_str = Json.Serialize(req);

		req_data.host = GlobalData.Instance.getHostURL();
		req_data.root = settings.login_php_root;
		req_data.port = settings.login_php_port;
		
		if (settings.login_php_https)
		{
			req_data.https = true;
		}
		 
		// ignore_network_error is false, so a failed or timed-out login goes through HttpMgr's
		// dialog path and onLogin is not called.
		HttpMgr.Instance.send(request_str, null, onLogin, false, req_data);
		
	}



}
