// Small working replacement for DOTween: tweens and tweeners.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Base of tweeners and sequences: time, loops, completion and killing.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onKill;
        internal object target;
        internal Sequence parent;
        internal float elapsed;
        internal int completedLoops;
        internal bool started, completed, killed;

        /// <summary>True from creation until completed or killed.</summary>
        public bool IsPlaying() => !completed && !killed;

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        /// <summary>Stops the tween (firing OnKill); with complete, first jumps to the end (of the current
        /// loop if infinite), applying end values and firing remaining callbacks and OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed || parent != null) return;
            if (complete && !completed)
            {
                StartIfNeeded();
                ApplyLocal(duration);
                Complete();
                if (killed) return;
            }
            killed = true;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>Moves to total time t (never backwards), looping and completing as needed.</summary>
        internal void GotoTime(float t)
        {
            StartIfNeeded();
            elapsed = t;
            while (!killed && !completed)
            {
                float loopStart = completedLoops * duration;
                if (duration > 0 && t < loopStart + duration)
                {
                    ApplyLocal(t - loopStart);
                    return;
                }
                ApplyLocal(duration);
                if (killed || completed) return;
                completedLoops++;
                if (duration <= 0 || (loops >= 0 && completedLoops >= loops))
                {
                    Complete();
                    return;
                }
                Rewind();
            }
        }

        /// <summary>Marks the tween (and its nested tweens) as finished without callbacks.</summary>
        internal virtual void Drop() => killed = true;

        /// <summary>Back to time 0 for another loop of the parent; start values stay recorded.</summary>
        internal void ResetTime()
        {
            elapsed = 0;
            completedLoops = 0;
            completed = false;
            Rewind();
        }

        void StartIfNeeded()
        {
            if (started) return;
            started = true;
            Startup();
        }

        void Complete()
        {
            if (killed || completed) return;
            completed = true;
            onComplete?.Invoke();
            if (parent == null) Kill();
        }

        internal abstract void Startup();

        /// <summary>Applies the state at time local (0..duration) within the current loop.</summary>
        internal abstract void ApplyLocal(float local);

        internal virtual void Rewind() { }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 + (t - 1) * (t - 1) * (t - 1);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return 1 + (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s);
                default: return 1 - (1 - t) * (1 - t); // OutQuad
            }
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    /// <summary>A tweener of one value; reads its start value when it starts.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T1 endValue;
        readonly Func<T1, T1, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() => startValue = getter();

        internal override void ApplyLocal(float local)
        {
            setter(local >= duration ? lerp(startValue, endValue, 1) : lerp(startValue, endValue, Evaluate(ease, local / duration)));
        }
    }
}
