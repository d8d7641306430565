// Stand-in for Unity's engine API: Input (keys and a one- or two-finger touch only when the host gives them through Engine.PressKey, Engine.TouchScreen, Engine.Swipe and Engine.Pinch), devices.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
		DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
		Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
		Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
		KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		F13 = 294, F14 = 295, F15 = 296,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311,
		RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
	}

	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static int s_downFrame = -1, s_upFrame = -1;
		static int s_touchFrame = -1, s_touchFrames = 1;
		static Vector2 s_touchPos, s_touchMove, s_touchApart;
		static float s_touchRatio = 1f;

		internal static void ResetInput()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear();
			s_downFrame = s_upFrame = s_touchFrame = -1;
		}

		// Engine.TouchScreen, Engine.Swipe, Engine.Pinch: a finger down at the position during the next frame, held for frames (moved by
		// move in equal steps), then lifted; with apart, two fingers half of it to either side, their distance going to ratio times
		// it in equal steps, lifted a frame after their last step (InputMgr reads a pinch from the frame before the lift).
		internal static void Touch(Vector2 position, int frames, Vector2 move = default(Vector2), Vector2 apart = default(Vector2), float ratio = 1f)
		{
			s_touchPos = position;
			s_touchMove = move;
			s_touchApart = apart;
			s_touchRatio = ratio;
			s_touchFrame = Time.frameCount + 1;
			s_touchFrames = frames;
		}

		// Engine.PressKey: down during the next frame, up during the one after.
		internal static void Press(KeyCode key)
		{
			s_held.Add(key);
			s_down.Add(key);
			s_downFrame = Time.frameCount + 1;
		}

		internal static void Release(KeyCode key)
		{
			if (!s_held.Remove(key)) return;
			s_up.Add(key);
			s_upFrame = Time.frameCount + 1;
		}

		static bool Down(KeyCode k) { return s_downFrame == Time.frameCount && s_down.Contains(k); }
		static bool Up(KeyCode k) { return s_upFrame == Time.frameCount && s_up.Contains(k); }

		static KeyCode Parse(string name)
		{
			if (name == null) return KeyCode.None;
			string n = name.Trim().ToLowerInvariant();
			if (n == "escape") return KeyCode.Escape;
			if (n == "space") return KeyCode.Space;
			if (n == "return" || n == "enter") return KeyCode.Return;
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return (KeyCode)n[0];
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return (KeyCode)n[0];
			KeyCode k;
			// A name that matches no KeyCode gives KeyCode.None here, so the key queries return
			// false, unlike Unity, which throws an ArgumentException for an unknown key name.
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(KeyCode key) { return Down(key); }
		public static bool GetKeyDown(string name) { return Down(Parse(name)); }
		public static bool GetKeyUp(KeyCode key) { return Up(key); }
		public static bool GetKeyUp(string name) { return Up(Parse(name)); }
		// The input manager's default axes: "Fire1" is the left Ctrl key or the left mouse button.
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && (Down(KeyCode.LeftControl) || Down(KeyCode.Mouse0)); }

		public static Touch[] touches
		{
			get
			{
				int f = Time.frameCount - s_touchFrame, n = s_touchApart == Vector2.zero ? 1 : 2, end = s_touchFrames + n - 1;
				if (f < 0 || f > end) return new Touch[0];
				float s = Math.Min(1f, (float)f / s_touchFrames);
				TouchPhase held = s_touchMove == Vector2.zero && s_touchRatio == 1f ? TouchPhase.Stationary : TouchPhase.Moved;
				Touch[] t = new Touch[n];
				for (int i = 0; i < n; i++)
					t[i] = new Touch { fingerId = i, position = s_touchPos + s_touchMove * s + s_touchApart * ((i - 0.5f) * (1f + (s_touchRatio - 1f) * s)), phase = f == 0 ? TouchPhase.Began : f == end ? TouchPhase.Ended : held, tapCount = 1 };
				return t;
			}
		}
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		/// <summary>
		/// Fixed values in this stub; Unity reads the device's accelerometer and orientation.
		/// </summary>
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Starts at a fixed 1920 by 1080, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Device"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			// Only logs the path and returns true; no movie plays, unlike Unity.
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public static class Profiler
	{
		/// <summary>
		/// Both report the managed heap via GC.GetTotalMemory, so the native memory that Unity
		/// counts is left out.
		/// </summary>
		public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetMonoUsedSize() { return (uint)GC.GetTotalMemory(false); }
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which measures the object in development builds.
		/// </summary>
		public static int GetRuntimeMemorySize(Object o) { return 0; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
