// A plain stand-in for the UnityEngine core, written for this project; it is not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : System.Attribute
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

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            throw new System.NotImplementedException();
        }

        public static void Destroy(Object obj)
        {
        }
    }

    public class GameObject : Object
    {
        internal GameObject _parent;
        internal readonly List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => _components.OfType<Transform>().First();
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform)
            {
                _components.RemoveAll(c => c is Transform);
            }
            _components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject._components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class => GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent
        {
            get => gameObject._parent?.transform;
            set => gameObject._parent = value?.gameObject;
        }

        public bool IsChildOf(Transform t) => this == t || (parent != null && parent.IsChildOf(t));
    }

    public class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 sizeDelta { get; set; }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time)
        {
        }

        public void StartCoroutine(IEnumerator routine)
        {
        }
    }
}
