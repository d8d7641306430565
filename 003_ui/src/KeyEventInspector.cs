/*
 * Fires timed key events that play or stop sound effects as a clock advances. The clock is either
 * the current frame of a weltador.zenderiaFX on the same object, read each update and divided by
 * 60, or accumulated delta time wrapped by an optional loop time. Each update walks the events
 * whose time falls between the previous and new clock value, handling a wrap back to the loop
 * start, then prunes finished sounds. Sounds still tracked are released on destroy when
 * auto-release is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KeyEventInspector : INSMonoBehaviour
{
	public enum FLAG
	{
		PAUSE = 0x01,
		AUTORELEASE = 0x02,
	}

	float m_current_time = 0f;
	float m_end_time = 0f;
	float m_loop_time = 0f;
	float m_loop_top_time = 0f;
	float m_loop_last_time = 0f;
	uint m_flags = 0;
	List<KeyEvent> m_keyevent_list = new List<KeyEvent>();
	weltador.zenderiaFX m_rymfx = null;
	List<SoundDataBase> m_se_list = new List<SoundDataBase>();

	void Start()
	{
		m_rymfx = GetComponent<weltador.zenderiaFX>();
		m_end_time = 0f;
		m_loop_top_time = 0f;
		m_loop_last_time = 0f;
		
		if( m_rymfx != null )
		{
			// Frame numbers are turned into seconds at 60 frames per second, the same scale update
			// uses for the current frame.
			m_end_time = m_rymfx.GetEndFrame() / 60f;
			m_loop_top_time = m_rymfx.GetLoopTopFrame() / 60f;
			m_loop_last_time = m_rymfx.GetLoopLastFrame() / 60f;
		}
	}

	void Update()
	{
		if( isPause() ) return;

		update( Time.deltaTime );
	}
	
	protected override void OnDestroy()
	{
		if( isAutoRelease() )
		{
			while( m_se_list.Count > 0 )
			{
				SoundDataBase se = m_se_list[0];
				if( se != null ) se.release();
				m_se_list.RemoveAt( 0 );
			}
		}
		base.OnDestroy();
	}

	public void update( float t )
	{
		float start_time = m_current_time;
		bool is_recursive = false;
		
		if( m_rymfx != null )
		{
			setCurrentTime( m_rymfx.GetCurFrame() / 60f );
			// The clock went backwards while the effect loops and start_time + t is still before
			// the end. If the step reached the loop's last frame it wrapped, so events up to the
			// loop end and then from the loop top are fired; otherwise it jumped back and the
			// skipped span fires nothing.
			if( m_rymfx.IsLoop() && m_current_time < start_time && start_time+t < m_end_time )
			{
				if(start_time+t >= m_loop_last_time )
				{
					is_recursive = true;
				}
				else
				{
					start_time = m_current_time;
				}
			}
		}
		else
		{
			setCurrentTime( m_current_time+t );
		}

		if( m_keyevent_list.Count > 0 && m_current_time != start_time )
		{
			int event_index = getEventIndex( start_time );
			if( is_recursive && event_index >= m_keyevent_list.Count )
			{
				start_time = m_loop_top_time;
				event_index = getEventIndex( start_time );
				is_recursive = false;
			}
			// Example without an effect or loop: clock 1.0 to 1.5 with events at 1.2, 1.4 and 2.0
			// fires 1.2 and 1.4, then 2.0 is out of range, so start_time becomes 1.5 and the loop
			// ends.
			while( m_current_time != start_time )
			{
				if( event_index < m_keyevent_list.Count )
				{
					KeyEvent keyevent = m_keyevent_list[event_index];
					float end_time = m_current_time;
					if( m_current_time < start_time )
					{
						if( is_recursive )
						{
							end_time = m_loop_last_time;
						}
						else
						{
							end_time = m_loop_time;
						}
					}
					if( start_time <= keyevent.time && keyevent.time < end_time )
					{
						execKeyEvent( keyevent );
						start_time = keyevent.time;
						event_index++;
						if( is_recursive && event_index >= m_keyevent_list.Count )
						{
							start_time = m_loop_top_time;
							event_index = getEventIndex( start_time );
							is_recursive = false;
						}
					}
					else
					{
						if( is_recursive )
						{
							start_time = m_loop_top_time;
							event_index = getEventIndex( start_time );
							is_recursive = false;
						}
						else
						{
							start_time = end_time;
						}
					}
				}
				else if( m_loop_time != 0f )
				{
					if( m_current_time >= start_time )
					{
						start_time = m_current_time;
					}
					else
					{
						// Events ran out before a wrapped clock, so start shifts below zero and
						// the list is rescanned. With loop time 2, clock 1.9 to 0.2 and an event
						// at 0.1, start becomes -0.1 and 0.1 fires.
						start_time -= m_loop_time;
						event_index = 0;
					}
				}
				else
				{
					start_time = m_current_time;
				}
			}
		}
		
		for(int i=0;i<m_se_list.Count;)
		{
			if( m_se_list[i] == null || m_se_list[i].isEnd() )
			{
				m_se_list.RemoveAt(i);
				continue;
			}
			i++;
		}
	}

	public void setCurrentTime( float time )
	{
		m_current_time = time;
		if(m_current_time < 0) m_current_time = 0f;
		if( m_loop_time != 0f )
		{
			while( m_current_time > m_loop_time )
			{
				m_current_time -= m_loop_time;
			}
		}
	}
	
	public void setLoopTime( float time )
	{
		m_loop_time = time;
	}
	
	public void addKeyEvent( KeyEvent keyevent )
	{
		m_keyevent_list.Add(keyevent);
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
	
	public void autoRelease( bool b )
	{
		if ( b )
		{
			Global.setFlags(ref m_flags, (uint)FLAG.AUTORELEASE, (uint)FLAG.AUTORELEASE);
		}
		else
		{
			Global.setFlags(ref m_flags, 0, (uint)FLAG.AUTORELEASE);
		}
	}
	
	public bool isPause()
	{
		return (m_flags & (uint)FLAG.PAUSE) == 0 ? false : true;
	}
	
	public bool isAutoRelease()
	{
		return (m_flags & (uint)FLAG.AUTORELEASE) == 0 ? false : true;
	}
	
	void execKeyEvent( KeyEvent keyevent )
	{
		switch( keyevent.type )
		{
		case KeyEvent.TYPE.SE_PLAY:
			m_se_list.Add( Sound.onShotSE( keyevent.param_list[0], 1f ) );
			break;
		case KeyEvent.TYPE.SE_STOP:
			SoundDataBase se = m_se_list.FirstOrDefault( item => item.id == keyevent.param_list[0] );
			if( se != null )
			{
				se.release();
				m_se_list.Remove( se );
			}
			break;
		}
	}
	
	/// <summary>
	/// Counts the events earlier than time, which is the index to resume from only while events are
	/// kept in ascending time order; addKeyEvent appends as given.
	/// </summary>
	int getEventIndex( float time )
	{
		int index = 0;
		for(int i=0;i<m_keyevent_list.Count;i++)
		{
			KeyEvent keyevent = m_keyevent_list[i];
			if( time <= keyevent.time ) break;
			index++;
		}
		return index;
	}
}
