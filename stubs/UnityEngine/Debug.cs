// Stand-in for Unity's engine API: Debug (log to the console) and log types.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, whereas Unity gives true only in the Editor or a development
		/// build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		internal static void Write(LogType type, string message, string stack)
		{
			string prefix = type == LogType.Log ? "" : (type == LogType.Warning ? "Warning: " : (type == LogType.Exception ? "Exception: " : (type == LogType.Assert ? "Assert: " : "Error: ")));
			Console.Out.WriteLine(prefix + message);
			Application.RaiseLog(message, stack ?? "", type);
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		public static void Log(object message, Object context) { Write(LogType.Log, Str(message), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Str(message), null); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Str(message), null); }
		public static void LogException(Exception exception)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (string line in (exception.StackTrace ?? "").Split('\n'))
				if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("at System.Reflection.")) sb.Append(line.TrimEnd('\r')).Append('\n');
			string stack = sb.ToString();
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, stack);
			if (stack.Length > 0) Console.Out.Write(stack);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message), null); }

		/// <summary>
		/// DrawLine draws nothing here, while Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
