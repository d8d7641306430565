// Stand-in for Unity's engine API: WWW/WWWForm (real HTTP through HttpClient; file:// reads the file) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, byte[]>> m_fields = new List<KeyValuePair<string, byte[]>>();
		List<string[]> m_files = new List<string[]>();
		List<byte[]> m_fileData = new List<byte[]>();
		string m_boundary = "standin" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_files.Add(new string[] { fieldName, fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
			m_fileData.Add(contents ?? new byte[0]);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_files.Count > 0 ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (m_files.Count == 0)
				{
					for (int i = 0; i < m_fields.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] k = Encoding.ASCII.GetBytes(Uri.EscapeDataString(m_fields[i].Key));
						byte[] v = Encoding.ASCII.GetBytes(WWW.EscapeURL(Encoding.UTF8.GetString(m_fields[i].Value)));
						ms.Write(k, 0, k.Length);
						ms.WriteByte((byte)'=');
						ms.Write(v, 0, v.Length);
					}
					return ms.ToArray();
				}
				foreach (KeyValuePair<string, byte[]> f in m_fields)
				{
					Write(ms, "--" + m_boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
					ms.Write(f.Value, 0, f.Value.Length);
					Write(ms, "\r\n");
				}
				for (int i = 0; i < m_files.Count; i++)
				{
					Write(ms, "--" + m_boundary + "\r\nContent-Type: " + m_files[i][2] + "\r\nContent-disposition: form-data; name=\"" + m_files[i][0] + "\"; filename=\"" + m_files[i][1] + "\"\r\n\r\n");
					ms.Write(m_fileData[i], 0, m_fileData[i].Length);
					Write(ms, "\r\n");
				}
				Write(ms, "--" + m_boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static void Write(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}
	}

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
		AssetBundle m_bundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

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
					HttpClient c = new HttpClient();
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
		public float progress { get { return m_done ? 1f : 0f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_done ? m_bytes.Length : 0; } }
		public int size { get { return m_done ? m_bytes.Length : 0; } }
		public ThreadPriority threadPriority { get; set; }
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

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return new AudioClip(); }

		public AssetBundle assetBundle
		{
			get
			{
				if ((object)m_bundle == null && m_done && m_error == null) m_bundle = AssetBundle.FromBytes(m_bytes, Path.GetFileNameWithoutExtension(m_url));
				return m_bundle;
			}
		}

		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		// Like Unity's: spaces become '+', other reserved bytes %xx (lower-case hex).
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return Uri.UnescapeDataString(s.Replace('+', ' '));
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

		public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_bundle = binary == null ? null : FromBytes(binary, "");
			r.Finish();
			return r;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary == null ? null : FromBytes(binary, ""); }

		public bool Contains(string name) { return false; }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public Object[] LoadAll() { return m_main == null ? new Object[0] : new Object[] { m_main }; }
		public Object[] LoadAll(Type type) { return type.IsInstanceOfType(m_main) ? new Object[] { m_main } : new Object[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_asset = Load(name, type);
			r.Finish();
			return r;
		}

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

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
		public Object[] allAssets { get { return (object)m_asset == null ? new Object[0] : new Object[] { m_asset }; } }
	}
}
