// Stand-in for the Daikon Forge GUI library: controls as plain components, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void dfMouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void dfIndexChangedHandler(dfControl control, int value);

public enum dfDragDropState { None, Dragging, Dropped, Denied, Cancelled }

[Flags]
public enum dfAnchorStyle { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, All = 15, CenterHorizontal = 64, CenterVertical = 128 }

public class dfMouseEventArgs
{
}

public class dfDragEventArgs
{
	public object Data { get; set; }
	public dfDragDropState State { get; set; }
	public void Use() { }
}

// Base of every control: values are held here; visibility, enabling and opacity compose through the transform parents.
public class dfControl : MonoBehaviour
{
	internal static readonly List<dfControl> all = new List<dfControl>();
	static int nextSeq;
	internal int seq;
	string text = "";
	bool visible = true, isEnabled = true;
	Vector3 relPos;
	Vector2 size;
	int zOrder;

	public event dfMouseEventHandler Click, DoubleClick, MouseEnter, MouseLeave;

	public dfControl() { Register(); }
	protected void Awake() { Register(); }
	protected void OnEnable() { Register(); }
	void Register()
	{
		if (!all.Exists(c => ReferenceEquals(c, this))) { seq = nextSeq++; all.Add(this); }
		dfInput.Hook();
	}
	internal static List<dfControl> Live() { all.RemoveAll(c => c == null); return new List<dfControl>(all); }

	public virtual string Text { get { return text; } set { text = value ?? ""; } }
	public float Opacity { get; set; } = 1f;
	public bool IsVisible { get { return visible; } set { visible = value; } }
	public bool IsEnabled { get { for (dfControl c = this; c != null; c = c.Parent) if (!c.isEnabled) return false; return true; } set { isEnabled = value; } }
	public bool IsInteractive { get; set; } = true;
	public Color32 Color { get; set; } = new Color32(255, 255, 255, 255);
	public dfAnchorStyle Anchor { get; set; }
	public virtual Vector2 Size { get { return size; } set { size = value; } }
	public float Width { get { return Size.x; } set { Size = new Vector2(value, Size.y); } }
	public float Height { get { return Size.y; } set { Size = new Vector2(Size.x, value); } }
	public int ZOrder { get { return zOrder; } set { zOrder = value; dfScrollPanel sp = Parent as dfScrollPanel; if (sp != null) sp.Layout(); } }
	// Pixels from the parent control's top-left corner (the screen's for a top-level control), y down.
	public Vector3 RelativePosition { get { return relPos; } set { relPos = value; } }
	// Relative to the parent's centre, y up.
	public Vector3 Position
	{
		get { Vector2 p = ParentSize(); return new Vector3(relPos.x - p.x / 2f, p.y / 2f - relPos.y, relPos.z); }
		set { Vector2 p = ParentSize(); relPos = new Vector3(value.x + p.x / 2f, p.y / 2f - value.y, value.z); }
	}

	// The nearest ancestor GameObject carrying a control (plain GameObjects in between are transparent).
	public dfControl Parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent) { dfControl c = t.GetComponent<dfControl>(); if (c != null) return c; }
			return null;
		}
	}
	Vector2 ParentSize() { dfControl p = Parent; return p != null ? p.Size : new Vector2(Screen.width, Screen.height); }

	public void Show() { IsVisible = true; }
	public void Hide() { IsVisible = false; }
	public void Enable() { IsEnabled = true; }
	public void Disable() { IsEnabled = false; }
	public void Focus() { dfGUIManager.SetActiveControl(this); }
	public void Unfocus() { if (dfGUIManager.ActiveControl == this) dfGUIManager.SetActiveControl(null); }

	// Drawn and hit-tested: object active, and every control from here up the parents enabled as a component and visible.
	public bool IsVisibleInHierarchy
	{
		get
		{
			if (this == null || !gameObject.activeInHierarchy) return false;
			for (dfControl c = this; c != null; c = c.Parent) if (!c.enabled || !c.visible) return false;
			return true;
		}
	}
	// What a click honours: visible (self and parents), enabled (IsEnabled and the component), active, interactive.
	public bool CanClick { get { return IsVisibleInHierarchy && IsEnabled && IsInteractive; } }

	// Top-left corner in GUI pixels (screen top-left origin, y down), summing RelativePosition up the parent controls.
	public Vector2 GuiPosition { get { Vector2 p = Vector2.zero; for (dfControl c = this; c != null; c = c.Parent) p += new Vector2(c.relPos.x, c.relPos.y); return p; } }
	// Screen rectangle in Unity screen pixels (origin bottom-left); a control is hit by the pointer only with a non-zero Size.
	public Rect GetScreenRect() { Vector2 g = GuiPosition; Vector2 s = Size; return new Rect(g.x, Screen.height - g.y - s.y, s.x, s.y); }
	internal bool Contains(Vector2 screen)
	{
		Vector2 s = Size, g = GuiPosition;
		if (s.x <= 0f || s.y <= 0f) return false;
		float gx = screen.x, gy = Screen.height - screen.y;
		return gx >= g.x && gx < g.x + s.x && gy >= g.y && gy < g.y + s.y;
	}

	public void BringToFront()
	{
		int max = int.MinValue; bool other = false;
		foreach (dfControl c in Siblings()) if (c != this) { other = true; max = Math.Max(max, c.ZOrder); }
		if (other && max >= ZOrder) ZOrder = max + 1;
	}
	List<dfControl> Siblings() { dfControl p = Parent; return Live().FindAll(c => c.Parent == p); }

	public virtual void RemoveAllEventHandlers() { Click = null; DoubleClick = null; MouseEnter = null; MouseLeave = null; }

	// The top-level control: the last control up the parents.
	public dfControl GetRootContainer() { dfControl c = this; for (dfControl p = c.Parent; p != null; p = p.Parent) c = p; return c; }
	public dfGUIManager GetManager()
	{
		for (Transform t = transform; t != null; t = t.parent) { dfGUIManager m = t.GetComponent<dfGUIManager>(); if (m != null) return m; }
		return UnityEngine.Object.FindObjectOfType<dfGUIManager>();
	}

	internal void RaiseClick() { dfRun.Raise(Click, this, new dfMouseEventArgs()); dfTabstrip ts = Parent as dfTabstrip; if (ts != null) ts.SelectTab(this); }
	internal void RaiseDoubleClick() { dfRun.Raise(DoubleClick, this, new dfMouseEventArgs()); }
	internal void RaiseMouseEnter() { dfRun.Raise(MouseEnter, this, new dfMouseEventArgs()); }
	internal void RaiseMouseLeave() { dfRun.Raise(MouseLeave, this, new dfMouseEventArgs()); }

	// Draw order key: from the root down, (ZOrder, creation order) per level; a child is above its parent.
	internal List<long> DrawKey()
	{
		List<long> k = new List<long>();
		for (dfControl c = this; c != null; c = c.Parent) { k.Insert(0, c.seq); k.Insert(0, c.ZOrder); }
		return k;
	}
	internal static int CompareDraw(dfControl a, dfControl b)
	{
		List<long> ka = a.DrawKey(), kb = b.DrawKey();
		for (int i = 0; i < Math.Min(ka.Count, kb.Count); i++) if (ka[i] != kb[i]) return ka[i].CompareTo(kb[i]);
		return ka.Count.CompareTo(kb.Count);
	}
}
