/*
 * Shifts this object's local position each LateUpdate to cancel the first live particle's position
 * on the chosen axes, measured from a base position saved in OnEnable and restored in OnDisable.
 * The component disables itself when no ParticleSystem is present.
 */
using UnityEngine;

/// <summary>
/// ParticleMoveOffset
/// </summary>
public class ParticleMoveOffset : INSMonoBehaviour
{
	public bool offset_x = false;
	public bool offset_y = false;
	public bool offset_z = false;

	Vector3 m_o;

	Vector3 m_scale;

	ParticleSystem m_ps;
	/// <summary>
	/// Only the first particle is needed, so GetParticles fills this one-slot buffer.
	/// </summary>
	ParticleSystem.Particle[] m_pas = new ParticleSystem.Particle[1];

	// ============================================================ //
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		m_scale = Global.getUIRoot().transform.localScale;
	}

	// ============================================================ //
	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate()
	{
		if( offset_x == false && offset_y == false && offset_z == false ) {
			transform.localPosition = m_o;
			return;
		}

		int r = m_ps.GetParticles( m_pas );
		if( r == 0 ) {
			transform.localPosition = m_o;
		}
		else {
			Vector3 o = -m_pas[ 0 ].position;
			// Turned into world orientation so the axis flags mask world axes, then turned into
			// the parent's frame, which localPosition uses.
			o = transform.rotation * o;

			if( offset_x == false ) { o.x = 0.0f; }
			if( offset_y == false ) { o.y = 0.0f; }
			if( offset_z == false ) { o.z = 0.0f; }

			if( this.transform.parent != null ) {
				o = Quaternion.Inverse( this.transform.parent.rotation ) * o;
			}

			// Dividing by the UI root's scale gives local units: with scale x 0.5, an offset of
			// 0.2 becomes 0.4.
			o.x = o.x / m_scale.x;
			o.y = o.y / m_scale.y;
			o.z = o.z / m_scale.z;

			transform.localPosition = m_o + o;
		}
	}

	// ============================================================ //
	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
		m_ps = this.GetComponent<ParticleSystem>();
		if( m_ps == null ) {
			enabled = false;
			Dbg.Log("ParticleMoveOffset::OnEnable : error! not found ParticleSystem");
			return;
		}
		m_o = transform.localPosition;
	}

	// ============================================================ //
	/// <summary>
	/// OnDisable
	/// </summary>
	void OnDisable()
	{
		transform.localPosition = m_o;
		m_ps = null;
	}
}
