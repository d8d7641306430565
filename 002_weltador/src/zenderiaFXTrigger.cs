namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Base of the things a plug sets off along its time: Init on set-up, Update each frame with the
	/// plug's time ratio, OnLooped with the ratio the loop starts again from.
	/// </summary>
	public abstract class zenderiaFXTrigger
	{
		public abstract void Init(zenderiaFXPlug plug);

		public abstract void Update(zenderiaFXPlug plug, float ratio);

		public abstract void OnLooped(float loop_start_rate);
	}
}
