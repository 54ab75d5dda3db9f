// Stand-in for the Unity engine's UnityEngine.Debug (the engine can't be had here): logs go to
// standard output, one line a call, as the player log would show them.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Logging and debug drawing, as the engine's Debug. Messages are written to Console.Out; warnings
	/// and errors carry a prefix. Debug drawing draws nothing (nothing is rendered).
	/// </summary>
	public static class Debug
	{
		#region Properties

		/// <summary>
		/// True for a development build: environment variable UNITY_DEVELOPMENT_BUILD set to 1 or true.
		/// </summary>
		public static bool isDebugBuild
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD");
				return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		#endregion

		#region Log

		public static void Log(object message) { Write(null, message); }
		public static void Log(object message, Object context) { Write(null, message); }
		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(null, string.Format(format, args)); }

		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }

		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error: ", string.Format(format, args)); }

		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }

		/// <summary>
		/// Logs an error when the condition is false.
		/// </summary>
		public static void Assert(bool condition)
		{
			if (!condition) Write("Error: ", "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) Write("Error: ", "Assertion failed: " + message);
		}

		#endregion

		#region Drawing

		/// <summary>Scene-view line: nothing is rendered here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

		/// <summary>Scene-view ray: nothing is rendered here.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

		#endregion

		#region Output

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix == null ? text : prefix + text);
		}

		#endregion
	}
}
