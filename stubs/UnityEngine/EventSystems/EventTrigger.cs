// Stand-in for Unity UI's EventTrigger (the com.unity.ugui package): a component whose entries each
// tie a pointer event to a UnityEvent that gets the event's data. The entries hold listeners added
// from code, which the engine does not copy either, so Instantiate gives a copy no entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerClick }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        [NonSerialized] List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ??= new List<Entry>(); } set { m_Delegates = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == EventTriggerType.PointerClick) entry.callback?.Invoke(eventData);
        }
    }
}
