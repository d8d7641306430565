/*
 * Each fixed step copies the RGB of this object's TweenColor, or else of its UIWidget, onto every
 * renderer material and UIWidget in the hierarchy, keeping each target's own alpha. Removes itself
 * if neither source exists.
 */
using UnityEngine;

public class RGBRecursion : INSMonoBehaviour
{
	private TweenColor m_tween = null;
	private UIWidget   m_widget = null;

	// ============================================================//
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		m_tween = GetComponent< TweenColor >();
		m_widget = GetComponent< UIWidget >();
	}

	// ============================================================//
	/// <summary>
	/// FixedUpdate
	/// </summary>
	void FixedUpdate()
	{
		if( m_tween == null && m_widget == null ) {
			Dbg.Log( "ColorRecursion : not found! tween or widget" );
			Destroy( this );
			return;
		}

		// The tween wins when both exist; Unity's object truth test treats a destroyed TweenColor
		// as absent.
		Color c = ( m_tween ) ? m_tween.color : m_widget.color;
		apply( this.gameObject , c );
	}

	void apply( GameObject obj , Color color )
	{
		if( obj == null ) {
			return;
		}

		if( obj.renderer != null ) {
			for( int i = 0 ; i < obj.renderer.materials.Length ; i++ ) {
				Material mat = obj.renderer.materials[ i ];

				mat.color = new Color(
					color.r , color.g , color.b , mat.color.a );
			}
		}
		UIWidget[] ws = obj.GetComponents< UIWidget >();
		for( int i = 0 ; i < ws.Length ; i++ ) {
			ws[ i ].color = new Color(
				color.r , color.g , color.b , ws[ i ].alpha );
		}

		// Recursion always covers every descendant.
		for( int i = 0 ; i < obj.transform.childCount ; i++ ) {
			apply( obj.transform.GetChild( i ).gameObject , color );
		}
	}
}
