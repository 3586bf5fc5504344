/*
 * Stands in for the Unity engine's Debug: log messages go to the host's log (Host.Log, Host.LogHandler, by
 * default standard error); drawing helpers draw nothing.
 */
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>True: the stand-in behaves as a development build.</summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		/// <summary>Logs an exception with its stack trace.</summary>
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }

		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
		/// <summary>Does nothing (no editor).</summary>
		public static void Break() { }

		private static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (!ReferenceEquals(context, null) && !context._destroyed) text += " [" + context.name + "]";
			lock (Host.Log)
			{
				if (Host.Log.Count >= 20000) Host.Log.RemoveRange(0, 10000);
				Host.Log.Add("[" + type + "] " + text);
			}
			Host.LogHandler?.Invoke(type, text);
		}
	}

	/// <summary>Stands in for the engine's LogType.</summary>
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
