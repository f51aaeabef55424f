// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Instantiate and blank objects.
	internal static partial class Engine
	{
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component oc ? oc.m_Go : null);
			if (src == null)
			{
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (place)
			{
				root.m_Trn.localPosition = position;
				root.m_Trn.localRotation = rotation;
			}
			RefreshActive(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.name, src.m_Trn.GetType());
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			map[src.m_Trn] = g.m_Trn;
			g.m_Trn.localPosition = src.m_Trn.localPosition;
			g.m_Trn.localRotation = src.m_Trn.localRotation;
			g.m_Trn.localScale = src.m_Trn.localScale;
			if (parent != null)
			{
				g.m_Trn.m_Parent = parent;
				parent.m_Kids.Add(g.m_Trn);
			}
			foreach (Component c in src.m_Comps)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform k in src.m_Trn.m_Kids) CloneTree(k.m_Go, g.m_Trn, map, pairs);
			return g;
		}

		// Stand-in types (this assembly) copy all their state; game scripts copy what Unity serializes
		// (public or [SerializeField] fields); references into the cloned tree point to the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (!stub && !Serialized(f))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map, stub ? -1 : 0));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			return (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false);
		}

		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				Type et = t.GetElementType();
				// Unity does not serialize multidimensional arrays, so its copy keeps the array
				// the clone itself starts with; here the array is cloned into the copy.
				if (et.IsValueType || a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Remap(e, map, depth));
				return n;
			}
			// A game's [Serializable] class is copied by value, as Unity's serializer does (depth-limited).
			if (depth >= 0 && depth < 7 && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
					foreach (FieldInfo f in k.GetFields(Declared))
						if (Serialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
				return n;
			}
			// A value of a type Unity does not serialize, such as a Dictionary or a class without
			// [Serializable], is shared here between original and copy; in Unity the copy keeps
			// the value its own constructor or field initializer gave it.
			return v;
		}

		// A placeholder of an engine type: a GameObject, a component on a new GameObject, or new T() named so.
		internal static Object CreateBlank(Type type, string name)
		{
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			if (type == typeof(GameObject)) return new GameObject(name);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name).AddComponent(type);
			try
			{
				ConstructorInfo best = null;
				foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
				ParameterInfo[] ps = best.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					Type pt = ps[i].ParameterType;
					if (ps[i].HasDefaultValue && ps[i].DefaultValue != null) args[i] = ps[i].DefaultValue;
					else if (pt == typeof(int)) args[i] = 1;
					else if (pt == typeof(string)) args[i] = name;
					else args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				}
				Object o = (Object)best.Invoke(args);
				o.name = name;
				return o;
			}
			catch (Exception e)
			{
				Host.ReportException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
		}

		// Blanks for the unassigned inspector references of a component (see Host.FillInspector).
		internal static void FillInspector(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					bool shown = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsDefined(typeof(HideInInspector), false)) || f.IsDefined(typeof(SerializeField), false);
					Type ft = f.FieldType;
					// Serialized arrays and lists are never null in a loaded scene: empty ones.
					if (shown && !f.IsInitOnly && f.GetValue(c) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
					// Nor are serialized strings: empty ones.
					if (shown && !f.IsInitOnly && ft == typeof(string) && f.GetValue(c) == null) f.SetValue(c, string.Empty);
					if (!shown || f.IsInitOnly || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract) continue;
					// In a scene Unity loads, an unassigned object reference stays null; here it
					// gets a blank. For GameObject and component types the blank is a new child
					// object named after the field; for other types it comes from CreateBlank.
					if ((Object)f.GetValue(c) != null) continue;
					Object blank;
					if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
					{
						GameObject child = new GameObject(f.Name);
						child.transform.SetParent(c.transform, false);
						if (ft == typeof(GameObject)) blank = child;
						else if (typeof(Transform).IsAssignableFrom(ft)) blank = ft.IsInstanceOfType(child.transform) ? child.transform : child.AddComponent(ft);
						else blank = child.AddComponent(ft);
					}
					else blank = CreateBlank(ft, f.Name);
					if (blank != null) f.SetValue(c, blank);
				}
			}
		}
	}
}
