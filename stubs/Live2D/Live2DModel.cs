// Stand-in for the Live2D Cubism 2 SDK core (ALive2DModel, Live2DModelUnity, AMotion, Live2DMotion, MotionQueueManager, UtSystem): keeps parameters and plays motions on them, reads the canvas and draw data of a text moc, draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public class UtSystem
	{
		/// <summary>
		/// Milliseconds of the player's real time.
		/// </summary>
		public static long getUserTimeMSec()
		{
			return (long)(Time.realtimeSinceStartup * 1000.0);
		}
	}

	/// <summary>
	/// Parameter and part-opacity values by id, and the canvas and draw data the moc gives (a canvas
	/// of 1 by 1 and no draw data when it names none).
	/// </summary>
	public class ALive2DModel
	{
		protected float m_canvas_width = 1.0f;
		protected float m_canvas_height = 1.0f;
		protected readonly List<string> m_draw_ids = new List<string>();
		protected readonly List<float[]> m_draw_points = new List<float[]>();
		private Dictionary<string, float> m_params = new Dictionary<string, float>();
		private Dictionary<string, float> m_saved = new Dictionary<string, float>();
		private Dictionary<string, float> m_parts_opacity = new Dictionary<string, float>();

		public float getParamFloat(string id)
		{
			float value;
			m_params.TryGetValue(id, out value);
			return value;
		}

		/// <summary>
		/// Moves the value toward the given one by weight (1 sets it).
		/// </summary>
		public void setParamFloat(string id, float value, float weight = 1.0f)
		{
			m_params[id] = getParamFloat(id) * (1.0f - weight) + value * weight;
		}

		public void addToParamFloat(string id, float value, float weight = 1.0f)
		{
			m_params[id] = getParamFloat(id) + value * weight;
		}

		public void multParamFloat(string id, float mult, float weight = 1.0f)
		{
			m_params[id] = getParamFloat(id) * (1.0f + (mult - 1.0f) * weight);
		}

		public void setPartsOpacity(string id, float opacity)
		{
			m_parts_opacity[id] = opacity;
		}

		public void saveParam()
		{
			m_saved = new Dictionary<string, float>(m_params);
		}

		public void loadParam()
		{
			m_params = new Dictionary<string, float>(m_saved);
		}

		public void update()
		{
		}

		public float getCanvasWidth()
		{
			return m_canvas_width;
		}

		public float getCanvasHeight()
		{
			return m_canvas_height;
		}

		public int getDrawDataIndex(string drawDataId)
		{
			return m_draw_ids.IndexOf(drawDataId);
		}

		/// <summary>
		/// The draw data's points (x, y in turn, canvas units); nothing deforms them.
		/// </summary>
		public float[] getTransformedPoints(int drawDataIndex)
		{
			return m_draw_points[drawDataIndex];
		}
	}

	public class Live2DModelUnity : ALive2DModel
	{
		private byte[] m_moc;
		private Texture2D[] m_textures = new Texture2D[0];
		private Matrix4x4 m_matrix = Matrix4x4.identity;

		/// <summary>
		/// Keeps the moc bytes. A stand-in moc is text: "$canvas=width,height" and a line
		/// "drawDataId=x,y,x,y..." a draw data (its points in canvas units); other lines are ignored.
		/// </summary>
		public static Live2DModelUnity loadModel(byte[] moc)
		{
			Live2DModelUnity model = new Live2DModelUnity();
			model.m_moc = moc;
			foreach (string line in Encoding.UTF8.GetString(moc).Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq <= 0)
				{
					continue;
				}
				float[] values = Array.ConvertAll(line.Substring(eq + 1).Split(','), v => float.Parse(v, CultureInfo.InvariantCulture));
				if (line.StartsWith("$canvas="))
				{
					model.m_canvas_width = values[0];
					model.m_canvas_height = values[1];
				}
				else
				{
					model.m_draw_ids.Add(line.Substring(0, eq));
					model.m_draw_points.Add(values);
				}
			}
			return model;
		}

		public void setTexture(int no, Texture2D texture)
		{
			if (no >= m_textures.Length)
			{
				Array.Resize(ref m_textures, no + 1);
			}
			m_textures[no] = texture;
		}

		/// <summary>
		/// 0: the owner draws from OnRenderObject.
		/// </summary>
		public int getRenderMode()
		{
			return 0;
		}

		public void setMatrix(Matrix4x4 matrix)
		{
			m_matrix = matrix;
		}

		public void draw()
		{
		}

		public void releaseModel()
		{
			m_moc = null;
			m_textures = new Texture2D[0];
		}
	}

	/// <summary>
	/// A motion applied to a model's parameters for its duration (-1: until replaced), faded in and
	/// out by the given milliseconds.
	/// </summary>
	public abstract class AMotion
	{
		protected int fadeInMsec = 1000;
		protected int fadeOutMsec = 1000;

		public void setFadeIn(int msec)
		{
			fadeInMsec = msec;
		}

		public void setFadeOut(int msec)
		{
			fadeOutMsec = msec;
		}

		public virtual long getDurationMSec()
		{
			return -1;
		}

		public float getWeight(long elapsed)
		{
			float weight = (fadeInMsec > 0) ? Math.Min(1.0f, (float)elapsed / fadeInMsec) : 1.0f;
			long duration = getDurationMSec();
			if (duration >= 0 && fadeOutMsec > 0)
			{
				weight *= Math.Min(1.0f, (float)(duration - elapsed) / fadeOutMsec);
			}
			return Math.Max(0.0f, weight);
		}

		public abstract void updateParam(ALive2DModel model, long elapsed, float weight);
	}

	/// <summary>
	/// A .mtn motion: "$fps=", "$fadein=", "$fadeout=" settings and "PARAM_ID=v0,v1,..." key frames,
	/// one a frame; "#" lines are comments, ids with a ':' prefix (parts, layout) are skipped.
	/// </summary>
	public class Live2DMotion : AMotion
	{
		private float m_fps = 30.0f;
		private readonly Dictionary<string, float[]> m_curves = new Dictionary<string, float[]>();
		private int m_frames;

		public static Live2DMotion loadMotion(byte[] bytes)
		{
			Live2DMotion motion = new Live2DMotion();
			foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line[0] == '#' || eq < 0)
				{
					continue;
				}
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				if (key[0] == '$')
				{
					float number;
					float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
					if (key == "$fps" && number > 0) motion.m_fps = number;
					else if (key == "$fadein") motion.fadeInMsec = (int)number;
					else if (key == "$fadeout") motion.fadeOutMsec = (int)number;
					continue;
				}
				if (key.IndexOf(':') >= 0)
				{
					continue;
				}
				string[] items = value.Split(',');
				float[] curve = new float[items.Length];
				for (int i = 0; i < items.Length; i++)
				{
					float.TryParse(items[i], NumberStyles.Float, CultureInfo.InvariantCulture, out curve[i]);
				}
				motion.m_curves[key] = curve;
				motion.m_frames = Math.Max(motion.m_frames, curve.Length);
			}
			return motion;
		}

		public override long getDurationMSec()
		{
			return (long)(m_frames * 1000 / m_fps);
		}

		public override void updateParam(ALive2DModel model, long elapsed, float weight)
		{
			float frame = elapsed * m_fps / 1000.0f;
			foreach (KeyValuePair<string, float[]> curve in m_curves)
			{
				float[] values = curve.Value;
				int i = Math.Min((int)frame, values.Length - 1);
				int next = Math.Min(i + 1, values.Length - 1);
				float t = Math.Min(1.0f, frame - i);
				model.setParamFloat(curve.Key, values[i] + (values[next] - values[i]) * t, weight);
			}
		}
	}

	/// <summary>
	/// Plays the motions started on it; a newly started motion replaces the running ones.
	/// </summary>
	public class MotionQueueManager
	{
		private AMotion m_motion;
		private long m_start;

		public void startMotion(AMotion motion, bool isDelete)
		{
			m_motion = motion;
			m_start = UtSystem.getUserTimeMSec();
		}

		/// <summary>
		/// Applies the running motion; false when none is running. A motion past its duration ends.
		/// </summary>
		public bool updateParam(ALive2DModel model)
		{
			if (m_motion == null)
			{
				return false;
			}
			long elapsed = UtSystem.getUserTimeMSec() - m_start;
			long duration = m_motion.getDurationMSec();
			if (duration >= 0 && elapsed >= duration)
			{
				m_motion = null;
				return false;
			}
			m_motion.updateParam(model, elapsed, m_motion.getWeight(elapsed));
			return true;
		}

		public bool isFinished()
		{
			if (m_motion != null)
			{
				long duration = m_motion.getDurationMSec();
				if (duration >= 0 && UtSystem.getUserTimeMSec() - m_start >= duration)
				{
					m_motion = null;
				}
			}
			return m_motion == null;
		}
	}
}
