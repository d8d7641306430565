/*
 * Provides the shared base for particle-emitter objects. It counts live particles, keeps the child
 * objects released per particle in m_child_objs, and walks trees of child sample templates to
 * initialize, update and draw them. Mesh and material setup can use a two-colour mode whose colour
 * is multiplied by the owning plug's real_color at draw time. Every DrawMesh call is placed at the
 * plug position plus the effect's draw_view_shift, and each draw adds add_view_shift, so draw
 * order changes placement. The other classes here hold child parameters read from the stream and
 * the per-child state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace weltador
{
	public abstract class zenderiaFXParticle2Base : zenderiaFXObject
	{
		//--------------------------------
		//--------------------------------
		//--------------------------------
		//セットするパラメータ
		protected float m_emit_frame;		//セットするパラメータ:本来持つべき
		protected uint m_max_ptcl_num;		//個数:本来持つべき
		protected uint m_poly_max;

		//debug用
		protected int m_find_x;
		protected int m_find_y;

		//--------------------------------
		//--------------------------------
		//--------------------------------
		//内部で使用する一時変数
		public zenderiaFXObject[] m_child_samples;
		/// <summary>
		/// Children released by FreeChild collect here on the root emitter, so IsActive keeps
		/// reporting activity while they live.
		/// </summary>
		public LinkedList<zenderiaFXObject> m_child_objs;
		protected zenderiaXorShift m_rand = new zenderiaXorShift();		//軽量な乱数
		/// <summary>
		/// Read by IsDraw and IsActive: with no live particles nothing is drawn.
		/// </summary>
		protected int m_active_num;		//生存パーティクル数

		protected bool m_looped;
		//--------------------------
		//エフェクトからリセットされる		
		protected float m_fx_cur_frame;			//エフェクトの現在のフレーム
		protected int m_emit_count;
		protected bool m_is_skip_calc_now;	//Attactch使用時に使用

		//---

		//---

		protected bool m_enable_twocolor = false;

		protected Color m_color2 = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		protected float m_color_mag;
		protected float m_color_mode;
		/// <summary>
		/// Property IDs are shared by all instances and looked up on the first two-colour InitMesh;
		/// 0 means not looked up yet.
		/// </summary>
		protected static int ms_propid_color = 0;
		protected static int ms_propid_color_mag = 0;
		protected static int ms_propid_mode = 0;

		//--------------------------------
		//--------------------------------
		//--------------------------------
		public zenderiaFXParticle2Base()
		{
			//ネイティブの作りが違うからこれは気休め
			m_rand.SetSeed((uint)UnityEngine.Random.Range(0.0f, 4.2949673E+09f));
		}

		/// <summary>
		/// Must be called before InitMesh, because InitMesh checks m_enable_twocolor to pick the
		/// material path.
		/// </summary>
		protected void SetTwoColors(Color color, float mode, float mag)
		{
			m_enable_twocolor = true;
			m_color2 = color;
			m_color_mode = mode;
			m_color_mag = mag;
		}

		protected void InitMesh(int ptcl_max, Color color, Vector2[] uvs)
		{
			if (m_enable_twocolor)
			{
				m_mate = new Material( zenderiaFXManager.GetShader(m_fx.GetShaderNames()[m_res_id]) );

				Texture work = null;

				zenderiaFX.ResourceLoadWork wip = null;
				// An emitter spawned as a child gets textures from its root's effect; otherwise
				// its own plug's effect is used.
				if (m_p2child_work == null)
				{
					wip = m_plug.GetFx().GetResourceLoadWork();
				}
				else
				{
					wip = m_p2child_work.root.m_plug.GetFx().GetResourceLoadWork();
				}
				if (wip != null)
				{ 
					work = wip.textures[m_res_id];
				}

				// A preloaded texture wins; otherwise the texture is fetched from the manager by
				// name.
				if (work == null)
				{
					m_mate.mainTexture = zenderiaFXManager.GetTexture( m_fx.GetTextureNames()[m_res_id] );
				}
				else
				{
					m_mate.mainTexture = work;
				}

				int queue = m_fx.GetRenderQueue();
				// A negative queue keeps the shader's own render queue.
				if (queue > -1)
				{
					m_mate.renderQueue = queue;
				}

				if (ms_propid_color == 0)
				{
					ms_propid_color = Shader.PropertyToID("_Color");
					ms_propid_color_mag = Shader.PropertyToID("_ColorMag");
					ms_propid_mode = Shader.PropertyToID("_Mode");
				}

				// Only magnitude and mode are set here; the colour itself is set per draw because
				// the plug colour changes.
				m_mate.SetFloat(ms_propid_color_mag, m_color_mag);
				m_mate.SetFloat(ms_propid_mode, m_color_mode);
			}
			else
			{
				InitMaterial();
			}
			// The mesh is always built for at least one particle.
			if (ptcl_max < 1)
			{
				ptcl_max = 1;
			}

			CreateMesh(ptcl_max, color, uvs);
			m_poly_max = (uint)ptcl_max;
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		//アクティブかどうか
		public override bool IsActive()
		{
			if (m_active_num > 0)
			{
				return true;
			}

			//子供たちを調べる
			if ( m_child_objs != null )
			{
				for (LinkedListNode<zenderiaFXObject> node = m_child_objs.First; node != null; node = node.Next)
				{
					if (node.Value.IsActive())
					{
						return true;
					}
				}
			}

			return false;
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		//リセット（エフェクトに再度登録される前）
		public override void Reset()
		{
			m_emit_frame = 0.0f;
			m_emit_count = 0;
			m_looped = false;

			//ネイティブの作りが違うからこれは気休め
			m_rand.SetSeed((uint)UnityEngine.Random.Range(0, int.MaxValue));
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		//ループしたとき
		public override void OnLooped()
		{
			m_looped = true;

			//ネイティブの作りが違うからこれは気休め
			m_rand.SetSeed((uint)UnityEngine.Random.Range(0, int.MaxValue));
			// Emission counting restarts each loop, and m_looped records that a loop happened.
			m_emit_count = 0;
		}

		//--------------------------------
		protected override bool IsDraw()
		{
			return m_active_num > 0;
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		//描く
		public override void Draw(Camera camera)
		{
			if (IsDraw())
			{

				base.Draw(camera);

				if (m_enable_twocolor)
				{
					m_mate.SetColor(ms_propid_color, m_color2 * m_plug.real_color);
				}
				// No rotation is passed: vertex positions act as offsets from the plug position.
				Graphics.DrawMesh(m_mesh,
								 m_plug.transform.position + m_fx.draw_view_shift,
								 Quaternion.identity,
								 m_mate,
								 m_fx.gameObject.layer,
								 camera);

				// The next draw of this effect lands one add_view_shift further along.
				m_fx.draw_view_shift += m_fx.add_view_shift;
			}
		}

		public override void OnDestroy()
		{
			if (m_child_samples != null)
			{
				foreach (zenderiaFXObject child in m_child_samples)
				{
					if (child != null)
					{
						child.OnDestroy();
					}
				}
			}
			base.OnDestroy();
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		protected virtual uint GetMaxPtclNum()
		{
			return m_max_ptcl_num;
		}

		protected virtual bool GetDrawChildBeforeFlag()
		{
			return false;
		}

		protected virtual bool GetNoDrawForChildFlag() 
		{
			return false;
		}

		public bool IsSkipCalcNow()
		{
			return m_is_skip_calc_now;
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		protected void FreeChild(zenderiaFXObjectBase[] child_objects)
		{
			for (int idx = 0, siz = child_objects.Length ; idx<siz ; idx++)
			{
				zenderiaFXObjectBase obj = child_objects[idx];
				// Empty slots and the INVALID marker are skipped, but every slot is cleared
				// afterwards.
				if (obj != null && obj != zenderiaFXObjectBase.INVALID)
				{
					zenderiaFXObject obj1 = (zenderiaFXObject)obj;
					// Children without flag bit 16 move to the root emitter's list, or to this
					// emitter's list when it is the root, to keep running detached; children with
					// the flag are dropped.
					if ((obj1.m_p2child_work.param.flags & 16u) == 0)
					{
						if (m_p2child_work != null)
						{
							m_p2child_work.root.m_child_objs.AddLast(obj1);
						}
						else
						{
							m_child_objs.AddLast(obj1);
						}
					}
				}
				child_objects[idx] = null;
			}
		}

		//fx基本から呼ばれる(Plug）----------
		public override bool UpdateAttachedChild(float elapsed_frame)
		{
			m_fx_cur_frame += elapsed_frame;
			Update(zenderiaFXObject._camera, elapsed_frame);
			return true;
		}

		public override bool UpdateDetachedChild(float elapsed_frame)
		{
			// The local frame is clamped to param.frame, e.g. limit 30, current 28 and elapsed 5
			// give current 33, so elapsed becomes 5 - 3 = 2 and current 30.
			if (m_fx_cur_frame < m_p2child_work.param.frame)
			{
				m_fx_cur_frame += elapsed_frame;
				if (m_fx_cur_frame > m_p2child_work.param.frame)
				{
					elapsed_frame -= m_fx_cur_frame - m_p2child_work.param.frame;
					m_fx_cur_frame = m_p2child_work.param.frame;
				}
			}
			else
			{
				// Past its frame limit the child plug is disabled, and once nothing stays active
				// false is returned to mean finished.
				m_p2child_plug.enable = false;
				if (!IsActive())
				{
					return false;
				}
			}

			Update(zenderiaFXObject._camera, elapsed_frame);
			return true;
		}

		//------------------------------
		//------------------------------
		//------------------------------
		protected void InitSamples(zenderiaFXObject[] samples, int num)
		{
			foreach (zenderiaFXObject obj in samples)
			{				
				obj.m_fx = m_fx;
				obj.InitChildSample(num);
				var p2b_obj = obj as zenderiaFXParticle2Base;
				if (p2b_obj != null)
				{
					if (p2b_obj.m_child_samples != null)
					{
						// Counts multiply per level, e.g. num 10 with a child maximum of 20
						// initializes grandchildren for 200.
						InitSamples(p2b_obj.m_child_samples, num * (int)p2b_obj.GetMaxPtclNum());
					}
				}
			}
		}

		protected void UpdateSamples(zenderiaFXObject[] samples)
		{
			foreach (zenderiaFXObject obj in samples)
			{
				obj.UpdateChildSample();
				var p2b_obj = obj as zenderiaFXParticle2Base;
				if (p2b_obj != null)
				{
					if (p2b_obj.m_child_samples != null)
					{
						UpdateSamples(p2b_obj.m_child_samples);
					} 
				}
			}
		}

		protected void DrawSamples(zenderiaFXObject[] samples)
		{
			foreach (zenderiaFXObject obj in samples)
			{
				// m_fx is assigned before drawing because DrawChildSample reads the shared view
				// shift from it.
				obj.m_fx = m_fx;
				var p2b_obj = obj as zenderiaFXParticle2Base;
				if (p2b_obj == null)
				{
					obj.DrawChildSample();
				}
				else
				{
					if (p2b_obj.m_child_samples == null)
					{
						obj.DrawChildSample();
					}
					else if (p2b_obj.GetDrawChildBeforeFlag())
					{
						DrawSamples(p2b_obj.m_child_samples);
						obj.DrawChildSample();
					}
					else
					{
						obj.DrawChildSample();
						DrawSamples(p2b_obj.m_child_samples);
					}
				}
			}
		}

		public override void DrawChildSample()
		{
			// A zero index means no particle data to draw.
			if (m_child_pi == 0)
			{
				return;
			}
			SetLastUsePolyIdx(m_child_pi);

			//ここで実行
			m_mesh.colors = m_colors;
			m_mesh.vertices = m_verts;
			m_mesh.uv = m_uvs;

			if (m_enable_twocolor)
			{
				m_mate.SetColor(ms_propid_color, m_color2 * m_p2child_work.root.m_plug.real_color);
			}

			Graphics.DrawMesh(m_mesh,
							m_p2child_work.root.m_plug.transform.position + m_fx.draw_view_shift,
							Quaternion.identity,
							m_mate,
							m_fx.gameObject.layer,
							_camera);

			m_fx.draw_view_shift += m_fx.add_view_shift;

		}

	}

	public class zenderiaFXParticle2ChildParam
	{
		public uint flags;
		public Vector3 rot;
		public float start;
		public float end;
		public float frame;
		/// <summary>
		/// Fields are read in a fixed order: flags, rotation x/y/z, start, end, frame.
		/// </summary>
		public zenderiaFXParticle2ChildParam(zenderiaMemReader r)
		{
			flags = r.popUInt();
			rot.x = r.popFloat();
			rot.y = r.popFloat();
			rot.z = r.popFloat();
			start = r.popFloat();
			end = r.popFloat();
			frame = r.popFloat();
		}
	}

	public class zenderiaFXParticle2ChildPlug
	{
		public Vector3 pos = Vector3.zero;
		public Quaternion rot = Quaternion.identity;
		public Vector3 scale = Vector3.one;
		/// <summary>
		/// Cleared by UpdateDetachedChild once the child passes its frame limit.
		/// </summary>
		public bool enable = true;//terminateみたいに使われてつる
		public Color color = Color.white;
		public float end;
	}

	public class zenderiaFXParticle2ChildWork
	{
		public zenderiaFXParticle2ChildParam param;
		public zenderiaFXObject sample;
		public zenderiaFXParticle2Base root;
		public bool is_rot_identity = false;
		public Quaternion rot = Quaternion.identity;
		public zenderiaFXParticle2ChildWork(zenderiaMemReader r, zenderiaFXParticle2Base root_)
		{
			// Built from the stream with no sample yet.
			Init(new zenderiaFXParticle2ChildParam(r), null, root_);
		}

		public void Init(zenderiaFXParticle2ChildParam param_, zenderiaFXObject sample_, zenderiaFXParticle2Base root_)
		{
			param = param_;
			sample = sample_;
			root = root_;

			// A zero rotation is flagged as identity so that callers can skip rotating; otherwise
			// the angles are applied in ZXY order.
			if (param.rot.Equals(Vector3.zero))
			{
				is_rot_identity = true;
				rot = Quaternion.identity;
			}
			else
			{
				is_rot_identity = false;
				zenderiaUtil.QuaternionZXY(out rot, param.rot.z, param.rot.x, param.rot.y);
			}
		}
	}
}
