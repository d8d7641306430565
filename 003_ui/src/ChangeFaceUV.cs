/*
 * Switches a character's facial expression by shifting the main texture offset of its eye material
 * across a 2 by 2 atlas. The eye material is looked up once and cached: first the face material of
 * a ChrModel in the children, otherwise the first material whose name contains "eye" on the
 * SkinnedMeshRenderer of a node whose name contains "base".
 */
using UnityEngine;
using System.Linq;
using chr;

public class ChangeFaceUV : INSMonoBehaviour
{
	private const string head_string = "base";
	private const string eye_string = "eye";

	//アトラス情報
	private const int uv_x_num = 2;//表情アトラス横サイズ
	private const int uv_y_num = 2;//表情アトラス縦サイズ
	private const float uv_x_ratio = 0.5f;//アトラス横移動量(UV比率)
	private const float uv_y_ratio = -0.5f;//アトラス縦移動量(UV比率)

	private ModelNodeList m_model_nodelist = null;
	private Material m_eye_material = null;
    
	public ModelNodeList model_nodelist
	{
		get
		{
			if( m_model_nodelist == null )
			{
				m_model_nodelist = gameObject.GetComponentInChildren<ModelNodeList>();
				if( m_model_nodelist == null )
				{
					// Reading this property adds a ModelNodeList to the object when none exists in
					// its children.
					m_model_nodelist = gameObject.AddComponent<ModelNodeList>();
				}
			}
			return m_model_nodelist;
		}
	}
	public Material eye_material
	{
		get
		{
			if( m_eye_material == null )
			{
				ChrModel chr = gameObject.GetComponentInChildren<ChrModel>();

                if (chr != null)
                {
                    m_eye_material = chr.GetFaceMaterial();
                    return m_eye_material;
                }
				if( model_nodelist == null ) return null;
				
				Transform trns = model_nodelist.GetNodeTransformContains(head_string);
				if( trns == null ) return null;

				SkinnedMeshRenderer renderer = trns.gameObject.GetComponent<SkinnedMeshRenderer>();
				if( renderer == null ) return null;
				if( renderer.materials == null ) return null;
				if( renderer.materials.Length <= 0 ) return null;
				
				int i;
				for( i = 0; i < renderer.materials.Length; i++ )
				{
					if( renderer.materials[i].name.Contains(eye_string) )
					{
						m_eye_material = renderer.materials[i];
						break;
					}
				}
			}
			return m_eye_material;
		}
	}

	public bool ChangeUV( int no )
	{
		Material mat = eye_material;
		if( mat == null ) return false;

		// Column is no % 2 and row is (no / 2) % 2; no = 3 gives offset (0.5, -0.5), and no = 5
		// wraps to (0.5, 0).
		Vector2 uv = new Vector2( uv_x_ratio * (no % uv_x_num), uv_y_ratio * (no/uv_x_num % uv_y_num) );
		mat.SetTextureOffset( "_MainTex", uv );

		return true;
	}
}
