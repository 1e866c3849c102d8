// Small working replacement for DOTween: the DOTween entry point, its updater, enums and delegates.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }

    public enum LoopType { Restart }

    /// <summary>Every mode interpolates the euler angles literally (FastBeyond360 behaviour).</summary>
    public enum RotateMode { FastBeyond360 = 1 }

    public static class DOTween
    {
        /// <summary>Top-level tweens, advanced by the updater (nested tweens are driven by their sequence).</summary>
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenComponent updater;

        /// <summary>Starts the updater that advances every tween each frame (does nothing if it runs already).</summary>
        public static void Init()
        {
            if (updater != null) return;
            updater = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence() => Register(new Sequence());

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Register(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        /// <summary>Virtual tween: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            return To(() => value, x => { value = x; setter(x); }, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Register(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Register(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        /// <summary>Tweens only the alpha; the other channels are read from getter at each step.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, new Color(0, 0, 0, endValue), duration, (a, b, t) =>
            {
                Color c = getter();
                c.a = a.a + (b.a - a.a) * t;
                return c;
            }));
        }

        static T Register<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The updater: advances every top-level tween by Time.deltaTime each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            // Tweens made during this loop are not in the snapshot, so they first move next frame.
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (!t.killed && t.parent == null) t.GotoTime(t.elapsed + Time.deltaTime);
            }
        }

        void OnDestroy()
        {
            if (DOTween.updater != this) return;
            // Drops every tween without callbacks; a later Init starts afresh.
            foreach (Tween t in DOTween.tweens) t.Drop();
            DOTween.tweens.Clear();
            DOTween.updater = null;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }

    public struct VectorOptions { }

    public struct ColorOptions { }
}
