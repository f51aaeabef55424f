// Stand-in for the Daikon Forge GUI library: the control kinds the game uses, as plain value holders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class dfButton : dfControl
{
	public string BackgroundSprite { get; set; }
	public string PressedSprite { get; set; }
	public Color32 HoverBackgroundColor { get; set; } = new Color32(255, 255, 255, 255);
}

// AutoSize measures the text at 10 pixels per character and 20 per line.
public class dfLabel : dfControl
{
	public bool AutoSize { get; set; }
	public string BackgroundSprite { get; set; }
	public override Vector2 Size
	{
		get
		{
			if (!AutoSize) return base.Size;
			string[] lines = Text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
			return new Vector2(longest * 10f, lines.Length * 20f);
		}
		set { base.Size = value; }
	}
}

public class dfSprite : dfControl
{
	public string SpriteName { get; set; }
}

public class dfTextureSprite : dfControl
{
	public Texture Texture { get; set; }
}

public class dfPanel : dfControl
{
}

// Lays its child controls out in a row by ascending ZOrder, each its own width apart,
// shifted by ScrollPosition; hits outside its rectangle are clipped.
public class dfScrollPanel : dfControl
{
	Vector2 scroll;
	public Vector2 ScrollPosition { get { return scroll; } set { scroll = value; Layout(); } }
	protected void LateUpdate() { Layout(); }
	public List<dfControl> Items()
	{
		List<dfControl> items = new List<dfControl>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			dfControl c = t.GetComponent<dfControl>();
			if (c != null && t.gameObject.activeInHierarchy) items.Add(c);
		}
		List<dfControl> sorted = new List<dfControl>();
		foreach (dfControl c in items) { int k = sorted.FindIndex(s => s.ZOrder > c.ZOrder); if (k < 0) sorted.Add(c); else sorted.Insert(k, c); }
		return sorted;
	}
	public void Layout()
	{
		if (this == null) return;
		float at = 0f;
		foreach (dfControl c in Items())
		{
			c.RelativePosition = new Vector3(at - scroll.x, -scroll.y, c.RelativePosition.z);
			at += c.Width;
		}
	}
}

// Setting SelectedIndex raises SelectedIndexChanged at once and shows that page of TabPages; a click on a child tab selects it.
public class dfTabstrip : dfControl
{
	int selected;
	public dfTabContainer TabPages { get; set; }
	public event dfIndexChangedHandler SelectedIndexChanged;
	public int SelectedIndex
	{
		get { return selected; }
		set
		{
			selected = value;
			if (TabPages != null) TabPages.SelectedIndex = value;
			dfIndexChangedHandler h = SelectedIndexChanged;
			if (h != null) foreach (dfIndexChangedHandler d in h.GetInvocationList()) dfRun.Safe(() => d(this, value));
		}
	}
	internal void SelectTab(dfControl tab)
	{
		int i = 0;
		for (int k = 0; k < transform.childCount; k++)
		{
			dfControl c = transform.GetChild(k).GetComponent<dfControl>();
			if (c == null) continue;
			if (c == tab) { SelectedIndex = i; return; }
			i++;
		}
	}
	public override void RemoveAllEventHandlers() { base.RemoveAllEventHandlers(); SelectedIndexChanged = null; }
}

// Shows the child control at SelectedIndex (child order) and hides the others.
public class dfTabContainer : dfControl
{
	int selected;
	public int SelectedIndex
	{
		get { return selected; }
		set
		{
			selected = value;
			int i = 0;
			for (int k = 0; k < transform.childCount; k++)
			{
				dfControl c = transform.GetChild(k).GetComponent<dfControl>();
				if (c != null) c.IsVisible = i++ == value;
			}
		}
	}
}
