/*
 * Stands in for the Unity engine's Debug: log messages go to the host's log (Host.Log, Host.LogHandler, by
 * default standard error); drawing helpers draw nothing.
 */
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		/// <summary>Logs an exception with its stack trace.</summary>
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }

		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }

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
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
