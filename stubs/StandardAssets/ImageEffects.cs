// Stand-in for Unity's Standard Assets image effects (ImageEffectBase, MotionBlur): they keep their settings and draw nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	private Material m_Material;

	/// <summary>
	/// Made on first use from the effect's shader.
	/// </summary>
	protected Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(shader);
			}
			return m_Material;
		}
	}
}

public class MotionBlur : ImageEffectBase
{
	public float blurAmount = 0.8f;
}
