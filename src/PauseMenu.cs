/*
 * Pause panel with two entry paths. Show sets the final on-screen state at once. AnimateShow, when
 * played, resets the panel to off-screen and transparent, then fades the backdrop and slides the
 * panel in. Both paths write the level number and the upper-cased localized title and enable the
 * buttons. AnimateHide disables the buttons, then slides the panel out and fades the backdrop from
 * 0.5 s.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
    [SerializeField] Image fadeObj;
    [SerializeField] RectTransform menuObj;
    [SerializeField] RectTransform startPosition, finalPosition;
    [SerializeField] TextMeshProUGUI levelNumberText, titleText;
    [SerializeField] List<Button> buttons;

    public void Show(LevelData level) {
        fadeObj.color = fadeObj.color.WithAlpha(0.7f);
        // Places the panel directly at the position where AnimateShow's slide ends.
        menuObj.anchoredPosition = finalPosition.anchoredPosition;
        levelNumberText.text = level.levelNumberText;
        titleText.text = Managers.LocalizationManager.GetPAUSE().ToUpper();
        foreach (var button in buttons) button.interactable = true;
    }

    public Sequence AnimateShow(LevelData level) {
        return DOTween.Sequence()
            .AppendCallback(() => {
                fadeObj.color = fadeObj.color.WithAlpha(0f);
                menuObj.anchoredPosition = startPosition.anchoredPosition;
                levelNumberText.text = level.levelNumberText;
                titleText.text = Managers.LocalizationManager.GetPAUSE().ToUpper();
                foreach (var button in buttons) button.interactable = true;
            })
            .Append(fadeObj.DOFade(0.78f, 0.2f))
            .Insert(0f, menuObj.DOAnchorPos(finalPosition.anchoredPosition, 0.7f).SetEase(Ease.OutBack));
    }

    public Sequence AnimateHide() {
        return DOTween.Sequence()
            .AppendCallback(() => {
                // Buttons are disabled before the slide so the menu takes no clicks while leaving.
                foreach (var button in buttons) button.interactable = false;
            })
            .Append(menuObj.DOAnchorPos(startPosition.anchoredPosition, 0.7f).SetEase(Ease.InBack))
            .Insert(0.5f, fadeObj.DOFade(0f, 0.2f));
    }
}
