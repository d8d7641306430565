/*
 * Calls a callback once, as soon as every ParticleSystem on this object and its children has
 * stopped, checking each frame only while a callback is set.
 */
using UnityEngine;

public class ParticleEndCallback : INSMonoBehaviour {
	System.Action end_callback;

	protected ParticleSystem[] m_pss;
	
	//================================================================================
	// accessor
	//================================================================================
	public System.Action set_end_callback
	{
		set {end_callback = value;}
	}

	//================================================================================
	// event
	//================================================================================
	protected void Awake()
	{
		m_pss = GetComponentsInChildren<ParticleSystem>();
		// A callback assigned before Awake runs is discarded here.
		end_callback = null;
	}

	protected void Update()
	{
		if(end_callback == null)  {return;}
		// With no particle systems the callback never fires.
		if(m_pss.Length <= 0)     {return;}

		// end判定
		for(int i=0; i < m_pss.Length; ++i) {
			ParticleSystem ps = m_pss[i];
			if(ps.isPlaying || ps.isPaused) {return;}
		}

		end_callback();
		// Cleared after the call so it fires once per assignment.
		end_callback = null;
	}
}
