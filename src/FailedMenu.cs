/*
 * Failure panel animated by sequences that the caller plays. AnimateShow first resets the fade,
 * position, texts and buttons, so every showing starts from the same state. It then fades in the
 * backdrop, slides the panel in with overshoot, and from 0.4 s counts the score and coins up from
 * zero over 1.5 s. AnimateHide disables the buttons before sliding the panel out.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FailedMenu : MonoBehaviour {
    [SerializeField] Image fadeObj;
    [SerializeField] RectTransform menuObj;
    [SerializeField] RectTransform startPosition, finalPosition;
    [SerializeField] TextMeshProUGUI failedText, scoreText, coinsText;
    [SerializeField] List<Button> buttons;

    void SetScoreText(int score) {
        scoreText.text = score.Formatted();
    }

    void SetCoinsText(int coins) {
        coinsText.text = "+" + coins.Formatted();
    }

    public Sequence AnimateShow(int score, int coins) {
        return DOTween.Sequence()
            .AppendCallback(() => {
                // This reset runs inside a callback, so it happens when the sequence plays, not
                // when it is built.
                fadeObj.color = fadeObj.color.WithAlpha(0f);
                menuObj.anchoredPosition = startPosition.anchoredPosition;
                failedText.text = Managers.LocalizationManager.GetFAILED();
                SetScoreText(0);
                SetCoinsText(0);
                foreach (var button in buttons) button.interactable = true;
            })
            .Append(fadeObj.DOFade(0.78f, 0.2f))
            .Insert(0f, menuObj.DOAnchorPos(finalPosition.anchoredPosition, 0.7f).SetEase(Ease.OutBack))
            .Insert(0.4f,
                DOTween.To(
                    progress => SetScoreText(Mathf.RoundToInt(score * progress)), 0, 1, 1.5f
                ).SetEase(Ease.InOutCubic)
            )
            .Insert(0.4f,
                DOTween.To(
                    progress => SetCoinsText(Mathf.RoundToInt(coins * progress)), 0, 1, 1.5f
                ).SetEase(Ease.InOutCubic)
            );
    }

    /// <summary>
    /// Buttons are disabled first so they take no clicks during the slide. The fade starts at 0.5 s
    /// and ends with the 0.7 s slide.
    /// </summary>
    public Sequence AnimateHide() {
        return DOTween.Sequence()
            .AppendCallback(() => {
                foreach (var button in buttons) button.interactable = false;
            })
            .Append(menuObj.DOAnchorPos(startPosition.anchoredPosition, 0.7f).SetEase(Ease.InBack))
            .Insert(0.5f, fadeObj.DOFade(0f, 0.2f));
    }
}
