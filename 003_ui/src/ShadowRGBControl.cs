/*
 * Tints all mesh and skinned-mesh renderers under this object by writing a "_Color" override
 * through a MaterialPropertyBlock. base_color stores and applies a color, and map_color applies
 * base_color times another color without storing it. Start registers with a MapRGBControl found in
 * the scene, and OnDestroy releases it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowRGBControl : INSMonoBehaviour
{
	private List< Renderer > m_renderers = null;
	private List< Renderer > renderers {
		get {
			if( m_renderers == null ) {
				m_renderers = new List< Renderer >();
				var skin_list = this.gameObject.GetComponentsInChildren< SkinnedMeshRenderer >();
				if( skin_list != null ) {
					foreach( var skin in skin_list ) {
						// Contains keeps each renderer once; the list is built on first use and
						// never refreshed.
						if( m_renderers.Contains( skin ) == false ) {
							m_renderers.Add( skin );
						}
					}
				}
				var mesh_list = this.gameObject.GetComponentsInChildren< MeshRenderer >();
				if( mesh_list != null ) {
					foreach( var mesh in mesh_list ) {
						if( m_renderers.Contains( mesh ) == false ) {
							m_renderers.Add( mesh );
						}
					}
				}
			}
			return m_renderers;
		}
	}
	
	private MaterialPropertyBlock materialProperty;

	[SerializeField]
	private Color m_base_color = Color.white;
	public Color base_color {
		set { m_base_color = value; SetColor( m_base_color ); }
	}
	public Color map_color {
		set {
			// Works from the stored base per channel, so repeated calls do not compound: 0.25 grey
			// times (0.8, 0.4, 1, 1) gives (0.2, 0.1, 0.25, 1).
			Color base_color = new Color(
				m_base_color.r * value.r , m_base_color.g * value.g , m_base_color.b * value.b , m_base_color.a * value.a );
			SetColor( base_color );
		}
	}

	private MapRGBControl m_map_rgb_ctrl = null;
	private MapRGBControl map_rgb_ctrl {
		get {
			if( m_map_rgb_ctrl == null ) {
				m_map_rgb_ctrl = FindObjectOfType( typeof( MapRGBControl ) ) as MapRGBControl;
			}
			return m_map_rgb_ctrl;
		}
	}

	// ============================================================ //
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Replaces any serialized base color and applies it at once.
		base_color = new Color( 0.25f , 0.25f , 0.25f , 1.0f );
	}

	// ============================================================ //
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		if( map_rgb_ctrl != null ) {
			m_map_rgb_ctrl.EntryShadow( this );
		}
	}

	// ============================================================ //
	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		if( map_rgb_ctrl != null ) {
			m_map_rgb_ctrl.ReleaseShadow( this );
		}
		base.OnDestroy();
	}
	
	// ============================================================ //
	/// <summary>
	/// 色の設定
	/// </summary>
	void SetColor( Color color )
	{
		if( renderers != null ) {

			if( materialProperty == null ) {
				materialProperty = new MaterialPropertyBlock();
			}
			
			foreach( Renderer renderer in m_renderers )
			{
				// Cleared before each renderer so only "_Color" is sent; a property block
				// overrides values per renderer without changing shared materials.
				materialProperty.Clear();
				materialProperty.AddColor( "_Color" , color );
				renderer.SetPropertyBlock( materialProperty );
			}
		}
	}
}
