// Stand-in for UnityEngine.EventSystems: the EventSystem's selection, pointer/selection event data, the handler
// interfaces, EventTrigger and the dispatch Unity's ExecuteEvents does (active, enabled behaviours; exceptions logged).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        internal static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_CurrentSelected;

        // The first enabled EventSystem.
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        /// <summary>
        /// Only stores the object. Unity's SetSelectedGameObject also sends OnDeselect to the
        /// previous selection and OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => m_CurrentSelected = selected;

        private void OnEnable() => s_Systems.Add(this);
        private void OnDisable() => s_Systems.Remove(this);

        // Once a frame: the selected object gets OnUpdateSelected.
        internal static void UpdateSelected()
        {
            var system = current;
            if (system == null || !system.IsActiveAndEnabled) return;
            var selected = system.m_CurrentSelected;
            if (selected == null || !selected.activeInHierarchy) return;
            ExecuteEvents.Execute<IUpdateSelectedHandler>(selected, new BaseEventData(system), (h, d) => h.OnUpdateSelected(d));
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16,
    }

    /// <summary>
    /// Only these four handler interfaces are implemented here. Entries with any other
    /// EventTriggerType, such as PointerDown, Drag or Submit, never run. Unity's EventTrigger
    /// dispatches every type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IUpdateSelectedHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Execute(EventTriggerType.UpdateSelected, eventData);
    }

    internal static class ExecuteEvents
    {
        // Every active, enabled handler on the object; true when there was one.
        internal static bool Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> call) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (var c in target.m_Components.ToArray())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.IsActiveAndEnabled)) continue;
                handled = true;
                try { call(handler, data); }
                catch (Exception e) { Engine.LogException(e); }
            }
            return handled;
        }

        // The object, else its nearest parent with such a handler.
        internal static void ExecuteHierarchy<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> call) where T : IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.m_Parent)
            {
                if (Execute(t.m_GameObject, data, call)) return;
            }
        }
    }
}
