// Stand-in for the FingerGestures library: fingers, gesture and finger-event objects, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public static partial class FingerGestures
{
	// One per finger index (the mouse and the first finger are 0); IsDown/Position/StartPosition follow the pointer stream.
	public class Finger
	{
		public int Index { get; private set; }
		public bool IsDown { get; internal set; }
		public Vector2 Position { get; internal set; }
		public Vector2 StartPosition { get; internal set; }
		internal Finger(int index) { Index = index; }
	}

	public class FingerList
	{
		readonly List<Finger> list;
		public FingerList(params Finger[] fingers) { list = new List<Finger>(fingers); }
		public Finger this[int i] { get { return list[i]; } }
	}

	static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
	public static Finger GetFinger(int index)
	{
		Finger f;
		if (!fingers.TryGetValue(index, out f)) fingers[index] = f = new Finger(index);
		return f;
	}

	// The GameObject under a screen point: Physics2D.RaycastAll at Camera.main's ScreenToWorldPoint, highest sortingOrder.
	public static GameObject PickObject(Vector2 screen)
	{
		Camera cam = Camera.main;
		if (cam == null) return null;
		Vector3 w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
		RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(w.x, w.y), Vector2.zero);
		Collider2D best = null; int bestOrder = int.MinValue;
		foreach (RaycastHit2D h in hits)
		{
			if (h.collider == null) continue;
			Renderer r = h.collider.renderer;
			int order = r != null ? r.sortingOrder : int.MinValue;
			if (best == null || order > bestOrder) { best = h.collider; bestOrder = order; }
		}
		return best != null ? best.gameObject : null;
	}
}

// Base of every gesture; each recognition makes a fresh object.
public class Gesture
{
	bool picked; GameObject selection;
	public Vector2 Position { get; internal set; }
	public Vector2 StartPosition { get; internal set; }
	public FingerGestures.FingerList Fingers { get; internal set; }
	// The object under StartPosition (picked on first read), or null.
	public GameObject Selection { get { if (!picked) { picked = true; selection = FingerGestures.PickObject(StartPosition); } return selection; } }
}

public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; internal set; }
}

public class TapGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
	// Motion since the last Started/Updated (at Started: since the down point).
	public Vector2 DeltaMove { get; internal set; }
}

public class PinchGesture : ContinuousGesture
{
	// Change of the distance between the two fingers since the last event, in pixels; positive when spreading.
	public float Delta { get; internal set; }
}

public class FingerEvent
{
	public FingerGestures.Finger Finger { get; internal set; }
	public Vector2 Position { get; internal set; }
}
public class FingerDownEvent : FingerEvent { }
public class FingerUpEvent : FingerEvent { }

public static class FingerGesturesExtensions
{
	// Pixels to centimetres with Screen.dpi (96 when the screen reports 0).
	public static float Centimeters(this float pixels)
	{
		float dpi = Screen.dpi > 0f ? Screen.dpi : 96f;
		return pixels / dpi * 2.54f;
	}
}
