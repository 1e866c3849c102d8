// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        public GameObject(string name) : this(name, typeof(Transform), false)
        {
        }

        /// <summary>A RectTransform among the types replaces the Transform; the others are added in order.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), false)
        {
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        internal GameObject(string name, Type transformType, bool _)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(transform);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        /// <summary>
        /// Any string can be set as a tag here; Unity throws when a script assigns a tag that the
        /// project does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                    return false;
                for (var t = transform; t is not null; t = t.parentField)
                    if (!t.gameObject.activeSelfField)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (wasActive != activeInHierarchy)
                SyncTree();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag simply finds nothing and gives null here, whereas Unity throws for
            // a tag the project does not define.
            return registry.OfType<GameObject>().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Honours [RequireComponent]; Awake and OnEnable run at once if the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (destroyed)
                return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null)
                    AddComponent(rc.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            (component as MonoBehaviour)?.Sync();
            return component;
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object first, then its children depth-first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            result.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                Collect(child.gameObject, includeInactive, result);
        }

        /// <summary>Brings every behaviour of the subtree in line with its active and enabled state, parents first.</summary>
        internal void SyncTree()
        {
            foreach (var c in components.ToArray())
                (c as MonoBehaviour)?.Sync();
            foreach (var child in transform.children.ToArray())
                child.gameObject.SyncTree();
        }
    }
}
