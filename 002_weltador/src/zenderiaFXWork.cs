namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Base of the works a plug runs: InitDown once when the plug is set up, Init on set-up and on
	/// every loop, Update each frame with the plug's time ratio.
	/// </summary>
	public abstract class zenderiaFXWork
	{
		protected	float[]	m_values;
		protected	float[]	m_rands;

		
		public zenderiaFXWork(float[] values, float[] rands)
		{
			m_values = values;
			m_rands = rands;
		}

		public virtual void InitDown(zenderiaFXPlug plug)
		{
		}

		public virtual void Init(zenderiaFXPlug plug)
		{
		}

		public virtual void Update(zenderiaFXPlug plug, float ratio)
		{
		}

		/// <summary>
		/// Value i of m_values, or a random value between it and m_rands[i] when a maximum is given.
		/// </summary>
		protected float GetFixValue(zenderiaFXPlug plug, int i)
		{
			if (m_rands == null)
			{
				return m_values[i];
			}
			return m_values[i] + plug.rand.GetFloat(m_rands[i] - m_values[i]);
		}
	}
}
