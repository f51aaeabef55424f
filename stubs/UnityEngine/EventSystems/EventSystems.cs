// Stand-in for the Unity engine (UnityEngine.EventSystems): plain behaviour for the game's calls; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	// Holds its entries; nothing raises them but the host (or a test) through OnPointerEnter/OnPointerExit.
	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> entries = new List<Entry>();

		public List<Entry> delegates { get { return entries; } set { entries = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in entries.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
		}
		public virtual void OnPointerEnter(BaseEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(BaseEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
	}
}
