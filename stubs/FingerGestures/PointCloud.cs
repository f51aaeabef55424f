// Stand-in for the FingerGestures library: a point-cloud ($P-style) recognizer of one-finger strokes against named templates.
using System;
using System.Collections.Generic;
using UnityEngine;

// A named template: the points of the drawn symbol (any scale and position; the order only matters for resampling).
public class PointCloudGestureTemplate : UnityEngine.Object
{
	public List<Vector2> Points = new List<Vector2>();
	public PointCloudGestureTemplate(string name, IEnumerable<Vector2> points) { this.name = name; Points.AddRange(points); }
}

public class PointCloudGesture : Gesture
{
	public PointCloudGestureTemplate RecognizedTemplate { get; internal set; }
	// Mean distance of matched points, in units of the normalised symbol size (0 = identical).
	public float MatchDistance { get; internal set; }
}

// While enabled, collects the stroke of a single finger; on its release sends OnCustomGesture(PointCloudGesture) by name to
// its own GameObject when the best template lies within MaxMatchDistance, and nothing otherwise.
public class PointCloudRegognizer : GestureRecognizerTS<PointCloudGesture>
{
	public List<PointCloudGestureTemplate> Templates = new List<PointCloudGestureTemplate>();
	public float MaxMatchDistance = 0.1f, MinStrokeSize = 10f;
	public int SampleCount = 32;
	int finger = -1;
	readonly List<Vector2> stroke = new List<Vector2>();

	internal override void OnPointer(PointerPhase phase, FingerGestures.Finger f, Vector2 pos)
	{
		if (phase == PointerPhase.Down)
		{
			if (finger < 0 && FingerGestures.FingerCount == 1) { finger = f.Index; stroke.Clear(); stroke.Add(pos); }
			else Cancel();
			return;
		}
		if (f.Index != finger) return;
		if (stroke[stroke.Count - 1] != pos) stroke.Add(pos);
		if (phase != PointerPhase.Up) return;
		finger = -1;
		List<Vector2> points = new List<Vector2>(stroke);
		stroke.Clear();
		float d;
		PointCloudGestureTemplate t = Match(points, out d);
		if (t == null) return;
		PointCloudGesture g = new PointCloudGesture { RecognizedTemplate = t, MatchDistance = d, Position = pos, StartPosition = f.StartPosition, Fingers = new FingerGestures.FingerList(f) };
		Raise(g);
		gameObject.SendMessage("OnCustomGesture", g, SendMessageOptions.DontRequireReceiver);
	}
	internal override void Cancel() { finger = -1; stroke.Clear(); }

	// The template nearest to the stroke if within MaxMatchDistance, else null.
	public PointCloudGestureTemplate Match(List<Vector2> points, out float distance)
	{
		distance = float.MaxValue;
		Vector2 min, max;
		Bounds(points, out min, out max);
		if (points.Count < 2 || Math.Max(max.x - min.x, max.y - min.y) < MinStrokeSize) return null;
		Vector2[] cloud = Normalize(points, SampleCount);
		if (cloud == null) return null;
		PointCloudGestureTemplate best = null;
		foreach (PointCloudGestureTemplate t in Templates)
		{
			if (t == null || t.Points == null) continue;
			Vector2[] tc = Normalize(t.Points, SampleCount);
			if (tc == null) continue;
			float d = GreedyCloudMatch(cloud, tc) / ((SampleCount + 1) / 2f);
			if (d < distance) { distance = d; best = t; }
		}
		return distance <= MaxMatchDistance ? best : null;
	}

	static void Bounds(List<Vector2> pts, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
		foreach (Vector2 p in pts) { min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)); max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y)); }
	}

	// Resample to n points evenly along the path, scale uniformly to a unit box, centre on the centroid.
	static Vector2[] Normalize(List<Vector2> pts, int n)
	{
		if (pts.Count < 2) return null;
		float length = 0f;
		for (int i = 1; i < pts.Count; i++) length += (pts[i] - pts[i - 1]).magnitude;
		if (length <= 0f) return null;
		float step = length / (n - 1), acc = 0f;
		List<Vector2> r = new List<Vector2> { pts[0] };
		Vector2 prev = pts[0];
		for (int i = 1; i < pts.Count && r.Count < n; i++)
		{
			Vector2 cur = pts[i];
			float d = (cur - prev).magnitude;
			while (d > 0f && acc + d >= step && r.Count < n)
			{
				Vector2 q = prev + (cur - prev) * ((step - acc) / d);
				r.Add(q);
				d = (cur - q).magnitude; prev = q; acc = 0f;
			}
			acc += d; prev = cur;
		}
		while (r.Count < n) r.Add(pts[pts.Count - 1]);
		Vector2 min, max;
		Bounds(r, out min, out max);
		float size = Math.Max(max.x - min.x, max.y - min.y);
		if (size <= 0f) return null;
		Vector2 c = Vector2.zero;
		for (int i = 0; i < n; i++) { r[i] = (r[i] - min) / size; c += r[i]; }
		c /= n;
		Vector2[] o = new Vector2[n];
		for (int i = 0; i < n; i++) o[i] = r[i] - c;
		return o;
	}

	// Least weighted matching cost over start points every n^0.5 and both directions.
	static float GreedyCloudMatch(Vector2[] a, Vector2[] b)
	{
		int n = a.Length, step = Math.Max(1, (int)Math.Floor(Math.Sqrt(n)));
		float best = float.MaxValue;
		for (int i = 0; i < n; i += step) best = Math.Min(best, Math.Min(CloudDistance(a, b, i), CloudDistance(b, a, i)));
		return best;
	}

	// Each point of a from start on takes the nearest unmatched point of b; earlier picks weigh more (1 down to 1/n).
	static float CloudDistance(Vector2[] a, Vector2[] b, int start)
	{
		int n = a.Length;
		bool[] used = new bool[n];
		float sum = 0f;
		int i = start;
		do
		{
			int index = -1; float min = float.MaxValue;
			for (int j = 0; j < n; j++) if (!used[j]) { float d = (a[i] - b[j]).magnitude; if (d < min) { min = d; index = j; } }
			used[index] = true;
			sum += (1f - (float)((i - start + n) % n) / n) * min;
			i = (i + 1) % n;
		} while (i != start);
		return sum;
	}
}
