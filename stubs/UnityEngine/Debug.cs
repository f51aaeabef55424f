// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	// Log prints unless Host.Quiet; LogError always goes to stderr and into Host.LogErrors.
	public static class Debug
	{
		public static void Log(object message) { if (!Host.Quiet) Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (!Host.Quiet) Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message)
		{
			string text = Convert.ToString(message);
			Host.LogErrors.Add(text);
			Console.Error.WriteLine("Error: " + text);
		}
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Host.ReportException(exception); }
	}
}
