// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// World pose = parent's world matrix × (translate localPosition · rotate localRotation · scale localScale).
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Kids = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? lp : m_Parent.TransformPoint(lp); }
			set { lp = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? lr : m_Parent.rotation * lr; }
			set { lr = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? ls : Vector3.Scale(m_Parent.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return m_Parent == null ? q : m_Parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Kids.Count; } }
		public Transform GetChild(int index) { return m_Kids[index]; }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true; return false; }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			m_Parent.m_Kids.Remove(this);
			m_Parent.m_Kids.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Kids.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p.m_Destroyed) p = null;
			if (ReferenceEquals(p, m_Parent)) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't make " + name + " a child of its own descendant " + p.name); return; }
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			if (m_Parent != null) m_Parent.m_Kids.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Kids.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
			}
			if (m_Go != null) Engine.RefreshActive(m_Go);
		}
	}

	/// <summary>
	/// An empty subclass: it has none of the layout members of Unity's RectTransform, such as
	/// anchors, pivot or sizeDelta, and behaves as a plain Transform.
	/// </summary>
	public sealed class RectTransform : Transform { }
}
