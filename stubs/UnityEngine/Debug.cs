// Stand-in for the Unity engine's Debug: log lines go to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true, unlike Unity's, which is false in release builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(string level, object message)
		{
			lock (Console.Out) Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
