// Stand-in for Unity's engine API: shaders, materials, textures, meshes and renderers (they hold data, draw nothing).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
		BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36, ETC2_RGB = 45,
		ETC2_RGBA1 = 46, ETC2_RGBA8 = 47
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RFloat = 14 }

	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Shader : Object
	{
		static Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static List<string> s_names = new List<string>();
		static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public int maximumLOD { get; set; }
		public static int globalMaximumLOD { get; set; }
		public bool isSupported { get { return true; } }
		public int renderQueue { get; set; } = 2000;

		// Every name is known: the stand-in has no shader list to miss from.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!s_shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				s_shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_ids.TryGetValue(name, out id))
			{
				id = s_names.Count;
				s_names.Add(name);
				s_ids[name] = id;
			}
			return id;
		}

		internal static string IDToName(int id) { return id >= 0 && id < s_names.Count ? s_names[id] : id.ToString(); }

		internal static Dictionary<string, object> s_globals = new Dictionary<string, object>();
		public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
		public static void SetGlobalFloat(int id, float value) { s_globals[IDToName(id)] = value; }
		public static void SetGlobalColor(string name, Color value) { s_globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_globals[name] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_globals[name] = value; }
		public static void WarmupAllShaders() { }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
	}

	public class Material : Object
	{
		Shader m_shader;
		internal Dictionary<string, object> m_props = new Dictionary<string, object>();
		int m_renderQueue = -1;

		public Material(Shader shader) { m_shader = shader; m_name = ""; }

		public Material(Material source)
		{
			m_shader = source.m_shader;
			m_props = new Dictionary<string, object>(source.m_props);
			m_renderQueue = source.m_renderQueue;
			shaderKeywords = source.shaderKeywords;
			m_name = source.m_name;
		}

		public Material(string contents) { m_shader = Shader.Find("Custom"); }

		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.m_props = new Dictionary<string, object>(m_props);
			return m;
		}

		public Shader shader { get { return m_shader; } set { m_shader = value; } }
		public int renderQueue
		{
			get { return m_renderQueue >= 0 ? m_renderQueue : ((object)m_shader != null ? m_shader.renderQueue : 2000); }
			set { m_renderQueue = value; }
		}
		public int passCount { get { return 1; } }
		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string name, T def)
		{
			object v;
			return m_props.TryGetValue(name, out v) && v is T ? (T)v : def;
		}

		public bool HasProperty(string name) { return m_props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public bool HasProperty(int id) { return HasProperty(Shader.IDToName(id)); }

		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(Shader.IDToName(id), value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.IDToName(id)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int id, int value) { SetFloat(id, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public void SetColor(int id, Color value) { SetColor(Shader.IDToName(id), value); }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
		public Color GetColor(int id) { return GetColor(Shader.IDToName(id)); }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public void SetVector(int id, Vector4 value) { SetVector(Shader.IDToName(id), value); }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public Vector4 GetVector(int id) { return GetVector(Shader.IDToName(id)); }
		public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }
		public void SetMatrix(int id, Matrix4x4 value) { SetMatrix(Shader.IDToName(id), value); }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void SetTexture(int id, Texture value) { SetTexture(Shader.IDToName(id), value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public Texture GetTexture(int id) { return GetTexture(Shader.IDToName(id)); }
		public void SetTextureOffset(string name, Vector2 offset) { m_props[name + "_ST.offset"] = offset; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 scale) { m_props[name + "_ST.scale"] = scale; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
		public void SetFloatArray(string name, float[] values) { m_props[name] = values; }
		public void SetVectorArray(string name, Vector4[] values) { m_props[name] = values; }

		public void CopyPropertiesFromMaterial(Material mat) { m_props = new Dictionary<string, object>(mat.m_props); }
		public bool SetPass(int pass) { return true; }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		public bool IsKeywordEnabled(string keyword) { return false; }
		public void Lerp(Material start, Material end, float t) { color = Color.Lerp(start.color, end.color, t); }
	}

	public class MaterialPropertyBlock
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public bool isEmpty { get { return m_props.Count == 0; } }
		public void Clear() { m_props.Clear(); }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetFloat(int id, float value) { m_props[Shader.IDToName(id)] = value; }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public void SetColor(int id, Color value) { m_props[Shader.IDToName(id)] = value; }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public void SetVector(int id, Vector4 value) { m_props[Shader.IDToName(id)] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void SetTexture(int id, Texture value) { m_props[Shader.IDToName(id)] = value; }
		public void AddFloat(string name, float value) { SetFloat(name, value); }
		public void AddFloat(int id, float value) { SetFloat(id, value); }
		public void AddColor(string name, Color value) { SetColor(name, value); }
		public void AddColor(int id, Color value) { SetColor(id, value); }
		public void AddVector(string name, Vector4 value) { SetVector(name, value); }
		public void AddTexture(string name, Texture value) { SetTexture(name, value); }
		public void AddMatrix(string name, Matrix4x4 value) { SetMatrix(name, value); }
		public float GetFloat(string name) { object v; return m_props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public Color GetColor(string name) { object v; return m_props.TryGetValue(name, out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f); }
		public Vector4 GetVector(string name) { object v; return m_props.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public Texture GetTexture(string name) { object v; return m_props.TryGetValue(name, out v) ? v as Texture : null; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(m_width > 0 ? 1f / m_width : 0f, m_height > 0 ? 1f / m_height : 0f); } }
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }

		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
		public int GetNativeTextureID() { return 0; }
	}

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		TextureFormat m_format = TextureFormat.RGBA32;
		int m_mipmapCount = 1;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_width = width;
			m_height = height;
			m_format = format;
			m_mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
		}

		// Blank texture for an art file: its size is read from the file's header when it is a PNG or JPEG.
		internal static Texture2D Placeholder(string file)
		{
			int w = 1, h = 1;
			try
			{
				byte[] head = new byte[64 * 1024];
				int n;
				using (FileStream fs = File.OpenRead(file)) n = fs.Read(head, 0, head.Length);
				ReadSize(head, n, ref w, ref h);
			}
			catch (IOException) { }
			Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
			t.name = Path.GetFileNameWithoutExtension(file);
			return t;
		}

		static bool ReadSize(byte[] b, int n, ref int w, ref int h)
		{
			if (n >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return true;
			}
			if (n >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < n)
				{
					if (b[i] != 0xFF) { i++; continue; }
					byte marker = b[i + 1];
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public TextureFormat format { get { return m_format; } }
		public int mipmapCount { get { return m_mipmapCount; } }
		public bool alphaIsTransparency { get; set; }

		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(new Color32(255, 255, 255, 255)); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(new Color32(0, 0, 0, 255)); return t; } }

		Color32[] Pixels
		{
			get
			{
				if (m_pixels == null || m_pixels.Length != m_width * m_height) m_pixels = new Color32[Math.Max(0, m_width * m_height)];
				return m_pixels;
			}
		}

		void Fill(Color32 c)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length; i++) p[i] = c;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Pixels[y * m_width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0) return new Color(0f, 0f, 0f, 0f);
			x = Mathf.Clamp(x, 0, m_width - 1);
			y = Mathf.Clamp(y, 0, m_height - 1);
			return Pixels[y * m_width + x];
		}

		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }

		public Color[] GetPixels() { return GetPixels(0, 0, m_width, m_height); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_width, m_height, colors); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public void Compress(bool highQuality) { }

		public bool Resize(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = null;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_format = format;
			return Resize(width, height);
		}

		// Takes the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w = m_width, h = m_height;
			if (data == null || !ReadSize(data, data.Length, ref w, ref h)) return false;
			Resize(w, h);
			return true;
		}

		public void LoadRawTextureData(byte[] data)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i * 4 + 3 < data.Length; i++)
				p[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		}

		public byte[] GetRawTextureData()
		{
			Color32[] p = Pixels;
			byte[] r = new byte[p.Length * 4];
			for (int i = 0; i < p.Length; i++) { r[i * 4] = p[i].r; r[i * 4 + 1] = p[i].g; r[i * 4 + 2] = p[i].b; r[i * 4 + 3] = p[i].a; }
			return r;
		}

		public byte[] EncodeToPNG() { return Png.Encode(m_width, m_height, GetRawTextureData()); }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		// Shelf packing into one atlas no larger than maximumAtlasSize; returns each texture's UV rect.
		public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048, false); }
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) { return PackTextures(textures, padding, maximumAtlasSize, false); }

		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			int n = textures.Length;
			int[] px = new int[n], py = new int[n];
			int size = 1;
			while (true)
			{
				int x = 0, y = 0, row = 0;
				bool fits = true;
				for (int i = 0; i < n; i++)
				{
					int w = textures[i].width, h = textures[i].height;
					if (x + w > size) { x = 0; y += row + padding; row = 0; }
					if (x + w > size || y + h > size) { fits = false; break; }
					px[i] = x; py[i] = y;
					x += w + padding;
					row = Math.Max(row, h);
				}
				if (fits || size >= maximumAtlasSize) break;
				size *= 2;
			}
			Resize(size, size);
			Rect[] rects = new Rect[n];
			for (int i = 0; i < n; i++)
			{
				Texture2D t = textures[i];
				for (int j = 0; j < t.height && py[i] + j < size; j++)
					for (int k = 0; k < t.width && px[i] + k < size; k++)
						Pixels[(py[i] + j) * size + px[i] + k] = t.Pixels[j * t.width + k];
				rects[i] = new Rect((float)px[i] / size, (float)py[i] / size, (float)t.width / size, (float)t.height / size);
			}
			return rects;
		}
	}

	// Minimal PNG writer (RGBA, no filter) for Texture2D.EncodeToPNG.
	static class Png
	{
		static uint[] s_crc;

		static uint Crc(byte[] data, int start, int len)
		{
			if (s_crc == null)
			{
				s_crc = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					s_crc[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + len; i++) crc = s_crc[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void Chunk(MemoryStream ms, string type, byte[] data)
		{
			byte[] buf = new byte[data.Length + 4];
			for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
			Array.Copy(data, 0, buf, 4, data.Length);
			Be(ms, (uint)data.Length);
			ms.Write(buf, 0, buf.Length);
			Be(ms, Crc(buf, 0, buf.Length));
		}

		static void Be(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		internal static byte[] Encode(int w, int h, byte[] rgba)
		{
			MemoryStream ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			Be(ihdr, (uint)w); Be(ihdr, (uint)h);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(ms, "IHDR", ihdr.ToArray());
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				raw.Write(rgba, y * w * 4, w * 4);
			}
			MemoryStream z = new MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
				raw.WriteTo(zs);
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}
	}

	public sealed class Texture3D : Texture
	{
		Color[] m_pixels;

		public Texture3D(int width, int height, int depth, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
			m_pixels = new Color[Math.Max(0, width * height * depth)];
		}

		public int depth { get; private set; }
		public TextureFormat format { get; private set; }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		static List<RenderTexture> s_temporary = new List<RenderTexture>();
		bool m_created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool generateMips { get; set; }
		public bool autoGenerateMips { get; set; }

		public bool Create() { m_created = true; return true; }
		public void Release() { m_created = false; }
		public bool IsCreated() { return m_created; }
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }
		public void SetGlobalShaderProperty(string propertyName) { }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
			s_temporary.Add(rt);
			return rt;
		}
		public static void ReleaseTemporary(RenderTexture temp) { s_temporary.Remove(temp); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector4 border { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = pivot;
			s.pixelsPerUnit = pixelsPerUnit;
			if ((object)texture != null) s.name = texture.name;
			return s;
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector4[] m_tangents = new Vector4[0];
		Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		List<int[]> m_submeshes = new List<int[]> { new int[0] };
		BoneWeight[] m_boneWeights = new BoneWeight[0];
		Matrix4x4[] m_bindposes = new Matrix4x4[0];

		public Mesh() { m_name = ""; }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.m_submeshes = new List<int[]>(m_submeshes);
			return m;
		}

		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
		public Color32[] colors32
		{
			get { Color32[] r = new Color32[m_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_colors[i]; return r; }
			set { m_colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_colors.Length; i++) m_colors[i] = value[i]; }
		}
		public int[] triangles
		{
			get { List<int> r = new List<int>(); foreach (int[] s in m_submeshes) r.AddRange(s); return r.ToArray(); }
			set { m_submeshes = new List<int[]> { Copy(value) }; }
		}
		public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public int subMeshCount
		{
			get { return m_submeshes.Count; }
			set { while (m_submeshes.Count < value) m_submeshes.Add(new int[0]); if (value >= 0 && m_submeshes.Count > value) m_submeshes.RemoveRange(value, m_submeshes.Count - value); }
		}
		public Bounds bounds { get; set; }
		public bool isReadable { get { return true; } }

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= m_submeshes.Count) subMeshCount = submesh + 1;
			m_submeshes[submesh] = Copy(triangles);
		}
		public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
		public int[] GetTriangles(int submesh) { return Copy(m_submeshes[submesh]); }
		public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }
		public void SetVertices(List<Vector3> inVertices) { m_vertices = inVertices.ToArray(); }
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_uv = uvs.ToArray(); else m_uv2 = uvs.ToArray(); }
		public void SetColors(List<Color> inColors) { m_colors = inColors.ToArray(); }

		public void Clear() { Clear(true); }

		public void Clear(bool keepVertexLayout)
		{
			m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_tangents = new Vector4[0];
			m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_colors = new Color[0];
			m_submeshes = new List<int[]> { new int[0] };
			m_boneWeights = new BoneWeight[0];
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(m_vertices[t[i + 1]] - m_vertices[t[i]], m_vertices[t[i + 2]] - m_vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_normals = n;
		}

		public void RecalculateTangents() { }
		public void Optimize() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLogerReadable) { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<Color> col = new List<Color>();
			List<BoneWeight> bw = new List<BoneWeight>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if ((object)ci.mesh == null) continue;
				int baseIndex = v.Count;
				foreach (Vector3 p in ci.mesh.m_vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				uv.AddRange(ci.mesh.m_uv);
				col.AddRange(ci.mesh.m_colors);
				bw.AddRange(ci.mesh.m_boneWeights);
				int[] src = ci.mesh.GetTriangles(Math.Min(ci.subMeshIndex, ci.mesh.subMeshCount - 1));
				int[] dst = new int[src.Length];
				for (int i = 0; i < src.Length; i++) dst[i] = src[i] + baseIndex;
				if (mergeSubMeshes) merged.AddRange(dst); else subs.Add(dst);
			}
			m_vertices = v.ToArray();
			m_uv = uv.ToArray();
			m_colors = col.Count == v.Count ? col.ToArray() : new Color[0];
			m_boneWeights = bw.Count == v.Count ? bw.ToArray() : new BoneWeight[0];
			m_submeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
			if (m_submeshes.Count == 0) m_submeshes.Add(new int[0]);
			RecalculateBounds();
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }

		public Mesh mesh
		{
			get { if ((object)m_mesh == null) m_mesh = new Mesh(); return m_mesh; }
			set { m_mesh = value; }
		}
	}

	namespace Rendering
	{
		public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
		public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_instanced;
		MaterialPropertyBlock m_block;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && (object)gameObject != null && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public bool useLightProbes { get; set; }
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Transform probeAnchor { get; set; }
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
		public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

		public virtual Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds b = (object)mf != null && (object)mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
			}
		}

		internal override void OnCloned() { m_instanced = false; }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0) m_materials = new Material[1];
				m_materials[0] = value;
				m_instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; }
		}

		// First use makes the renderer's own copies of its materials, as Unity does.
		void Instance()
		{
			if (m_instanced) return;
			for (int i = 0; i < m_materials.Length; i++)
				if ((object)m_materials[i] != null) m_materials[i] = (Material)Instantiate(m_materials[i]);
			m_instanced = true;
		}

		public Material material
		{
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; m_instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return sharedMaterials; }
			set { sharedMaterials = value; m_instanced = true; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block = properties; }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { }
	}

	public class MeshRenderer : Renderer
	{
		public Mesh additionalVertexStreams { get; set; }
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }

		public void BakeMesh(Mesh mesh)
		{
			if ((object)sharedMesh == null) return;
			mesh.Clear();
			mesh.vertices = sharedMesh.vertices;
			mesh.uv = sharedMesh.uv;
			mesh.colors = sharedMesh.colors;
			mesh.triangles = sharedMesh.triangles;
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public int positionCount { get { return m_positions.Length; } set { SetVertexCount(value); } }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public Color startColor { get; set; }
		public Color endColor { get; set; }
	}

	public static class Graphics
	{
		public static RenderBuffer activeColorBuffer { get { return new RenderBuffer(); } }
		public static RenderBuffer activeDepthBuffer { get { return new RenderBuffer(); } }

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
	}

	public struct RenderBuffer { }

	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;
		public const int LINE_STRIP = 2;

		static Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();

		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
		public static bool wireframe { get; set; }
		public static bool sRGBWrite { get; set; }
		public static bool invertCulling { get; set; }

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void TexCoord(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void TexCoord3(float x, float y, float z) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void PushMatrix() { s_stack.Push(modelview); }
		public static void PopMatrix() { if (s_stack.Count > 0) modelview = s_stack.Pop(); }
		public static void MultMatrix(Matrix4x4 m) { modelview = modelview * m; }
		public static void LoadIdentity() { modelview = Matrix4x4.identity; }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
		public static void Viewport(Rect pixelRect) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
		public static void ClearWithSkybox(bool clearDepth, Camera camera) { }
		public static void IssuePluginEvent(int eventID) { }
		public static void InvalidateState() { }
		public static void Flush() { }
	}
}
