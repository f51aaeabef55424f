// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	// Stands for the paint quad: a unit quad (-0.5..0.5) in its transform's local xy plane; UV (0,0) at the bottom-left.
	public sealed class MeshCollider : Collider { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// The nearest enabled MeshCollider on an active object that the ray crosses in front of its origin.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (MeshCollider c in (MeshCollider[])Object.FindObjectsOfType(typeof(MeshCollider)))
			{
				if (!c.enabled) continue;
				Transform t = c.transform;
				Quaternion inv = Quaternion.Inverse(t.rotation);
				Vector3 s = t.lossyScale;
				if (s.x == 0f || s.y == 0f) continue;
				Vector3 o = inv * (ray.origin - t.position), d = inv * ray.direction;
				if (Math.Abs(d.z) < 1e-9f) continue;
				float k = -o.z / d.z;
				if (k < 0f) continue;
				float x = (o.x + d.x * k) / s.x, y = (o.y + d.y * k) / s.y;
				if (x < -0.5f || x > 0.5f || y < -0.5f || y > 0.5f) continue;
				float dist = k;
				if (dist > maxDistance || (found && dist >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { collider = c, distance = dist, textureCoord = new Vector2(x + 0.5f, y + 0.5f) };
				found = true;
			}
			return found;
		}
	}
}
