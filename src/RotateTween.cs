/*
 * Spins its transform clockwise one full turn every 3 s, looping for as long as the object is
 * enabled.
 */
using DG.Tweening;
using UnityEngine;

public class RotateTween : MonoBehaviour
{
    private Tween tween;

    private void OnEnable()
    {
        tween?.Kill(true);
        transform.eulerAngles = Vector3.zero;
        tween = transform.DORotate(360 * Vector3.back, 3, RotateMode.FastBeyond360)
        .SetEase(Ease.Linear)
        .SetLoops(-1, LoopType.Restart)
        .OnKill(() => tween = null);
    }

    private void OnDisable()
    {
        tween?.Kill(true);
    }
}
