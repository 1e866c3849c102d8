/*
 * Shakes the object's local position around the spot it had at Awake. The random offsets fade to
 * nothing over 0.3 seconds, and a new shake first completes the running one.
 */
using DG.Tweening;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    private Vector3 restPosition;
    private Tween tween;

    private void Awake()
    {
        restPosition = transform.localPosition;
    }

    /// <summary>
    /// Jitters harder the longer the combo and settles back; strength 0 does nothing.
    /// </summary>
    public void Shake(int strength)
    {
        if (strength <= 0)
            return;

        tween?.Kill(true);
        // Example: strength 4 gives amplitude 0.2, so each axis jumps up to ±0.2 at first and up
        // to ±0.1 halfway, and the offset reaches zero at progress 1.
        float amplitude = 0.05f * strength;
        tween = DOTween.To(progress => transform.localPosition = restPosition
                + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * amplitude * (1 - progress), 0, 1, 0.3f)
            .OnComplete(() => transform.localPosition = restPosition)
            .OnKill(() => tween = null);
    }
}
