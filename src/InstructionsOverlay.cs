/*
 * Shows and hides the instructions panel with DOTween. A dim backdrop fades in while the content
 * slides up from 1500 units below, then the back button fades in, and hiding runs the reverse.
 * IsShown tells callers whether the panel is up or on its way.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InstructionsOverlay : MonoBehaviour
{
    [SerializeField]
    private Image fadeObj;

    [SerializeField]
    private RectTransform contentObj;

    [SerializeField]
    private TextMeshProUGUI instructionsText;

    [SerializeField]
    private Image backButtonImage;

    public bool IsShown { get; private set; }

    private void Awake()
    {
        fadeObj.gameObject.SetActive(false);
        contentObj.gameObject.SetActive(false);
    }

    public void AnimateShow()
    {
        IsShown = true;
        fadeObj.color = fadeObj.color.WithAlpha(0);
        fadeObj.gameObject.SetActive(true);
        contentObj.anchoredPosition = new Vector2(
            0,
            -1500
        );
        contentObj.gameObject.SetActive(true);
        backButtonImage.color = backButtonImage.color.WithAlpha(0);

        instructionsText.text = Managers.LocalizationManager.GetInstructions();

        // Append places the button fade after the sequence's current end, set by the 0.7 s content
        // slide, so it runs from 0.7 to 1.0 s; the backdrop fades from 0 to 0.2 s.
        DOTween
            .Sequence()
            .Append(fadeObj.DOFade(0.92f, 0.2f))
            .Insert(
                0.0f,

                contentObj
                    .DOAnchorPos(Vector2.zero, 0.7f)
                    .SetEase(Ease.OutBack)
            )
            .Append(
                backButtonImage.DOFade(1, 0.3f)
            );
    }

    public void AnimateHide()
    {
        DOTween
            .Sequence()
            .Append(backButtonImage.DOFade(0, 0.1f))
            .Insert(
                0.1f,
                
                contentObj
                    .DOAnchorPos(new Vector2(0, -1500), 0.7f)
                    .SetEase(Ease.InBack))
            .Insert(0.6f, fadeObj.DOFade(0, 0.2f))
            .OnComplete(() =>
            {
                fadeObj.gameObject.SetActive(false);
                contentObj.gameObject.SetActive(false);
                // IsShown is cleared only after the hide finishes, so it stays true through the
                // 0.8 s hide animation, while showing sets it at once.
                IsShown = false;
            });
    }
}
