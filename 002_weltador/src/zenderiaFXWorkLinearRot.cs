/*
 * Interpolates three angles from a key track and passes them as z, x, y to
 * zenderiaUtil.QuaternionZXY. The resulting quaternion then goes to plug.SetWorkRot.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaFXWorkLinearRot : zenderiaFXWorkLinear
	{
		private	Vector3	    m_value_v	= new Vector3();
		private Quaternion	m_value_q	= new Quaternion();

		
		public zenderiaFXWorkLinearRot(float[] ratios, float[] values, float[] rands) : base(ratios, values, rands)
		{
		}

		public override void Update(zenderiaFXPlug plug, float ratio)
		{
			GetValue3(out m_value_v.x, out m_value_v.y, out m_value_v.z, ratio);
			zenderiaUtil.QuaternionZXY(out m_value_q, m_value_v.z, m_value_v.x, m_value_v.y);
			plug.SetWorkRot(ref m_value_q);
		}
	}
}
