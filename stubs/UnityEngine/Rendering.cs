// Stand-in for Unity's engine API: shaders, materials, textures, meshes and renderers (they hold data, draw nothing).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Shader : Object
	{
		static Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static List<string> s_names = new List<string>();
		static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public int renderQueue { get; set; } = 2000;

		// Every name is known: the stand-in has no shader list to miss from.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Unity's Shader.Find returns null for a shader it cannot find, but this stub makes a
			// Shader for any non-null name and caches it, so the same name always gives the same
			// object.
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
	}

	public class Material : Object
	{
		Shader m_shader;
		internal Dictionary<string, object> m_props = new Dictionary<string, object>();
		int m_renderQueue = -1;

		public Material(Shader shader) { m_shader = shader; }

		// From shader source: the shader is known by the name the source gives it (`Shader "name" {...}`).
		public Material(string contents)
		{
			// Only the text between the first two double quotes is used as the shader name, and
			// the source itself is never compiled as it would be in Unity; with no quoted name the
			// shader is Find("Custom").
			string name = "Custom";
			int a = contents == null ? -1 : contents.IndexOf('"');
			int b = a < 0 ? -1 : contents.IndexOf('"', a + 1);
			if (b > a) name = contents.Substring(a + 1, b - a - 1);
			m_shader = Shader.Find(name);
		}

		public Material(Material source)
		{
			m_shader = source.m_shader;
			m_props = new Dictionary<string, object>(source.m_props);
			m_renderQueue = source.m_renderQueue;
			m_name = source.m_name;
		}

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

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string name, T def)
		{
			object v;
			return m_props.TryGetValue(name, out v) && v is T ? (T)v : def;
		}

		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(Shader.IDToName(id), value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.IDToName(id)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public void SetColor(int id, Color value) { SetColor(Shader.IDToName(id), value); }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void SetTexture(int id, Texture value) { SetTexture(Shader.IDToName(id), value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 offset) { m_props[name + "_ST.offset"] = offset; }
		public void SetTextureScale(string name, Vector2 scale) { m_props[name + "_ST.scale"] = scale; }
		/// <summary>
		/// This always returns true and makes no pass current, whereas Unity's SetPass activates
		/// the pass for the GL drawing that follows.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class MaterialPropertyBlock
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public void Clear() { m_props.Clear(); }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetFloat(int id, float value) { m_props[Shader.IDToName(id)] = value; }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public void SetColor(int id, Color value) { m_props[Shader.IDToName(id)] = value; }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void SetTexture(int id, Texture value) { m_props[Shader.IDToName(id)] = value; }
		public void AddColor(string name, Color value) { SetColor(name, value); }
		public void AddColor(int id, Color value) { SetColor(id, value); }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		TextureFormat m_format = TextureFormat.RGBA32;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_width = width;
			m_height = height;
			m_format = format;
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

		Color32[] Pixels
		{
			get
			{
				if (m_pixels == null || m_pixels.Length != m_width * m_height) m_pixels = new Color32[Math.Max(0, m_width * m_height)];
				return m_pixels;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Pixels[y * m_width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0) return new Color(0f, 0f, 0f, 0f);
			return Pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)];
		}

		/// <summary>
		/// These do nothing because the pixels live only in the managed array; Unity's Apply
		/// uploads changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = null;
			return true;
		}

		// Takes the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w = m_width, h = m_height;
			if (data == null || !ReadSize(data, data.Length, ref w, ref h)) return false;
			Resize(w, h);
			return true;
		}

		// Shelf packing into one atlas no larger than maximumAtlasSize; returns each texture's UV rect.
		public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048, false); }
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) { return PackTextures(textures, padding, maximumAtlasSize, false); }

		/// <summary>
		/// Unity scales the textures down when they do not all fit within maximumAtlasSize; this
		/// stub stops doubling the square atlas at that size and crops whatever lies past its edge.
		/// For example, two 300x200 textures with padding 2 double the size to 512, and the second
		/// goes to a new row at y 202, giving the rects (0, 0, 300/512, 200/512) and (0, 202/512,
		/// 300/512, 200/512).
		/// </summary>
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

	public sealed class Texture3D : Texture
	{
		public Texture3D(int width, int height, int depth, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
		}

		public int depth { get; private set; }
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The depth argument is ignored, while in Unity it sets the depth-buffer bits of the
		/// render texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = pivot;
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

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		BoneWeight[] m_boneWeights = new BoneWeight[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		// Arrays go in and out as copies, as in Unity.
		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		/// <summary>
		/// There is no setter, though Unity's Mesh.normals can be assigned; here normals are only
		/// set by RecalculateNormals or emptied by Clear.
		/// </summary>
		public Vector3[] normals { get { return Copy(m_normals); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
		public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_colors = new Color[0];
			m_triangles = new int[0]; m_boneWeights = new BoneWeight[0];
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
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				Vector3 f = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_normals = n;
		}

		public void Optimize() { }
		public void MarkDynamic() { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		// Sub-meshes are always merged into one.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<Color> col = new List<Color>();
			List<BoneWeight> bw = new List<BoneWeight>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if ((object)ci.mesh == null) continue;
				int baseIndex = v.Count;
				foreach (Vector3 p in ci.mesh.m_vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				uv.AddRange(ci.mesh.m_uv);
				col.AddRange(ci.mesh.m_colors);
				bw.AddRange(ci.mesh.m_boneWeights);
				foreach (int t in ci.mesh.m_triangles) tris.Add(t + baseIndex);
			}
			// Normals are not combined, so this mesh keeps its earlier normals array, whereas
			// Unity fills the result's normals from the inputs.
			m_vertices = v.ToArray();
			m_uv = uv.Count == v.Count ? uv.ToArray() : new Vector2[0];
			m_colors = col.Count == v.Count ? col.ToArray() : new Color[0];
			m_boneWeights = bw.Count == v.Count ? bw.ToArray() : new BoneWeight[0];
			m_triangles = tris.ToArray();
			RecalculateBounds();
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }

		public Mesh mesh
		{
			// This returns the shared mesh itself, while Unity's getter duplicates a shared mesh
			// into an instance owned by this filter.
			get { if ((object)m_mesh == null) m_mesh = new Mesh(); return m_mesh; }
			set { m_mesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_instanced;

		public bool enabled { get; set; } = true;
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

		internal override void OnCloned() { m_instanced = false; }

		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds b = (object)mf != null && (object)mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
				// The local box is only moved and scaled, with rotation ignored, whereas Unity's
				// world bounds enclose the rotated box.
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
			}
		}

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

		/// <summary>
		/// The block is ignored, while Unity applies its values to this renderer's draws.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public SkinQuality quality { get; set; }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int QUADS = 7;
		public const int LINES = 1;

		static Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();
		static Matrix4x4 s_modelview = Matrix4x4.identity;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Color(Color c) { }
		public static void PushMatrix() { s_stack.Push(s_modelview); }
		public static void PopMatrix() { if (s_stack.Count > 0) s_modelview = s_stack.Pop(); }
		public static void MultMatrix(Matrix4x4 m) { s_modelview = s_modelview * m; }
	}
}
