/*
 * Drives plug.color from a four-component RGBA key track. Init shares m_values as the keys with no
 * random offset, and each Update writes the interpolated color.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaFXWorkLinearColor : zenderiaFXWorkLinear
	{
		private	Color	m_value	= new Color();

		
		public zenderiaFXWorkLinearColor(float[] ratios, float[] values) : base(ratios, values, null)
		{
		}


		public override void Init(zenderiaFXPlug plug)
		{
			m_keys = m_values;
		}

		public override void Update(zenderiaFXPlug plug, float ratio)
		{
			GetValue4(out m_value.r, out m_value.g, out m_value.b, out m_value.a, ratio);
			plug.color = m_value;
		}
	}
}
