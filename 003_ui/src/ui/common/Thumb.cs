/*
 * A draggable handle used by ScrollBar and Slider. initialize records the starting local position
 * as origin and adds press and release message handlers and a box collider; while pressed, Update
 * moves the handle by each frame's input movement and calls the owner's callback. Owners place it
 * with setPos, which resets to the origin shifted by the fixed top offset and adds an offset along
 * the axis, read it back with getPos, and size it with calcSize.
 */
using UnityEngine;

namespace ui.common {
public class Thumb : INSMonoBehaviour {
	public enum DIR {
		H,
		V
	}
	
	//====================
	// 変数.
	//====================
	protected bool m_initialized = false;
	
	[SerializeField]
	protected float m_fixed_top;
	[SerializeField]
	protected float m_fixed_bottom;
	
	protected DIR m_dir;
	
	/// <summary>
	/// Local position at initialize; every position is measured from it, so initialize must run
	/// before the handle is placed.
	/// </summary>
	protected Vector3 m_o;
	
	protected bool m_is_press;
	protected BoxCollider m_collider;
	
	protected notifyThumbEventFunc m_move_func;
	
	//====================
	// プロパティ.
	//====================
	public bool is_press {
		get { return m_is_press ? true : false; }
	}

	//====================
	// 処理.
	//====================
	// 毎フレーム.
	private void Update() {
		if( isValid() == false ) return;

		if( m_is_press )
		{
			Vector3 _move = InputMgr.Instance.getMove( 0 );
			if( _move != Vector3.zero )
			{
				// Input movement is added on every axis, not only along the bar.
				transform.localPosition += _move;

				if( m_move_func != null ) {
					m_move_func( this );
				}
			}
		}
	}

	public bool initialize( DIR dir ){
		m_dir = dir;
		
		m_o = this.transform.localPosition;
		
		// input
		UIButtonMessage _sc = gameObject.AddComponent( typeof( UIButtonMessage ) ) as UIButtonMessage;
		_sc.target = this.gameObject;
		_sc.trigger = UIButtonMessage.Trigger.OnPress;
		_sc.functionName = "onPress";

		_sc = gameObject.AddComponent( typeof( UIButtonMessage ) ) as UIButtonMessage;
		_sc.target = this.gameObject;
		_sc.trigger = UIButtonMessage.Trigger.OnRelease;
		_sc.functionName = "onRelease";

		if( m_collider == null ) {
			m_collider = gameObject.GetComponent<BoxCollider>();
			if( m_collider == null ) {
				m_collider = gameObject.AddComponent<BoxCollider>();
			}

		}

		m_collider.center = new Vector3( 0, -0.5f, 0 );
		m_collider.size = Vector3.one;
		
		m_initialized = true;
		return true;
	}
	public void setNotifyEventFunc( notifyThumbEventFunc move_func )
	{
		m_move_func = move_func;
	}

	public void resetPos()
	{
		if( isValid() == false ) return;
		
		Vector3 _pos = m_o;
		if( isDirH() ) {
			_pos.x = _pos.x - m_fixed_top;
		}else{
			// Vertical bars grow downward, so the fixed top offset raises the start and setPos
			// receives a negative offset.
			_pos.y = _pos.y + m_fixed_top;
		}
		transform.localPosition = _pos;
	}
	public void setPos( float position )
	{
		resetPos();

		Vector3 _pos = transform.localPosition;
		if( isDirH() ) {
			_pos.x = _pos.x + position;
		}else{
			_pos.y = _pos.y + position;
		}
		transform.localPosition = _pos;
	}
	public void setPos( Vector2 size , float per )
	{
		if( isDirH() ) {
			setPos( size.x * per );
		}else{
			setPos( -( size.y * per ) );
		}
	}
	public float getPos()
	{
		Vector3 _pos = transform.localPosition - m_o;
		// Inverse of setPos; e.g. vertical, fixed top 2, placed at 30 puts y at origin minus 28,
		// which gives back -(-28 - 2) = 30.
		return isDirH() ? ( _pos.x + m_fixed_top ) : -( _pos.y + -m_fixed_top );
	}
	public void calcSize( Vector2 size , float range , float page )
	{
		Vector3 _scale = this.transform.localScale;
		float _base = isDirH() ? size.x : size.y;
		// Length is base size times page over range plus both fixed ends; e.g. size 200, page 25
		// of 100, ends 4 and 4 gives 58.
		float _per = (range == 0.0f) ? 0.0f : page / range;
		float _size = _base * _per;
		if( isDirH() ) {
			_scale.x = m_fixed_top + _size + m_fixed_bottom;
		}else{
			_scale.y = m_fixed_top + _size + m_fixed_bottom;
		}
		this.transform.localScale = _scale;
	}
	
	public bool isValid(){
		return m_initialized ? true : false;
	}
	public bool isDirH(){
		return ( m_dir == DIR.H ) ? true : false;
	}
	public bool isDirV(){
		return ( m_dir == DIR.V ) ? true : false;
	}

	/// <summary>
	/// Called by name through the UIButtonMessage components added in initialize.
	/// </summary>
	public virtual void onPress() {
		m_is_press = true;
	}

	public virtual void onRelease() {
		m_is_press = false;
	}

	//====================
	// デリゲート
	//====================
	public delegate void notifyThumbEventFunc ( Thumb thumb );
	

}

}
