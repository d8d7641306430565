// Stand-in for Unity's engine API: WWW (real HTTP through HttpClient; file:// reads the file) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static HttpClient s_client;

		readonly string m_url;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		string m_text;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		Texture2D m_texture;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			Task t = Task.Run(() => Fetch(url, postData, headers));
			Engine.AddNetTask(t);
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("/"))
				{
					string path = url.StartsWith("/") ? url : new Uri(url).LocalPath;
					if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
					else m_error = "Couldn't open file " + path;
					return;
				}
				if (s_client == null)
				{
					// The game talks to the stand-in server on loopback: no proxy.
					HttpClient c = new HttpClient(new SocketsHttpHandler { UseProxy = false });
					c.Timeout = TimeSpan.FromSeconds(120);
					s_client = c;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					string contentType = postData != null ? "application/x-www-form-urlencoded" : null;
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "") && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "");
						}
					if (req.Content != null && contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
					{
						Dictionary<string, string> rh = new Dictionary<string, string>();
						rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_responseHeaders = rh;
						if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
			}
			finally
			{
				m_done = true;
			}
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress jumps from 0 to 1, unlike Unity, which reports fractional download progress.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public override bool keepWaiting { get { return !m_done; } }

		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				if (!m_done) return "";
				if (m_text == null)
				{
					int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
					m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
				}
				return m_text;
			}
		}

		public Texture2D texture
		{
			get
			{
				if ((object)m_texture == null)
				{
					m_texture = new Texture2D(2, 2);
					m_texture.LoadImage(bytes);
				}
				return m_texture;
			}
		}

		/// <summary>
		/// Dispose does nothing and the fetch keeps running, unlike Unity, which aborts the
		/// request.
		/// </summary>
		public void Dispose() { }

		// Like Unity's: spaces become '+', other reserved bytes %xx (lower-case hex).
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
	}

	// A bundle's data can't be read here: its main asset is its bytes as a TextAsset and named loads find nothing.
	public class AssetBundle : Object
	{
		TextAsset m_main;

		internal static AssetBundle FromBytes(byte[] data, string name)
		{
			AssetBundle ab = new AssetBundle();
			ab.m_main = new TextAsset(data);
			ab.m_main.name = name ?? "";
			ab.name = name ?? "";
			return ab;
		}

		public Object mainAsset { get { return m_main; } }

		public static AssetBundle CreateFromFile(string path)
		{
			if (path == null || !File.Exists(path)) return null;
			return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_bundle = binary == null ? null : FromBytes(binary, "");
			r.Finish();
			return r;
		}

		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && (object)m_main != null) m_main.m_destroyed = true;
			m_destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_bundle;
		public AssetBundle assetBundle { get { return m_bundle; } }
	}
}
