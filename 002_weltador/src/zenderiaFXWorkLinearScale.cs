/*
 * Applies a three-component key track, which Init may randomize, to the local scale of the plug's
 * transform on each Update.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaFXWorkLinearScale : zenderiaFXWorkLinear
	{
		private	Vector3	m_value	= new Vector3();

		
		public zenderiaFXWorkLinearScale(float[] ratios, float[] values, float[] rands) : base(ratios, values, rands)
		{
		}

		public override void Update(zenderiaFXPlug plug, float ratio)
		{
			GetValue3(out m_value.x, out m_value.y, out m_value.z, ratio);
			plug.transform.localScale = m_value;
		}
	}
}
