/*
 * Builds and draws a textured quad for an effect. The constructor reads the sprite's description
 * from a memory reader, and InitSprite turns it into vertices, UVs, scroll speeds and billboard
 * mode. Init creates the mesh once and loads the arrays into it. Update scrolls the UVs and
 * refreshes the corner colors. Draw orients the quad, optionally toward the camera, and submits it
 * for one camera.
 */
using UnityEngine;

namespace weltador {
public class zenderiaFXSprite : zenderiaFXObject
{
	int m_am_u = 1;
	int m_am_v = 1;
	
	enum BBType
	{
		None = 0,
		Normal,
		YAxis,
	}
	BBType	m_billborad;
	float	m_scroll_u;
	float	m_scroll_v;
	Vector3 m_size;
	bool	m_scroll;
	
	Vector2	m_uv_vec;
	
	
	public
	zenderiaFXSprite(zenderiaMemReader r)
	{
		int rid = (int)r.popUInt();
		
		SetResID(rid);
		
		int		flags  = r.popInt();
		int		blend  = r.popByte();
		int		alpha  = r.popByte();
		
		// Two bytes are read and discarded so that the next read starts at the width.
		r.popByte();
		r.popByte();
		
		float	width  = r.popFloat();
		float	height = r.popFloat();
		float	scroll_u  = r.popFloat();
		float	scroll_v  = r.popFloat();
		float	pivot_x = r.popFloat();
		float	pivot_y = r.popFloat();
		float	uv_x = r.popFloat();
		float	uv_y = r.popFloat();
		float	uv_w = r.popFloat();
		float	uv_h = r.popFloat();
		
		InitSprite(flags, width, height, scroll_u, scroll_v,
					pivot_x, pivot_y, uv_x, uv_y, uv_w, uv_h, blend, alpha);
	}
	
	/// <summary>
	/// Two triangles over the four corners in the order m_verts and m_uvs use: indices 0 and 1 form
	/// the lower edge, and 2 and 3 the upper edge.
	/// </summary>
	static int[] ms_tris = new int[]{0, 2, 1, 2, 3, 1};
	
	static Vector3[] ms_verts_00 = new Vector3[]{
		new Vector3(-0.5f, -0.5f),
		new Vector3( 0.5f, -0.5f),
		new Vector3(-0.5f,  0.5f),
		new Vector3( 0.5f,  0.5f),
	};
	static Vector3[] ms_verts_01 = new Vector3[]{
		new Vector3(-1, -0.5f),
		new Vector3(0,  -0.5f),
		new Vector3(-1,  0.5f),
		new Vector3(0,   0.5f),
	};
	static Vector3[] ms_verts_10 = new Vector3[]{
		new Vector3(-0.5f,    0),
		new Vector3( 0.5f,    0),
		new Vector3(-0.5f,  1.0f),
		new Vector3( 0.5f,  1.0f),
	};
	static Vector3[] ms_verts_11 = new Vector3[]{
		new Vector3(-1.0f,  0),
		new Vector3( 0,  0),
		new Vector3(-1.0f,  1.0f),
		new Vector3( 0,  1.0f),
	};
	
	
	static Vector2[] ms_uvs_00 = new Vector2[]{
		new Vector2(0, 0),
		new Vector2(1, 0),
		new Vector2(0, 1),
		new Vector2(1, 1),
	};
	static Vector2[] ms_uvs_01 = new Vector2[]{
		new Vector2(1, 0),
		new Vector2(0, 0),
		new Vector2(1, 1),
		new Vector2(0, 1),
	};
	static Vector2[] ms_uvs_10 = new Vector2[]{
		new Vector2(0, 1),
		new Vector2(1, 1),
		new Vector2(0, 0),
		new Vector2(1, 0),
	};
	static Vector2[] ms_uvs_11 = new Vector2[]{
		new Vector2(1, 1),
		new Vector2(0, 1),
		new Vector2(1, 0),
		new Vector2(0, 0),
	};

	void
	InitSprite(
		int	flags,
		float width,
		float height,
		float scroll_u,
		float scroll_v,
		float pivot_x,
		float pivot_y,
		float uv_x,
		float uv_y,
		float uv_w,
		float uv_h,
		int	am_u,
		int	am_v
	)
	{
		m_size = new Vector3(
			width, height
		);
		
		// The pivot shifts the unit quad by half its value: pivot_x 0 gives -0.5..0.5, 1 gives
		// 0..1, and -1 gives -1..0. The size is applied later as scale in Draw.
		var l = -0.5f+pivot_x*0.5f;
		var r = l + 1.0f;
		var t = -0.5f+pivot_y*0.5f;
		var b = t + 1.0f;
		
		this.m_verts = new Vector3[]{
			new Vector3(l, t),
			new Vector3(r, t),
			new Vector3(l, b),
			new Vector3(r, b),
		};
		
		// Bits 4 and 5 of flags choose the mirroring: 1 mirrors U, 2 mirrors V, and 3 mirrors
		// both. m_uv_vec holds the sign for each axis.
		var rv = (flags >> 4) & 0x03;
		switch(rv){
		case 0:
			m_uv_vec.Set(1.0f, 1.0f);
			break;
		case 1:
			m_uv_vec.Set(-1.0f, 1.0f);
			break;
		case 2:
			m_uv_vec.Set(1.0f, -1.0f);
			break;
		case 3:
			m_uv_vec.Set(-1.0f, -1.0f);
			break;
		}
		
		var u0 = uv_x;
		var u1 = uv_x + uv_w;
		// V is inverted so that uv_y counts from the top: uv_y 0 with uv_h 0.25 gives v0 0.75 and
		// v1 1.0.
		var v0 = 1.0f-(uv_y + uv_h);
		var v1 = 1.0f-uv_y;
		
		m_uvs = new Vector2[]{
			new Vector2((m_uv_vec.x == 1.0f) ? u0 : u1, (m_uv_vec.y == 1.0f) ? v0 : v1),
			new Vector2((m_uv_vec.x == 1.0f) ? u1 : u0, (m_uv_vec.y == 1.0f) ? v0 : v1),
			new Vector2((m_uv_vec.x == 1.0f) ? u0 : u1, (m_uv_vec.y == 1.0f) ? v1 : v0),
			new Vector2((m_uv_vec.x == 1.0f) ? u1 : u0, (m_uv_vec.y == 1.0f) ? v1 : v0),
		};
		
		// After scaling, m_uv_vec is the signed UV extent from corner 0, which Update adds to
		// rebuild the other corners while scrolling.
		m_uv_vec.x *= uv_w;
		m_uv_vec.y *= uv_h;
		
		this.m_tris = zenderiaFXSprite.ms_tris;
		
		m_scroll = (scroll_u != 0.0f) || (scroll_v != 0.0f);
		if(m_scroll){
			// Speeds are divided by 60 and Update multiplies them by elapsed_frame; for example,
			// scroll_u 1.2 moves U by 0.02 per frame.
			m_scroll_u = 1.0f/60.0f*scroll_u;
			m_scroll_v = 1.0f/60.0f*scroll_v;
		}
		
		// Bit 1 (camera facing) takes priority over bit 0 (upright around the Y axis) when both
		// are set.
		if((flags & 0x02) != 0){
			m_billborad = BBType.Normal;
		}else if((flags & 0x01) != 0){
			m_billborad = BBType.YAxis;
		}else{
			m_billborad = BBType.None;
		}
		
		m_am_u = am_u;
		m_am_v = am_v;
	}
	
	
	public override
	void
	Init()
	{
		// The material, mesh and color array are created only on the first call; later calls just
		// reload the current arrays into the mesh.
		if(this.m_mesh == null){
			this.InitMaterial();
			
			this.m_mesh			= new Mesh();
			
			var col = m_plug.real_color;
			this.m_colors = new Color[]{
				col, col, col, col,
			};
		}
		
		this.m_mesh.vertices	= m_verts;
		this.m_mesh.triangles	= m_tris;
		this.m_mesh.uv			= m_uvs;
		this.m_mesh.colors		= m_colors;
	}
	
	
	public override
	void
	Update(Camera camera, float elapsed_frame)
	{
		if(m_scroll && elapsed_frame > 0.0f){
			if(m_scroll_u != 0.0f){
				var u = m_uvs[0].x + m_scroll_u*elapsed_frame;
				// Dropping the integer part keeps U within (-1, 1). Truncation goes toward zero,
				// so a negative U stays negative.
				u -= (int)u;
				
				m_uvs[0].x = u;
				m_uvs[1].x = u + m_uv_vec.x;
				m_uvs[2].x = u;
				m_uvs[3].x = u + m_uv_vec.x;
			}
			
			if(m_scroll_v != 0.0f){
				var v = m_uvs[0].y - m_scroll_v*elapsed_frame;
				v -= (int)v;
				
				m_uvs[0].y = v;
				m_uvs[1].y = v;
				m_uvs[2].y = v + m_uv_vec.y;
				m_uvs[3].y = v + m_uv_vec.y;
			}
			
			// A Unity mesh copies the UV array on assignment, so it must be reassigned after the
			// edits.
			m_mesh.uv = m_uvs;
		}
		
		if(m_plug.update_color){
			m_colors[0] = m_plug.real_color;
			m_colors[1] = m_plug.real_color;
			m_colors[2] = m_plug.real_color;
			m_colors[3] = m_plug.real_color;
		}
		
	}
	
	public override
	void
	Draw(Camera camera)
	{
		if(!m_plug.enable)
			return;
		
		base.Draw(camera);
		
		var rot = m_plug.transform.rotation;
		
		switch(m_billborad){
		case BBType.Normal:
			{
				Vector3 dir = camera.transform.forward;
				Vector3 up = Vector3.up;
				float z_angle = m_plug.transform.eulerAngles.z;
				// With no roll, the quad faces along the camera's forward; otherwise the up vector
				// is rotated by the transform's Z angle around that direction.
				if(z_angle == 0.0f){
					rot.SetLookRotation(dir);
				}else{
					var up_rot = Quaternion.AngleAxis(z_angle,dir);
					rot.SetLookRotation(dir, up_rot * up);
				}
			}
			break;
		
		case BBType.YAxis:
			{
				Vector3	y;
				zenderiaUtil.QuaternionUp(out y, ref rot);
				// Crossing the direction to the camera with the plug's up, then crossing again
				// with up, gives a forward that points from the camera toward the sprite,
				// flattened onto the plane perpendicular to up. The quad therefore turns only
				// about its own Y axis.
				Vector3	cross1 = Vector3.Cross(camera.transform.position - m_plug.transform.position, y);
				Vector3 z = cross1.normalized;
				Vector3 cross2 = Vector3.Cross(z, y);
				Vector3 x = cross2.normalized;
				rot.SetLookRotation(x, y);
			}
			break;
		}
		
		// Width and height act as X and Y scale on the unit quad; Z keeps the transform's scale.
		var scale = m_plug.transform.lossyScale;
		scale.x *= m_size.x;
		scale.y *= m_size.y;
		var mat = Matrix4x4.TRS(m_plug.transform.position+m_fx.draw_view_shift, rot, scale);
		// draw_view_shift lives on the shared effect and grows after every sprite draw, so each
		// later sprite drawn through that effect is offset by one more add_view_shift.
		m_fx.draw_view_shift += m_fx.add_view_shift;
		
		Graphics.DrawMesh(
			m_mesh,
			mat,
			m_mate,
			m_fx.gameObject.layer,
			camera
		);
		
	}
}
} // namespace weltador
