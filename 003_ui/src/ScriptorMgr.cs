/*
 * Runs the script system as a singleton. It holds one global scriptor loaded from the global
 * script path, plus a list of scriptors created on request. initialize must run before update does
 * anything; it loads and starts the global script and writes the screen sizes into it. Each update
 * advances the global scriptor, then walks the list, releasing and removing entries that are
 * invalid and not awaiting an async load, or that have ended with auto-destroy set. Pause stops
 * all updating, skip is pushed to every listed scriptor, and clear or a scene change releases the
 * list while the global scriptor lasts until release.
 */
using System.Collections.Generic;

public class ScriptorMgr : TSingleton<ScriptorMgr>
{
	public enum FLAG
	{
		PAUSE		= 1 << 0,
	};
	
	private		static readonly string	GLOBAL_SCRIPTOR_FILE_PATH	= "script/global";
	private		bool			m_initialized	= false;
	private		ScriptorBase		m_g_scriptor	= null;
	private		int			m_flags		= 0;
	private		bool			m_invalid_skip	= false;

	private		List<ScriptorBase>	m_scriptor_list	= new List<ScriptorBase>();

	public		ScriptorBase		g_scriptor
	{
		get
		{
			return m_g_scriptor;
		}
	}

	#region initialize
	public bool initialize()
	{
		// Repeat calls do nothing and still return true; the method never reports failure.
		if( m_initialized ) return true;

		m_g_scriptor = new ScriptorBase();
		m_g_scriptor.setName( GLOBAL_SCRIPTOR_FILE_PATH );
		// The global scriptor is kept even if the CSV fails to load; it is just not started, and
		// the global values are still written to it.
		if( m_g_scriptor.loadCSV( GLOBAL_SCRIPTOR_FILE_PATH, null ) )
		{
			m_g_scriptor.start( true );
		}
		setGlobalValues();

		m_initialized = true;
		return true;
	}

	public void release()
	{
		if( m_g_scriptor != null )
		{
			m_g_scriptor.release();
			m_g_scriptor = null;
		}
		
		clear();
		TSingleton<ScriptorMgr>.delete();
	}

	public void setGlobalValues()
	{
		if( m_g_scriptor == null ) return;
		// 画面サイズ
		m_g_scriptor.setValue( "G_SCREEN_W",		new ScriptorVariableFloat( Global.SCREEN_W ) );
		m_g_scriptor.setValue( "G_SCREEN_H",		new ScriptorVariableFloat( Global.SCREEN_H ) );
		m_g_scriptor.setValue( "G_UISCREEN_W",	    new ScriptorVariableFloat( Global.UISCREEN_W ) );
		m_g_scriptor.setValue( "G_UISCREEN_H",	    new ScriptorVariableFloat( Global.UISCREEN_H ) );
	}
	#endregion

	public void update( float elapsed_time , float real_elapsed_time )
	{
		if( !m_initialized ) return;

		// ポーズ時は更新しない
		if( isPause() ) return;

		m_g_scriptor.update( real_elapsed_time );
		
		// The index moves on only when an entry is kept, because RemoveAt shifts the next entry
		// into slot i.
		for( int i = 0; i < m_scriptor_list.Count; )
		{
			ScriptorBase scriptor = m_scriptor_list[ i ];
			if( ( ( !scriptor.isValid() ) && ( !scriptor.isWaitAsyncLoad() ) ) ||
				( ( scriptor.isEnd() ) && ( scriptor.isAutoDestroy() ) ) )
			{
				scriptor.release();
				m_scriptor_list.RemoveAt( i );
				continue;
			}

			scriptor.update( real_elapsed_time );
			++i;
		}
	}

	public void clear()
	{
		while( m_scriptor_list.Count > 0 )
		{
			ScriptorBase scriptor = m_scriptor_list[ 0 ];
			scriptor.release();
			m_scriptor_list.RemoveAt( 0 );
		}
	}

	public Scriptor createScriptor( string name )
	{
		return createScriptor<Scriptor>( name );
	}

	public T createScriptor<T>( string name ) where T : ScriptorBase , new()
	{
		T scriptor = new T();
		scriptor.clear();
		scriptor.setName( name );
		scriptor.autoDestroy( true );		// リストから管理されてるのでオートで削除する
		m_scriptor_list.Add( scriptor );
		return scriptor;
	}
	
	public void removeScriptor( ScriptorBase scriptor )
	{
		// Removes the entry without calling release, so the manager no longer updates or releases
		// it and the caller must release it.
		m_scriptor_list.Remove( scriptor );
	}

	public void pause( bool b )
	{
		if( b )	m_flags |= (int)FLAG.PAUSE;
		else	m_flags &= ~(int)FLAG.PAUSE;
	}

	public void skip( bool b )
	{
		if( isInvalidSkip() ) return;
		for( int i = 0; i < m_scriptor_list.Count; ++ i )
		{
			ScriptorBase scriptor = m_scriptor_list[ i ];
			scriptor.skip( b );
			// A zero-time update applies the new skip state at once without advancing script time.
			scriptor.update( 0.0f );
		}
	}

	public void setInvalidSkip( bool b )
	{
		if( b == m_invalid_skip ) return;
		m_invalid_skip = b;
		// Turning skip-blocking on also clears any skip already set on the listed scriptors.
		if( isInvalidSkip() )
		{
			for( int i = 0; i < m_scriptor_list.Count; ++ i )
			{
				ScriptorBase scriptor = m_scriptor_list[ i ];
				scriptor.skip( false );
			}
		}
	}

	public bool isPause()
	{
		return ( ( m_flags & (int)FLAG.PAUSE ) != 0 ) ? true : false;
	}

	public bool isInvalidSkip()
	{
		return ( ( m_invalid_skip ) ) ? true : false;
	}

	public void notifyChangeScene()
	{
		clear();

	}
}
