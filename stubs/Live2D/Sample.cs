// Stand-in for the Live2D Cubism 2 Unity sample classes (BaseModelUnity, LAppView, LAppDefine, FileManager, ModelSetting, ModelSettingJson): model state, model.json reading, loads through Resources; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using live2d;
using live2d.framework;

public static class LAppDefine
{
	public static bool DEBUG_LOG = false;
	public static bool DEBUG_DRAW_HIT_AREA = false;
}

/// <summary>
/// Base of a Live2D model object: the model, its matrix, motion managers, expressions, eye blink,
/// pose and physics, and the drag/acceleration/lip-sync inputs the subclass applies.
/// </summary>
public class BaseModelUnity : MonoBehaviour
{
	protected const string PARAM_ANGLE_X = "PARAM_ANGLE_X";
	protected const string PARAM_ANGLE_Y = "PARAM_ANGLE_Y";
	protected const string PARAM_ANGLE_Z = "PARAM_ANGLE_Z";
	protected const string PARAM_BODY_X = "PARAM_BODY_X";
	protected const string PARAM_EYE_BALL_X = "PARAM_EYE_BALL_X";
	protected const string PARAM_EYE_BALL_Y = "PARAM_EYE_BALL_Y";
	protected const string PARAM_BREATH = "PARAM_BREATH";
	protected const string PARAM_MOUTH_OPEN_Y = "PARAM_MOUTH_OPEN_Y";

	protected Live2DModelUnity live2DModel;
	protected internal L2DModelMatrix modelMatrix;
	protected L2DMotionManager mainMotionManager = new L2DMotionManager();
	protected L2DMotionManager expressionManager = new L2DMotionManager();
	protected Dictionary<string, AMotion> expressions = new Dictionary<string, AMotion>();
	protected L2DEyeBlink eyeBlink;
	protected L2DPose pose;
	protected L2DPhysics physics;

	protected Collider lastHitCollider;
	protected long startTimeMSec;
	protected internal float dragX;
	protected internal float dragY;
	protected internal float accelX;
	protected bool lipSync = true;
	protected float lipSyncValue;

	protected bool initialized;
	protected bool updating;

	public virtual void initModel()
	{
		startTimeMSec = UtSystem.getUserTimeMSec();
	}

	public bool isInitialized()
	{
		return initialized;
	}

	public void setInitialized(bool v)
	{
		initialized = v;
	}

	public bool isUpdating()
	{
		return updating;
	}

	protected virtual void Awake()
	{
		initModel();
	}

	protected virtual void Update()
	{
	}
}

/// <summary>
/// Turns touches on the model into its drag input (eased toward the touch, back to the centre on
/// release) and a release without movement into the model's tapEvent(x, y) in canvas units.
/// </summary>
public class LAppView
{
	private readonly BaseModelUnity model;
	private float targetX;
	private float targetY;
	private Vector3 downPos;
	private bool moved;
	private bool accel;

	public LAppView(BaseModelUnity model, Transform transform)
	{
		this.model = model;
	}

	public void startAccel()
	{
		accel = true;
	}

	/// <summary>
	/// This body is empty and the constructor's transform goes unused, whereas the sample's
	/// LAppView builds its screen and view matrices from them; touch positions here are mapped
	/// straight from screen pixels instead.
	/// </summary>
	public void setupView(float width, float height)
	{
	}

	public void update(Vector3 acceleration)
	{
		model.dragX += (targetX - model.dragX) * 0.1f;
		model.dragY += (targetY - model.dragY) * 0.1f;
		if (accel)
		{
			model.accelX = acceleration.x;
		}
	}

	public void OnMouseDown_exe(Vector3 pos, int touchCount)
	{
		downPos = pos;
		moved = false;
		setTarget(pos);
	}

	public void OnMouseDrag_exe(Vector3 pos, int touchCount)
	{
		if ((pos - downPos).magnitude > 10.0f)
		{
			moved = true;
		}
		setTarget(pos);
	}

	public void OnMouseUp_exe(Vector3 pos)
	{
		targetX = 0.0f;
		targetY = 0.0f;
		if (!moved && model.modelMatrix != null)
		{
			MethodInfo tap = model.GetType().GetMethod("tapEvent", new Type[] { typeof(float), typeof(float) });
			if (tap != null)
			{
				tap.Invoke(model, new object[] { model.modelMatrix.invertTransformX(viewX(pos)), model.modelMatrix.invertTransformY(viewY(pos)) });
			}
		}
	}

	// Screen pixels to -1..1 across the screen.
	private static float viewX(Vector3 pos)
	{
		return pos.x / Screen.width * 2.0f - 1.0f;
	}

	private static float viewY(Vector3 pos)
	{
		return pos.y / Screen.height * 2.0f - 1.0f;
	}

	private void setTarget(Vector3 pos)
	{
		targetX = Mathf.Clamp(viewX(pos), -1.0f, 1.0f);
		targetY = Mathf.Clamp(viewY(pos), -1.0f, 1.0f);
	}
}

/// <summary>
/// Loads Live2D files through Resources (the name is the path without its last extension, as
/// Unity names assets); a missing file is reported as null. Callbacks come at once.
/// </summary>
public static class FileManager
{
	private static TextAsset load(string path)
	{
		string name = Path.HasExtension(path) ? path.Substring(0, path.Length - Path.GetExtension(path).Length) : path;
		return Resources.Load(name) as TextAsset;
	}

	public static void loadTextAssetAsync(string path, Action<TextAsset> callback)
	{
		callback(load(path));
	}

	public static void openAsync(string path, Action<UnityEngine.Object, string> callback)
	{
		callback(load(path), path);
	}

	public static void loadAssetsMotionAsync(string path, Action<Live2DMotion> callback)
	{
		TextAsset text = load(path);
		callback(text == null ? null : Live2DMotion.loadMotion(text.bytes));
	}
}

public interface ModelSetting
{
	string getModelFile();
	string[] getTextureFiles();
	string[] getExpressionNames();
	string[] getExpressionFiles();
	string getPhysicsFile();
	string getPoseFile();
	bool getLayout(Dictionary<string, float> layout);
	int getInitParamNum();
	string getInitParamID(int n);
	float getInitParamValue(int n);
	int getInitPartsVisibleNum();
	string getInitPartsVisibleID(int n);
	float getInitPartsVisibleValue(int n);
	int getHitAreasNum();
	string getHitAreaName(int n);
	string getHitAreaID(int n);
	int getMotionNum(string name);
	string getMotionName(string name, int n);
	string getMotionFile(string name, int n);
	int getMotionFadeIn(string name, int n);
	int getMotionFadeOut(string name, int n);
	string getMotionMessage(string name, int n);
	string getMotionExpression(string name, int n);
	string getMotionJoint(string name, int n);
}

/// <summary>
/// A model.json: "model", "textures", "physics", "pose", "expressions" [{name, file}], "layout",
/// "hit_areas" [{name, id}], "init_params" / "init_parts_visible" [{id, value}], "motions" {group:
/// [{name, file, fade_in, fade_out, message, expression, joint}]}. A missing entry gives null,
/// 0 or an empty string; fades default to 1000 ms.
/// </summary>
public class ModelSettingJson : ModelSetting
{
	private readonly JsonElement json;

	public ModelSettingJson(TextAsset text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text.bytes))
		{
			json = doc.RootElement.Clone();
		}
	}

	private JsonElement get(string key)
	{
		JsonElement e;
		return json.TryGetProperty(key, out e) ? e : default(JsonElement);
	}

	private static string str(JsonElement e, string key)
	{
		JsonElement v;
		return (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String) ? v.GetString() : null;
	}

	private static int count(JsonElement e)
	{
		return e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0;
	}

	private static string[] strings(JsonElement array, string key)
	{
		if (array.ValueKind != JsonValueKind.Array)
		{
			return null;
		}
		List<string> list = new List<string>();
		foreach (JsonElement item in array.EnumerateArray())
		{
			list.Add(key == null ? item.GetString() : str(item, key));
		}
		return list.ToArray();
	}

	private JsonElement motion(string name, int n)
	{
		JsonElement group;
		JsonElement motions = get("motions");
		if (motions.ValueKind != JsonValueKind.Object || !motions.TryGetProperty(name, out group) || n < 0 || n >= count(group))
		{
			return default(JsonElement);
		}
		return group[n];
	}

	private static int fade(JsonElement e, string key)
	{
		JsonElement v;
		return (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v)) ? v.GetInt32() : 1000;
	}

	public string getModelFile() { return str(json, "model"); }
	public string[] getTextureFiles() { return strings(get("textures"), null); }
	public string[] getExpressionNames() { return strings(get("expressions"), "name"); }
	public string[] getExpressionFiles() { return strings(get("expressions"), "file"); }
	public string getPhysicsFile() { return str(json, "physics"); }
	public string getPoseFile() { return str(json, "pose"); }

	public bool getLayout(Dictionary<string, float> layout)
	{
		JsonElement e = get("layout");
		if (e.ValueKind != JsonValueKind.Object)
		{
			return false;
		}
		foreach (JsonProperty p in e.EnumerateObject())
		{
			layout[p.Name] = p.Value.GetSingle();
		}
		return true;
	}

	public int getInitParamNum() { return count(get("init_params")); }
	public string getInitParamID(int n) { return str(get("init_params")[n], "id"); }
	public float getInitParamValue(int n) { return get("init_params")[n].GetProperty("value").GetSingle(); }
	public int getInitPartsVisibleNum() { return count(get("init_parts_visible")); }
	public string getInitPartsVisibleID(int n) { return str(get("init_parts_visible")[n], "id"); }
	public float getInitPartsVisibleValue(int n) { return get("init_parts_visible")[n].GetProperty("value").GetSingle(); }
	public int getHitAreasNum() { return count(get("hit_areas")); }
	public string getHitAreaName(int n) { return str(get("hit_areas")[n], "name"); }
	public string getHitAreaID(int n) { return str(get("hit_areas")[n], "id"); }

	public int getMotionNum(string name)
	{
		JsonElement group;
		JsonElement motions = get("motions");
		return (motions.ValueKind == JsonValueKind.Object && motions.TryGetProperty(name, out group)) ? count(group) : 0;
	}

	public string getMotionName(string name, int n) { return str(motion(name, n), "name") ?? string.Empty; }
	public string getMotionFile(string name, int n) { return str(motion(name, n), "file"); }
	public int getMotionFadeIn(string name, int n) { return fade(motion(name, n), "fade_in"); }
	public int getMotionFadeOut(string name, int n) { return fade(motion(name, n), "fade_out"); }
	public string getMotionMessage(string name, int n) { return str(motion(name, n), "message"); }
	public string getMotionExpression(string name, int n) { return str(motion(name, n), "expression"); }
	public string getMotionJoint(string name, int n) { return str(motion(name, n), "joint"); }
}
