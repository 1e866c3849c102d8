// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): the frame loop the host drives, Time and Input.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The engine's part, driven by the host (example/ and tests).</summary>
    public static class EngineLoop
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// One frame: pending Start calls (creation order), Update on the behaviours running at the
        /// start of the phase, coroutine steps, deferred Destroy calls, then the frame's keys are cleared.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();

            for (int i = 0; i < Object.registry.Count; i++)
                if (Object.registry[i] is MonoBehaviour mb && !mb.destroyed && !mb.started && mb.enabledState)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }

            var updating = Object.registry.OfType<MonoBehaviour>()
                .Where(mb => mb.started && mb.enabledState && Messages.Find(mb.GetType(), "Update") != null).ToList();
            foreach (var mb in updating)
                if (!mb.destroyed && mb.enabledState)
                    Messages.Send(mb, "Update");

            foreach (var c in coroutines.ToList())
            {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy))
                    c.done = true;
                if (!c.done && c.resumeFrame <= Time.frameCount)
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);

            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in batch)
                    DestroyNow(o);
            }
            Object.registry.RemoveAll(o => o.destroyed);
            Input.EndFrame();
        }

        /// <summary>OnApplicationPause(bool) on every running behaviour that declares it.</summary>
        public static void SendApplicationPause(bool pause)
        {
            foreach (var mb in Object.registry.OfType<MonoBehaviour>().Where(mb => mb.enabledState).ToList())
                if (!mb.destroyed && Messages.Find(mb.GetType(), "OnApplicationPause") != null)
                    Messages.Send(mb, "OnApplicationPause", pause);
        }

        /// <summary>
        /// Destroys every object at once (OnDisable, then OnDestroy, as on scene unload; assets such as
        /// ScriptableObjects live on) and clears the registry, Time, Input and
        /// Application.QuitRequested; PlayerPrefs reloads on next access.
        /// </summary>
        public static void Reset()
        {
            var all = Object.registry.OfType<MonoBehaviour>().ToList();
            try
            {
                foreach (var mb in all.Where(mb => mb.enabledState))
                {
                    mb.enabledState = false;
                    Messages.Send(mb, "OnDisable");
                }
                foreach (var mb in all.Where(mb => mb.awoken))
                    Messages.Send(mb, "OnDestroy");
            }
            finally
            {
                foreach (var o in Object.registry.Where(o => o is not ScriptableObject))
                    o.destroyed = true;
                Object.registry.Clear();
                pendingDestroy.Clear();
                coroutines.Clear();
                Time.Reset();
                Input.Reset();
                Application.QuitRequested = false;
                PlayerPrefs.Unload();
            }
        }

        /// <summary>OnDisable for running behaviours, then OnDestroy for awoken ones, then the objects are gone.</summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform)
                return;
            var gameObjects = new List<GameObject>();
            if (o is GameObject root)
                Collect(root, gameObjects);
            var behaviours = o is GameObject
                ? gameObjects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()
                : new List<MonoBehaviour> { o as MonoBehaviour };
            behaviours.RemoveAll(mb => mb is null);
            foreach (var mb in behaviours.Where(mb => mb.enabledState))
            {
                mb.enabledState = false;
                Messages.Send(mb, "OnDisable");
            }
            foreach (var mb in behaviours.Where(mb => mb.awoken))
                Messages.Send(mb, "OnDestroy");
            o.destroyed = true;
            foreach (var g in gameObjects)
            {
                g.destroyed = true;
                foreach (var c in g.components)
                    c.destroyed = true;
            }
            if (o is GameObject go)
                go.transform.AttachTo(null);
            else if (o is Component component)
                component.gameObject.components.Remove(component);
        }

        static void Collect(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.transform.children)
                Collect(child.gameObject, result);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    /// <summary>Keys pressed by the host read as down (and held, and up) during the next RunFrame only.</summary>
    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), frame = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => pending.Add(key);

        public static bool GetKeyDown(KeyCode key) => frame.Contains(key);

        internal static void BeginFrame()
        {
            (frame, pending) = (pending, frame);
            pending.Clear();
        }

        internal static void EndFrame() => frame.Clear();

        internal static void Reset()
        {
            pending.Clear();
            frame.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        D = 100,
    }
}
