// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	// An orthographic camera filling the screen: orthographicSize is half the view height in world units, the view
	// is centred on the transform's position and turned by its rotation; screen z is the distance along forward.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		// Enabled cameras on active objects, in creation order.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera))) if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		// The first enabled camera tagged "MainCamera", else the first enabled camera (both on active objects).
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all) if (c.CompareTag("MainCamera")) return c;
				return all.Length > 0 ? all[0] : null;
			}
		}

		float UnitsPerPixel { get { return Screen.height == 0 ? 0f : 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = UnitsPerPixel;
			Vector3 local = new Vector3((p.x - Screen.width * 0.5f) * u, (p.y - Screen.height * 0.5f) * u, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float u = UnitsPerPixel;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3(u == 0f ? 0f : local.x / u + Screen.width * 0.5f, u == 0f ? 0f : local.y / u + Screen.height * 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3(Screen.width == 0 ? 0f : p.x / Screen.width, Screen.height == 0 ? 0f : p.y / Screen.height, p.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(ViewportToScreenPoint(v)); }

		// Orthographic: from the screen point on the camera's plane, straight along the camera's forward.
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
		}
	}
}
