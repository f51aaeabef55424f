// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Comps = new List<Component>();
		internal Transform m_Trn;
		internal bool m_ActiveSelf = true, m_ActiveCached, m_Keep;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
			Engine.RefreshActive(this);
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		// Not yet active: Instantiate activates the finished tree.
		internal GameObject(string name, Type transformType) { Init(name, transformType); }

		void Init(string name, Type transformType)
		{
			this.name = name;
			m_Trn = (Transform)Activator.CreateInstance(transformType, true);
			Engine.Attach(this, m_Trn);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Trn; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Trn; t != null; t = t.m_Parent) if (!t.m_Go.m_ActiveSelf) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshActive(this);
		}
		/// <summary>
		/// Any string is compared as it stands; there is no check that the tag is defined, unlike
		/// Unity, which logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public T GetComponent<T>()
		{
			foreach (Component c in m_Comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Comps) if (c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.m_Comps) if (c is T t) list.Add(t);
			foreach (Transform k in g.m_Trn.m_Kids) Collect(k.m_Go, includeInactive, list);
		}
		/// <summary>
		/// Parents are searched whether or not their objects are active, unlike Unity, which
		/// returns components only from active GameObjects here.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Trn; t != null; t = t.m_Parent)
			{
				T c = t.m_Go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 1); }
		public void SendMessageUpwards(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 2); }

		// Active objects only; "a/b" is an object b whose parent is a ("/a/b": a is a root).
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (g.m_Destroyed || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.m_Trn;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.m_Go.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || t.m_Parent == null)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined just finds nothing in this stub (null here, an empty array
		/// from FindGameObjectsWithTag), unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (!g.m_Destroyed && g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (!g.m_Destroyed && g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
