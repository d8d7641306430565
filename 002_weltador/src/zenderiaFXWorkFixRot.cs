namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Sets the work rotation once when the plug is set up, from angles between min and max when max
	/// is given, built in Z, X, Y order like the rotation track.
	/// </summary>
	public class zenderiaFXWorkFixRot : zenderiaFXWork
	{
		public zenderiaFXWorkFixRot(float[] min, float[] max) : base(min, max)
		{
		}

		public override void InitDown(zenderiaFXPlug plug)
		{
			float x = GetFixValue(plug, 0);
			float y = GetFixValue(plug, 1);
			float z = GetFixValue(plug, 2);
			Quaternion q;
			zenderiaUtil.QuaternionZXY(out q, z, x, y);
			plug.SetWorkRot(ref q);
		}
	}
}
