/*
 * A scroll bar whose thumb stands for a visible page within a min to max range. setRange, setPage
 * and setValue chain in that order, each clamping its own value and passing on, so the page never
 * exceeds the range and the value stays between min and max minus page; the last step moves the
 * thumb and, if asked, calls the registered callback. Dragging the thumb calls back into
 * notifyThumbEventFunc, which turns its position into a value.
 */
using UnityEngine;

namespace ui.common {
public class ScrollBar : INSMonoBehaviour{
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

	/// <summary>
	/// Visible part of the range; it sets the thumb length and lowers the highest reachable value.
	/// </summary>
	[SerializeField]
	protected float m_page;

	[SerializeField]
	protected UISprite m_scroll_base;
	protected float m_val = 0;

	protected Thumb m_thumb;
	protected notifyScrollBarEventFunc m_func;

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
	public float page {
		get { return m_page; }
	}
	public float scroll_range {
		get { return range - page; }
	}
	public float val {
		get { return m_val; }
	}
	public float per {
		// Fraction of the range at the current value; e.g. min 0, max 100, val 25 gives 0.25, and
		// a zero range gives 0.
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
		// Expects a Thumb child; Awake runs this so the thumb is ready before setRange sizes and
		// places it.
		m_thumb = GetComponentInChildren<Thumb>();
		m_thumb.initialize( isDirH() ? Thumb.DIR.H : Thumb.DIR.V);
		m_thumb.setNotifyEventFunc( notifyThumbEventFunc );
		
		// Reapplies the serialized range so page and value are clamped and the thumb sized and
		// placed.
		setRange( m_min, m_max, false );

		m_initialized = true;
		return true;
	}

	public void setNotifyEventFunc( notifyScrollBarEventFunc func )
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

	public void addSize( Vector2 add_size )
	{
		Vector2 temp_size = m_size + add_size;
		setSize(temp_size);
		// The base sprite is grown by scale, by the same amounts added to size.
		if(m_scroll_base != null){
			Vector3 scale = m_scroll_base.transform.localScale;
			scale.x = scale.x + add_size.x;
			scale.y = scale.y + add_size.y;
			
			m_scroll_base.transform.localScale = scale;
		}
	}

	public void setRange( float min, float max, bool notify = false )
	{
		m_min = min;
		m_max = max;
		// A reversed pair collapses to an empty range at min; e.g. (10, 5) becomes (10, 10).
		if( m_min > m_max ) m_max = m_min;

		setPage( m_page, notify );
	}
	public void setPage( float page, bool notify = false )
	{
		// e.g. range 100 with page 150 keeps 100.
		m_page = Mathf.Clamp( page, 0.0f, range );

		if( m_thumb != null && m_thumb.isValid() ) {
			m_thumb.calcSize( size, range, this.page );
		}

		setValue( m_val, notify );
	}
	public void setValue( float val, bool notify = false )
	{
		// The upper bound keeps the page ending at max; e.g. min 0, max 100, page 30 limits the
		// value to 70.
		m_val = Mathf.Clamp( val, m_min, ( m_max - m_page ) );
		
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
			// Thumb offset over bar length gives the fraction, which is scaled by range and
			// clamped by setValue.
			per = m_thumb.getPos() / size.x;
		}else{
			per = m_thumb.getPos() / size.y;
		}

		setValue( range * per, true );
	}

	//====================
	// デリゲート
	//====================
	public delegate void notifyScrollBarEventFunc ( ScrollBar scrollbar );

}

}
