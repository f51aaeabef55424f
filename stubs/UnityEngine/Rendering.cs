// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Sorting layer names <-> ids: "Default" is 0, every other name gets the next id on first use (kept for the process).
	internal static class SortingLayers
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };
		static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" } };

		internal static int Id(string name)
		{
			if (string.IsNullOrEmpty(name)) return 0;
			int id;
			if (!ids.TryGetValue(name, out id)) { id = ids.Count; ids[name] = id; names[id] = name; }
			return id;
		}
		internal static string Name(int id)
		{
			string n; return names.TryGetValue(id, out n) ? n : "Default";
		}
	}

	// bounds: the local box (a sprite's bounds, else a 1×1 unit quad) scaled by lossyScale, rotated, around the
	// position, as an axis-aligned box. isVisible: enabled on an active object (nothing is really drawn).
	public class Renderer : Component
	{
		// Like Unity's built-in default material, every renderer starts with a shared one.
		Material shared = new Material { name = "Default-Material" }, instance;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName
		{
			get { return SortingLayers.Name(sortingLayerID); }
			set { sortingLayerID = SortingLayers.Id(value); }
		}

		public Material sharedMaterial
		{
			get { return instance ?? shared; }
			set { shared = value; instance = null; }
		}
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = shared != null ? new Material(shared) : new Material();
					instance.name = (shared != null ? shared.name : "Material") + " (Instance)";
				}
				return instance;
			}
			set { shared = value; instance = value; }
		}

		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); }

		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds();
				Transform t = transform;
				Vector3 s = t.lossyScale, p = t.position;
				Quaternion r = t.rotation;
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z);
					Vector3 w = p + r * Vector3.Scale(s, c);
					lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
					hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }

		// No sprite counts as a blank 1×1 sprite (Unity would give an empty box), so scene framing never divides by 0.
		internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : base.LocalBounds(); }
	}

	public class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
		public void SetWidth(float start, float end) { }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public float velocityScale { get; set; }
	}

	// Holds its values: named floats, textures and texture offsets ("_Color" and "_MainTex" back color and mainTexture).
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { name = "Material"; }
		public Material(Material source)
		{
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color v; return colors.TryGetValue(propertyName, out v) ? v : Color.white; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture v; return textures.TryGetValue(propertyName, out v) ? v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	// A blank sprite is 1×1 world units around its pivot; the host may set other bounds.
	public sealed class Sprite : Object
	{
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}
}
