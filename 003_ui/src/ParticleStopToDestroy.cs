/*
 * Destroys this GameObject once its particle effects finish after is_stop is set. A small state
 * machine runs in Update. Wait watches is_stop, then stops every child ParticleSystem, sets
 * LoopEnd on every weltador.zenderiaFX, and moves to Stop. Stop waits until no particle system has
 * live particles and every effect reports IsEnd, then destroys the object and moves to None, which
 * has no handler.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ParticleStopToDestroy
/// </summary>
public class ParticleStopToDestroy : INSMonoBehaviour {

	private enum UPDATE_TYPE {
		Wait ,
		Stop ,
		None ,
	}

	public bool is_stop = false;

	private UPDATE_TYPE update_type = UPDATE_TYPE.None;
	private Dictionary< UPDATE_TYPE , System.Action > updateFunctions =
		new Dictionary< UPDATE_TYPE , System.Action >();


	private ParticleSystem[] m_particle_list;
	protected ParticleSystem[] particle_list {
		get {
			// Filled on first read and reused after that, so effects added later are not seen.
			if( m_particle_list == null ) {
				m_particle_list = GetComponentsInChildren< ParticleSystem >();
			}
			return m_particle_list;
		}
	}

	private weltador.zenderiaFX[] m_rym_fx_list;
	protected weltador.zenderiaFX[] rym_fx_list {
		get {
			if( m_rym_fx_list == null ) {
				m_rym_fx_list = GetComponentsInChildren< weltador.zenderiaFX >();
			}
			return m_rym_fx_list;
		}
	}

	// ============================================================ //
	/// <summary>
	/// Start
	/// </summary>
	void Start() {
		updateFunctions.Add( UPDATE_TYPE.Wait , UpdateWait );
		updateFunctions.Add( UPDATE_TYPE.Stop , UpdateStop );
		ChangeUpdate( UPDATE_TYPE.Wait );
	}

	// ============================================================ //
	/// <summary>
	/// Update
	/// </summary>
	void Update() {
		// Update.
		if( updateFunctions.ContainsKey( update_type ) ) {
			updateFunctions[ update_type ]();
		}
	}
	// ============================================================ //
	/// <summary>
	/// UpdateWait
	/// </summary>
	private void UpdateWait() {
		if( is_stop ) {
			// Reading the property fills m_particle_list, which the loop then uses directly; the
			// fx list below works the same way.
			if( particle_list != null ) {
				foreach( var item in m_particle_list ) {
					// 管理している親のパーティクルシステム、子のパーティクルシステムにもStopメッセージを送る
					item.Stop();
				}
			}
			if( rym_fx_list != null ) {
				foreach( var item in m_rym_fx_list ) {
					// rym_fxでは強制メソッドはない。
					item.LoopEnd = true;
				}
			}

			ChangeUpdate( UPDATE_TYPE.Stop );
		}
	}
	// ============================================================ //
	/// <summary>
	/// UpdateStop
	/// </summary>
	private void UpdateStop() {
		// 子供が消えるの待つ。
		if( particle_list != null ) {
			foreach( var item in m_particle_list ) {
				// Any live particle or unfinished effect postpones destruction to a later frame.
				if( item.particleCount > 0 ) {
					return;
				}
			}
		}
		if( rym_fx_list != null ) {
			foreach( var item in m_rym_fx_list ) {
				if( item.IsEnd() == false ) {
					return;
				}
			}
		}
		Destroy( gameObject );
		// None has no entry in updateFunctions, so Update does nothing from here on.
		ChangeUpdate( UPDATE_TYPE.None );
	}

	// ============================================================ //
	/// <summary>
	/// ChangeUpdate
	/// </summary>
	private void ChangeUpdate( UPDATE_TYPE type ) {
		if( update_type != type ){
			update_type = type;
		}
	}
}
