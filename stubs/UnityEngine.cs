// A plain stand-in for the UnityEngine core, written for this project; it is not Unity. StandIn
// holds the engine's part (lifecycle, frames, input) and the host-side calls the example needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.UI;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Keeps the original's name, whereas Unity appends "(Clone)". Each component is made
        /// through its parameterless constructor, and only fields marked [SerializeField] are
        /// copied, whereas Unity also copies public serializable fields.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
            foreach (var pair in map.Where(pair => pair.Key is Component))
            {
                for (var type = pair.Key.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(StandIn.Declared).Where(f => f.IsDefined(typeof(SerializeField))))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                    }
                }
            }
            copy.transform.parent = parent;
            return (T)map[original];
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = original.name, activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (var component in original._components)
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy._components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original._children)
            {
                var clone = Copy(child, map);
                clone._parent = copy;
                copy._children.Add(clone);
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at once and accepts only a GameObject. Unity can also destroy a single
        /// component, and it delays destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject)obj;
            gameObject._destroyed = true;
            gameObject.transform.parent = null;
        }
    }

    public class GameObject : Object
    {
        internal GameObject _parent;
        internal bool _destroyed;
        internal readonly List<GameObject> _children = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();

        internal GameObject()
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public bool activeSelf { get; internal set; } = true;
        internal bool activeInHierarchy => activeSelf && !_destroyed && (_parent == null || _parent.activeInHierarchy);
        public Transform transform => _components.OfType<Transform>().First();
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            activeSelf = value;
            StandIn.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform)
            {
                _components.RemoveAll(c => c is Transform);
            }
            _components.Add(component);
            StandIn.Refresh(this);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject._components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class
        {
            // Also searches inactive objects, whereas Unity's parameterless GetComponentInChildren
            // returns a component only from an active GameObject.
            return GetComponent<T>() ?? gameObject._children.Select(child => child.transform.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent
        {
            get => gameObject._parent?.transform;
            set
            {
                gameObject._parent?._children.Remove(gameObject);
                gameObject._parent = value?.gameObject;
                value?.gameObject._children.Add(gameObject);
                StandIn.Refresh(gameObject);
            }
        }

        public bool IsChildOf(Transform t) => this == t || (parent != null && parent.IsChildOf(t));

        /// <summary>The child at the end of a path of names such as "Container/Row".</summary>
        public Transform Find(string path)
        {
            return path.Split('/').Aggregate(this, (at, name) => at?.gameObject._children.FirstOrDefault(child => child.name == name)?.transform);
        }

        public IEnumerator GetEnumerator() => gameObject._children.Select(child => child.transform).ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 sizeDelta { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool _awake;
        internal bool _enabled;

        public void Invoke(string methodName, float time) => StandIn._invokes.Add((this, methodName, StandIn._time + time));

        /// <summary>
        /// Returns nothing, whereas Unity returns a Coroutine. The routine is resumed at the end of
        /// every frame whatever it yields, and it keeps running when its object is deactivated,
        /// which would stop it in Unity.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => StandIn.Resume(this, routine);
    }

    /// <summary>
    /// The stand-in's engine: it wakes, enables and disables behaviours as objects become active,
    /// runs frames, and takes the host's input. Not part of Unity.
    /// </summary>
    public static class StandIn
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static double _time;
        internal static readonly List<(MonoBehaviour owner, string method, double due)> _invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> _endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
        private static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        private static readonly Mouse _mouse = Mouse.current;

        /// <summary>Attaches the mouse, or detaches it as on a touch-only device.</summary>
        public static void AttachMouse(bool attached)
        {
            Mouse.current = attached ? _mouse : null;
        }

        /// <summary>Sets a [SerializeField] field by name, as the editor's inspector does.</summary>
        public static void Set(Component target, string field, object value)
        {
            target.GetType().GetField(field, Declared).SetValue(target, value);
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float seconds)
        {
            var left = _mouse.leftButton;
            left.wasPressedThisFrame = left._pressed;
            left._pressed = false;
            foreach (var behaviour in _live.ToList().Where(behaviour => behaviour._enabled))
            {
                Call(behaviour, "Update");
            }
            _time += seconds;
            foreach (var invoke in _invokes.Where(invoke => invoke.due <= _time).ToList())
            {
                _invokes.Remove(invoke);
                Call(invoke.owner, invoke.method);
            }
            var waiting = _endOfFrame.ToList();
            _endOfFrame.Clear();
            foreach (var (owner, routine) in waiting)
            {
                Resume(owner, routine);
            }
        }

        /// <summary>The mouse's left button pressed over target, or over nothing when it is null.</summary>
        public static void Click(GameObject target)
        {
            _mouse.leftButton._pressed = true;
            EventSystem.current._pointerOver = target != null;
            EventSystem.current.SetSelectedGameObject(target);
            target?._components.OfType<Button>().FirstOrDefault()?.onClick.Invoke();
        }

        /// <summary>A finger put down over nothing for one frame of the given length, then lifted.</summary>
        public static void Tap(float seconds)
        {
            EventSystem.current._pointerOver = false;
            Touch._fingers.Add(new Finger());
            Frame(seconds);
            Touch._fingers.Clear();
        }

        /// <summary>Sends cancel to every ICancelHandler of the selected object.</summary>
        public static void Cancel()
        {
            foreach (var handler in EventSystem.current.currentSelectedGameObject._components.OfType<ICancelHandler>().ToList())
            {
                handler.OnCancel(null);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                _endOfFrame.Add((owner, routine));
            }
        }

        internal static void Refresh(GameObject gameObject)
        {
            foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToList())
            {
                if (gameObject.activeInHierarchy && !behaviour._awake)
                {
                    behaviour._awake = true;
                    Call(behaviour, "Awake");
                }
                if (gameObject.activeInHierarchy != behaviour._enabled)
                {
                    behaviour._enabled = !behaviour._enabled;
                    if (behaviour._enabled)
                    {
                        _live.Add(behaviour);
                    }
                    else
                    {
                        _live.Remove(behaviour);
                    }
                    Call(behaviour, behaviour._enabled ? "OnEnable" : "OnDisable");
                }
            }
            foreach (var child in gameObject._children.ToList())
            {
                Refresh(child);
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, Declared, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    found.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
