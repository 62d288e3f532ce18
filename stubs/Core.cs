// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour); not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => obj != null;
        public override string ToString() => name;

        /// <summary>
        /// Destroys at once and acts only on a GameObject, so a component passed here is left
        /// alone. Unity also removes components, and it destroys at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Kill();
        public static void DestroyImmediate(Object obj) => Destroy(obj);

        /// <summary>
        /// This stub unparents a child object, whereas Unity applies DontDestroyOnLoad only to root
        /// objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.transform.SetParent(null);
            gameObject.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// Here arrays and serializable class fields stay shared with the original and only generic
        /// lists are copied, whereas Unity copies all of them.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    foreach (var field in SerializedFields(pair.Key.GetType()))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out var copy) ? copy : obj;
            if (value is not IList list || !value.GetType().IsGenericType) return value;
            var copyList = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list) copyList.Add(Remap(item, map));
            return copyList;
        }

        // Fields Unity serializes: public or [SerializeField], not readonly or [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Any field type passes here, while Unity skips fields whose type it cannot serialize,
            // such as dictionaries.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(flags))
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        yield return field;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;
        internal CancellationTokenSource destroyToken;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            all.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Matches the whole name only, while Unity's Find also takes a path through the hierarchy
        /// separated by '/'.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type));
            Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() =>
            Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Hierarchy() =>
            transform.children.ToList().SelectMany(c => c.gameObject.Hierarchy()).Prepend(this);

        // Sends Awake, OnEnable and OnDisable to the behaviours whose active state changed.
        internal void Refresh()
        {
            foreach (var gameObject in Hierarchy().ToList())
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    bool on = gameObject.activeInHierarchy;
                    if (on == behaviour.enabledState) continue;
                    if (on && !behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Engine.Send(behaviour, "Awake");
                        if (behaviour.enabledState || !gameObject.activeInHierarchy) continue;
                    }

                    behaviour.enabledState = on;
                    Engine.Send(behaviour, on ? "OnEnable" : "OnDisable");
                }
        }

        internal void Kill()
        {
            if (destroyed) return;
            foreach (var gameObject in Hierarchy().ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.enabledState) Engine.Send(behaviour, "OnDisable");
                    if (behaviour.awoken) Engine.Send(behaviour, "OnDestroy");
                    behaviour.enabledState = false;
                }

                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
                all.Remove(gameObject);
                gameObject.destroyToken?.Cancel();
            }

            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledState, started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        // The stand-in ignores rotation and scale.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            Attach(newParent);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation)
        {
            this.localPosition = localPosition;
            this.localRotation = localRotation;
        }
    }

    /// <summary>
    /// Adds nothing to Transform in this stub, while Unity's RectTransform has anchors, a pivot and
    /// a size.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
