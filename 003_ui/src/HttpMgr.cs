/*
 * Runs one HTTP POST at a time from a first-in, first-out queue: send() only enqueues, and each
 * update() call either starts the next queued request or steps the running one by calling MoveNext
 * on a hand-driven coroutine. A finished request goes to onComplete, a failed one to onError and a
 * stalled one to onTimeOut, and each of these disposes the WWW so that a later update() can start
 * the next entry. The current request's callbacks live in shared fields that request() overwrites,
 * so only one response is handled at a time. While idle, update() sends a keep-alive ping once the
 * link has been quiet long enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using proto;
using proto_cl;
using MiniJSON;

public sealed partial class HttpMgr : TSingleton<HttpMgr>
{
    /// <summary>
    /// Seconds a request may run, counted from its start in request(), before onTimeOut ends it.
    /// </summary>
    private const float TIMEOUT_TIME = 60f;
    /// <summary>
    /// A ping is considered only after this many seconds without a successful response, measured
    /// from m_last_recv_time.
    /// </summary>
    private const float PING_SEND_TIME = 60f;
    private const float PING_INTERVAL = 60f;

    /// <summary>
    /// checkError reads the status from the first header key and falls back to the second when the
    /// first is missing or empty.
    /// </summary>
    private static readonly string RESPONSEHEADER_STATUS_KEY = "STATUS";
    private static readonly string RESPONSEHEADER_STATUS_KEY2 = "NULL";
	// Http Status 코드 리스트 : https://ko.wikipedia.org/wiki/HTTP_상태_코드
	private const int HTTP_STATUS_SUCCESS = 200;
	private const int HTTP_STATUS_SESSION_ERROR = 404;

	public string sess_key { set { m_sess_key = value; } }
	public string api_url { set { m_api_url = value; } }
	public string recv_text { get { return m_www.text; } }

	public delegate void TextureRecvFunc(Texture2D tex);

	public class RequestData
	{
		public string url;
		public string host;
		public string root;
		public string port;
		public bool https;

		/// <summary>
		/// With the defaults the URL is plain http and has no port, because request() leaves out
		/// the port exactly when it equals "80", even for https.
		/// </summary>
		public RequestData(string port_ = "80", bool http_ = false)
		{
			url = null;
			host = string.Empty;
			root = string.Empty;
			port = port_;
			https = http_;
		}
	}
	/// <summary>
	/// One queued request. Either recv_func (JSON text) or tex_recv_func (texture) receives the
	/// result, and err_dlg_cb is the dialog action copied from m_temp_err_dlg_cb at send time.
	/// </summary>
	public class SendData
	{
		public RequestData req_data;
		public string method;
		public string send_data;
		public bool ignore_network_error;
		public DialogMgr.ERROR_DIALOG_CB err_dlg_cb;
		public ProtoGen.ProtoRecvFunc recv_func;
		public TextureRecvFunc tex_recv_func;
	}

	private WWW m_www = null;

	private string m_sess_key;
	private string m_api_url;

	private DialogMgr.ERROR_DIALOG_CB m_err_dlg_cb;
	private ProtoGen.ProtoRecvFunc m_recv_func;
	private TextureRecvFunc m_tex_recv_func;
	
	private IEnumerator m_req_enumerator;
	private float m_req_time;
	private float m_last_recv_time;

	/// <summary>
	/// Set when a ping goes out and cleared only by onComplete, so at most one ping is outstanding.
	/// </summary>
	private bool m_req_ping;
	private bool m_is_ping;
	private bool m_is_reconnect;
	/// <summary>
	/// One-shot dialog action: the next send() copies it into its request and then resets it to
	/// GOTO_TITLE.
	/// </summary>
	private DialogMgr.ERROR_DIALOG_CB m_temp_err_dlg_cb;

	private List<SendData> m_send_queue = new List<SendData>();

	/// <summary>
	/// Resets session and ping state but leaves the queue and any request in flight alone. Setting
	/// m_last_recv_time to now delays the first ping by the full quiet period.
	/// </summary>
	public void clear()
	{
		m_sess_key = null;
		m_api_url = null;
		m_last_recv_time = Time.realtimeSinceStartup;
		m_req_ping = false;
		m_is_ping = false;
		m_is_reconnect = false;
		m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
	}
	
	public void update()
	{
		if (isBusy())
		{
			if (m_www == null)
			{
				m_req_enumerator = request();
				m_req_enumerator.MoveNext();
			}
			else
			{
				m_req_enumerator.MoveNext();
			}
		}
		else
		{
			ping(false);
		}
	}

	public bool send(string jsonstr, string method, ProtoGen.ProtoRecvFunc func, bool ignore_network_error, HttpMgr.RequestData req_data = null)
	{
		SendData data = new SendData();
		data.req_data = req_data;
		data.method = method;
		data.send_data = jsonstr;
		data.ignore_network_error = ignore_network_error;
		data.err_dlg_cb = m_temp_err_dlg_cb;
		data.recv_func = func;
		send(data);
		m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
		return true;
	}
		
	public bool send(string url, TextureRecvFunc func)
	{
		RequestData req_data = new RequestData();
		req_data.url = url;
		SendData data = new SendData();
		data.req_data = req_data;
		data.ignore_network_error = false;
		data.err_dlg_cb = m_temp_err_dlg_cb;
		data.tex_recv_func = func;
		send(data);
		m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
		return true;
	}

	
	
	private void send(SendData data)
	{
		m_send_queue.Add(data);
	}

	/// <summary>
	/// Does nothing without a LoginMgr. Otherwise it marks a reconnect, which holds back pings, and
	/// chains relogin, onReLogin, connect and onReConnect; onReLogin clears the flag on failure and
	/// onReConnect on any result.
	/// </summary>
	public void reconnect()
	{
		if (LoginMgr.getInstance != null)
		{
			m_is_reconnect = true;
			LoginMgr.getInstance.relogin(onReLogin);
		}
	}

	public void setTempErrorDialogCallback(DialogMgr.ERROR_DIALOG_CB err_dlg_cb)
	{
		m_temp_err_dlg_cb = err_dlg_cb;
	}

	public bool isBusy()
	{
		return (m_www != null || m_send_queue.Count > 0) ? true : false;
	}

	/// <summary>
	/// Drops everything: session state, the connection overlay, the whole queue and the request in
	/// flight. Only the texture receiver or the web view is told; a pending JSON receiver is never
	/// called.
	/// </summary>
	public void forced_release()
	{

		clear();
		ScreenEffectMgr.getInstance.clearConnectWall();

		if (!WebMgr.getInstance.is_open)
		{
			// only a picture still on its way hears of the failure (a finished one's receiver has had its answer)
			if (m_www != null && m_tex_recv_func != null)
			{
				m_tex_recv_func(null);
			}
		}
		else
		{
			WebMgr.getInstance.notifyHttpError();
		}
		
		m_send_queue.Clear();
		// Called with no request in flight, m_www is null here.
		if (m_www != null)
		{
			m_www.Dispose();
		}
		m_www = null;
	}

	/// <summary>
	/// On resume with nothing queued or running, both timestamps are moved 60 s back. Example:
	/// resuming at t=500 sets both to 440, so the next idle update sees 500-440 = 60, which is not
	/// below either 60 s limit, and pings if the login guards pass.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			if (isBusy())
			{
				return;
			}

			m_last_recv_time = Time.realtimeSinceStartup - 60f;
			m_req_time = m_last_recv_time;
		}
	}
	



	
	/// <summary>
	/// A negative res_code ends the reconnect and shows the login error text indexed by -res_code
	/// (a code of -3 passes 3). Any other code goes on to connect.
	/// </summary>
	public void onReLogin(int res_code)
	{
        if (res_code < 0)
		{
			m_is_reconnect = false;

			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		}
		else
		{
			LoginMgr.Instance.connect(onReConnect);
		}
	}

	public void onReConnect(ref ConnectReceiveData data, CommonReceiveData cmndata)
	{
		m_is_reconnect = false;

		if (cmndata.res_code != 0)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
	}

	private void onComplete()
	{
		// Any successful response, not only a ping reply, restarts the quiet period and frees the
		// ping slot.
		m_last_recv_time = Time.realtimeSinceStartup;
		m_req_ping = false;


		if (m_recv_func != null)
		{
            // The response body is the session key followed directly by JSON: the text before the
            // first '{' becomes the new session key. Example: "abc{\"res_code\":0}" sets "abc" and
            // passes "{\"res_code\":0}". With no '{', the whole text is the key and "" is passed.
            int   idx = m_www.text.IndexOf('{');
            if (idx < 0) idx = m_www.text.Length;
            sess_key = m_www.text.Substring( 0, idx );

            m_recv_func(m_www.text.Substring(idx));
		}
		if (m_tex_recv_func != null)
		{
			m_tex_recv_func(m_www.texture);
		}

		m_www.Dispose();
		m_www = null;
	}

	/// <summary>
	/// Without ignore_network_error the failure is fatal to the queue: a texture request gets null,
	/// a JSON request gets the error dialog with its own dialog action (or the open web view is
	/// told), and every still-queued request is dropped. With it, the receiver gets a made-up JSON
	/// error with res_code -999 and the queue carries on.
	/// </summary>
	private void onError(bool ignore_network_error)
	{
		if (!ignore_network_error)
		{
			m_is_reconnect = false;

			if (!WebMgr.getInstance.is_open)
			{
				if( m_tex_recv_func != null )
				{
					m_tex_recv_func.Invoke(null);
				}else{
								TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.PROTO_ERR, 0, 0), m_err_dlg_cb);
				}
			}
			else
			{
				WebMgr.getInstance.notifyHttpError();
			}
			
			m_send_queue.Clear();
			m_www.Dispose();
			m_www = null;
		}
		else
		{
			if (m_recv_func != null)
			{
				Dictionary<string, object> jsonobj = new Dictionary<string, object>();
				// The made-up body has no session-key prefix and goes straight to the receiver, so
				// m_sess_key keeps its old value.
				jsonobj.Add("res_code", -999);
				jsonobj.Add("res_str", StrTable.format(StrTable.MAIN_ID.PROTO_ERR, 0, 0));

				m_recv_func( Json.Serialize(jsonobj) );
			}
			if (m_tex_recv_func != null)
			{
				m_tex_recv_func(null);
			}

			m_www.Dispose();
			m_www = null;
		}
	}

	/// <summary>
	/// Handled the same way as onError. Only the message differs (format index 1 instead of 0), so
	/// receivers see the same -999 code for a timeout.
	/// </summary>
	private void onTimeOut(bool ignore_network_error)
	{
		if (!ignore_network_error)
		{
			m_is_reconnect = false;

			if (!TSingleton<WebMgr>.getInstance.is_open)
			{
				if( m_tex_recv_func != null )
				{
					m_tex_recv_func.Invoke(null);
				}else{
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.PROTO_ERR, 0, 1), m_err_dlg_cb);
				}
			}
			else
			{
				WebMgr.getInstance.notifyHttpError();
			}
			
			m_send_queue.Clear();
			m_www.Dispose();
			m_www = null;
		}
		else
		{
			if (m_recv_func != null)
			{
				Dictionary<string, object> jsonobj = new Dictionary<string, object>();
				jsonobj.Add("res_code", -999);
				jsonobj.Add("res_str", StrTable.format(StrTable.MAIN_ID.PROTO_ERR, 0, 1));

				m_recv_func( Json.Serialize(jsonobj));
			}
			if (m_tex_recv_func != null)
			{
				m_tex_recv_func(null);
			}

			m_www.Dispose();
			m_www = null;
		}
	}
	
	private IEnumerator request()
	{
		SendData data = m_send_queue[0];
		m_send_queue.RemoveAt(0);
		RequestData req_data = data.req_data;
		if (req_data == null)
		{
			req_data = new RequestData();
			req_data.url = m_api_url + data.method;
		}
		m_recv_func = data.recv_func;
		m_tex_recv_func = data.tex_recv_func;
		m_err_dlg_cb = data.err_dlg_cb;

		string host = req_data.https ? "https" : "http";
		host += "://";
		host += req_data.host;
		host += (req_data.port == "80") ? "" : (":" + req_data.port);

		string URL = string.Empty;
		if(req_data.url == null){
			// A null method concatenates as an empty string, so the login request, which passes no
			// method, goes to the host and root alone.
			URL = host + req_data.root + data.method;
		}else{
			URL = req_data.url;
		}

		// The JSON is sent URL-escaped as the single form field "param". If escaping throws, the
		// body stays just "param=" and the request is still sent.
		string pParam = "param=";
		try{
					Dbg.Log("CANDY :: REQUEST URL : " + URL);
					pParam += WWW.EscapeURL(data.send_data);
		}catch (Exception e){
					Dbg.LogError(e.Message);
		}

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded");

		if (m_sess_key != null)
		{
			headers.Add("sess_key", m_sess_key);
		}
		else
		{
			headers.Add("sess_key", string.Empty);
		}
		if (m_api_url != null)
		{
			headers.Add("api_url", m_api_url);
		}
		else
		{
			headers.Add("api_url", string.Empty);
		}

		m_www = new WWW(URL, Encoding.UTF8.GetBytes(pParam), headers);


		float req_time = Time.realtimeSinceStartup;
		// The loop yields once per update() call, so the timeout is checked only after a yield,
		// measured from this request's start.
		while (!m_www.isDone && m_www.error == null)
		{
			yield return null;

			if (Time.realtimeSinceStartup - req_time >= TIMEOUT_TIME)
			{
				onTimeOut(data.ignore_network_error);
				yield break;
			}
		}

		if (checkError())
		{
			onError(data.ignore_network_error);
    		yield break;
		}
		onComplete();
	}
	
	/// <summary>
	/// Example: a status of "HTTP/1.1 404 Not Found" lacks "200" and counts as an error, while
	/// "HTTP/1.1 200 OK" moves on to the WWW checks. With no status header, only isDone and error
	/// decide.
	/// </summary>
	private bool checkError()
	{
		if (m_www == null)
		{
			return false;
		}

		    string status = this.getResponseHeader (RESPONSEHEADER_STATUS_KEY);

                    if (string.IsNullOrEmpty(status))
                    {    
                        status = this.getResponseHeader(RESPONSEHEADER_STATUS_KEY2);
                    }	
        
		    if (!string.IsNullOrEmpty(status))
		    {
				if (!status.Contains(HTTP_STATUS_SUCCESS.ToString()))
				{
				    return true;
				}
			}

		if (m_www.isDone == false || string.IsNullOrEmpty(m_www.error) == false)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sends at most one keep-alive at a time, and only when logged-in connect has succeeded, no
	/// reconnect is running, 60 s have passed since the last response and, unless ignore_interval,
	/// 60 s have passed since m_req_time.
	/// </summary>
	private void ping(bool ignore_interval)
	{
		if (m_req_ping)
		{
			return;
		}
		if (m_is_reconnect)
		{
			return;
		}
		if (LoginMgr.getInstance == null)
		{
			return;
		}
		if (LoginMgr.getInstance.is_connect == false)
		{
			return;
		}

		float req_time = Time.realtimeSinceStartup;

		if (req_time - m_last_recv_time < PING_SEND_TIME)
		{
			return;
		}

		if (ignore_interval == false && req_time - m_req_time < PING_INTERVAL)
		{
			return;
		}

		m_req_ping = true;
		
		PingSendData data = new PingSendData();
		// The stamp is the truncated number of seconds since startup; 123.9 becomes 123.
		data.stamp = (int)req_time;
		
		ProtoMgr.Instance.ignore_network_error = true;
		ProtoMgr.Instance.PingSend(data);
	}

	private string getResponseHeader(string key)
	{
		if (m_www == null)
		{
		}
		else if (m_www.responseHeaders == null)
		{
		}
		else
		{
			string result = null;
			try
			{
				result = m_www.responseHeaders[key];
			}
			catch (KeyNotFoundException)
			{
				Dbg.LogProto("■ResponseHeader: key=" + key + " KeyNotFoundException!");
			}
			return result;
		}
		return null;
	}
}
