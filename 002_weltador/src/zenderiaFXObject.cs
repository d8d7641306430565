/*
 * Builds and maintains a dynamic quad mesh for one effect element. CreateMesh fills the vertex,
 * triangle, UV and color arrays with four vertices and six indices per quad. ExtendMesh grows
 * those arrays while keeping their data, and SetLastUsePolyIdx collapses unused quads to the
 * origin. Init stores the owning effect and plug, then runs the Reset and Init overrides in that
 * order. InitMaterial takes the texture from the root effect's load work when this object is a
 * particle child. The static camera fields are shared by every instance and refreshed by
 * SetCamInfo, and OnDestroy releases the mesh and material.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace weltador
{
	public abstract class zenderiaFXObject:zenderiaFXObjectBase
	{
		public string m_name;
		public zenderiaFX m_fx;
		public zenderiaFXPlug m_plug;
		public Mesh m_mesh;
		public Material m_mate;
		public Vector3[] m_verts;
		public int[] m_tris;
		public Vector2[] m_uvs;
		public Color[] m_colors;
		public bool m_update_color;
		/// <summary>
		/// Counts vertex slots, four per quad, not quads; m_last_use_poly_idx uses the same unit.
		/// </summary>
		public int m_max_poly_idx;
		public int m_last_use_poly_idx;
		protected int m_res_id;
		public int m_child_pi;
		public zenderiaFXParticle2ChildWork m_p2child_work;
		public zenderiaFXParticle2ChildPlug m_p2child_plug;
		public static Camera _camera = null;
		public static Vector3 _cam_pos = Vector3.zero;
		public static Quaternion _cam_rot = Quaternion.identity;
		public static Vector3 _cam_forward = Vector3.zero;
		public static Vector3 _cam_up = Vector3.zero;
		public static Vector3 _cam_right = Vector3.zero;
		protected void SetResID(int res_id)
		{
			this.m_res_id = res_id;
		}
		public void Init(zenderiaFX fx, zenderiaFXPlug plug)
		{
			this.m_fx = fx;
			this.m_plug = plug;
			// Both overrides run only after m_fx and m_plug are set, Reset first.
			this.Reset();
			this.Init();
		}
		public void InitMaterial()
		{
			Texture texture = null;
			zenderiaFX.ResourceLoadWork resourceLoadWork = null;
			// A particle child takes resources from its root effect's plug rather than its own.
			if (this.m_p2child_work == null)
			{
				resourceLoadWork = this.m_plug.GetFx().GetResourceLoadWork();
			}
			else
			{
				resourceLoadWork = this.m_p2child_work.root.m_plug.GetFx().GetResourceLoadWork();
			}
			if (resourceLoadWork != null)
			{
				// m_res_id indexes the texture, shader-name and texture-name arrays alike; with no
				// load work the texture passed on stays null.
				texture = resourceLoadWork.textures[this.m_res_id];
			}
			this.m_mate = zenderiaFXManager.GetMaterial(this.m_fx.GetShaderNames()[this.m_res_id], this.m_fx.GetTextureNames()[this.m_res_id], texture, this.m_fx.GetRenderQueue());
		}
		/// <summary>
		/// uvs must hold at least four entries, one per quad corner; poly_max 10 gives 40 vertex
		/// slots and 60 triangle indices.
		/// </summary>
		protected void CreateMesh(int poly_max, Color color, Vector2[] uvs)
		{
			this.m_max_poly_idx = poly_max * 4;
			this.m_mesh = new Mesh();
			this.m_verts = new Vector3[this.m_max_poly_idx];
			this.m_tris = new int[poly_max * 6];
			this.m_uvs = new Vector2[this.m_max_poly_idx];
			this.m_colors = new Color[this.m_max_poly_idx];
			int num = 0;
			int num2 = 0;
			int max_poly_idx = this.m_max_poly_idx;
			while (num < max_poly_idx)
			{
				this.m_uvs[num] = uvs[0];
				this.m_uvs[num + 1] = uvs[1];
				this.m_uvs[num + 2] = uvs[2];
				this.m_uvs[num + 3] = uvs[3];
				this.m_colors[num] = color;
				this.m_colors[num + 1] = color;
				this.m_colors[num + 2] = color;
				this.m_colors[num + 3] = color;
				// Quad n uses vertices n..n+3 as triangles (n, n+2, n+1) and (n+2, n+3, n+1).
				this.m_tris[num2] = num;
				this.m_tris[num2 + 1] = 2 + num;
				this.m_tris[num2 + 2] = 1 + num;
				this.m_tris[num2 + 3] = 2 + num;
				this.m_tris[num2 + 4] = 3 + num;
				this.m_tris[num2 + 5] = 1 + num;
				num += 4;
				num2 += 6;
			}
			this.m_mesh.vertices = this.m_verts;
			this.m_mesh.triangles = this.m_tris;
			this.m_mesh.uv = this.m_uvs;
			this.m_mesh.colors = this.m_colors;
			this.m_mesh.MarkDynamic();
			// Bounds come from a shared fixed value instead of being computed from the vertices,
			// which all start at the origin.
			this.m_mesh.bounds = zenderiaFXManager.MeshBounds;
			// Marking every slot as used lets the first SetLastUsePolyIdx call zero the whole
			// vertex array.
			this.m_last_use_poly_idx = this.m_max_poly_idx;
		}
		public void ExtendMesh()
		{
			// A particle child does not own arrays: it grows its sample and then points at the
			// sample's arrays.
			if (this.m_p2child_plug != null)
			{
				zenderiaFXObject sample = this.m_p2child_work.sample;
				sample.ExtendMesh();
				this.m_verts = sample.m_verts;
				this.m_tris = sample.m_tris;
				this.m_uvs = sample.m_uvs;
				this.m_colors = sample.m_colors;
				this.m_max_poly_idx = sample.m_max_poly_idx;
				return;
			}
			// Quad count doubles below 256 and grows by half from there, capped at 16000; 100
			// quads become 200, and 300 become 450 (450.5 truncated).
			int num = this.m_verts.Length >> 2;
			int num2;
			if (num < 256)
			{
				num2 = num + num;
			}
			else
			{
				num2 = (int)(1.5f * (float)num + 0.5f);
			}
			if (num2 > 16000)
			{
				num2 = 16000;
			}
			this.m_max_poly_idx = num2 * 4;
			Vector3[] array = new Vector3[this.m_max_poly_idx];
			int[] array2 = new int[num2 * 6];
			Vector2[] array3 = new Vector2[this.m_max_poly_idx];
			Color[] array4 = new Color[this.m_max_poly_idx];
			this.m_verts.CopyTo(array, 0);
			this.m_tris.CopyTo(array2, 0);
			this.m_uvs.CopyTo(array3, 0);
			this.m_colors.CopyTo(array4, 0);
			// Added quads copy the first quad's UVs and color and are collapsed at the origin
			// until written.
			Vector2 vector = this.m_uvs[0];
			Vector2 vector2 = this.m_uvs[1];
			Vector2 vector3 = this.m_uvs[2];
			Vector2 vector4 = this.m_uvs[3];
			Color color = this.m_colors[0];
			Vector3 zero = Vector3.zero;
			int i = num * 4;
			int num3 = num * 6;
			int max_poly_idx = this.m_max_poly_idx;
			while (i < max_poly_idx)
			{
				array[i] = zero;
				array[i + 1] = zero;
				array[i + 2] = zero;
				array[i + 3] = zero;
				array3[i] = vector;
				array3[i + 1] = vector2;
				array3[i + 2] = vector3;
				array3[i + 3] = vector4;
				array4[i] = color;
				array4[i + 1] = color;
				array4[i + 2] = color;
				array4[i + 3] = color;
				array2[num3] = i;
				array2[num3 + 1] = 2 + i;
				array2[num3 + 2] = 1 + i;
				array2[num3 + 3] = 2 + i;
				array2[num3 + 4] = 3 + i;
				array2[num3 + 5] = 1 + i;
				i += 4;
				num3 += 6;
			}
			this.m_verts = array;
			this.m_tris = array2;
			this.m_uvs = array3;
			this.m_colors = array4;
			// Vertices are assigned before triangles, so the new indices never reach past the
			// mesh's vertex count.
			this.m_mesh.vertices = this.m_verts;
			this.m_mesh.triangles = this.m_tris;
			this.m_mesh.uv = this.m_uvs;
			this.m_mesh.colors = this.m_colors;
		}
		protected bool CanEmit()
		{
			// A top-level object emits while a loop is running or until the end frame; a child
			// follows its plug's enable flag.
			if (this.m_p2child_plug == null)
			{
				if (this.m_fx.IsLoop() && !this.m_fx.LoopEnd)
				{
					return true;
				}
				return this.m_fx.GetCurFrame() < this.m_fx.GetEndFrame();
			}
			else
			{
				return this.m_p2child_plug.enable;
			}
		}
		protected virtual bool IsDraw()
		{
			return true;
		}
		/// <summary>
		/// poly_idx is a vertex index, a multiple of four; slots from it up to the previous mark,
		/// clamped to capacity, are zeroed, so going from 40 to 24 clears 24..39 and growing clears
		/// nothing. Only m_verts changes, not the mesh.
		/// </summary>
		protected void SetLastUsePolyIdx(int poly_idx)
		{
			int num = this.m_last_use_poly_idx;
			if (num > this.m_max_poly_idx)
			{
				num = this.m_max_poly_idx;
			}
			this.m_last_use_poly_idx = poly_idx;
			Vector3 zero = Vector3.zero;
			while (poly_idx < num)
			{
				this.m_verts[poly_idx] = zero;
				this.m_verts[poly_idx + 1] = zero;
				this.m_verts[poly_idx + 2] = zero;
				this.m_verts[poly_idx + 3] = zero;
				poly_idx += 4;
			}
		}
		public virtual void OnDestroy()
		{
			if (this.m_mesh != null)
			{
				UnityEngine.Object.Destroy(this.m_mesh);
				this.m_mesh = null;
			}
			// A cached material is handed back to the cache; without a cache it is destroyed
			// directly.
			if (this.m_mate != null)
			{
				if (zenderiaFXManager.MaterialCache != null)
				{
					zenderiaFXManager.MaterialCache.Release(this.m_mate);
				}
				else
				{
					UnityEngine.Object.Destroy(this.m_mate);
				}
				this.m_mate = null;
			}
		}
		public virtual void Reset()
		{
		}
		public virtual void Init()
		{
		}
		public virtual void Update(Camera camera, float elapsed_frame)
		{
		}
		public virtual bool IsActive()
		{
			return false;
		}
		public virtual void OnLooped()
		{
		}
		public virtual void Draw(Camera camera)
		{
			// Colors are uploaded again only when the plug or this object flags a change.
			if (this.m_plug.update_color || this.m_update_color)
			{
				this.m_mesh.colors = this.m_colors;
			}
		}
		public override void UpdateChildSample()
		{
			this.m_child_pi = 0;
		}
		public static void SetCamInfo(Camera camera)
		{
			zenderiaFXObject._camera = camera;
			// A null camera is stored, but the previous position and axes are kept.
			if (camera != null)
			{
				zenderiaFXObject._cam_pos = camera.transform.position;
				zenderiaFXObject._cam_rot = camera.transform.rotation;
				zenderiaFXObject._cam_forward = camera.transform.forward;
				zenderiaFXObject._cam_up = camera.transform.up;
				zenderiaFXObject._cam_right = camera.transform.right;
			}
		}
	}
}
