// Stand-in for the Live2D Cubism 2 sample framework (L2DMatrix44, L2DModelMatrix, L2DMotionManager, L2DEyeBlink, L2DExpressionMotion, L2DPose, L2DPhysics): plain versions that work on the model's parameters.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace live2d.framework
{
	/// <summary>
	/// A 4x4 matrix kept column by column (translation in 12 and 13).
	/// </summary>
	public class L2DMatrix44
	{
		protected float[] tr = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

		public float[] getArray()
		{
			return tr;
		}

		/// <summary>
		/// Scales what the matrix gives: rows x, y and z are multiplied.
		/// </summary>
		public void multScale(float x, float y, float z)
		{
			for (int col = 0; col < 4; col++)
			{
				tr[col * 4] *= x;
				tr[col * 4 + 1] *= y;
				tr[col * 4 + 2] *= z;
			}
		}

		public float invertTransformX(float x)
		{
			return (x - tr[12]) / tr[0];
		}

		public float invertTransformY(float y)
		{
			return (y - tr[13]) / tr[5];
		}
	}

	/// <summary>
	/// Places a canvas of the given size: width/height scale it (the canvas's y runs down, the
	/// view's up), the rest move its edges or centre.
	/// </summary>
	public class L2DModelMatrix : L2DMatrix44
	{
		private float width;
		private float height;

		public L2DModelMatrix(float w, float h)
		{
			width = w;
			height = h;
		}

		public void setWidth(float w)
		{
			float scale = w / width;
			tr[0] = scale;
			tr[5] = -scale;
		}

		public void setHeight(float h)
		{
			float scale = h / height;
			tr[0] = scale;
			tr[5] = -scale;
		}

		public void setCenterPosition(float x, float y)
		{
			centerX(x);
			centerY(y);
		}

		public void setX(float x)
		{
			tr[12] = x;
		}

		public void setY(float y)
		{
			tr[13] = y;
		}

		public void centerX(float x)
		{
			tr[12] = x - width * tr[0] / 2;
		}

		public void centerY(float y)
		{
			tr[13] = y - height * tr[5] / 2;
		}

		public void top(float y)
		{
			setY(y);
		}

		public void bottom(float y)
		{
			tr[13] = y - height * tr[5];
		}

		public void left(float x)
		{
			setX(x);
		}

		public void right(float x)
		{
			tr[12] = x - width * tr[0];
		}
	}

	/// <summary>
	/// Motion manager with priorities: a motion is reserved first and then started; a reservation
	/// fails while an equal or higher priority is reserved or playing.
	/// </summary>
	public class L2DMotionManager : MotionQueueManager
	{
		private int currentPriority;
		private int reservePriority;
		private bool debugMode;

		public void setMotionDebugMode(bool sw)
		{
			debugMode = sw;
		}

		public int getCurrentPriority()
		{
			return currentPriority;
		}

		public void setReservePriority(int priority)
		{
			reservePriority = priority;
		}

		public bool reserveMotion(int priority)
		{
			if (priority <= reservePriority || priority <= currentPriority)
			{
				return false;
			}
			reservePriority = priority;
			return true;
		}

		public void startMotionPrio(AMotion motion, int priority)
		{
			if (priority == reservePriority)
			{
				reservePriority = 0;
			}
			currentPriority = priority;
			if (debugMode)
			{
				UnityEngine.Debug.Log("L2DMotionManager: start motion, priority " + priority);
			}
			startMotion(motion, false);
		}

		public new bool updateParam(ALive2DModel model)
		{
			bool updated = base.updateParam(model);
			if (isFinished())
			{
				currentPriority = 0;
			}
			return updated;
		}
	}

	/// <summary>
	/// Blinks both eyes every few seconds: closing 100 ms, closed 50 ms, opening 150 ms.
	/// </summary>
	public class L2DEyeBlink
	{
		private const long CLOSING = 100;
		private const long CLOSED = 50;
		private const long OPENING = 150;

		private readonly Random random = new Random();
		private long nextBlink;

		public L2DEyeBlink()
		{
			nextBlink = UtSystem.getUserTimeMSec() + 4000;
		}

		public void updateParam(ALive2DModel model)
		{
			long t = UtSystem.getUserTimeMSec() - nextBlink;
			float open = 1.0f;
			if (t >= 0 && t < CLOSING)
			{
				open = 1.0f - (float)t / CLOSING;
			}
			else if (t >= CLOSING && t < CLOSING + CLOSED)
			{
				open = 0.0f;
			}
			else if (t >= CLOSING + CLOSED && t < CLOSING + CLOSED + OPENING)
			{
				open = (float)(t - CLOSING - CLOSED) / OPENING;
			}
			else if (t >= CLOSING + CLOSED + OPENING)
			{
				nextBlink = UtSystem.getUserTimeMSec() + 2000 + random.Next(4000);
			}
			model.setParamFloat("PARAM_EYE_L_OPEN", open);
			model.setParamFloat("PARAM_EYE_R_OPEN", open);
		}
	}

	/// <summary>
	/// An .exp.json expression: each of its "params" is added ("add", the default, as val - def),
	/// multiplied ("mult") or set ("set"); it lasts until another expression replaces it.
	/// </summary>
	public class L2DExpressionMotion : AMotion
	{
		private readonly List<string> ids = new List<string>();
		private readonly List<string> calcs = new List<string>();
		private readonly List<float> values = new List<float>();

		public static L2DExpressionMotion loadJson(byte[] buf)
		{
			L2DExpressionMotion motion = new L2DExpressionMotion();
			using (JsonDocument doc = JsonDocument.Parse(buf))
			{
				JsonElement root = doc.RootElement;
				JsonElement e;
				if (root.TryGetProperty("fade_in", out e)) motion.fadeInMsec = e.GetInt32();
				if (root.TryGetProperty("fade_out", out e)) motion.fadeOutMsec = e.GetInt32();
				if (root.TryGetProperty("params", out e))
				{
					foreach (JsonElement param in e.EnumerateArray())
					{
						string calc = param.TryGetProperty("calc", out e) ? e.GetString() : "add";
						float val = param.GetProperty("val").GetSingle();
						float def = param.TryGetProperty("def", out e) ? e.GetSingle() : (calc == "mult" ? 1.0f : 0.0f);
						motion.ids.Add(param.GetProperty("id").GetString());
						motion.calcs.Add(calc);
						motion.values.Add(calc == "add" ? val - def : (calc == "mult" && def != 0 ? val / def : val));
					}
				}
			}
			return motion;
		}

		public override void updateParam(ALive2DModel model, long elapsed, float weight)
		{
			for (int i = 0; i < ids.Count; i++)
			{
				if (calcs[i] == "mult") model.multParamFloat(ids[i], values[i], weight);
				else if (calcs[i] == "set") model.setParamFloat(ids[i], values[i], weight);
				else model.addToParamFloat(ids[i], values[i], weight);
			}
		}
	}

	/// <summary>
	/// A .pose.json: in each group of "parts_visible" one part shows (the first whose parameter of
	/// the same id is not 0, else the first), with its "link" parts; the others are hidden.
	/// </summary>
	public class L2DPose
	{
		private readonly List<List<KeyValuePair<string, string[]>>> groups = new List<List<KeyValuePair<string, string[]>>>();

		public static L2DPose load(char[] buf)
		{
			L2DPose pose = new L2DPose();
			using (JsonDocument doc = JsonDocument.Parse(new string(buf)))
			{
				foreach (JsonElement group in doc.RootElement.GetProperty("parts_visible").EnumerateArray())
				{
					List<KeyValuePair<string, string[]>> parts = new List<KeyValuePair<string, string[]>>();
					foreach (JsonElement part in group.GetProperty("group").EnumerateArray())
					{
						List<string> links = new List<string>();
						JsonElement e;
						if (part.TryGetProperty("link", out e))
						{
							foreach (JsonElement link in e.EnumerateArray()) links.Add(link.GetString());
						}
						parts.Add(new KeyValuePair<string, string[]>(part.GetProperty("id").GetString(), links.ToArray()));
					}
					pose.groups.Add(parts);
				}
			}
			return pose;
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (List<KeyValuePair<string, string[]>> parts in groups)
			{
				int shown = Math.Max(0, parts.FindIndex(p => model.getParamFloat(p.Key) != 0));
				for (int i = 0; i < parts.Count; i++)
				{
					float opacity = (i == shown) ? 1.0f : 0.0f;
					model.setPartsOpacity(parts[i].Key, opacity);
					foreach (string link in parts[i].Value) model.setPartsOpacity(link, opacity);
				}
			}
		}
	}

	/// <summary>
	/// A .physics.json: each "physics_hair" entry feeds its "src" parameters (times scale and
	/// weight) straight to its "targets" (times scale, by weight); no pendulum is simulated.
	/// </summary>
	public class L2DPhysics
	{
		private struct Link
		{
			public string id;
			public float scale;
			public float weight;
		}

		private readonly List<KeyValuePair<Link[], Link[]>> hairs = new List<KeyValuePair<Link[], Link[]>>();

		public static L2DPhysics load(char[] buf)
		{
			L2DPhysics physics = new L2DPhysics();
			using (JsonDocument doc = JsonDocument.Parse(new string(buf)))
			{
				foreach (JsonElement hair in doc.RootElement.GetProperty("physics_hair").EnumerateArray())
				{
					physics.hairs.Add(new KeyValuePair<Link[], Link[]>(links(hair.GetProperty("src")), links(hair.GetProperty("targets"))));
				}
			}
			return physics;
		}

		private static Link[] links(JsonElement array)
		{
			List<Link> list = new List<Link>();
			foreach (JsonElement item in array.EnumerateArray())
			{
				JsonElement e;
				Link link = new Link();
				link.id = item.GetProperty("id").GetString();
				link.scale = item.TryGetProperty("scale", out e) ? e.GetSingle() : 1.0f;
				link.weight = item.TryGetProperty("weight", out e) ? e.GetSingle() : 1.0f;
				list.Add(link);
			}
			return list.ToArray();
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (KeyValuePair<Link[], Link[]> hair in hairs)
			{
				float input = 0.0f;
				foreach (Link src in hair.Key) input += model.getParamFloat(src.id) * src.scale * src.weight;
				foreach (Link target in hair.Value) model.addToParamFloat(target.id, input * target.scale, target.weight);
			}
		}
	}
}
