// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// 2D colliders live in the xy plane of their transform: position.xy, the z angle of the world rotation, lossyScale.xy.
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }

		internal bool Live { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal Vector2 ToWorld(Vector2 local)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale, p = t.position;
			float a = t.rotation.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), n = Mathf.Sin(a);
			float x = (local.x + offset.x) * s.x, y = (local.y + offset.y) * s.y;
			return new Vector2(p.x + x * c - y * n, p.y + x * n + y * c);
		}
		internal virtual Vector2[] LocalShape() { return new Vector2[0]; }
		// The collider's outline in world space (a circle as a 32-gon), for casts.
		internal virtual Vector2[] WorldShape()
		{
			Vector2[] l = LocalShape(), r = new Vector2[l.Length];
			for (int i = 0; i < l.Length; i++) r[i] = ToWorld(l[i]);
			return r;
		}
		public virtual bool OverlapPoint(Vector2 point) { return Physics2D.Inside(point, WorldShape()); }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override Vector2[] LocalShape()
		{
			float x = size.x * 0.5f, y = size.y * 0.5f;
			return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
		}
	}

	// The radius scales with the larger of |lossyScale.x| and |lossyScale.y| (it stays a circle), as in Unity.
	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}
		public override bool OverlapPoint(Vector2 point)
		{
			return (point - ToWorld(Vector2.zero)).sqrMagnitude <= WorldRadius() * WorldRadius();
		}
		internal override Vector2[] WorldShape()
		{
			Vector2 c = ToWorld(Vector2.zero);
			float r = WorldRadius();
			Vector2[] p = new Vector2[32];
			for (int i = 0; i < p.Length; i++)
			{
				float a = i * 2f * Mathf.PI / p.Length;
				p[i] = c + new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
			return p;
		}
	}

	// One path; by default a unit square around the pivot.
	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Vector2[] LocalShape() { return points ?? new Vector2[0]; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator LayerMask(int v) { LayerMask m = new LayerMask(); m.mask = v; return m; }
	}

	public static class Physics2D
	{
		public const int AllLayers = -1;

		static Physics2D() { Host.Resetting += () => touching.Clear(); }

		// Trigger messages, once per frame after FixedUpdate: two live colliders of different objects, one of them a
		// trigger and a Rigidbody2D on either object (Unity's rule), get OnTriggerEnter2D when their shapes start to
		// overlap, OnTriggerStay2D while they do and OnTriggerExit2D when they part; each side is sent the other.
		static List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();
		internal static void StepTriggers()
		{
			List<Collider2D> all = Colliders(AllLayers);
			List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
					if (Overlap(a.WorldShape(), b.WorldShape())) now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			List<KeyValuePair<Collider2D, Collider2D>> before = touching;
			touching = now;
			foreach (KeyValuePair<Collider2D, Collider2D> p in now)
				Touch(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (KeyValuePair<Collider2D, Collider2D> p in before)
				if (!now.Contains(p) && p.Key != null && p.Value != null) Touch(p, "OnTriggerExit2D");
		}
		static void Touch(KeyValuePair<Collider2D, Collider2D> p, string message)
		{
			p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
			if (p.Value != null && p.Key != null) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
		}

		// Live colliders on the mask's layers, in creation order of their objects (then of the components).
		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in (Collider2D[])Object.FindObjectsOfType(typeof(Collider2D)))
				if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			return list;
		}

		// Point query when direction is zero; otherwise the colliders crossed by the ray
		// within distance (sampled), nearest first.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, Mathf.Infinity, AllLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, AllLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			if (direction.sqrMagnitude < 1e-12f)
			{
				foreach (Collider2D c in Colliders(layerMask))
					if (c.OverlapPoint(origin)) hits.Add(new RaycastHit2D { collider = c, point = origin });
				return hits.ToArray();
			}
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders(layerMask))
			{
				float t = SweepDistance(new[] { Vector2.zero }, origin, d, distance, c.WorldShape());
				if (t >= 0f) hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, AllLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}

		// Sweeps a box (size, turned by angle degrees) from origin along direction. The first collider met on the
		// mask's layers is hit; point is the middle of the contact, or the origin for a collider overlapping at the
		// start (Unity's rule); no hit gives a default hit (collider null, point zero). Touching edges don't count.
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			float a = angle * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
			float hx = Math.Abs(size.x) * 0.5f, hy = Math.Abs(size.y) * 0.5f;
			Vector2[] box = new Vector2[4];
			Vector2[] corners = { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
			for (int i = 0; i < 4; i++) box[i] = new Vector2(corners[i].x * c - corners[i].y * s, corners[i].x * s + corners[i].y * c);
			Vector2 d = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			foreach (Collider2D col in Colliders(layerMask))
			{
				Vector2[] shape = col.WorldShape();
				float t = SweepDistance(box, origin, d, distance, shape);
				if (t < 0f || t >= bestT) continue;
				bestT = t;
				Vector2 point = origin;
				if (t > 0f) point = ContactPoint(Move(box, origin + d * (t + Skin * 4f)), shape);
				best = new RaycastHit2D { collider = col, point = point, distance = t };
			}
			return best;
		}

		const float Skin = 1e-4f;

		static Vector2[] Move(Vector2[] shape, Vector2 by)
		{
			Vector2[] r = new Vector2[shape.Length];
			for (int i = 0; i < r.Length; i++) r[i] = shape[i] + by;
			return r;
		}

		// The distance along d at which the moving shape (local points around origin) first overlaps target;
		// -1 when it never does within maxDistance. Coarse steps, then bisection.
		static float SweepDistance(Vector2[] mover, Vector2 origin, Vector2 d, float maxDistance, Vector2[] target)
		{
			if (target.Length == 0) return -1f;
			if (Overlap(Move(mover, origin), target)) return 0f;
			if (d.sqrMagnitude == 0f) return -1f;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector2 p in target) { minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y); maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y); }
			float reach = 0f, extent = 0f;
			foreach (Vector2 p in mover) extent = Math.Max(extent, p.magnitude);
			foreach (Vector2 p in new[] { new Vector2(minX, minY), new Vector2(maxX, minY), new Vector2(minX, maxY), new Vector2(maxX, maxY) })
				reach = Math.Max(reach, (p - origin).magnitude);
			float limit = Math.Min(maxDistance, reach + extent + 1f);
			float span = Math.Max(maxX - minX, maxY - minY);
			if (extent > 0f) span = Math.Min(span, extent * 2f);
			float step = Mathf.Clamp(span / 4f, 0.001f, 0.05f);
			float lo = 0f;
			for (float t = step; ; t += step)
			{
				if (t > limit) t = limit;
				if (Overlap(Move(mover, origin + d * t), target))
				{
					float hi = t;
					for (int i = 0; i < 40 && hi - lo > Skin * 0.1f; i++)
					{
						float m = (lo + hi) * 0.5f;
						if (Overlap(Move(mover, origin + d * m), target)) hi = m; else lo = m;
					}
					return lo;
				}
				lo = t;
				if (t >= limit) return -1f;
			}
		}

		// The middle of the overlap of the two shapes' bounding boxes.
		static Vector2 ContactPoint(Vector2[] a, Vector2[] b)
		{
			float ax0 = float.MaxValue, ay0 = float.MaxValue, ax1 = float.MinValue, ay1 = float.MinValue;
			foreach (Vector2 p in a) { ax0 = Math.Min(ax0, p.x); ay0 = Math.Min(ay0, p.y); ax1 = Math.Max(ax1, p.x); ay1 = Math.Max(ay1, p.y); }
			float bx0 = float.MaxValue, by0 = float.MaxValue, bx1 = float.MinValue, by1 = float.MinValue;
			foreach (Vector2 p in b) { bx0 = Math.Min(bx0, p.x); by0 = Math.Min(by0, p.y); bx1 = Math.Max(bx1, p.x); by1 = Math.Max(by1, p.y); }
			return new Vector2((Math.Max(ax0, bx0) + Math.Min(ax1, bx1)) * 0.5f, (Math.Max(ay0, by0) + Math.Min(ay1, by1)) * 0.5f);
		}

		// Interiors overlap: an edge pair crosses properly, or a vertex lies inside the other (mover shrunk by a skin).
		static bool Overlap(Vector2[] a, Vector2[] b)
		{
			if (a.Length == 1) return Inside(a[0], b);
			Vector2 ca = Vector2.zero;
			foreach (Vector2 p in a) ca += p;
			ca = ca / a.Length;
			Vector2[] s = new Vector2[a.Length];
			for (int i = 0; i < a.Length; i++) { Vector2 v = a[i] - ca; float m = v.magnitude; s[i] = m > Skin ? a[i] - v / m * Skin : a[i]; }
			for (int i = 0; i < s.Length; i++)
				for (int j = 0; j < b.Length; j++)
					if (Cross(s[i], s[(i + 1) % s.Length], b[j], b[(j + 1) % b.Length])) return true;
			return Inside(s[0], b) || Inside(b[0], s) || Inside(ca, b);
		}

		static float Side(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }
		static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float d1 = Side(c, d, a), d2 = Side(c, d, b), d3 = Side(a, b, c), d4 = Side(a, b, d);
			return ((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f));
		}

		// Even-odd test; points on an edge count as inside.
		internal static bool Inside(Vector2 p, Vector2[] poly)
		{
			int n = poly.Length;
			if (n < 3) return false;
			bool inside = false;
			for (int i = 0, j = n - 1; i < n; j = i++)
			{
				Vector2 a = poly[i], b = poly[j];
				float cr = Side(a, b, p);
				if (Math.Abs(cr) <= 1e-6f * Math.Max(1f, (b - a).magnitude) && p.x >= Math.Min(a.x, b.x) - 1e-6f && p.x <= Math.Max(a.x, b.x) + 1e-6f
					&& p.y >= Math.Min(a.y, b.y) - 1e-6f && p.y <= Math.Max(a.y, b.y) + 1e-6f) return true;
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public bool collideConnected { get; set; }
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		public bool useLimits { get; set; }
		public JointAngleLimits2D limits { get; set; }
	}

	public struct JointAngleLimits2D
	{
	}

	public class Collision2D
	{
	}
}
