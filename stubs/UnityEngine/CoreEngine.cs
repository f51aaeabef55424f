// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	// The engine's bookkeeping: objects, script messages, coroutines, invokes, Destroy, scene loading, the frame.
	internal static partial class Engine
	{
		/// <summary>
		/// Every frame advances time by exactly this step, so Time.time is frame × 0.02 and frame
		/// 50 is at 1 s. Unity uses the real time elapsed instead.
		/// </summary>
		internal const float Step = 0.02f;
		const float Eps = 1e-4f;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> ticking = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
		internal static string pendingLevel;
		internal static int frame;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float due, rate;
			public int lastFrame = -1;
			public bool cancelled;
		}

		sealed class Info { public MethodInfo awake, onEnable, onDisable, start, update, lateUpdate, fixedUpdate, onDestroy; }
		static readonly Dictionary<Type, Info> infos = new Dictionary<Type, Info>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		// ---- reflection ----

		// Instance methods of that name, any access, most derived first.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			return methodCache[key] = list.ToArray();
		}
		static MethodInfo Method0(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}
		static Info GetInfo(Type t)
		{
			if (infos.TryGetValue(t, out Info i)) return i;
			return infos[t] = new Info
			{
				awake = Method0(t, "Awake"), onEnable = Method0(t, "OnEnable"), onDisable = Method0(t, "OnDisable"),
				start = Method0(t, "Start"), update = Method0(t, "Update"), lateUpdate = Method0(t, "LateUpdate"),
				fixedUpdate = Method0(t, "FixedUpdate"), onDestroy = Method0(t, "OnDestroy"),
			};
		}

		// The overload a message or named coroutine with (or without) one value would call.
		static MethodInfo Pick(Type type, string name, object value, bool hasValue, bool coroutine)
		{
			MethodInfo best = null;
			int bestScore = 0;
			foreach (MethodInfo m in Methods(type, name))
			{
				if (coroutine && !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				ParameterInfo[] ps = m.GetParameters();
				bool restOptional = true;
				for (int i = 1; i < ps.Length; i++) restOptional &= ps[i].HasDefaultValue;
				int score;
				if (ps.Length == 0) score = hasValue ? 1 : 3;
				else if (!restOptional) continue;
				else if (hasValue) score = value == null || ps[0].ParameterType.IsInstanceOfType(value) ? 3 : 2;
				else score = ps[0].HasDefaultValue ? 2 : 1;
				if (score > bestScore) { best = m; bestScore = score; }
			}
			return best;
		}
		static object[] Args(MethodInfo m, object value, bool hasValue)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i == 0 && hasValue) args[i] = Coerce(value, ps[i].ParameterType);
				else if (ps[i].HasDefaultValue && ps[i].DefaultValue != null) args[i] = ps[i].DefaultValue;
				else args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			}
			return args;
		}
		static object Coerce(object value, Type t)
		{
			if (value == null || t.IsInstanceOfType(value)) return value;
			try
			{
				if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
				foreach (Type h in new Type[] { t, value.GetType() })
					foreach (MethodInfo m in h.GetMethods(BindingFlags.Public | BindingFlags.Static))
						if (m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
							return m.Invoke(null, new object[] { value });
			}
			catch (Exception) { }
			return value;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Host.ReportException(e); return null; }
		}

		// ---- components and activation ----

		internal static void Attach(GameObject go, Component c)
		{
			c.m_Go = go;
			go.m_Comps.Add(c);
			Info i = GetInfo(c.GetType());
			if (i.start != null || i.update != null || i.lateUpdate != null || i.fixedUpdate != null) ticking.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
			// Only the first type named by each RequireComponent is added here; Unity adds each of
			// the up to three types it names.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (go.m_ActiveCached) Activate(c);
			return c;
		}

		static Transform ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Trn;
			if (type.IsInstanceOfType(old)) return old;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Kids[old.m_Parent.m_Kids.IndexOf(old)] = t;
			old.m_Parent = null;
			t.m_Kids.AddRange(old.m_Kids);
			foreach (Transform k in t.m_Kids) k.m_Parent = t;
			old.m_Kids.Clear();
			t.m_Go = go;
			t.m_Awoken = old.m_Awoken;
			t.m_Live = old.m_Live;
			go.m_Comps[go.m_Comps.IndexOf(old)] = t;
			go.m_Trn = t;
			old.m_Destroyed = true;
			return t;
		}

		static void Preorder(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform k in g.m_Trn.m_Kids) Preorder(k.m_Go, list);
		}

		// Awake / OnEnable / OnDisable for the objects under g whose activeInHierarchy changed.
		internal static void RefreshActive(GameObject g)
		{
			List<GameObject> list = new List<GameObject>();
			Preorder(g, list);
			foreach (GameObject o in list)
			{
				if (o.m_Destroyed) continue;
				bool now = o.activeInHierarchy;
				if (now == o.m_ActiveCached) continue;
				o.m_ActiveCached = now;
				foreach (Component c in o.m_Comps.ToArray())
				{
					if (o.m_ActiveCached != now) break;
					if (c.m_Destroyed || c.m_Go != o) continue;
					if (now) Activate(c); else Deactivate(c);
				}
			}
		}

		static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_Enabled; }

		static void Activate(Component c)
		{
			Info i = GetInfo(c.GetType());
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (i.awake != null) Call(c, i.awake, null);
				if (c.m_Destroyed || !c.m_Go.m_ActiveCached) return;
			}
			if (!c.m_Live && IsEnabled(c))
			{
				c.m_Live = true;
				if (i.onEnable != null) Call(c, i.onEnable, null);
			}
		}

		static void Deactivate(Component c)
		{
			if (c.m_Live)
			{
				c.m_Live = false;
				MethodInfo m = GetInfo(c.GetType()).onDisable;
				if (m != null) Call(c, m, null);
			}
			if (c is MonoBehaviour mb) StopCoroutines(mb, null);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_Enabled == value) return;
			b.m_Enabled = value;
			if (b.m_Go == null || b.m_Destroyed || !b.m_Awoken || !b.m_Go.m_ActiveCached) return;
			Info i = GetInfo(b.GetType());
			if (value && !b.m_Live)
			{
				b.m_Live = true;
				if (i.onEnable != null) Call(b, i.onEnable, null);
			}
			else if (!value && b.m_Live)
			{
				b.m_Live = false;
				if (i.onDisable != null) Call(b, i.onDisable, null);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object o, float delay)
		{
			if ((object)o == null || o.m_Destroyed) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < destroyQueue.Count;)
			{
				KeyValuePair<Object, float> e = destroyQueue[i];
				if (Time.time + Eps < e.Value) { i++; continue; }
				destroyQueue.RemoveAt(i);
				DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed) return;
			if (o is GameObject g) DestroyTree(g);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c && c.m_Go != null)
			{
				Deactivate(c);
				Kill(c);
				c.m_Go.m_Comps.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			List<GameObject> list = new List<GameObject>();
			Preorder(g, list);
			foreach (GameObject o in list)
				foreach (Component c in o.m_Comps.ToArray()) if (!c.m_Destroyed) Deactivate(c);
			foreach (GameObject o in list)
			{
				if (o.m_Destroyed) continue;
				foreach (Component c in o.m_Comps.ToArray()) if (!c.m_Destroyed) Kill(c);
				o.m_Destroyed = true;
				o.m_ActiveCached = false;
			}
			if (g.m_Trn.m_Parent != null) g.m_Trn.m_Parent.m_Kids.Remove(g.m_Trn);
			g.m_Trn.m_Parent = null;
		}

		static void Kill(Component c)
		{
			if (c.m_Awoken)
			{
				MethodInfo m = GetInfo(c.GetType()).onDestroy;
				if (m != null) Call(c, m, null);
			}
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				CancelInvokes(mb, null);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.m_Destroyed);
			ticking.RemoveAll(c => c.m_Destroyed);
			routines.RemoveAll(r => r.done);
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (mb.m_Go == null || mb.m_Destroyed || !mb.m_Go.m_ActiveCached)
			{
				Debug.LogError("Coroutine '" + (name ?? routine.GetType().Name) + "' couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, name = name };
			co.stack.Push(routine);
			routines.Add(co);
			Resume(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo m = Pick(mb.GetType(), name, value, hasValue, true);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			if (mb.m_Go == null || mb.m_Destroyed || !mb.m_Go.m_ActiveCached)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			return Call(mb, m, Args(m, value, hasValue)) is IEnumerator e ? StartCoroutine(mb, e, name) : null;
		}

		// Runs the coroutine to its next yield.
		static void Resume(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.ReportException(e); co.done = true; return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				co.frame = frame;
				if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
				// Any value not handled here, such as a WaitForFixedUpdate or an AsyncOperation,
				// falls to the last branch and resumes on the next frame. Unity instead waits for
				// the next fixed step or for the operation to finish.
				if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.time + w.seconds; }
				else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
				else if (y is Coroutine c && !c.done && c != co) { co.wait = Coroutine.Wait.Routine; co.waitOn = c; }
				else co.wait = Coroutine.Wait.NextFrame;
				return;
			}
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				bool due;
				if (endOfFrame) due = co.wait == Coroutine.Wait.EndOfFrame;
				else if (co.wait == Coroutine.Wait.NextFrame) due = frame > co.frame;
				else if (co.wait == Coroutine.Wait.Seconds) due = frame > co.frame && Time.time + Eps >= co.until;
				else due = co.wait == Coroutine.Wait.Routine && co.waitOn.done;
				if (due) Resume(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in routines)
			{
				if (co.done || !ReferenceEquals(co.owner, mb)) continue;
				if (name != null && co.name != name) continue;
				co.done = true;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = mb, name = name, due = Time.time + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.cancelled) continue;
				if (inv.owner.m_Destroyed) { inv.cancelled = true; continue; }
				if (inv.lastFrame == frame || Time.time + Eps < inv.due) continue;
				inv.lastFrame = frame;
				if (inv.rate < 0f) inv.cancelled = true;
				else inv.due += inv.rate;
				MethodInfo m = Method0(inv.owner.GetType(), inv.name);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				else Call(inv.owner, m, null);
			}
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (Invocation inv in invokes)
				if (ReferenceEquals(inv.owner, mb) && (name == null || inv.name == name)) inv.cancelled = true;
		}

		// ---- SendMessage (mode 0), BroadcastMessage (1), SendMessageUpwards (2) ----

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, int mode)
		{
			List<GameObject> targets = new List<GameObject>();
			if (mode == 1) Preorder(go, targets);
			else if (mode == 2) for (Transform t = go.m_Trn; t != null; t = t.m_Parent) targets.Add(t.m_Go);
			else targets.Add(go);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Comps.ToArray())
				{
					if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
					MethodInfo m = Pick(c.GetType(), name, value, hasValue, false);
					if (m == null) continue;
					received = true;
					if (Call(c, m, Args(m, value, hasValue)) is IEnumerator e) StartCoroutine(mb, e, name);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- scenes and the frame ----

		static void LoadLevelNow(string name)
		{
			// Every root not marked to keep is destroyed before the name is looked up, so an
			// unknown level name still empties the scene. Unity only logs the error in that case
			// and leaves the current scene as it is.
			foreach (GameObject g in objects.ToArray())
				if (!g.m_Destroyed && g.m_Trn.m_Parent == null && !g.m_Keep) DestroyTree(g);
			Application.loadedLevelName = name;
			if (scenes.TryGetValue(name, out KeyValuePair<int, Action> scene))
			{
				Application.loadedLevel = scene.Key;
				try { scene.Value(); }
				catch (Exception e) { Host.ReportException(e); }
			}
			else
			{
				Application.loadedLevel = -1;
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			}
			foreach (GameObject g in objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Comps.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					foreach (MethodInfo m in Methods(c.GetType(), "OnLevelWasLoaded"))
					{
						int n = m.GetParameters().Length;
						if (n > 1) continue;
						Call(c, m, n == 1 ? new object[] { Coerce(Application.loadedLevel, m.GetParameters()[0].ParameterType) } : null);
						break;
					}
				}
			}
			Compact();
			Host.RaiseSceneLoaded(name);
		}

		// A parameterless message to every script on an active object (OnApplicationQuit).
		internal static void SendToAll(string message)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Comps.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					foreach (MethodInfo m in Methods(c.GetType(), message))
						if (m.GetParameters().Length == 0) { Call(c, m, null); break; }
				}
			}
		}

		static void Tick(Func<Info, MethodInfo> which)
		{
			foreach (Component c in ticking.ToArray())
			{
				if (c.m_Destroyed || !c.m_Live || !c.m_Started) continue;
				MethodInfo m = which(GetInfo(c.GetType()));
				if (m != null) Call(c, m, null);
			}
		}

		internal static void RunFrame()
		{
			frame++;
			Time.deltaTime = Step;
			Time.time = (float)(frame * (double)Step);
			Time.fixedTime = Time.time;
			foreach (Component c in ticking.ToArray())
			{
				if (c.m_Destroyed || !c.m_Live || c.m_Started) continue;
				c.m_Started = true;
				MethodInfo m = GetInfo(c.GetType()).start;
				if (m != null && Call(c, m, null) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame to keep pace with its fixed timestep.
			Tick(i => i.fixedUpdate);
			Physics2D.StepTriggers();
			Tick(i => i.update);
			ResumeRoutines(false);
			RunInvokes();
			Tick(i => i.lateUpdate);
			ResumeRoutines(true);
			ProcessDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
			Compact();
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.m_Destroyed && g.m_Trn.m_Parent == null) DestroyTree(g);
			objects.Clear();
			ticking.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			frame = 0;
			Time.time = Time.fixedTime = 0f;
			Time.deltaTime = Step;
		}
	}
}
