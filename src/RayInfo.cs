using UnityEngine;

/// <summary>
/// A light ray of the mirrors minigame. Emit casts it in the scene plane and sends "OnRay" with it to the first
/// object it meets (RayListener turns that into OnRayEnter/OnRayExit); RayLog reads its emitter.
/// </summary>
public class RayInfo {

	public Transform emitter;

	/// <summary>
	/// Casts from pos along dir, projected on the xy plane, up to range (RayEmitter passes its range twice).
	/// Colliders of the emitter itself are skipped. A direction with no xy part, a range or an intensity of zero
	/// reach nothing.
	/// </summary>
	public static void Emit(Vector3 pos, Vector3 dir, float range, float range2, float intensity, Color color, Transform emitter) {
		Vector2 d = dir;
		if (d.magnitude < 0.001f || !(range > 0f) || !(intensity > 0f)) return;
		foreach (RaycastHit2D h in Physics2D.RaycastAll(pos, d, range)) {
			Transform t = h.collider.transform;
			if (diEmettitore(t, emitter)) continue;
			RayInfo ray = new RayInfo();
			ray.emitter = emitter;
			t.SendMessage("OnRay", ray, SendMessageOptions.DontRequireReceiver);
			return;
		}
	}

	static bool diEmettitore(Transform t, Transform emitter) {
		for (; t != null && emitter != null; t = t.parent) {
			if (t == emitter) return true;
		}
		return false;
	}
}
