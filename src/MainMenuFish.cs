/*
 * Bobs the fish endlessly while it is enabled: up to 20 over 2 seconds, down to -20 over 4
 * seconds, then back to 0 over 2 seconds, in an 8 second loop.
 */
using UnityEngine;
using DG.Tweening;

public class MainMenuFish : MonoBehaviour
{
    Tween tween;

    void OnEnable()
    {
        var rectTransform = (transform as RectTransform);
        
        if (tween != null)
        {
            // Kill(true) completes the old tween before killing it. Its OnKill then clears the
            // field.
            tween.Kill(true);
        }

        // Resetting to zero makes every enable start the loop from rest.
        rectTransform.anchoredPosition = Vector2.zero;

        tween = DOTween.Sequence()
            .Append(rectTransform.DOAnchorPosY(20, 2).SetEase(Ease.OutQuad))
            .Append(rectTransform.DOAnchorPosY(-20, 4).SetEase(Ease.InOutQuad))
            .Append(rectTransform.DOAnchorPosY(0, 2).SetEase(Ease.InQuad))
            .SetLoops(-1, LoopType.Restart)
            .OnKill(() => tween = null);
    }

    void OnDisable()
    {
        if (tween != null)
        {
            tween.Kill(true);
        }
    }
}
