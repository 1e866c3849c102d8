// Small working replacement for DOTween: shortcuts on Unity components.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
            => DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TextMeshProUGUI target, float endValue, float duration)
            => DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        /// <summary>
        /// endValue is used as given; DOTween clamps it to 0..1 before fading an AudioSource.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
            => DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration).SetTarget(target);
        }

        /// <summary>Interpolates the euler angles literally, so 360 * Vector3.back turns a full circle.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
            => DOTween.To(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration).SetTarget(target);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration).SetTarget(target);
        }
    }
}
