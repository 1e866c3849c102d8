// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): UnityEvent with persistent (serialized) calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>What the Inspector stores: a target object and a method name, re-targeted by Instantiate.</summary>
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Calls the parameterless method by name on each live target.</summary>
        protected void InvokePersistentCalls()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (!call.target)
                    continue;
                MethodInfo method = null;
                for (var t = call.target.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(call.methodName, flags, null, Type.EmptyTypes, null);
                if (method == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                UnityEngine.Messages.Invoke(method, call.target, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>The Inspector's wiring: call.Target must be a UnityEngine.Object.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            if (call.Target is not Object target)
                throw new ArgumentException("A persistent call needs a method of a UnityEngine.Object.", nameof(call));
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        /// <summary>Persistent calls (on live targets), then runtime listeners.</summary>
        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}
