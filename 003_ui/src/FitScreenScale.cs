/*
 * Scales this object's x and y by the UI camera's orthographic size, keeping the z scale; for
 * example a starting scale of 1 with size 1.2 becomes 1.2.
 */
using UnityEngine;

/// <summary>
/// スクリーンの比率によってスケールが合わなくなる場合に対応するスクリプト.
/// </summary>
public class FitScreenScale : INSMonoBehaviour
{
	UICamera m_ui_camera;
	UICamera ui_camera
	{
		get
		{
			if (null == m_ui_camera)
			{
				m_ui_camera = FindObjectOfType(typeof(UICamera)) as UICamera;
			}
			return m_ui_camera;
		}
	}

	Camera m_ui_camera_camera;
	Camera ui_camera_camera
	{
		get
		{
			if ((null == m_ui_camera_camera) && (null != ui_camera))
			{
				m_ui_camera_camera = m_ui_camera.GetComponent<Camera>();
			}
			return m_ui_camera_camera;
		}
	}

	Vector2 base_size = Vector2.zero;

	void Awake()
	{
		// The starting scale is captured once, so repeated updateScale calls multiply from it
		// instead of compounding.
		base_size = new Vector2(transform.localScale.x, transform.localScale.y);
	}

	// Use this for initialization
	void Start ()
	{
		updateScale();
	}
	
	/// <summary>
	/// カメラのorthographicSizeの値によってスケールを調整する
	/// </summary>
	public void updateScale()
	{
		// Without a UICamera in the scene the scale is left unchanged.
		if (null != ui_camera_camera)
		{
			transform.localScale = new Vector3(base_size.x * m_ui_camera_camera.orthographicSize,
											 base_size.y * m_ui_camera_camera.orthographicSize,
											 transform.localScale.z);
		}
	}
}
