/*
 * Keeps named camera points and moves the main camera between them. loadCameraPoint reads a file
 * and stores its point under a name once the load has finished. moveCameraPoint either places the
 * camera at once or records a timed move from the camera's current state. update then steps that
 * move each frame through setCameraPoint. A name is only found after its load callback has run, so
 * a move asked for earlier does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the camera controls CameraMgr holds: named camera points (loaded from text files, one
/// line "camera x,y,z,target x,y,z[,field of view]") and moving the main camera between them.
/// </summary>
public class CameraControlBase
{
	public class Point
	{
		public Vector3 camera_position;
		public Vector3 target_position;
		public float field_of_view;
	}

	protected Dictionary<string, Point> m_points = new Dictionary<string, Point>();
	// 移動先 (null while not moving)
	protected Point m_move_point;
	protected Point m_move_start;
	protected float m_move_time;
	protected float m_move_elapsed;

	public string mp_name { get; private set; }

	public virtual void initialize(string name)
	{
		mp_name = name;
		m_points.Clear();
		m_move_point = null;
	}

	public virtual void update(float elapsed_time, float real_elapsed_time)
	{
		if(m_move_point == null) return;

		m_move_elapsed += elapsed_time;
		// The move snaps to its end point once the time is used up, so the last frame lands
		// exactly on the target. It also snaps when the move has no start, because no main camera
		// existed when the move began.
		if(m_move_elapsed >= m_move_time || m_move_start == null) {
			Point end_point = m_move_point;
			m_move_point = null;
			setCameraPoint(end_point);
			return;
		}
		// Here elapsed is below time, so rate is under 1. For example, time 2.0 and elapsed 0.5
		// give 0.25: the camera is a quarter of the way from start to end.
		float rate = m_move_elapsed / m_move_time;
		Point point = new Point();
		point.camera_position = Vector3.Lerp(m_move_start.camera_position, m_move_point.camera_position, rate);
		point.target_position = Vector3.Lerp(m_move_start.target_position, m_move_point.target_position, rate);
		point.field_of_view = Mathf.Lerp(m_move_start.field_of_view, m_move_point.field_of_view, rate);
		setCameraPoint(point);
	}

	// 視点情報設定
	public virtual void setCameraPoint(Point point)
	{
		// Does nothing when CameraMgr has no instance or no camera, so calls made before
		// CameraMgr.initialize are dropped.
		CameraMgr.MainCamera main_camera = (TSingleton<CameraMgr>.getInstance == null) ? null : TSingleton<CameraMgr>.getInstance.mp_main_camera;
		if(main_camera == null || main_camera.mp_camera == null) return;

		main_camera.mp_camera.transform.position = point.camera_position;
		main_camera.lookAtTargetPos(point.target_position);
		// A field of view of 0 or less, as from a line with no seventh column, leaves the camera's
		// current value.
		if(point.field_of_view > 0) {
			main_camera.mp_camera.fieldOfView = point.field_of_view;
		}
	}

	public void loadCameraPoint(string name, string path, System.Action<bool> callback)
	{
		// Loads asynchronously. If the file is missing or has no usable line, the callback gets
		// false and any point already stored under the name is kept.
		ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, path, path,
			(Object obj, string list_path) => {
			TextAsset file = obj as TextAsset;
			Point point = (file == null) ? null : parsePoint(file.text);
			if(point != null) {
				m_points[name] = point;
			}
			if(callback != null) callback(point != null);
		}, null, false);
	}

	// A time of 0 or less puts the camera on the point at once.
	public void moveCameraPoint(string name, float time)
	{
		Point point;
		if(!m_points.TryGetValue(name, out point)) return;

		if(time <= 0) {
			m_move_point = null;
			setCameraPoint(point);
			return;
		}
		// The start target is one unit along the camera's forward, because the point it looked at
		// before is not stored. This gives the interpolation a direction to start from.
		m_move_start = currentPoint();
		m_move_point = point;
		m_move_time = time;
		m_move_elapsed = 0;
	}

	private Point currentPoint()
	{
		CameraMgr.MainCamera main_camera = (TSingleton<CameraMgr>.getInstance == null) ? null : TSingleton<CameraMgr>.getInstance.mp_main_camera;
		if(main_camera == null || main_camera.mp_camera == null) return null;

		Transform t = main_camera.mp_camera.transform;
		Point point = new Point();
		point.camera_position = t.position;
		point.target_position = t.position + t.forward;
		point.field_of_view = main_camera.mp_camera.fieldOfView;
		return point;
	}

	private static Point parsePoint(string text)
	{
		// Splits on the characters of the platform newline and uses only the first usable line.
		// Lines with fewer than six fields, or starting with #, are skipped. For example,
		// "0,5,-10,0,0,0,60" gives camera (0,5,-10), target the origin and field of view 60.
		string[] lines = text.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string line in lines) {
			string[] split = line.Split(',');
			if(split.Length < 6 || split[0].Trim().StartsWith("#")) continue;
			Point point = new Point();
			point.camera_position = new Vector3(Global.parseFloat(split[0]), Global.parseFloat(split[1]), Global.parseFloat(split[2]));
			point.target_position = new Vector3(Global.parseFloat(split[3]), Global.parseFloat(split[4]), Global.parseFloat(split[5]));
			point.field_of_view = (split.Length > 6) ? Global.parseFloat(split[6]) : 0;
			return point;
		}
		return null;
	}
}
