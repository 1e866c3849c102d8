/*
 * Fades every AlphaSetter under this object through its "gameFader" channel over half a second and
 * returns the sequence.
 */
using DG.Tweening;
using UnityEngine;

public class GameFader : MonoBehaviour
{
    private Sequence Fade(
        float fromAlpha,
        float toAlpha,
        float duration,
        Ease ease
    )
    {
        AlphaSetter[] alphaSetters = null;
        return DOTween
            .Sequence()
            .AppendCallback(() =>
            {
                // The setters, inactive ones included, are gathered when the sequence reaches this
                // callback, so children added after FadeOut or FadeIn is called still fade.
                alphaSetters = GetComponentsInChildren<AlphaSetter>(true);
            })
            .Append(
                DOTween
                    .To((x) =>
                    {
                        foreach (var alphaSetter in alphaSetters)
                            alphaSetter.SetChannel("gameFader", x);
                    }, fromAlpha, toAlpha, duration)
                    .SetEase(ease)
            );
    }

    public Sequence FadeOut()
    {
        return Fade(1f, 0f, 0.5f, Ease.OutCubic);
    }

    public Sequence FadeIn()
    {
        return Fade(0f, 1f, 0.5f, Ease.InCubic);
    }
}
