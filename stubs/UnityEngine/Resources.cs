// Stand-in for Unity's engine API: Resources (reads files under Engine.ResourcesRoot; an .anim file is a blank clip), TextAsset, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];
		string m_text;

		public TextAsset() { }

		public TextAsset(string text)
		{
			m_text = text ?? "";
			m_bytes = Encoding.UTF8.GetBytes(m_text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text
		{
			get
			{
				if (m_text == null)
				{
					int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
					m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
				}
				return m_text;
			}
		}

		public byte[] bytes { get { return m_bytes; } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr", ".tif", ".tiff" };
		static readonly string[] s_soundExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff", ".acb", ".awb" };

		static bool Has(string[] list, string ext)
		{
			foreach (string e in list) if (e == ext) return true;
			return false;
		}

		// The files under the resources root whose path without extension is `path` (names compared without case, as Unity does).
		static List<string> FindFiles(string path)
		{
			List<string> r = new List<string>();
			if (string.IsNullOrEmpty(Engine.ResourcesRoot) || string.IsNullOrEmpty(path)) return r;
			string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return r;
			string dir = Engine.ResourcesRoot;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Match(Directory.GetDirectories(dir), parts[i]) : null;
			if (dir == null || !Directory.Exists(dir)) return r;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			string last = parts[parts.Length - 1];
			foreach (string f in files)
				if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == last) r.Add(f);
			if (r.Count == 0)
				foreach (string f in files)
					if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) r.Add(f);
			if (r.Count == 0)
			{
				string exact = Match(files, last);
				if (exact != null) r.Add(exact);
			}
			return r;
		}

		static string Match(string[] entries, string name)
		{
			string loose = null;
			foreach (string e in entries)
			{
				string n = Path.GetFileName(e);
				if (n == name) return e;
				if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose = e;
			}
			return loose;
		}

		internal static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Object o = null;
			bool image = Has(s_imageExt, ext), sound = Has(s_soundExt, ext);
			// Each branch gives a blank object named after the file: textures and sprites get only
			// their header size, audio and animation clips are empty, and a Material is a new
			// Diffuse one whatever the file holds, where Unity loads the asset's real content.
			if (type == typeof(TextAsset) || (!image && !sound && ext != ".prefab" && ext != ".mat" && (type == typeof(Object) || type == typeof(TextAsset))))
				o = new TextAsset(File.ReadAllBytes(file));
			else if (type == typeof(Texture2D) || type == typeof(Texture) || (type == typeof(Object) && image))
				o = Texture2D.Placeholder(file);
			else if (type == typeof(Sprite))
			{
				Texture2D t = Texture2D.Placeholder(file);
				o = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
			}
			else if (type == typeof(AudioClip) || (type == typeof(Object) && sound))
				o = new AudioClip();
			else if (type == typeof(AnimationClip) && ext == ".anim")
				o = new AnimationClip();
			else if (type == typeof(Material))
				o = new Material(Shader.Find("Diffuse"));
			else if (ext == ".prefab" && Engine.PrefabLoader != null && (type == typeof(Object) || type == typeof(GameObject)))
				o = Engine.PrefabLoader(file);
			if ((object)o != null) o.name = name;
			return o;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string file in FindFiles(path))
			{
				Object o = LoadFile(file, systemTypeInstance ?? typeof(Object));
				if ((object)o != null) return o;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> r = new List<Object>();
			if (string.IsNullOrEmpty(Engine.ResourcesRoot)) return r.ToArray();
			string dir = Path.Combine(Engine.ResourcesRoot, (path ?? "").Replace('\\', '/'));
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (f.EndsWith(".meta")) continue;
					Object o = LoadFile(f, systemTypeInstance ?? typeof(Object));
					if ((object)o != null) r.Add(o);
				}
			}
			else
			{
				Object o = Load(path, systemTypeInstance);
				if ((object)o != null) r.Add(o);
			}
			return r.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			List<T> r = new List<T>();
			foreach (Object o in all) if (o is T) r.Add((T)o);
			return r.ToArray();
		}

		/// <summary>
		/// This does nothing, whereas Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		/// <summary>
		/// The returned operation is already finished, while Unity's unloading completes over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}
}
