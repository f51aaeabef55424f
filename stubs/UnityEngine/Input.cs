// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	// Pointer state fed by Host.PointerDown/Move/Up (screen pixels, origin bottom-left).
	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static Vector3 mouse;

		internal static void Set(int finger, Vector2 pos, bool down)
		{
			int i = touches.FindIndex(t => t.fingerId == finger);
			if (i >= 0) touches.RemoveAt(i);
			if (down) touches.Insert(i >= 0 ? i : touches.Count, new Touch { fingerId = finger, position = pos });
			mouse = pos;
		}
		internal static void Clear() { touches.Clear(); mouse = Vector3.zero; }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
