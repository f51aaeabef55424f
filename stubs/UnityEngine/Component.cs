// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_Go;
		internal bool m_Awoken, m_Live, m_Started;

		/// <summary>
		/// A destroyed component still returns its former GameObject here, and the calls below keep
		/// working through it; Unity throws a MissingReferenceException when a destroyed component
		/// is used this way.
		/// </summary>
		public GameObject gameObject { get { return m_Go; } }
		public Transform transform { get { return m_Go != null ? m_Go.transform : null; } }
		public override string name
		{
			get { return m_Go != null ? m_Go.name : base.name; }
			set { if (m_Go != null) m_Go.name = value; else base.name = value; }
		}
		public string tag { get { return m_Go.tag; } set { m_Go.tag = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() { return m_Go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_Go.GetComponent(type); }
		public T[] GetComponents<T>() { return m_Go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_Go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_Go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_Go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_Go.GetComponentInParent<T>(); }
		public bool CompareTag(string tag) { return m_Go.CompareTag(tag); }

		public void SendMessage(string methodName) { m_Go.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_Go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_Go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_Go.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { Engine.SetEnabled(this, value); } }
	}
}
