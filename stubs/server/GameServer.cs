// Stand-in for the game's server: a plain HTTP/1.1 listener on 127.0.0.1, the version check, the login and the action table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
	/// <summary>
	/// Wire format, as the client's HttpMgr sends and reads it:
	///   request : POST, body "param=" + url-escaped JSON (form-urlencoded), headers sess_key / api_url.
	///   version : POST {version root}      {"clver":..}              -> {"result":"live"}
	///   login   : POST {login root}        {"uuid":..,"st":..,...}   -> {"res_code":0,"sess_key":..,"api_url":..,"resource_url":..,"web_url":..,"userid":..,"authid":..}
	///   action  : POST .../{ActionName}    {action fields}           -> sess_key + header JSON + "\n" + body JSON
	///             header = {"res_code":0,"res_str":"","notification":[{..}]}; res_code != 0 is an error (body left out).
	///   files   : GET /res/{path}          files under the resource folder (Android/CPK/cpk_patch.txt ...).
	/// Routing is on the last path segment, so an action answers under /api/ or under any other root.
	/// </summary>
	public sealed partial class GameServer : IDisposable
	{
		public const string VERSION_ROOT = "version";
		public const string LOGIN_ROOT = "login";
		public const string API_ROOT = "api";
		public const string RESOURCE_ROOT = "res";
		public const string WEB_ROOT = "web";

		// SV_ERR values the client knows
		public const int ERR_NONE = 0;
		public const int ERR_GENERIC = -1;
		public const int ERR_PING_SESSION_EXPIRE = -5200;

		public delegate Reply ActionHandler(Account account, Dictionary<string, object> param);

		/// <summary>One handler per action, keyed by the client's PROTO_METHOD_NAME string.</summary>
		public readonly Dictionary<string, ActionHandler> Actions = new Dictionary<string, ActionHandler>();

		/// <summary>Accounts by device uuid (or publisher token when there is no uuid).</summary>
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> m_sessions = new Dictionary<string, Account>();
		readonly object m_lock = new object();
		int m_next_userid = 100001;

		TcpListener m_listener;
		Thread m_thread;
		volatile bool m_running;

		/// <summary>The actions answered, in order (read it under lock when the server runs).</summary>
		public readonly List<string> Answered = new List<string>();

		public int Port { get; private set; }
		public string ResourceRoot { get; private set; }
		public Action<string> Log;

		public GameServer(string resource_root = null)
		{
			ResourceRoot = resource_root ?? Path.Combine(AppContext.BaseDirectory, "res");
			registerActions();
			addSavedUser();
		}

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
		public int Start(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_running = true;
			m_thread = new Thread(acceptLoop) { IsBackground = true, Name = "stand-in server" };
			m_thread.Start();
			return Port;
		}

		public void Stop()
		{
			m_running = false;
			if (m_listener != null) m_listener.Stop();
			m_listener = null;
			if (m_battlesv != null) m_battlesv.Stop();
		}

		public void Dispose() { Stop(); }

		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		void acceptLoop()
		{
			while (m_running)
			{
				TcpClient client;
				try { client = m_listener.AcceptTcpClient(); }
				catch (Exception) { break; }
				// Each connection gets one request and one reply. The reply sends "Connection:
				// close" and the client is disposed afterwards, unlike HTTP/1.1, where connections
				// stay open by default.
				Task.Run(() => serve(client));
			}
		}

		#region HTTP
		void serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 30000;
					string method, target;
					Dictionary<string, string> headers;
					byte[] body;
					if (!readRequest(stream, out method, out target, out headers, out body)) return;

					int status = 200;
					string content_type = "text/plain; charset=utf-8";
					byte[] reply = handle(method, target, headers, body, ref status, ref content_type);

					StringBuilder sb = new StringBuilder();
					// Only 200 and 404 are ever set, so any status other than 200 gets the reason
					// phrase "Not Found".
					sb.Append("HTTP/1.1 ").Append(status).Append(status == 200 ? " OK" : " Not Found").Append("\r\n");
					sb.Append("Content-Type: ").Append(content_type).Append("\r\n");
					sb.Append("Content-Length: ").Append(reply.Length).Append("\r\n");
					sb.Append("Connection: close\r\n\r\n");
					byte[] head = Encoding.ASCII.GetBytes(sb.ToString());
					stream.Write(head, 0, head.Length);
					if (method != "HEAD") stream.Write(reply, 0, reply.Length);
					stream.Flush();
				}
				catch (Exception e)
				{
					log("connection error: " + e.Message);
				}
			}
		}

		static bool readRequest(Stream stream, out string method, out string target, out Dictionary<string, string> headers, out byte[] body)
		{
			method = target = null;
			headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			body = new byte[0];

			// head up to the blank line
			MemoryStream head = new MemoryStream();
			uint last4 = 0;
			while (last4 != 0x0D0A0D0A)
			{
				int b = stream.ReadByte();
				if (b < 0 || head.Length > 65536) return false;
				head.WriteByte((byte)b);
				last4 = (last4 << 8) | (uint)b;
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new string[] { "\r\n" }, StringSplitOptions.None);
			string[] request_line = lines[0].Split(' ');
			if (request_line.Length < 2) return false;
			method = request_line[0].ToUpperInvariant();
			target = request_line[1];
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}

			string len;
			// The body is read only by Content-Length. A chunked body (Transfer-Encoding: chunked)
			// is left unread in this stub, so readParam sees no bytes and the action gets {}.
			// HTTP/1.1 servers decode chunked bodies.
			if (headers.TryGetValue("Content-Length", out len))
			{
				int n = int.Parse(len);
				body = new byte[n];
				int got = 0;
				while (got < n)
				{
					int r = stream.Read(body, got, n - got);
					if (r <= 0) return false;
					got += r;
				}
			}
			return true;
		}

		byte[] handle(string method, string target, Dictionary<string, string> headers, byte[] body, ref int status, ref string content_type)
		{
			string path = target;
			int q = path.IndexOf('?');
			if (q >= 0) path = path.Substring(0, q);
			path = Uri.UnescapeDataString(path);
			string[] segments = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			// resource files
			if (segments.Length > 0 && segments[0] == RESOURCE_ROOT)
			{
				string file = resolveResource(segments);
				if (file == null)
				{
					status = 404;
					log(method + " " + path + " -> 404");
					return Encoding.UTF8.GetBytes("not found");
				}
				content_type = "application/octet-stream";
				log(method + " " + path + " -> file");
				return File.ReadAllBytes(file);
			}

			string name = segments.Length > 0 ? segments[segments.Length - 1] : string.Empty;
			Dictionary<string, object> param = readParam(body);
			string sess_key;
			headers.TryGetValue("sess_key", out sess_key);

			string text;
			lock (m_lock)
			{
				if (name == VERSION_ROOT) text = onVersion(param);
				else if (name == LOGIN_ROOT) text = onLogin(param);
				else if (method == "POST") { text = onAction(name, sess_key, param); Answered.Add(name); }
				else
				{
					status = 404;
					text = "not found";
				}
			}
			string shown = text.Replace("\n", " | ");
			log(method + " " + path + " " + Json(param) + " -> " + (shown.Length > 240 ? shown.Substring(0, 240) + " ..." : shown));
			return Encoding.UTF8.GetBytes(text);
		}

		string resolveResource(string[] segments)
		{
			string file = ResourceRoot;
			for (int i = 1; i < segments.Length; i++)
			{
				if (segments[i] == ".." || segments[i] == ".") return null;
				file = Path.Combine(file, segments[i]);
			}
			return File.Exists(file) ? file : null;
		}

		/// <summary>The form field "param" holds the JSON; an empty or missing one reads as {}.</summary>
		static Dictionary<string, object> readParam(byte[] body)
		{
			string form = Encoding.UTF8.GetString(body);
			foreach (string pair in form.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0 || WebUtility.UrlDecode(pair.Substring(0, eq)) != "param") continue;
				string json = WebUtility.UrlDecode(pair.Substring(eq + 1));
				if (string.IsNullOrWhiteSpace(json)) break;
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(json))
					{
						return toObject(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
					}
				}
				catch (JsonException) { break; }
			}
			return new Dictionary<string, object>();
		}

		static object toObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = toObject(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) l.Add(toObject(x));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long n;
				if (e.TryGetInt64(out n)) return n;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>One line of JSON (strings keep their newlines escaped, so the header/body split holds).</summary>
		public static string Json(object o)
		{
			return JsonSerializer.Serialize(o, s_json);
		}

		void log(string s)
		{
			Action<string> l = Log;
			if (l != null) l(s);
		}
		#endregion

		#region version, login, actions
		string onVersion(Dictionary<string, object> param)
		{
			// "review" would mark a build under store review; this server always answers live.
			return Json(new Dictionary<string, object> { { "result", "live" } });
		}

		string onLogin(Dictionary<string, object> param)
		{
			string uuid = Str(param, "uuid");
			if (string.IsNullOrEmpty(uuid)) uuid = Str(param, "st");
			if (string.IsNullOrEmpty(uuid))
			{
				return Json(new Dictionary<string, object> { { "res_code", ERR_GENERIC } });
			}

			Account account;
			if (!Accounts.TryGetValue(uuid, out account))
			{
				account = new Account(uuid, m_next_userid++);
				Accounts[uuid] = account;
			}
			if (account.sess_key != null) m_sessions.Remove(account.sess_key);
			account.sess_key = Guid.NewGuid().ToString("N");
			account.login_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			m_sessions[account.sess_key] = account;

			return Json(new Dictionary<string, object> {
				{ "res_code", ERR_NONE },
				{ "sess_key", account.sess_key },
				{ "api_url", BaseUrl + API_ROOT + "/" },
				{ "resource_url", BaseUrl + RESOURCE_ROOT + "/" },
				{ "web_url", BaseUrl + WEB_ROOT + "/" },
				{ "userid", account.userid },
				{ "authid", account.authid },
			});
		}

		string onAction(string name, string sess_key, Dictionary<string, object> param)
		{
			Account account = null;
			if (!string.IsNullOrEmpty(sess_key)) m_sessions.TryGetValue(sess_key, out account);

			Reply reply;
			ActionHandler handler;
			if (account == null)
			{
				reply = name == "Ping" ? Reply.Error(ERR_PING_SESSION_EXPIRE, "session expired") : Reply.Error(ERR_GENERIC, "session expired: log in again");
			}
			else if (!Actions.TryGetValue(name, out handler))
			{
				reply = Reply.Error(ERR_GENERIC, "stand-in server: no handler for action '" + name + "'");
			}
			else
			{
				try { reply = handler(account, param); }
				catch (Exception e) { reply = Reply.Error(ERR_GENERIC, "stand-in server: " + name + " failed: " + e.Message); }
			}

			Dictionary<string, object> header = new Dictionary<string, object> {
				{ "res_code", reply.res_code },
				{ "res_str", reply.res_str ?? string.Empty },
			};
			if (reply.res_code == ERR_NONE && account != null)
			{
				header["notification"] = new List<object> { account.Notification() };
			}
			// The text before the first '{' is the session key the client keeps for the next request.
			string text = (account != null ? account.sess_key : string.Empty) + Json(header);
			if (reply.res_code == ERR_NONE) text += "\n" + Json(reply.body ?? new Dictionary<string, object>());
			return text;
		}
		#endregion

		#region helpers for handlers
		public static string Str(Dictionary<string, object> param, string key)
		{
			object o;
			return param.TryGetValue(key, out o) && o != null ? Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture) : null;
		}

		public static long Num(Dictionary<string, object> param, string key, long def = 0)
		{
			object o;
			if (!param.TryGetValue(key, out o) || o == null) return def;
			try { return Convert.ToInt64(o, System.Globalization.CultureInfo.InvariantCulture); }
			catch (Exception) { return def; }
		}
		#endregion
	}

	/// <summary>What an action answers: res_code 0 with a body, or an error code and text (shown by the client's error dialog).</summary>
	public sealed class Reply
	{
		public int res_code;
		public string res_str;
		public object body;

		public static Reply Ok(object body) { return new Reply { res_code = 0, body = body }; }
		public static Reply Error(int code, string text) { return new Reply { res_code = code, res_str = text }; }
	}
}
