using System;
using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// The project's logger over UnityEngine.Debug: an optional context object first, *Format variants,
	/// LogAlways for lines that must show in every build, LogException and Trace.
	/// </summary>
	public static class PDLogger
	{
		public static void Log(object message) { Debug.Log(message); }
		public static void Log(UnityEngine.Object context, object message) { Debug.Log(message, context); }
		public static void LogWarning(object message) { Debug.LogWarning(message); }
		public static void LogWarning(UnityEngine.Object context, object message) { Debug.LogWarning(message, context); }
		public static void LogError(object message) { Debug.LogError(message); }
		public static void LogError(UnityEngine.Object context, object message) { Debug.LogError(message, context); }
		public static void LogAlways(object message) { Debug.Log(message); }
		public static void LogAlways(UnityEngine.Object context, object message) { Debug.Log(message, context); }

		public static void LogFormat(string format, params object[] args) { Debug.LogFormat(format, args); }
		public static void LogFormat(UnityEngine.Object context, string format, params object[] args) { Debug.LogFormat(context, format, args); }
		public static void LogWarningFormat(string format, params object[] args) { Debug.LogWarningFormat(format, args); }
		public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args) { Debug.LogWarningFormat(context, format, args); }
		public static void LogErrorFormat(string format, params object[] args) { Debug.LogErrorFormat(format, args); }
		public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args) { Debug.LogErrorFormat(context, format, args); }
		public static void LogAlwaysFormat(string format, params object[] args) { Debug.LogFormat(format, args); }
		public static void LogAlwaysFormat(UnityEngine.Object context, string format, params object[] args) { Debug.LogFormat(context, format, args); }

		public static void LogException(Exception exception) { Debug.LogException(exception); }
		public static void LogException(UnityEngine.Object context, Exception exception) { Debug.LogException(exception, context); }

		/// <summary>Logs a step of a longer operation.</summary>
		public static void Trace(string message) { Debug.Log(message); }
	}
}
