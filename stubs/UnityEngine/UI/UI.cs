// Stand-in for the Unity engine (UnityEngine.UI): plain behaviour for the game's calls; not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// CrossFadeAlpha sets the alpha at once (no tween).
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	// Holds the value as set (no min/max from an inspector to clamp to).
	public class Slider : UIBehaviour
	{
		public float value { get; set; }
	}

	public class InputField : UIBehaviour
	{
		public string text { get; set; } = "";
	}

	// Turning a grouped toggle on turns the group's other toggles (on active objects) off.
	public class Toggle : UIBehaviour
	{
		bool on = true;

		public ToggleGroup group { get; set; }
		public bool isOn
		{
			get { return on; }
			set
			{
				on = value;
				if (!value || group == null) return;
				foreach (Toggle t in group.Members()) if (!ReferenceEquals(t, this)) t.on = false;
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		// Enabled toggles on active objects whose group is this one, in creation order.
		internal List<Toggle> Members()
		{
			List<Toggle> list = new List<Toggle>();
			foreach (Toggle t in (Toggle[])FindObjectsOfType(typeof(Toggle))) if (t.enabled && t.group == this) list.Add(t);
			return list;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			List<Toggle> list = new List<Toggle>();
			foreach (Toggle t in Members()) if (t.isOn) list.Add(t);
			return list;
		}
	}
}
