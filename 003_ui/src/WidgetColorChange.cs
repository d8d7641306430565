/*
 * Each frame overwrites the color of this object's UIWidget with the public color, replacing
 * changes made elsewhere; it does nothing without a widget.
 */
using UnityEngine;

/// <summary>
/// WidgetColorChange
/// </summary>
public class WidgetColorChange : INSMonoBehaviour {
	
	private UIWidget widget;
	public Color color = Color.white;
	
	// ============================================================ //
	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		widget = base.gameObject.GetComponent<UIWidget>();
	}
	
	// ============================================================ //
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if( widget != null ) {
			widget.color = color;
		}
	}
}
