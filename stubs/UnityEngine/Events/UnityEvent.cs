// Stand-in for the Unity engine (UnityEngine.Events): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		// Calls every listener; an exception is reported to the host and the others still run.
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> l in listeners.ToArray())
				try { l(arg0); } catch (Exception e) { Host.ReportException(e); }
		}
	}
}
