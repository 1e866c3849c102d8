/*
 * Extension methods that tween a SpriteRenderer's color through DOTween. DOColor and DOFade drive
 * the color property through getter and setter lambdas. DOGradientColor chains one linear DOColor
 * tween per gradient key into a sequence. DOBlendableColor tweens an offset instead, so several
 * such tweens can add onto the same color. Each result has the renderer set as its target, so
 * DOTween can look up or kill tweens by renderer.
 */
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        #region Color Tweens

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue,
            float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.To(() => target.color, x => target.color = x,
                endValue, duration);
            t.SetTarget(target);
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue,
            float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ToAlpha(() => target.color, x => target.color = x,
                endValue, duration);
            t.SetTarget(target);
            return t;
        }

        public static Sequence DOGradientColor(this SpriteRenderer target, Gradient gradient, float duration)
        {
            Sequence s = DOTween.Sequence();
            GradientColorKey[] colors = gradient.colorKeys;
            int len = colors.Length;
            for (int i = 0; i < len; ++i)
            {
                GradientColorKey c = colors[i];
                // A first key at time zero is applied instantly instead of being tweened.
                if (i == 0 && c.time <= 0)
                {
                    target.color = c.color;
                    continue;
                }

                // Each segment lasts its share of the time since the previous key, and the last
                // takes whatever remains so the total equals duration; with keys at 0, 0.25 and 1
                // over 2 seconds, key 0 is set instantly, key 1 takes 0.5 and key 2 takes 1.5.
                float colorDuration = i == len - 1
                    ? duration - s.Duration(false)
                    : duration * (i == 0 ? c.time : c.time - colors[i - 1].time);
                s.Append(target.DOColor(c.color, colorDuration).SetEase(Ease.Linear));
            }

            s.SetTarget(target);
            return s;
        }

        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // endValue becomes the delta from the current color and `to` starts at zero; each
            // update adds only the change since the previous update, so changes that other tweens
            // make to the color are kept.
            endValue = endValue - target.color;
            Color to = new Color(0, 0, 0, 0);
            return DOTween.To(() => to, x =>
                    {
                        Color diff = x - to;
                        to = x;
                        target.color += diff;
                    },
                    endValue, duration)
                .Blendable().SetTarget(target);
        }

        #endregion
    }
}
