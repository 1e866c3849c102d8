// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): Component and Behaviour.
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

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>
        /// Read-only in this stub, unlike Unity's Behaviour.enabled, which has a setter.
        /// </summary>
        public bool enabled => m_Enabled;

        public bool isActiveAndEnabled => m_Enabled && go is not null && go.activeInHierarchy;
    }
}
