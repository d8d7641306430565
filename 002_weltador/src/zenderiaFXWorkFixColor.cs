namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Sets the plug colour (r, g, b, a) once when the plug is set up.
	/// </summary>
	public class zenderiaFXWorkFixColor : zenderiaFXWork
	{
		public zenderiaFXWorkFixColor(float[] rgba) : base(rgba, null)
		{
		}

		public override void InitDown(zenderiaFXPlug plug)
		{
			plug.color = new Color(m_values[0], m_values[1], m_values[2], m_values[3]);
		}
	}
}
