/*
 * Fades a menu screen's CanvasGroup in or out over 0.3 seconds, returning DOTween sequences that
 * callers chain or nest in larger transitions.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class MenuScreen : MonoBehaviour
{
    CanvasGroup _canvasGroup;
    CanvasGroup canvasGroup => _canvasGroup != null ? _canvasGroup : (_canvasGroup = GetComponent<CanvasGroup>());

    public Sequence FadeIn()
    {
        // Alpha is reset to zero first, so a fade-in starts fully transparent.
        return DOTween.Sequence()
            .AppendCallback(() => canvasGroup.alpha = 0)
            .Append(canvasGroup.DOFade(1, .3f));
    }

    public Sequence FadeOut()
    {
        return DOTween.Sequence()
            .Append(canvasGroup.DOFade(0, .3f));
    }
}
