// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	// Log prints nothing; LogError goes to stderr.
	public static class Debug
	{
		public static void Log(object message) { }
		public static void LogError(object message)
		{
			string text = Convert.ToString(message);
			Console.Error.WriteLine("Error: " + text);
		}
	}
}
