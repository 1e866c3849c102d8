/*
 * While enabled, the hand endlessly bobs 10 units up and down around its rest position in a
 * 2-second loop.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialHand : MonoBehaviour
{

	private Tween tween;

	private void OnEnable()
	{
		var t = transform as RectTransform;
		if (tween != null)
		{
			// The old loop is completed and killed before the reset, so two loops never fight over
			// the position; OnKill then clears the field.
			tween.Kill(true);
		}
		t.anchoredPosition = Vector2.zero;
		tween = DOTween.Sequence()
			.Append(t.DOAnchorPosY(10, 0.5f).SetEase(Ease.OutQuad))
			.Append(t.DOAnchorPosY(-10, 1f).SetEase(Ease.InOutQuad))
			.Append(t.DOAnchorPosY(0, 0.5f).SetEase(Ease.InQuad))
			.SetLoops(-1, LoopType.Restart).OnKill(() =>
			{
				tween = null;
			});
	}

	private void OnDisable()
	{
		if (tween != null)
		{
			tween.Kill(true);
		}
	}

}
