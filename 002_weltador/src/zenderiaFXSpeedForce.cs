/*
 * A particle force that, after the base step, moves the position by m_param times the elapsed
 * frame count, giving a constant per-frame velocity.
 */
using UnityEngine;

namespace weltador {
internal class zenderiaFXSpeedForce : zenderiaFXParticleForceBase
{
	public zenderiaFXSpeedForce()
	{
	}
	
	
	protected override
	void
	Init(
		int[]		ia,
		float[]		fa,
		ref int		ii,
		ref int		fi
	)
	{
		base.Init(ia, fa, ref ii, ref fi);
		
	}
	
	public override
	void
	Apply(
		zenderiaFXParticleForceBase.ApplyParam ap
	)
	{
		base.Apply(ap);
		
		ap.pos.x += m_param.x * ap.frame;
		ap.pos.y += m_param.y * ap.frame;
		ap.pos.z += m_param.z * ap.frame;
	}
}
} // namespace weltador
