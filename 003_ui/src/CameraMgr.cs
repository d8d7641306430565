using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カメラ管理: the main camera and the named camera controls that move it; the active control is
/// updated every frame by App.
/// </summary>
public class CameraMgr : TSingleton<CameraMgr>
{
	/// <summary>
	/// The scene's main camera.
	/// </summary>
	public class MainCamera
	{
		public Camera mp_camera { get; private set; }

		public MainCamera(Camera camera)
		{
			mp_camera = camera;
		}

		public void lookAtTargetPos(Vector3 target_pos)
		{
			if(mp_camera == null) return;
			mp_camera.transform.LookAt(target_pos);
		}
	}

	private Dictionary<string, CameraControlBase> m_camera_controls = new Dictionary<string, CameraControlBase>();

	public MainCamera mp_main_camera { get; private set; }
	public CameraControlBase mp_active_camera_control { get; private set; }

	public void initialize()
	{
		m_camera_controls.Clear();
		mp_active_camera_control = null;
		mp_main_camera = new MainCamera(Camera.main);
	}

	public void release()
	{
		m_camera_controls.Clear();
		mp_active_camera_control = null;
		mp_main_camera = null;

		// 自身の開放: the next battle registers its camera controls on a new instance.
		TSingleton<CameraMgr>.delete();
	}

	public void update(float elapsed_time, float real_elapsed_time)
	{
		if(mp_active_camera_control != null) {
			mp_active_camera_control.update(elapsed_time, real_elapsed_time);
		}
	}

	public void addCameraControl(string name, CameraControlBase control)
	{
		control.initialize(name);
		m_camera_controls[name] = control;
	}

	// An unknown name leaves the active control as it was.
	public void setCameraControl(string name)
	{
		CameraControlBase control;
		if(m_camera_controls.TryGetValue(name, out control)) {
			mp_active_camera_control = control;
		}
	}
}
