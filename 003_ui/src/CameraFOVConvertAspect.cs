/*
 * Adjusts the camera's field of view to the current screen aspect relative to a base aspect. The
 * value is reapplied before every cull, and after each change the camera is handed to the
 * registered ToonOutlineControl objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFOVConvertAspect : INSMonoBehaviour 
{
	//FOV指定
	public float field_of_view = 45.0f;

	//基準アスペクト比
	public Vector2 base_aspect = new Vector2(4.0f, 3.0f);

	//登録されているToonControler
	private List<ToonOutlineControl> toon_control_list = new List<ToonOutlineControl>();


	//カメラ
	private Camera m_convert_camera;
	//カメラ
	protected Camera convert_camera
	{
		get
		{
			if(m_convert_camera == null)
			{
				m_convert_camera = GetComponent<Camera>();
			}
			return m_convert_camera;
		}
	}

	//変換されたカメラのFOV
	protected float convert_field_of_view
	{
		get
		{	
			//0割対策
			float gscaleW = Screen.width * base_aspect.y;
			float gscaleH = Screen.height * base_aspect.x;
			if(0.0f < gscaleW * gscaleH)
			{
				// Example: base 4:3 on 1920x1080 gives 1920*3 = 5760 and 1080*4 = 4320, so 45
				// becomes 45*4320/5760 = 33.75; on a 4:3 screen the ratio is 1 and the value is
				// unchanged. The product check returns the raw value when either screen side is
				// zero.
				return field_of_view * gscaleH / gscaleW;
			}
			return field_of_view;
		}
	}

	//FOVの設定
	public void SetFieldOfView(float fov)
	{
		field_of_view = fov;
		UpdateFieldOfView();
	}

	//ToonOutlineControlを登録
	public void EntryToonOutlineControl(ToonOutlineControl control)
	{
		// Null and duplicate entries are ignored, so each control gets one SetOutline per update.
		if(control != null && !toon_control_list.Contains(control))
		{
			toon_control_list.Add(control);
		}
	}
	
	//ToonOutlineControlを開放
	public void ReleaseToonOutlineControl(ToonOutlineControl control)
	{
		if(control != null && toon_control_list.Contains(control))
		{
			toon_control_list.Remove(control);
		}
	}

	void Start()
	{
		UpdateFieldOfView();
	}
	
	//カメラの描画直前に変更を行う
	void OnPreCull()
	{
		//随時変更を見るのでこうする
		UpdateFieldOfView();

	}
	
	//FOVの更新
	void UpdateFieldOfView()
	{	
		if(convert_camera != null)
		{
			m_convert_camera.fieldOfView = convert_field_of_view;
			
			foreach(ToonOutlineControl control in toon_control_list)
			{
				control.SetOutline(m_convert_camera);
			}
		}
	}
}
