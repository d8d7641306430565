/*
 * Drives one timed node in a tree of effect nodes, each owning a Transform, works that move it,
 * drawable objects, triggers and child nodes. Init turns the node's start and end ratios into
 * absolute frames inside its parent's range, or inside the effect's end frame for the root. It
 * then initializes works, colour, children, objects and triggers in a fixed order. Each Update
 * computes this node's progress ratio and lets works set position and rotation, then applies the
 * billboard mode and multiplies colour down from the parent. After that it updates and draws
 * objects, recurses into children and runs triggers. Init must run before Update, OnLooped or
 * IsActive, because the transform and effect reference are only set there.
 */
using UnityEngine;

namespace weltador {
	public class zenderiaFXPlug
	{
		//--------------------------------
		//--------------------------------
		//--------------------------------
		public enum BBYPE
		{
			NONE,
			NORMAL,
			LOOK_AT_CAMERA,
			MOVEDIR,
		}
		//--------------------------------
		//--------------------------------
		//--------------------------------
		public Transform transform = null;
		/// <summary>
		/// Taken from the effect on every Init, so all nodes of one effect share its generator.
		/// </summary>
		public zenderiaXorShift rand = null;
		/// <summary>
		/// Absolute effect frames, filled in by Init; frame_num is their difference.
		/// </summary>
		public float start = 0.0f;
		public float end = 0.0f;
		public float frame_num = 0.0f;
		public bool enable = false;
		/// <summary>
		/// True only in an Update where real_color differs from the value seen in the previous
		/// Update.
		/// </summary>
		public bool update_color = false;
		private zenderiaFXWork[] m_works = null;
		private zenderiaFXObject[] m_objects = null;
		private zenderiaFXTrigger[] m_triggers = null;
		private zenderiaFXPlug[] m_plugs = null;
		private GameObject m_go = null;
		private zenderiaFX m_fx = null;
		private zenderiaFXPlug m_parent = null;
		private float m_start;
		private float m_end;
		private bool m_loop;
		private BBYPE m_bb_type = 0;
		/// <summary>
		/// Both vectors use float.MaxValue in x to mean "not recorded yet"; the constructor and
		/// OnLooped set that state.
		/// </summary>
		private Vector3 m_prev_pos;
		private Vector3 m_move_dir;
		public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public Color real_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		private Color m_last_real_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		/// <summary>
		/// Rotation produced by the works through SetWorkRot, combined with the billboard rotation
		/// in Update.
		/// </summary>
		private Quaternion m_work_rot = Quaternion.identity;
		//--------------------------------
		//--------------------------------
		//--------------------------------
		public zenderiaFXPlug(float start_ratio, float end_ratio, bool loop, int bb_type, zenderiaFXWork[] works, zenderiaFXObject[] objects, zenderiaFXTrigger[] triggers, zenderiaFXPlug[] plugs)
		{
			m_start = start_ratio;
			m_end = end_ratio;
			m_loop = loop;
			m_bb_type = (BBYPE)bb_type;

			m_works = works;
			m_objects = objects;
			m_triggers = triggers;
			m_plugs = plugs;			

			//ローカル移動方向解析用
			m_prev_pos = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);		//位置
			m_move_dir = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);		//解析済み移動方向
		}
		//--------------------------------
		//--------------------------------
		//--------------------------------
		public void Init(zenderiaFX fx, zenderiaFXPlug parent_plug, Transform parent_transform)
		{
			// The GameObject is created once and kept inactive, so a later Init reuses it and only
			// re-parents and resets it.
			if (m_go == null)
			{
				m_go = new GameObject();
				m_go.SetActive(false);
				m_go.name = "zenderiaFXPlug";
				transform = m_go.transform;
			}

			m_fx = fx;
			rand = fx.GetRand();
			m_parent = parent_plug;
			transform.parent = parent_transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;


			if (parent_plug != null)
			{
				// Ratios are relative to the parent's range, e.g. parent 10..50 with ratios 0.25
				// and 0.5 gives duration 40, start 20 and end 30.
				float duration = parent_plug.end - parent_plug.start;
				start = duration * m_start + parent_plug.start;
				end = duration * m_end + parent_plug.start;
			}
			else
			{
				// The root node maps its ratios onto 0..end frame of the effect, e.g. end frame 60
				// with ratios 0 and 0.5 gives 0..30.
				float duration = m_fx.GetEndFrame();
				start = duration * m_start;
				end = duration * m_end;
			}
			frame_num = end - start;

			if (m_works != null)
			{
				for (int idx = 0, len = m_works.Length; idx < len; idx++)
				{
					// InitDown runs before colour and child nodes are set up; the later Init pass
					// on the same works runs after the children exist.
					m_works[idx].InitDown(this);
				}
			}

			if (m_parent != null)
			{
				// Must be computed before the child loop, because each child's Init multiplies its
				// own colour by this value.
				real_color = color * m_parent.real_color;
			}
			else
			{
				real_color = color * m_fx.BaseColor * zenderiaFXManager.MasterColor;
			}

			if (m_plugs != null)
			{
				for (int idx = 0, len = m_plugs.Length; idx < len; idx++)
				{
					m_plugs[idx].Init(fx, this, transform);
				}
			}
			if (m_works != null)
			{
				for (int idx = 0, len = m_works.Length; idx < len; idx++)
				{
					m_works[idx].Init(this);
				}
			}
			if (m_bb_type == BBYPE.NONE)
			{
				// With no billboard the rotation produced by the works' Init is applied at once as
				// the local rotation.
				transform.localRotation = m_work_rot;
			}

			if (m_objects != null)
			{
				for (int idx = 0, len = m_objects.Length; idx < len; idx++)
				{
					m_objects[idx].Init(fx, this);
				}
			}

			if (m_triggers != null)
			{
				for (int idx = 0, len = m_triggers.Length; idx < len; idx++)
				{
					m_triggers[idx].Init(this);
				}
			}
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		public bool IsEnable(float frame)
		{
			if (m_loop)
			{
				// A looping node stays enabled forever once its start frame is reached.
				return frame >= start;
			}
			return start <= frame && frame <= end;
		}
		//--------------------------------
		public bool IsLoop()
		{
			return m_loop;
		}


		//--------------------------------
		//--------------------------------
		//--------------------------------
		public zenderiaFX GetFx()
		{
			return m_fx;
		}


		public void SetWorkRot(ref Quaternion rot)
		{
			m_work_rot = rot;
		}


		//--------------------------------
		//--------------------------------
		//--------------------------------
		public void Update(Camera camera, float elapsed_frame)
		{
			float cur_frame = m_fx.GetCurFrame();
			enable = IsEnable(cur_frame);

			float frame_ratio;
			// A zero-length range would divide by zero, so its ratio is fixed at 0.
			if (end != start)
			{
				float frame_num = end - start;
				float cur_f = cur_frame - start;
				// Looping wraps the local frame into one period, e.g. start 10, end 30, current 55
				// gives cur_f 45, then 45 - 20*2 = 5 and ratio 0.25. Without looping the ratio is
				// not clamped.
				if (m_loop && cur_f > frame_num)
				{
					cur_f -= frame_num * (int)(cur_f / frame_num);
				}
				frame_ratio = cur_f / frame_num;
			}
			else
			{
				frame_ratio = 0.0f;
			}

			// Works only run while the node is enabled, so a disabled node keeps its last
			// transform.
			if (m_works != null && enable)
			{
				foreach (zenderiaFXWork work in m_works)
				{
					work.Update(this, frame_ratio);//ここでworkを制御してplugの位置回転を変える
				}
			}

			//ビルボードのための回転を作る
			switch (m_bb_type)
			{
				case BBYPE.NONE:////ビルボードしない
					transform.localRotation = m_work_rot;
					break;
				case BBYPE.NORMAL://カメラに向く
					{
						Quaternion camera_normal_rot = new Quaternion();
						// Faces opposite the camera's forward, so the node lies parallel to the
						// view plane, unlike LOOK_AT_CAMERA which aims along the camera-to-node
						// line.
						camera_normal_rot.SetLookRotation(-camera.transform.forward, camera.transform.up);
						// A w of exactly 1 means the work rotation is the identity, so the
						// multiply is skipped.
						if (m_work_rot.w == 1.0f)
						{
							transform.rotation = camera_normal_rot;
						}
						else
						{
							transform.rotation = camera_normal_rot * m_work_rot;
						}
					}
					break;
				case BBYPE.LOOK_AT_CAMERA://カメラを見る
					{
						Quaternion look_at_rot = new Quaternion();
						look_at_rot.SetLookRotation((transform.position - camera.transform.position).normalized, camera.transform.up);
						if (m_work_rot.w == 1.0f)
						{
							transform.rotation = look_at_rot;
						}
						else
						{
							transform.rotation = look_at_rot * m_work_rot;
						}
					}
					break;
				case BBYPE.MOVEDIR://移動方向を向く
					{
						Vector3 pos = transform.position;
						// The first frame only records the position; no direction exists yet.
						if (m_prev_pos.x == float.MaxValue)
						{
							//初期位置だけ登録しておくれ
							m_prev_pos = pos;
						}
						else
						{
							//前フレームから動いていたら向きを作ろうぜ
							Vector3 diff = pos - m_prev_pos;
							float sqrt = diff.sqrMagnitude;
							// Steps shorter than about 0.0032 units do not update m_prev_pos, so
							// tiny moves add up over frames until they pass the threshold.
							if (sqrt > 0.00001f)//動いてるかな？一応判定
							{
								m_move_dir = diff / Mathf.Sqrt(sqrt);
								m_prev_pos = pos;
							}
						}
						Vector3 forward;
						if (m_move_dir.x != float.MaxValue)
						{
							//解析済みの方向を反映するぜ
							forward = m_move_dir;
						}
						else
						{
							// Until some movement has been measured, the current facing is kept.
							forward = transform.forward;
						}
						Quaternion move_dir_rot = new Quaternion();
						move_dir_rot.SetLookRotation(forward, camera.transform.up);
						if (m_work_rot.w == 1.0f)
						{
							transform.rotation = move_dir_rot;
						}
						else
						{
							transform.rotation = move_dir_rot * m_work_rot;
						}
					}
					break;
			}

			//ここからplugのcolor反映
			if (m_parent != null)
			{
				real_color = color * m_parent.real_color;
			}
			else
			{
				real_color = color * m_fx.BaseColor * zenderiaFXManager.MasterColor;
			}

			// Exact per-channel comparison; any change sets update_color for this frame only.
			if (m_last_real_color.r != real_color.r ||
				m_last_real_color.g != real_color.g ||
				m_last_real_color.b != real_color.b ||
				m_last_real_color.a != real_color.a)
			{
				update_color = true;
				m_last_real_color = real_color;
			}
			else
			{
				update_color = false;
			}

			if (m_objects != null)
			{
				for (int idx = 0, len = m_objects.Length; idx < len; idx++)
				{
					zenderiaFXObject obj = m_objects[idx];
					obj.Update(camera, elapsed_frame);
					// Objects always advance, but they are drawn only when neither the effect nor
					// the manager has invisibility flags set and the effect is not culled.
					if (m_fx.InvisibleFlags == 0 && zenderiaFXManager.MasterInvisibleFlags == 0 && !m_fx.IsCull())//fx本体の非表示制御
					{
						obj.Draw(camera);
					}
				}
			}

			if (m_plugs != null)
			{
				for (int idx = 0, len = m_plugs.Length; idx < len; idx++)
				{
					// Children run after this node's rotation and colour are final, so they read
					// the updated real_color.
					m_plugs[idx].Update(camera, elapsed_frame);
				}
			}

			if (m_triggers != null)
			{
				for (int idx = 0, len = m_triggers.Length; idx < len; idx++)
				{
					// Triggers get the same unclamped or wrapped ratio that the works used.
					m_triggers[idx].Update(this, frame_ratio);
				}
			}
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		public void OnLooped()
		{
			// Children are handled first, and the works get Init again rather than InitDown.
			if (m_plugs != null)
			{
				for (int idx = 0, len = m_plugs.Length; idx < len; idx++)
				{
					m_plugs[idx].OnLooped();
				}
			}

			if (m_works != null)
			{
				for (int idx = 0, len = m_works.Length; idx < len; idx++)
				{
					m_works[idx].Init(this);
				}
			}

			if (m_objects != null)
			{
				for (int idx = 0, len = m_objects.Length; idx < len; idx++)
				{
					m_objects[idx].OnLooped();
				}
			}

			if (m_triggers != null)
			{
				float loop_top_ratio;
				if (end != start)
				{
					// Places the effect's loop top frame inside this node's range, e.g. start 10,
					// end 30 and loop top 20 gives 0.5.
					loop_top_ratio = (m_fx.GetLoopTopFrame() - start) / (end - start);
				}
				else
				{
					loop_top_ratio = 0.0f;
				}

				for (int idx = 0, len = m_triggers.Length; idx < len; idx++)
				{
					m_triggers[idx].OnLooped(loop_top_ratio);
				}
			}
			// Clearing the direction state stops MOVEDIR from aiming along the jump between the
			// pre-loop and post-loop positions.
			m_prev_pos = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			m_move_dir = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		public void OnDestroy()
		{	
			// Only child nodes and objects are told; works and triggers are not called here.
			if (m_plugs != null)
			{
				for (int idx = 0, len = m_plugs.Length; idx < len; idx++)
				{
					m_plugs[idx].OnDestroy();
				}
			}
			if (m_objects != null)
			{
				for (int idx = 0, len = m_objects.Length; idx < len; idx++)
				{
					m_objects[idx].OnDestroy();
				}
			}
		}

		//--------------------------------
		//--------------------------------
		//--------------------------------
		public bool IsActive()
		{
			// Depth-first search that returns as soon as any descendant node or object reports
			// activity.
			if (m_plugs != null)
			{
				for (int idx = 0, siz = m_plugs.Length; idx < siz; idx++)
				{
					if (m_plugs[idx].IsActive())
					{
						return true;
					}
				}
			}
			if (m_objects != null)
			{
				for (int idx = 0, siz = m_objects.Length; idx < siz; idx++)
				{
					if (m_objects[idx].IsActive())
					{
						return true;
					}
				}
			}
			return false;

		}
	}
}
