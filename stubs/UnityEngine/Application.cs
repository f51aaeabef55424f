// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
	}

	public static class Application
	{
		internal static string dataRoot;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		// Carried out at the end of the frame (Host.Frame).
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		// OSXPlayer: the game's setDataPath then keeps its saves under persistentDataPath.
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;

		// <GAME_DATA_PATH or ./data>/persistent and /data, created when read.
		static string Root()
		{
			string root = dataRoot ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Directory.GetCurrentDirectory(), "data");
			return Path.GetFullPath(root);
		}
		static string Dir(string sub)
		{
			string dir = Path.Combine(Root(), sub);
			Directory.CreateDirectory(dir);
			return dir;
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }

		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		// The player quits at the end of the frame; every script hears OnApplicationQuit first.
		public static void Quit()
		{
			if (Host.QuitRequested) return;
			Host.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit");
		}
	}
}
