// Stand-in for UnityEngine.EventSystems.EventSystem and BaseInputModule: the event system keeps the selected
// UI object (telling the old one it is deselected and the new one it is selected) and, while it is the
// current one, lets the input module on its object turn the frame's input into UI events.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks.Add(systems.Clear);

        [NonSerialized] private GameObject currentSelected;
        [NonSerialized] private bool selectionGuard;
        [NonSerialized] private BaseInputModule activeModule;

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[0] : null;
            set
            {
                if (value == null || !systems.Remove(value)) return;
                systems.Insert(0, value);
            }
        }

        public GameObject firstSelectedGameObject { get; set; }

        public bool sendNavigationEvents { get; set; } = true;

        public GameObject currentSelectedGameObject => currentSelected;

        public bool alreadySelecting => selectionGuard;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selectionGuard = true;
            try
            {
                if (selected == currentSelected) return;
                ExecuteEvents.Execute(currentSelected, pointer, ExecuteEvents.deselectHandler);
                currentSelected = selected;
                ExecuteEvents.Execute(currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selectionGuard = false;
            }
        }

        protected virtual void OnEnable()
        {
            if (!systems.Contains(this)) systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            if (activeModule != null) activeModule.DeactivateModule();
            activeModule = null;
            systems.Remove(this);
        }

        /// <summary>
        /// Unity ticks every input module and activates the first one that says it should run; this
        /// stub looks only at the module that GetComponent returns, so a second enabled module on
        /// the object is never used.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this) return;
            var module = GetComponent<BaseInputModule>();
            if (module != null && !module.isActiveAndEnabled) module = null;
            if (module != activeModule)
            {
                if (activeModule != null) activeModule.DeactivateModule();
                activeModule = module;
                if (module != null) module.ActivateModule();
            }
            if (activeModule != null) activeModule.Process();
        }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        /// <summary>Turns this frame's input into events for the UI.</summary>
        public abstract void Process();

        public virtual void ActivateModule() { }

        public virtual void DeactivateModule() { }

        protected BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);
    }
}
