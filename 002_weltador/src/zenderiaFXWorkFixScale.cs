namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Sets the local scale once when the plug is set up, between min and max when max is given.
	/// </summary>
	public class zenderiaFXWorkFixScale : zenderiaFXWork
	{
		public zenderiaFXWorkFixScale(float[] min, float[] max) : base(min, max)
		{
		}

		public override void InitDown(zenderiaFXPlug plug)
		{
			plug.transform.localScale = new Vector3(GetFixValue(plug, 0), GetFixValue(plug, 1), GetFixValue(plug, 2));
		}
	}
}
