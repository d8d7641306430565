/*
 * Particle forces read from a binary stream. Create takes one int array and one float array; the
 * first int picks the force type, and Init then reads values in order through the shared ii/fi
 * cursors, each subclass reading the base fields first and then its own. Update gets the emitter's
 * transform once, and Apply then changes ap.pos for each particle. Flag bit 2 marks local-space
 * data that ap.mtx rotates into world space.
 */
using UnityEngine;

namespace weltador{
	public abstract class zenderiaFXParticleForceBase {
		//---
		public class ApplyParam{ 
			public Vector3 pos;
			public Vector3 base_pos;
			public zenderiaMatrix3x3 mtx;
			public Vector3 scale;
			public float frame;
			public bool is_delete;
		}
		public struct UpdateParam{
			public Vector3 pos;
			public Quaternion rot;
			public Vector3 scale;
			public Vector3 fx_pos;
		}
		//---
		private enum TYPE{
			SPEED,
			ACCEL,
			SHAKE,
			SCREW,
			ABSORB,
			MAX_TYPE,
		}
		//---
		protected uint m_flags;
		protected float m_start_frame;
		protected float m_end_frame;
		protected Vector3 m_data;
		protected Vector3 m_param;
		//---
		protected zenderiaFXParticleForceBase(){
		}
		//---
		public static zenderiaFXParticleForceBase Create(zenderiaMemReader r){
			int[] int_list = r.popIntArray();
			float[] float_list = r.popFloatArray();
			int ii, fi;

			ii = 0;
			fi = 0;
			zenderiaFXParticleForceBase work = null;
			// Unknown values, including MAX_TYPE, leave work null and Create returns null.
			switch((TYPE)(int_list[ii++]))
			{
				case TYPE.SPEED     : work = new zenderiaFXSpeedForce(); break;
				case TYPE.ACCEL     : work = new zenderiaFXAccelForce(); break;
				case TYPE.SHAKE     : work = new zenderiaFXShakeForce(); break;
				case TYPE.SCREW     : work = new zenderiaFXScrewForce(); break;
				case TYPE.ABSORB    : work = new zenderiaFXAbsorbForce(); break;
			}
			if(work == null){
				return null;
			}
			work.Init(int_list, float_list, ref ii, ref fi);
			return work;
		}
		//---
		public float GetStartFrame(){
			return m_start_frame;
		}
		//---
		public float GetEndFrame(){
			return m_end_frame;
		}
		//---
		public uint GetFlags(){
			return m_flags;
		}
		//---
		protected virtual void Init(int[] ia, float[] fa, ref int ii, ref int fi){
			// Start and end frames come from the int list and are stored as floats.
			m_start_frame = ia[ii++];
			m_end_frame = ia[ii++];
			m_flags = (uint)(ia[ii++]);
			m_data.x = fa[fi++];
			m_data.y = fa[fi++];
			m_data.z = fa[fi++];
		}
		//---
		public virtual void Update(ref UpdateParam up){
		}
		//---
		public virtual void Apply(ApplyParam ap){
			if((m_flags & 2u) != 0){
				// In local mode the vector is rotated by the particle matrix and then scaled per
				// axis.
				ap.mtx.GetRotate(out m_param, ref m_data);
				m_param.x *= ap.scale.x;
				m_param.y *= ap.scale.y;
				m_param.z *= ap.scale.z;
			}else{
				m_param = m_data;
			}
		}
	};
	//---
	class zenderiaFXShakeForce : zenderiaFXParticleForceBase {
		float m_speed;
		//---
		public zenderiaFXShakeForce(){
		}
		protected override void Init(int[] ia, float[] fa, ref int ii, ref int fi){
			base.Init(ia, fa, ref ii, ref fi);
			m_speed = fa[fi++];
		}
		//---
		public override void Apply(ApplyParam ap){
			base.Apply(ap);
			// The offset is m_param times sin(frame*speed), e.g. m_param (0,1,0) with sin 0.5 adds
			// 0.5 to y.
			float sin = zenderiaSinCos.Sin(ap.frame * m_speed);
			float x = m_param.x * sin;
			float y = m_param.y * sin;
			float z = m_param.z * sin;
			ap.pos.x += x;
			ap.pos.y += y;
			ap.pos.z += z;
		}
	};
	//---
	class zenderiaFXScrewForce : zenderiaFXParticleForceBase {
		float m_speed;
		float m_accel;
		Vector3 m_axis;
		Vector3 m_base_pos;
		//---
		public zenderiaFXScrewForce(){
		}
		protected override void Init(int[] ia, float[] fa, ref int ii, ref int fi){
			base.Init(ia, fa, ref ii, ref fi);
			m_speed = fa[fi++];
			m_accel = fa[fi++];
			zenderiaMatrix3x3 mtx = new zenderiaMatrix3x3();
			// For a screw, m_data holds angles in ZXY order, not a vector; the spin axis is the
			// forward direction of that rotation.
			mtx.FromZXY(m_data.z, m_data.x, m_data.y);
			mtx.Forward(out m_axis);
		}
		//---
		public override void Update(ref UpdateParam up){
			// Keeps the emitter position as the pivot for local-space spins.
			m_base_pos = up.pos;
		}
		//---
		public override void Apply(ApplyParam ap){
			//ローカル座標なら座標変換
			Vector3 base_pos;
			// Local mode rotates the axis by the matrix without scaling it and spins around the
			// emitter; world mode spins around the particle's own base_pos.
			if((m_flags & 2u) != 0){
				ap.mtx.GetRotate(out m_param, ref m_axis);
				base_pos = m_base_pos;
			}else{
				m_param = m_axis;
				base_pos = ap.base_pos;
			}
			//
			float acc = m_accel * ap.frame * 0.5f;
			Quaternion rot;
			// The angle is speed*frame + 0.5*accel*frame*(frame+1), e.g. speed 2, accel 1 and
			// frame 4 give 8 + 2*5 = 18.
			zenderiaUtil.QuaternionInit(out rot, ref m_param, m_speed * ap.frame + acc * (ap.frame + 1.0f));
			Vector3 v = new Vector3(ap.pos.x - base_pos.x, ap.pos.y - base_pos.y, ap.pos.z - base_pos.z);
			Vector3 vv;
			zenderiaUtil.QuaternionRotate(out vv, ref v, ref rot);
			// Subtracting v leaves only the displacement produced by the rotation about the pivot,
			// which is then added to the position.
			vv -= v;
			ap.pos += vv;
		}
	};
}
