// A plain stand-in for Unity's uGUI, UnityEvents, EventSystem and TextMeshPro, written for this
// project; it is not Unity.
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

        public bool IsPointerOverGameObject() => _pointerOver;

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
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
        public float preferredWidth => 0f;
    }
}
