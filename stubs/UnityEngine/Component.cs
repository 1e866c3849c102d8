// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): Component and Behaviour.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        internal override string Name
        {
            get => go is null ? base.Name : go.name;
            set
            {
                if (go is null)
                    base.Name = value;
                else
                    go.name = value;
            }
        }

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Toggling a MonoBehaviour calls OnEnable or OnDisable when its object is active.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value || destroyed)
                    return;
                m_Enabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go is not null && go.activeInHierarchy;
    }
}
