// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
namespace UnityEngine
{
	// 1024×768 at 96 dpi unless Host.SetScreen says otherwise.
	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static float dpi { get; internal set; } = 96f;
		public static bool showCursor { get; set; } = true;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
