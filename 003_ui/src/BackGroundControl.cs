/// <summary>
/// Moves and rotates groups of scene objects away from their start pose by two clamped ratios, one
/// vertical and one horizontal. Start zeroes both ratios and has each group record every object's
/// base euler angles or position. Update then clamps the ratios and rewrites each object's
/// transform every frame as its base value plus ratio times the group's range.
/// </summary>
public class BackGroundControl : INSMonoBehaviour
{
	[System.Serializable]
	public class ObjectInfo
	{
		public UnityEngine.GameObject obj = null;
		/// <summary>
		/// Filled by Init at runtime and not saved, so each session takes its base from the
		/// transform as it stands at Start.
		/// </summary>
		[System.NonSerialized]
		public UnityEngine.Vector3 base_value = UnityEngine.Vector3.zero;
	}

	[System.Serializable]
	private class RotateControlInfo
	{
		public ObjectInfo[] obj_list = null;
		/// <summary>回転させる幅</summary>
		public UnityEngine.Vector2 rotate_range = UnityEngine.Vector2.zero;

		/// <summary>初期化(基準となる場所を決める)</summary>
		public void Init()
		{
			if (obj_list == null)
			{
				return;
			}

			foreach (ObjectInfo obj_info in obj_list)
			{
				if (obj_info.obj == null)
				{
					continue;
				}
				// An object that is null here keeps a zero base even if assigned later, since Init
				// runs only from Start.
				obj_info.base_value = obj_info.obj.transform.eulerAngles;
			}
		}
	}
	[System.Serializable]
	private class MoveControlInfo
	{
		public ObjectInfo[] obj_list = null;
		/// <summary>移動させる幅</summary>
		public UnityEngine.Vector2 move_range = UnityEngine.Vector2.zero;

		/// <summary>初期化(基準となる場所を決める)</summary>
		public void Init()
		{
			if (obj_list == null)
			{
				return;
			}

			foreach (ObjectInfo obj_info in obj_list)
			{
				if (obj_info.obj == null)
				{
					continue;
				}
				obj_info.base_value = obj_info.obj.transform.position;
			}
		}
	}
	[System.Serializable]
	private class RatioInfo
	{
		public float ratio = 0f;
		public float min = -1f;
		public float max = 1f;

		/// <summary>値を範囲内に収める</summary>
		public void Clamp()
		{
			ratio = UnityEngine.Mathf.Clamp(ratio, min, max);
		}
	}

	[UnityEngine.SerializeField] private RotateControlInfo[] rotate_control_list = null;
	[UnityEngine.SerializeField] private MoveControlInfo[] move_control_list = null;

	[UnityEngine.SerializeField] private RatioInfo vartical_ratio = null;
	[UnityEngine.SerializeField] private RatioInfo horizonal_ratio = null;

	/// <summary>初期化</summary>
	private void Start()
	{
		vartical_ratio.ratio = 0f;
		horizonal_ratio.ratio = 0f;

		foreach (RotateControlInfo rotate_control in rotate_control_list)
		{
			rotate_control.Init();
		}
		foreach (MoveControlInfo move_control in move_control_list)
		{
			move_control.Init();
		}
	}

	void Update()
	{
		UpdateBackGround();
	}

	/// <summary>背景更新</summary>
	private void UpdateBackGround()
	{
		// Clamped before use so ratios written outside [min, max] never reach the transforms.
		vartical_ratio.Clamp();
		horizonal_ratio.Clamp();

		foreach (RotateControlInfo rotate_control in rotate_control_list)
		{
			if (rotate_control.obj_list == null)
			{
				continue;
			}
			foreach (ObjectInfo obj_info in rotate_control.obj_list)
			{
				if (obj_info.obj == null)
				{
					continue;
				}
				// Vertical ratio drives X rotation and horizontal drives Y, Z stays at base, e.g.
				// base (10,30,0), range (20,40), vertical 0.5, horizontal -1 gives (20,-10,0).
				obj_info.obj.transform.eulerAngles = new UnityEngine.Vector3(
					obj_info.base_value.x + (vartical_ratio.ratio * rotate_control.rotate_range.x),
					obj_info.base_value.y + (horizonal_ratio.ratio * rotate_control.rotate_range.y),
					obj_info.base_value.z);
			}
		}

		foreach (MoveControlInfo move_control in move_control_list)
		{
			if (move_control.obj_list == null)
			{
				continue;
			}
			foreach (ObjectInfo obj_info in move_control.obj_list)
			{
				if (obj_info.obj == null)
				{
					continue;
				}
				// Axes swap relative to rotation: horizontal drives X and vertical drives Y, e.g.
				// base (2,0,5), range (1,0.5), horizontal 0.5, vertical -1 gives (2.5,-0.5,5).
				obj_info.obj.transform.position = new UnityEngine.Vector3(
					obj_info.base_value.x + (horizonal_ratio.ratio * move_control.move_range.x),
					obj_info.base_value.y + (vartical_ratio.ratio * move_control.move_range.y),
					obj_info.base_value.z);
			}
		}
	}
}
