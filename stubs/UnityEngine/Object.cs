// A plain stand-in for the Unity engine's object model, which cannot run on these machines: objects,
// components, the hierarchy, prefabs and Instantiate, and the messages that the engine sends by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Tests only for null here. In Unity, a destroyed object also converts to false.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null;

        internal Object MemberwiseCopy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                // References that led inside the original now lead to the copies.
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object target))
                            field.SetValue(component, target);
            }
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            foreach (Component component in copies.Values.OfType<Component>()) component.Added();
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            IEnumerable<GameObject> objects = GameObject.all.Where(o => o.inScene && o.activeInHierarchy);
            if (typeof(T) == typeof(GameObject)) return objects.Cast<T>().ToArray();
            return objects.SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => transform.Hierarchy().SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal virtual void Added()
        {
            if (gameObject.inScene && gameObject.activeInHierarchy) Send("Awake");
        }

        /// <summary>The script's own method of that name, private as it may be.</summary>
        internal MethodInfo Method(string message)
        {
            if (!methods.TryGetValue((GetType(), message), out MethodInfo method))
                methods[(GetType(), message)] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return method;
        }

        internal void Send(string message) => Method(message)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal bool started;
        internal List<(IEnumerator routine, int frame)> coroutines;

        public void StartCoroutine(IEnumerator routine)
        {
            // Runs to the first yield at once; the rest resumes one frame for each yield.
            if (!routine.MoveNext()) return;
            // The yielded value is never examined, so even a wait object resumes after one frame,
            // unlike Unity, where WaitForSeconds waits out its time.
            coroutines.Add((routine, Time.frameCount));
            if (!all.Contains(this)) all.Add(this);
        }

        internal override void Added()
        {
            if (Method("Start") != null || Method("FixedUpdate") != null || Method("Update") != null) all.Add(this);
            coroutines = new List<(IEnumerator, int)>();
            // A serialized string is never null.
            foreach (FieldInfo field in GetType().GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(this) == null))
                field.SetValue(this, "");
            base.Added();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        /// <summary>Set by the host on a prefab's root: an asset outside the scene.</summary>
        public bool isAsset;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.parent == null ? !isAsset : transform.parent.gameObject.inScene;

        /// <summary>
        /// Only the flag changes. Unity would also send OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.Added();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method of that name on every component that has one, as the editor does.</summary>
        public void SendMessage(string methodName)
        {
            // A message that no component has is skipped silently, while Unity's default
            // RequireReceiver option reports an error.
            foreach (Component component in components.ToArray()) component.Send(methodName);
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name + "(Clone)") { layer = layer, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components.Where(c => c != transform))
            {
                // A shallow copy: arrays, lists and other objects that a field holds stay shared
                // with the original unless Instantiate's remap redirects them. Unity gives a clone
                // its own copies of serialized arrays and lists.
                var clone = (Component)component.MemberwiseCopy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(copies).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;

        internal override void Added()
        {
        }

        public Vector3 position
        {
            // Parent positions are simply added, with none of the rotation or scale that Unity's
            // Transform applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        internal IEnumerable<Transform> Hierarchy() => children.SelectMany(c => c.Hierarchy()).Prepend(this);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute
    {
    }
}
