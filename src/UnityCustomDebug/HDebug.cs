using System.Runtime.CompilerServices;

namespace UnityCustomDebug
{
	/// <summary>
	/// The project's log front. Everything goes to UnityEngine.Debug. The S forms ("source") add
	/// where they were called from (file, method and line), so a bare "value is null" message can
	/// be traced without a stack dump.
	/// </summary>
	public static class HDebug
	{
		#region Log
		/// <summary>
		/// Logs an error. With args the message is a string.Format pattern.
		/// </summary>
		public static void LogError(object message, params object[] args)
		{
			UnityEngine.Debug.LogError(Format(message, args));
		}
		#endregion

		#region Source log
		/// <summary>
		/// Logs a message with the caller's file, method and line.
		/// </summary>
		public static void SLog(object message, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
		{
			UnityEngine.Debug.Log(Source(message, member, file, line));
		}

		/// <summary>
		/// Logs an error with the caller's file, method and line.
		/// </summary>
		public static void SLogError(object message, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
		{
			UnityEngine.Debug.LogError(Source(message, member, file, line));
		}
		#endregion

		#region Format
		/// <summary>
		/// The message as text, formatted with args when there are any.
		/// </summary>
		private static string Format(object message, object[] args)
		{
			string text = (message == null) ? "Null" : message.ToString();
			if (args == null || args.Length == 0)
			{
				return text;
			}
			return string.Format(text, args);
		}

		/// <summary>
		/// "[File.Method:line] message", with the file name only (no folder).
		/// </summary>
		private static string Source(object message, string member, string file, int line)
		{
			string fileName = System.IO.Path.GetFileNameWithoutExtension((file ?? string.Empty).Replace('\\', '/'));
			return string.Format("[{0}.{1}:{2}] {3}", fileName, member, line, (message == null) ? "Null" : message.ToString());
		}
		#endregion
	}
}
