// Stand-in for Unity's engine API: Time (advanced by Engine.Step with a fixed step).
namespace UnityEngine
{
	/// <summary>
	/// Values move only when Advance is called with a step, not with wall-clock time as in Unity,
	/// and fixedTime simply copies scaled time each step.
	/// </summary>
	public static class Time
	{
		static double s_time, s_unscaledTime;
		static float s_deltaTime, s_unscaledDeltaTime, s_fixedTime;
		static int s_frameCount;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = -1f;
		internal static float s_levelLoadTime;
		internal static bool s_inFixed;

		internal static void Advance(float step)
		{
			s_frameCount++;
			s_unscaledDeltaTime = step;
			s_unscaledTime += step;
			s_deltaTime = step * s_timeScale;
			s_time += s_deltaTime;
			s_fixedTime = (float)s_time;
		}

		internal static void ResetTime()
		{
			s_time = s_unscaledTime = 0.0;
			s_deltaTime = s_unscaledDeltaTime = s_fixedTime = s_levelLoadTime = 0f;
			s_frameCount = 0;
			s_timeScale = 1f;
			s_fixedDeltaTime = -1f;
		}

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static float timeSinceLevelLoad { get { return (float)s_time - s_levelLoadTime; } }
		// Frames' time without scale: the stand-in's clock is the frame clock.
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime < 0f ? Engine.FixedDelta : s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}
	}
}
