/*
 * Tints every UIWidget under this object by the public color. Each widget's original color is
 * saved once in Start and multiplied by the tint, and the result is re-applied each frame when it
 * differs.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetChildColorChange : INSMonoBehaviour
{
	public Color color = Color.white;

	bool update_widget_list = false;
	private List< WidgetInfo > widgetList = new List< WidgetInfo >();

	struct WidgetInfo
	{
		public UIWidget widget;
		public Color color;
	}

	// ============================================================ //
	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		updateWidgetList();
	}

	// ============================================================ //
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		for( int i = 0 ; i < widgetList.Count ; i++ ) {
			WidgetInfo info = widgetList[ i ];
			// Per channel: original (1, 0.5, 0.5, 1) times color (0.5, 1, 1, 0.8) gives (0.5, 0.5,
			// 0.5, 0.8).
			Color c = info.color * color;
			if( !Equals( info.widget.color , c ) ) {
				info.widget.color = c;
			}
		}
	}

	public void updateWidgetList( bool is_force = false ) {
		if( is_force == false ) {
			if( update_widget_list == true ) {
				return;
			}
		}
		else {
			// A forced rebuild first restores the saved originals, so the new snapshot stores
			// untinted colors and the tint is not applied twice.
			if( update_widget_list == true ) {
				foreach( var w in widgetList ) {
					w.widget.color = w.color;
				}
			}
		}

		var list = base.gameObject.GetComponentsInChildren< UIWidget >();
		widgetList.Clear();
		foreach( var w in list ) {
			WidgetInfo info = new WidgetInfo();
			info.widget = w;
			info.color = new Color( w.color.r , w.color.g , w.color.b , w.color.a );
			info.widget.color = new Color(
				info.color.r * color.r , info.color.g * color.g , info.color.b * color.b , info.color.a * color.a );

			widgetList.Add( info );
		}

		update_widget_list = true;
	}

	bool Equals( Color lhs , Color rhs ) {
		return ( lhs.r.Equals( rhs.r ) && lhs.g.Equals( rhs.g ) && lhs.b.Equals( rhs.b ) && lhs.a.Equals( rhs.a ) );
	}
}
