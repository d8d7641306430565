namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Sets the local position once when the plug is set up, between min and max when max is given.
	/// </summary>
	public class zenderiaFXWorkFixPos : zenderiaFXWork
	{
		public zenderiaFXWorkFixPos(float[] min, float[] max) : base(min, max)
		{
		}

		public override void InitDown(zenderiaFXPlug plug)
		{
			plug.transform.localPosition = new Vector3(GetFixValue(plug, 0), GetFixValue(plug, 1), GetFixValue(plug, 2));
		}
	}
}
