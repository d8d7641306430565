/*
 * One rank star whose sprite can change through a short effect. playEffect creates the effect
 * under the star, and on success defers the sprite swap to a Timer that Update ticks each frame.
 * Update also discards the effect once it reports IsEnd, which ends mp_is_busy, and clear cancels
 * both.
 */
using UnityEngine;

public class PvP_Star : INSMonoBehaviour
{
	private class Timer
	{
		public Timer( UISprite _sprite, string _sprite_name, float _time )
		{
			sprite = _sprite;
			sprite_name = _sprite_name;
			time = _time;
		}

		public bool update()
		{
			time -= Time.deltaTime;
			// Fires once, because Update drops the timer after a true return. A time of 0.5 at 60
			// frames per second swaps the sprite after about 30 frames.
			if( time <= 0f ) {
				sprite.spriteName = sprite_name;
				return true;
			}
			return false;
		}

		private UISprite sprite;
		private string sprite_name;
		private float time;
	}

	public UISprite mp_sprite {
		get { return m_sprite; }
	}

	// 演出中か
	public bool mp_is_busy {
		get { return m_effect != null && m_effect.IsEnd() == false; }
	}


	// エフェクトの破棄
	protected override void OnDestroy()
	{
		if( m_effect != null ) {
			GameObject.Destroy( m_effect );
			m_effect = null;
		}
		base.OnDestroy();
	}

	protected void Update()
	{
		// 星の切り替え時に、エフェクトブレンド終了に合わせてスプライトを変更する
		if( m_timer != null ) {
			if( m_timer.update() == true ) {
				m_timer = null;
			}
		}
		if( m_effect != null && m_effect.IsEnd() == true ) {
			GameObject.Destroy( m_effect );
			m_effect = null;
		}
	}

	public void clear()
	{
		// 既に存在　演出がかかった場合はタイマーをキャンセル
		m_timer = null;
		if( m_effect != null ) {
			GameObject.Destroy( m_effect );
			m_effect = null;
		}
	}

	// エフェクト再生
	public void playEffect( string effect_name, string sprite_name, float time )
	{
		TSingleton<EffectMgr>.Instance.create2D( effect_name, transform, 0f, delegate( GameObject effect ) {
			if( effect == null ) {
				// If no effect could be created the sprite changes at once, so the star still ends
				// in the requested state.
				m_sprite.spriteName = sprite_name;
			} else {
				m_effect = effect.GetComponent<weltador.zenderiaFX>();
				m_timer = new Timer( m_sprite, sprite_name, time );
			}
		} );
	}

	

	[SerializeField] private UISprite m_sprite = null;
	
	private Timer m_timer = null;
	private weltador.zenderiaFX m_effect = null;
}
