/*
 * A slider whose thumb marks one value between min and max. setRange orders the bounds and hands
 * the stored value to setValue, which clamps it, moves the thumb by its fraction of the range and
 * optionally calls the registered callback. Dragging the thumb calls notifyThumbEventFunc, which
 * converts the thumb's offset back into a value and notifies.
 */
using UnityEngine;

namespace ui.common {
public class Slider : INSMonoBehaviour{
	public enum DIR {
		H,
		V
	}
	
	//====================
	// 変数.
	//====================
	protected bool m_initialized = false;
	
	[SerializeField]
	protected Vector2 m_size;
	
	[SerializeField]
	protected DIR m_dir;
	
	[SerializeField]
	protected float m_min;
	
	[SerializeField]
	protected float m_max;
	
	protected float m_val = 0;
	
	protected Thumb m_thumb;
	protected notifySliderEventFunc m_func;
	
	//====================
	// プロパティ.
	//====================
	public Vector2 size {
		get { return m_size; }
	}
	public Thumb thumb {
		get { return m_thumb; }
	}
	public float min {
		get { return m_min; }
	}
	public float max {
		get { return m_max; }
	}
	public float range {
		get { return max - min; }
	}

	public float val {
		get { return m_val; }
	}
	public float per {
		get { return (range == 0.0f ) ? 0.0f : ( (val - min) / range); }
	}
	
	//====================
	// 処理.
	//====================
	// 初期化.
	private void Awake() {
		initialize();
	}
	public bool initialize()
	{
		// Expects a Thumb child; Awake runs this so the thumb exists before setRange places it.
		m_thumb = GetComponentInChildren<Thumb>();
		m_thumb.initialize( isDirH() ? Thumb.DIR.H : Thumb.DIR.V);
		m_thumb.setNotifyEventFunc( notifyThumbEventFunc );
		
		setRange( m_min, m_max, false );
		
		m_initialized = true;
		return true;
	}
	
	public void setNotifyEventFunc( notifySliderEventFunc func )
	{
		m_func = func;
	}
	
	
	public void setSize( Vector2 size )
	{
		m_size = size;
		if( m_size.x < 0 ) m_size.x = 0;
		if( m_size.y < 0 ) m_size.y = 0;
		calcThumb( false );
	}
	
	public void setRange( float min, float max, bool notify )
	{
		m_min = min;
		m_max = max;
		// A min above max collapses the range to that single value, so per becomes 0.
		if( m_min > m_max ) m_max = m_min;

		setValue( m_val, notify );
	}
	
	public void setValue( float val, bool notify )
	{
		// With no page to subtract, the value can reach max itself.
		m_val = Mathf.Clamp( val, m_min, m_max );
		
		calcThumb( notify );
	}
	
	public bool isValid()
	{
		if( m_initialized == false ) return false;
		if( m_thumb == null ) return false;
		if( m_thumb.isValid() == false ) return false;
		return true;
	}
	public bool isDirH()
	{
		return ( m_dir == DIR.H ) ? true : false;
	}
	public bool isDirV()
	{
		return ( m_dir == DIR.V ) ? true : false;
	}
	
	
	protected void calcThumb( bool notify )
	{
		if( m_thumb == null ) return;
		if( m_thumb.isValid() == false ) return;
		
		// The thumb is placed from its origin by per times the bar length along its axis.
		m_thumb.setPos( size, per );
		if( notify ) {
			if( m_func != null ) {
				m_func( this );
			}
		}
	}
	
	//====================
	// イベント.
	//====================
	public void notifyThumbEventFunc( Thumb thumb )
	{
		if( isValid() == false ) return;
		if( thumb != m_thumb ) return;
		
		float per = 0.0f;
		if( isDirH() ) {
			// Fraction of the bar's length along its axis that the thumb has moved from its start.
			per = m_thumb.getPos() / size.x;
		}else{
			per = m_thumb.getPos() / size.y;
		}
		
		// The value is min plus range times the fraction dragged, so with min 10, max 20 and the
		// thumb halfway it becomes 15.
		setValue( min + range * per, true );
	}

	//====================
	// デリゲート
	//====================
	public delegate void notifySliderEventFunc ( Slider slider );
	
}

}
