using UnityEngine;

/// <summary>
/// A light ray of the mirrors minigame. Emit casts it in the scene plane and sends "OnRay" with it to the first
/// object it meets (RayListener turns that into OnRayEnter/OnRayExit).
/// </summary>
public class RayInfo {

	public Vector3 origin;
	public Vector3 direction;
	public float range;
	public float range2;
	public float intensity;
	public Color color;
	public Transform emitter;
	public Vector3 point;
	public float distance;

	// Step of the march along the ray, in world units, and its cap per ray.
	const float passo = 0.05f;
	const int maxPassi = 2000;

	/// <summary>
	/// Casts from pos along dir, projected on the xy plane, up to range (RayEmitter passes its range twice; range2
	/// travels with the ray as its remaining range). The ray is marched by point queries, the same hit test as
	/// the taps; colliders of the emitter itself are skipped. A direction with no xy part, a range or an intensity
	/// of zero reach nothing.
	/// </summary>
	public static void Emit(Vector3 pos, Vector3 dir, float range, float range2, float intensity, Color color, Transform emitter) {
		float len = (float)System.Math.Sqrt(dir.x * dir.x + dir.y * dir.y);
		if (len < 0.001f || !(range > 0f) || !(intensity > 0f)) return;
		Vector2 d = new Vector2(dir.x / len, dir.y / len);
		int n = System.Math.Min(maxPassi, (int)System.Math.Ceiling(range / passo));
		for (int i = 0; i <= n; i++) {
			float dist = System.Math.Min(range, i * passo);
			Vector2 p = new Vector2(pos.x, pos.y) + d * dist;
			RaycastHit2D[] hit = Physics2D.RaycastAll(p, Vector2.zero);
			foreach (RaycastHit2D h in hit) {
				if (h.collider == null) continue;
				Transform t = h.collider.transform;
				if (diEmettitore(t, emitter)) continue;
				RayInfo ray = new RayInfo();
				ray.origin = pos;
				ray.direction = new Vector3(d.x, d.y, 0f);
				ray.range = range;
				ray.range2 = range2 - dist;
				ray.intensity = intensity;
				ray.color = color;
				ray.emitter = emitter;
				ray.point = new Vector3(p.x, p.y, t.position.z);
				ray.distance = dist;
				t.SendMessage("OnRay", ray, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}

	static bool diEmettitore(Transform t, Transform emitter) {
		for (; t != null && emitter != null; t = t.parent) {
			if (t == emitter) return true;
		}
		return false;
	}
}
