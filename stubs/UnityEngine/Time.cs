// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
namespace UnityEngine
{
	// Game time advances by a fixed step per frame (Host.Frame).
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Engine.Step;
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = Engine.Step;
	}
}
