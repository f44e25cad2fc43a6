// A plain stand-in for Unity's uGUI, UnityEvents, EventSystem and TextMeshPro, written for this
// project; it is not Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call) => _calls += call;

        public void RemoveAllListeners() => _calls = null;

        public void Invoke() => _calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ICancelHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        internal bool _pointerOver;

        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// Returns a flag that StandIn.Click and Tap set, whereas Unity asks its raycasters whether
        /// the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => _pointerOver;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            // Handlers here receive null, whereas Unity passes them event data.
            foreach (var handler in currentSelectedGameObject?._components.OfType<IDeselectHandler>().ToList() ?? new List<IDeselectHandler>())
            {
                handler.OnDeselect(null);
            }
            currentSelectedGameObject = selected;
            foreach (var handler in selected?._components.OfType<ISelectHandler>().ToList() ?? new List<ISelectHandler>())
            {
                handler.OnSelect(null);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        protected virtual void Awake()
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public static class LayoutRebuilder
    {
        // The renderer's layout pass; there is no renderer here, so it does nothing.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        [field: SerializeField] public string text { get; set; }

        // A fixed advance of 10 units per character.
        public float preferredWidth => (text?.Length ?? 0) * 10f;
    }
}
