/*
 * Sends the camera's field of view and its distance to this object into the materials below it.
 * Start registers with a CameraFOVConvertAspect found in the scene, OnDestroy releases through the
 * cached reference, and SetOutline writes both values as shader floats.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToonOutlineControl : INSMonoBehaviour
{
	private CameraFOVConvertAspect m_camera_fov = null;
	private CameraFOVConvertAspect camera_fov {
		get {
			if( m_camera_fov == null ) {
				m_camera_fov = FindObjectOfType< CameraFOVConvertAspect >();
			}
			return m_camera_fov;
		}
	}

	private List< Material > m_materials = null;
	private List< Material > materials {
		get {
			if( m_materials == null ) {
				List< Material > materials = new List< Material >();
				for( int i = 0 , max = base.gameObject.transform.childCount ; i < max ; i++ ) {
					Transform child = base.gameObject.transform.GetChild( i );
					// Mesh renderers under direct children whose name contains "shadow"
					// (case-sensitive) are skipped, and the object's own MeshRenderer is not read;
					// skinned renderers come from the whole hierarchy without this filter.
					if( child.name.Contains( "shadow" ) == true ) {
						continue;
					}
					var mesh_list = child.GetComponentsInChildren< MeshRenderer >();
					if( mesh_list != null && mesh_list.Length > 0 ) {
						foreach( var mesh in mesh_list ) {
							foreach( var material in mesh.materials ) {
								if( materials.Contains( material ) == false ) {
									materials.Add( material );
								}
							}
						}
					}
				}

				var skins = GetComponentsInChildren< SkinnedMeshRenderer >();
				if( skins != null && skins.Length > 0 ) {
					foreach( var skin in skins ) {
						foreach( var material in skin.materials ) {
							if( materials.Contains( material ) == false ) {
								materials.Add( material );
							}
						}
					}
				}

				// Cached only when non-empty, so an object without materials searches again on
				// every call.
				if( materials.Count > 0 ) {
					m_materials = materials;
				}
			}
			return m_materials;
		}
	}

	// ============================================================ //
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		if( camera_fov != null ) {
			m_camera_fov.EntryToonOutlineControl( this );
		}
	}

	// ============================================================ //
	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		if( m_camera_fov != null ) {
			m_camera_fov.ReleaseToonOutlineControl( this );
		}
		base.OnDestroy();
	}

	public void SetOutline( Camera cam ) {

		if( materials != null ) {

			float fov = cam.fieldOfView;
			float dst = Vector3.Distance( cam.gameObject.transform.position , this.transform.position );
			// Distance is capped at 10: 14.2 becomes 10, 6.5 stays.
			if( dst >= 10.0f ) {
				dst = 10.0f;
			}

			foreach( Material material in m_materials ) {
				material.SetFloat( "_CAMERA_FOV" , fov );
				material.SetFloat( "_CAMERA_DST" , dst );
			}
		}
	}
}
