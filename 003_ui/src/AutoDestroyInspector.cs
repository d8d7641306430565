/*
 * Destroys its GameObject once a countdown runs out or, when time is not positive, once none of
 * the particle systems found under it in Awake is looping, playing or paused. Update drives update
 * with frame time unless paused; update is public so callers can also advance it by hand.
 */
using UnityEngine;

public class AutoDestroyInspector : INSMonoBehaviour
{
	public enum FLAG
	{
		PAUSE = 0x01,
	}
	
	public float time = 0f;//0ならParticleの再生終了時に自動的にDestroy

	float m_current_time = 0f;
	ParticleSystem[] m_pss = null;
	
	uint m_flags = 0;

	void Awake()
	{
		m_pss = GetComponentsInChildren<ParticleSystem>();
	}
	
	void Update()
	{
		if( isPause() ) return;
		
		update( Time.deltaTime );
	}

	public void update( float t )
	{
		if( !enabled ) return;

		bool is_destroy = true;
		m_current_time += t;
		if( time > 0f )
		{
			if( m_current_time < time ) is_destroy = false;
		}
		else {
			// With no particle systems at all, is_destroy stays true and the object is destroyed
			// on the first update.
			if(m_pss.Length>0) {
				for( int i = 0; i < m_pss.Length; i++ )
				{
					ParticleSystem ps = m_pss[i];
					if( ps.loop )
					{
						is_destroy = false;
						break;
					}
					if( ps.isPlaying || ps.isPaused )
					{
						is_destroy = false;
						break;
					}
				}
			}
		}
		if( is_destroy )
		{
			Destroy(gameObject);
		}
	}

    public void pause( bool b )
    {
        if ( b )
        {
            Global.setFlags(ref m_flags, (uint)FLAG.PAUSE, (uint)FLAG.PAUSE);
        }
        else
        {
            Global.setFlags(ref m_flags, 0, (uint)FLAG.PAUSE);
        }
    }

    public bool isPause()
    {
        return (m_flags & (uint)FLAG.PAUSE) == 0 ? false : true;
    }
}
