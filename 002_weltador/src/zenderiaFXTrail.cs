using UnityEngine;

namespace weltador {
	/// <summary>
	/// Ribbon left behind by a moving emitter: each update the emitter position is added as the
	/// newest point, points age and drop out after their life, and one camera-facing quad joins each
	/// pair of neighbouring points. It runs as a plug object or as a particle's child.
	/// Record: u32 resource id, u32 point count, f32 point life in frames (0 keeps points until
	/// pushed out), f32 width.
	/// </summary>
	public class zenderiaFXTrail : zenderiaFXObject {
		private int			m_point_max;
		private float		m_life;
		private float		m_width;

		private Vector3[]	m_points; //!< 0 is the newest
		private float[]		m_ages;
		private int			m_num;
		private float		m_cur_frame; //!< frames run as a detached child

		private static Vector2[] ms_init_uvs = {
			new Vector2(0,0),
			new Vector2(0,1),
			new Vector2(1,0),
			new Vector2(1,1),
		};

		private zenderiaFXTrail() {}

		public zenderiaFXTrail( zenderiaMemReader r,zenderiaFXParticle2ChildWork work ) {
			m_p2child_work = work;

			SetResID( (int)r.popUInt() );

			m_point_max = (int)r.popUInt();
			m_life = r.popFloat();
			m_width = r.popFloat();

			// One quad needs two points.
			if (m_point_max < 2) {
				m_point_max = 2;
			}
			AllocPoints();
		}

		private void AllocPoints() {
			m_points = new Vector3[m_point_max];
			m_ages = new float[m_point_max];
			m_num = 0;
		}

		// ------------------------------------------
		// plug object

		public override void Reset() {
			m_num = 0;
		}

		public override void Init() {
			if (m_mesh == null) {
				InitMaterial();
				CreateMesh( m_point_max - 1,m_plug.real_color,ms_init_uvs );
			}
		}

		public override void Update( Camera camera,float elapsed_frame ) {
			Step( elapsed_frame );
			SetLastUsePolyIdx( Build( m_verts,m_uvs,m_colors,0,m_max_poly_idx ) );
		}

		public override bool IsActive() {
			return m_num > 0;
		}

		public override void Draw( Camera camera ) {
			if (m_num < 2) {
				return;
			}
			m_mesh.vertices = m_verts;
			m_mesh.uv = m_uvs;
			m_mesh.colors = m_colors;

			Graphics.DrawMesh( m_mesh,m_plug.transform.position + m_fx.draw_view_shift,Quaternion.identity,m_mate,m_fx.gameObject.layer,camera );
			m_fx.draw_view_shift += m_fx.add_view_shift;
		}

		// ------------------------------------------
		// particle child

		/// <summary>
		/// Makes the sample's shared mesh, room for num instances of this trail.
		/// </summary>
		public override void InitChildSample( int num ) {
			if (m_mesh == null) {
				InitMaterial();
				CreateMesh( (m_point_max - 1) * (num > 0 ? num : 1),Color.white,ms_init_uvs );
			}
		}

		public override zenderiaFXObject CreateChild( float ptcl_life ) {
			zenderiaFXTrail new_trail = new zenderiaFXTrail();

			new_trail.m_fx = m_p2child_work.root.m_fx;
			new_trail.m_p2child_work = m_p2child_work;
			new_trail.m_res_id = m_res_id;
			new_trail.m_mate = m_mate;

			new_trail.m_point_max = m_point_max;
			new_trail.m_life = m_life;
			new_trail.m_width = m_width;
			new_trail.AllocPoints();

			new_trail.m_p2child_plug = new zenderiaFXParticle2ChildPlug();
			new_trail.m_p2child_plug.end = ptcl_life;

			return new_trail;
		}

		public override bool UpdateAttachedChild( float elapsed_frame ) {
			Step( elapsed_frame );
			return true;
		}

		/// <summary>
		/// Detached child: adds points until param.frame, then only lets its points age out; false
		/// once none is left.
		/// </summary>
		public override bool UpdateDetachedChild( float elapsed_frame ) {
			m_cur_frame += elapsed_frame;
			if (m_cur_frame >= m_p2child_work.param.frame) {
				m_p2child_plug.enable = false;
			}
			Step( elapsed_frame );
			return IsActive();
		}

		/// <summary>
		/// Writes this instance's quads into the sample's mesh after the ones already there.
		/// </summary>
		public override void PrepareChildDraw() {
			zenderiaFXObject sample = m_p2child_work.sample;
			int need = sample.m_child_pi + (m_num - 1) * 4;
			while (m_num > 1 && need > sample.m_max_poly_idx && sample.m_max_poly_idx < 16000 * 4) {
				sample.ExtendMesh();
			}
			sample.m_child_pi = Build( sample.m_verts,sample.m_uvs,sample.m_colors,sample.m_child_pi,sample.m_max_poly_idx );
		}

		public override void DrawChildSample() {
			if (m_child_pi == 0) {
				return;
			}
			SetLastUsePolyIdx( m_child_pi );

			m_mesh.colors = m_colors;
			m_mesh.vertices = m_verts;
			m_mesh.uv = m_uvs;

			Graphics.DrawMesh( m_mesh,m_p2child_work.root.m_plug.transform.position + m_fx.draw_view_shift,Quaternion.identity,m_mate,m_fx.gameObject.layer,_camera );
			m_fx.draw_view_shift += m_fx.add_view_shift;
		}

		// ------------------------------------------

		/// <summary>
		/// Ages the points, drops the expired ones and, while the emitter may emit, adds its position
		/// as the newest point.
		/// </summary>
		private void Step( float elapsed_frame ) {
			if (elapsed_frame <= 0.0f) {
				return;
			}
			for (int i = 0;i < m_num;++i) {
				m_ages[i] += elapsed_frame;
			}
			if (m_life > 0.0f) {
				while (m_num > 0 && m_ages[m_num - 1] > m_life) {
					--m_num;
				}
			}

			bool emit = (m_p2child_plug == null) ? (m_plug.enable && CanEmit()) : CanEmit();
			if (emit) {
				if (m_num < m_point_max) {
					++m_num;
				}
				for (int i = m_num - 1;i > 0;--i) {
					m_points[i] = m_points[i - 1];
					m_ages[i] = m_ages[i - 1];
				}
				m_points[0] = (m_p2child_plug == null) ? m_plug.transform.position : m_p2child_plug.pos;
				m_ages[0] = 0.0f;
			}
		}

		/// <summary>
		/// Writes one quad per pair of points from vertex index pi, relative to the position the mesh
		/// is drawn at, fading out with age; returns the index after the last quad.
		/// </summary>
		private int Build( Vector3[] verts,Vector2[] uvs,Color[] colors,int pi,int max_pi ) {
			Vector3 base_pos;
			Color col;
			float width;
			if (m_p2child_plug == null) {
				base_pos = m_plug.transform.position;
				col = m_plug.real_color;
				width = m_width * m_plug.transform.lossyScale.x;
			} else {
				base_pos = m_p2child_work.root.m_plug.transform.position;
				col = m_p2child_plug.color;
				width = m_width * m_p2child_plug.scale.x;
			}
			float half = width * 0.5f;
			float inv_len = 1.0f / (m_num > 1 ? m_num - 1 : 1);

			for (int i = 0;i + 1 < m_num && pi + 4 <= max_pi;++i) {
				Vector3 a = m_points[i];
				Vector3 b = m_points[i + 1];
				Vector3 side = Vector3.Cross( b - a,_cam_pos - a );
				if (side.sqrMagnitude > float.Epsilon) {
					side = side.normalized * half;
				} else {
					side = _cam_right * half;
				}

				Color ca = col;
				Color cb = col;
				if (m_life > 0.0f) {
					ca.a *= 1.0f - m_ages[i] / m_life;
					cb.a *= 1.0f - m_ages[i + 1] / m_life;
				}

				a -= base_pos;
				b -= base_pos;
				verts[pi] = a - side;
				verts[pi+1] = a + side;
				verts[pi+2] = b - side;
				verts[pi+3] = b + side;

				uvs[pi] = new Vector2( i * inv_len,0 );
				uvs[pi+1] = new Vector2( i * inv_len,1 );
				uvs[pi+2] = new Vector2( (i + 1) * inv_len,0 );
				uvs[pi+3] = new Vector2( (i + 1) * inv_len,1 );

				colors[pi] = ca;
				colors[pi+1] = ca;
				colors[pi+2] = cb;
				colors[pi+3] = cb;

				pi += 4;
			}
			return pi;
		}
	}
}
