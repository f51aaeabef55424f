// Stand-in for the FingerGestures library: recognizers and detectors turning the host's pointer stream into gestures.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class FingerGestures
{
	static readonly List<FingerGestureComponent> active = new List<FingerGestureComponent>();
	static readonly List<int> down = new List<int>();

	public static int FingerCount { get { return down.Count; } }
	internal static List<int> DownFingers { get { return down; } }

	internal static void Register(FingerGestureComponent c)
	{
		if (!active.Exists(x => ReferenceEquals(x, c))) active.Add(c);
		Host.GesturePointer -= Route; Host.GesturePointer += Route;
		Host.Resetting -= Clear; Host.Resetting += Clear;
	}
	internal static void Unregister(FingerGestureComponent c)
	{
		active.RemoveAll(x => ReferenceEquals(x, c));
		if (active.Count == 0) Host.GesturePointer -= Route;
	}

	static void Clear() { down.Clear(); fingers.Clear(); active.RemoveAll(c => c == null); }

	// One pass per pointer event: finger state, then detectors (so FingerUp comes before a drag's Ended), then recognizers,
	// each in enabling order. A handler's exception is logged into Host.Errors and the others still run.
	static void Route(PointerPhase phase, int index, Vector2 pos)
	{
		Finger f = GetFinger(index);
		if (phase == PointerPhase.Down)
		{
			if (!down.Contains(index)) down.Add(index);
			f.IsDown = true; f.StartPosition = pos;
		}
		else if (phase == PointerPhase.Up) { down.Remove(index); f.IsDown = false; }
		f.Position = pos;
		active.RemoveAll(c => c == null);
		List<FingerGestureComponent> list = active.FindAll(c => c.Detector);
		list.AddRange(active.FindAll(c => !c.Detector));
		foreach (FingerGestureComponent c in list)
			if (c != null && c.enabled && c.gameObject.activeInHierarchy) FgRun.Safe(() => c.OnPointer(phase, f, pos));
	}
}

internal static class FgRun
{
	internal static void Safe(Action a)
	{
		try { a(); }
		catch (Exception e) { Host.ReportException(e); }
	}
}

// A component fed by the pointer stream while enabled (subscribed through Host.GesturePointer from OnEnable to OnDisable).
public abstract class FingerGestureComponent : MonoBehaviour
{
	internal virtual bool Detector { get { return false; } }
	protected void OnEnable() { FingerGestures.Register(this); }
	protected void OnDisable() { FingerGestures.Unregister(this); Cancel(); }
	protected void OnDestroy() { FingerGestures.Unregister(this); }
	internal abstract void OnPointer(PointerPhase phase, FingerGestures.Finger finger, Vector2 pos);
	internal virtual void Cancel() { }
}

public class GestureRecognizerTS<T> : FingerGestureComponent where T : Gesture
{
	public delegate void GestureEventHandler(T gesture);
	public event GestureEventHandler OnGesture;
	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger finger, Vector2 pos) { }
	// Calls every handler once, in subscription order; removal during the dispatch is tolerated.
	protected void Raise(T gesture)
	{
		GestureEventHandler h = OnGesture;
		if (h == null) return;
		foreach (GestureEventHandler d in h.GetInvocationList()) FgRun.Safe(() => d(gesture));
	}
}

// A tap: a one-finger press released within MoveTolerance pixels of its down point.
public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
	public float MoveTolerance = 5f;
	int finger = -1; bool failed;

	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		if (phase == PointerPhase.Down)
		{
			if (FingerGestures.FingerCount == 1) { finger = f.Index; failed = false; }
			else failed = true;
			return;
		}
		if (f.Index != finger) return;
		if ((pos - f.StartPosition).magnitude > MoveTolerance) failed = true;
		if (phase != PointerPhase.Up) return;
		finger = -1;
		if (failed) return;
		Raise(new TapGesture { Position = pos, StartPosition = f.StartPosition, Fingers = new FingerGestures.FingerList(f) });
	}
	internal override void Cancel() { finger = -1; }
}

// A one-finger drag: Started once the finger is more than MoveTolerance pixels from its down point, Updated on each
// further motion, Ended on release; a second finger ends it.
public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
	int finger = -1; bool started; Vector2 last;
	public float MoveTolerance { get; set; } = 5f;

	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		if (phase == PointerPhase.Down)
		{
			if (finger < 0 && FingerGestures.FingerCount == 1) { finger = f.Index; started = false; last = pos; }
			else if (finger >= 0) { FingerGestures.Finger df = FingerGestures.GetFinger(finger); End(df, df.Position); }
			return;
		}
		if (f.Index != finger) return;
		if (phase == PointerPhase.Up) { End(f, pos); return; }
		if (!started)
		{
			if ((pos - f.StartPosition).magnitude <= MoveTolerance) return;
			started = true;
			Send(f, ContinuousGesturePhase.Started, pos);
		}
		else if (pos != last) Send(f, ContinuousGesturePhase.Updated, pos);
	}
	void End(FingerGestures.Finger f, Vector2 pos)
	{
		if (started) Send(f, ContinuousGesturePhase.Ended, pos);
		finger = -1; started = false;
	}
	void Send(FingerGestures.Finger f, ContinuousGesturePhase phase, Vector2 pos)
	{
		DragGesture g = new DragGesture { Phase = phase, Position = pos, StartPosition = f.StartPosition, DeltaMove = pos - last, Fingers = new FingerGestures.FingerList(f) };
		last = pos;
		Raise(g);
	}
	internal override void Cancel() { finger = -1; started = false; }
}

// A two-finger pinch: Started once the finger distance has changed by more than MinDistance pixels (Delta = that change),
// Updated with the change since the last event, Ended (Delta 0) when either finger lifts.
public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
	public float MinDistance = 5f;
	int a = -1, b = -1; bool started; float startGap, lastGap;

	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		if (phase == PointerPhase.Down)
		{
			if (a < 0 && FingerGestures.FingerCount == 2)
			{
				List<int> d = FingerGestures.DownFingers;
				a = d[0]; b = d[1]; started = false;
				startGap = lastGap = Gap();
			}
			return;
		}
		if (f.Index != a && f.Index != b) return;
		if (phase == PointerPhase.Up)
		{
			if (started) Send(ContinuousGesturePhase.Ended, 0f);
			a = b = -1; started = false;
			return;
		}
		float gap = Gap();
		if (!started)
		{
			if (Math.Abs(gap - startGap) <= MinDistance) return;
			started = true;
			Send(ContinuousGesturePhase.Started, gap - startGap);
		}
		else if (gap != lastGap) Send(ContinuousGesturePhase.Updated, gap - lastGap);
	}
	float Gap() { return (FingerGestures.GetFinger(a).Position - FingerGestures.GetFinger(b).Position).magnitude; }
	void Send(ContinuousGesturePhase phase, float delta)
	{
		FingerGestures.Finger fa = FingerGestures.GetFinger(a), fb = FingerGestures.GetFinger(b);
		lastGap = Gap();
		Raise(new PinchGesture { Phase = phase, Delta = delta, Position = (fa.Position + fb.Position) / 2f, StartPosition = (fa.StartPosition + fb.StartPosition) / 2f, Fingers = new FingerGestures.FingerList(fa, fb) });
	}
	internal override void Cancel() { a = b = -1; started = false; }
}

public class FingerDownDetector : FingerGestureComponent
{
	public delegate void FingerDownEventHandler(FingerDownEvent e);
	public event FingerDownEventHandler OnFingerDown;
	internal override bool Detector { get { return true; } }
	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		FingerDownEventHandler h = OnFingerDown;
		if (phase != PointerPhase.Down || h == null) return;
		FingerDownEvent e = new FingerDownEvent { Finger = f, Position = pos };
		foreach (FingerDownEventHandler d in h.GetInvocationList()) FgRun.Safe(() => d(e));
	}
}

public class FingerUpDetector : FingerGestureComponent
{
	public delegate void FingerUpEventHandler(FingerUpEvent e);
	public event FingerUpEventHandler OnFingerUp;
	internal override bool Detector { get { return true; } }
	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		FingerUpEventHandler h = OnFingerUp;
		if (phase != PointerPhase.Up || h == null) return;
		FingerUpEvent e = new FingerUpEvent { Finger = f, Position = pos };
		foreach (FingerUpEventHandler d in h.GetInvocationList()) FgRun.Safe(() => d(e));
	}
}
