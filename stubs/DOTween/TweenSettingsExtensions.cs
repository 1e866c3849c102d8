// Small working replacement for DOTween: chained settings (ease, loops, callbacks, target).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Applies to tweeners (default OutQuad); a sequence's own time stays linear.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 loops for ever; each loop restarts from the start values recorded at first start.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        /// <summary>The caller's setter adds each step's change itself (see DOBlendableColor), so the
        /// tween runs as usual.</summary>
        public static T Blendable<T>(this T t) where T : Tweener => t;
    }
}
