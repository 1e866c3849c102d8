// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): MonoBehaviour, its messages and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool enabledState;

        /// <summary>Awake the first time the object is active, then OnEnable/OnDisable to match; inactive stops coroutines.</summary>
        internal void Sync()
        {
            if (destroyed)
                return;
            bool active = go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed)
                    return;
                active = go.activeInHierarchy;
            }
            bool shouldBeEnabled = active && enabled;
            if (shouldBeEnabled && !enabledState)
            {
                enabledState = true;
                Messages.Send(this, "OnEnable");
            }
            else if (!shouldBeEnabled && enabledState)
            {
                enabledState = false;
                Messages.Send(this, "OnDisable");
            }
            if (!go.activeInHierarchy)
                StopAllCoroutines();
        }

        /// <summary>Runs to the first yield at once; each later step runs after Update in a following frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !go.activeInHierarchy)
                return null;
            var coroutine = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines)
                if (c.owner == this)
                    c.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine()
        {
        }

        /// <summary>Whatever is yielded waits one frame.</summary>
        internal void Step()
        {
            if (!routine.MoveNext())
                done = true;
            resumeFrame = Time.frameCount + 1;
        }
    }

    /// <summary>Unity messages found by reflection, private or public, on the class or a base class.</summary>
    internal static class Messages
    {
        /// <summary>Concurrent, as finalizers of game classes may reach here from another thread.</summary>
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> cache = new ConcurrentDictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name) => cache.GetOrAdd((type, name), key => Lookup(key.Item1, key.Item2));

        static MethodInfo Lookup(Type type, string name)
        {
            MethodInfo method = null;
            var parameters = name == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
                method = t.GetMethod(name, flags, null, parameters, null);
            return method;
        }

        internal static void Send(object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name);
            if (method != null)
                Invoke(method, target, args.Length == 0 ? null : args);
        }

        /// <summary>Exceptions of the called code come out unwrapped; a returned IEnumerator (Start) runs as a coroutine.</summary>
        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            object result;
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
        }
    }
}
