// Stand-in for UnityEngine.EventSystems.EventTrigger: a component with a list of entries, each an event type
// and a callback; when its object gets one of these events, the entries of that type are called in order.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's enum and EventTrigger also cover pointer, drag, drop, scroll and update-selected
    /// events; this stub defines and answers only these five.
    /// </summary>
    public enum EventTriggerType
    {
        Select = 9,
        Deselect = 10,
        Move = 11,
        Submit = 15,
        Cancel = 16
    }

    public class EventTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler, IMoveHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get => delegates ??= new List<Entry>();
            set => delegates = value;
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            var list = triggers;
            for (int i = 0, count = list.Count; i < count && i < list.Count; i++)
            {
                var entry = list[i];
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
            }
        }

        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);

        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);

        public virtual void OnMove(AxisEventData eventData) => Execute(EventTriggerType.Move, eventData);

        public virtual void OnSubmit(BaseEventData eventData) => Execute(EventTriggerType.Submit, eventData);

        public virtual void OnCancel(BaseEventData eventData) => Execute(EventTriggerType.Cancel, eventData);
    }
}
