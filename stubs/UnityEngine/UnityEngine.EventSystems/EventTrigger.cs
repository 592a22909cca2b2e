// Stand-in for Unity's EventTrigger: the pointer events the editor wired on an object to methods, raised as the
// pointer enters and leaves it (EventSystem.Hover).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
	public enum EventTriggerType {
		PointerEnter = 0,
		PointerExit = 1,
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }

		void Execute(EventTriggerType id, BaseEventData eventData) {
			foreach (Entry entry in triggers) {
				if (entry.eventID == id) entry.callback.Invoke(eventData);
			}
		}
	}
}
