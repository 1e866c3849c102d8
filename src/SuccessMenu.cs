/*
 * Animates the level-complete panel and returns its DOTween sequence for the caller to chain or
 * wait on. AnimateShow resets every element in the sequence's first callback, then slides the
 * panel in over a darkening fade. It counts score and coins up and pops stars and the bonus reward
 * with particles and a sound. AnimateHide disables the buttons and slides the panel back to its
 * start position while the fade clears.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SuccessMenu : MonoBehaviour
{
    [SerializeField]
    private Image fadeObj;

    [SerializeField]
    private RectTransform menuObj;

    [SerializeField]
    private RectTransform startPosition;

    [SerializeField]
    private RectTransform finalPosition;

    [SerializeField]
    private Image BGEffectImg;

    [SerializeField]
    private GameObject BGObj;

    [SerializeField]
    private GameObject BGNoStarsObj;

    [SerializeField]
    private GameObject bonusRewardObj;

    [SerializeField]
    private TextMeshProUGUI boosterCountText;

    [SerializeField]
    private Image boosterIconImg;

    [SerializeField]
    private TextMeshProUGUI successText;

    [SerializeField]
    private List<Image> starImages;

    [SerializeField]
    private ParticleSystem starParticleSystem;

    [SerializeField]
    private TextMeshProUGUI scoreText;

    [SerializeField]
    private TextMeshProUGUI coinsText;

    [SerializeField]
    private GameObject nextButtonObj;

    [SerializeField]
    private List<Button> buttons;

    [System.Serializable]
    public class BoosterIconsEntry
    {
        public BoosterType booster;
        public Sprite icon;
    }

    /// <summary>
    /// Defaults to one entry per BoosterType with no icon; icons are set in the inspector, and the
    /// ToDictionary in Awake throws if a booster appears twice.
    /// </summary>
    [SerializeField]
    private List<BoosterIconsEntry> boosterIconsArr =
        System.Enum.GetValues(typeof(BoosterType))
            .Cast<BoosterType>()
            .Select((b) => new SuccessMenu.BoosterIconsEntry() { booster = b })
            .ToList();

    private Dictionary<BoosterType, Sprite> boosterIcons;

    private void Awake()
    {
        boosterIcons = boosterIconsArr.ToDictionary(e => e.booster, e => e.icon);
    }

    private void SetScoreText(int score)
    {
        scoreText.text = score.Formatted();
    }

    private void SetCoinsText(int coins)
    {
        coinsText.text = "+" + coins.Formatted();
    }

    public Sequence AnimateShow(
        int? stars,
        BonusLevelReward bonusReward,
        int score,
        int coins,
        bool showNextButton = true
    )
    {
        // Timeline: fade 0 to 0.2 s, panel slide and background effect 0 to 0.7 s, score and coin
        // counters 0.4 to 1.9 s. Each counter tweens progress from 0 to 1 and shows the rounded
        // value times progress, so a score of 1200 shows 600 at progress 0.5.
        var sequence = DOTween
            .Sequence()
            .AppendCallback(() =>
            {
                // The reset runs when the sequence starts playing, not when AnimateShow is called,
                // so the panel keeps its previous look until then.
                fadeObj.color = fadeObj.color.WithAlpha(0f);
                menuObj.anchoredPosition = startPosition.anchoredPosition;
                BGEffectImg.color = BGEffectImg.color.WithAlpha(0f);
                // A null stars value shows the no-stars background and hides every star image.
                BGObj.SetActive(stars.HasValue);
                BGNoStarsObj.SetActive(!stars.HasValue);
                foreach (var image in starImages)
                {
                    var go = image.gameObject;
                    go.SetActive(stars.HasValue);
                    go.transform.localScale = Vector3.zero;
                }
                bonusRewardObj.SetActive(bonusReward != null);
                if (bonusReward != null)
                {
                    boosterCountText.text = bonusReward.quantity + "x";
                    boosterIconImg.sprite = boosterIcons[bonusReward.booster];
                    bonusRewardObj.transform.localScale = Vector3.zero;
                }
                successText.text = Managers.LocalizationManager.GetSUCCESS();
                SetScoreText(0);
                SetCoinsText(0);
                nextButtonObj.SetActive(showNextButton);
                foreach (var b in buttons)
                    b.interactable = true;
            })
            .Append(fadeObj.DOFade(0.78f, 0.2f))
            .Insert(
                0f,
                menuObj.DOAnchorPos(finalPosition.anchoredPosition, 0.7f)
                    .SetEase(Ease.OutBack)
            )
            .Insert(0f, BGEffectImg.DOFade(1f, 0.7f))
            .Insert(
                0.4f,
                DOTween
                    .To((progress) => SetScoreText(Mathf.RoundToInt(score * progress)), 0f, 1f, 1.5f)
                    .SetEase(Ease.InOutCubic)
            )
            .Insert(
                0.4f,
                DOTween
                    .To((progress) => SetCoinsText(Mathf.RoundToInt(coins * progress)), 0f, 1f, 1.5f)
                    .SetEase(Ease.InOutCubic)
            );

        if (stars.HasValue)
            for (int i = 0; i < stars.Value; i++)
            {
                // For three stars they pop at 0.8 s, 1.2 s and 1.6 s, each scaling from zero to
                // one over 0.3 s.
                var time = 0.8f + i * 0.4f;
                // starImages needs at least stars.Value entries, or the indexing throws.
                var starImage = starImages[i];
                sequence
                    .InsertCallback(time, () =>
                    {
                        // One particle system serves every star: it is moved to the star before
                        // emitting, so each burst appears at that star.
                        starParticleSystem.transform.position = starImage
                            .gameObject
                            .transform
                            .position;
                        starParticleSystem.Emit(8);
                        Managers.SoundManager.PlayStarClip();
                    })
                    .Insert(
                        time,
                        starImage.gameObject.transform
                            .DOScale(1f, 0.3f)
                            .SetEase(Ease.OutBack)
                    );
            }

        // The bonus reward pops at 0.8 s, the same moment as a first star: it grows to 1.3 over
        // 0.2 s, then settles back to 1 from 1.0 s.
        if (bonusReward != null)
            sequence
                .InsertCallback(0.8f, () =>
                {
                    starParticleSystem.transform.position = bonusRewardObj
                        .transform
                        .position;
                    starParticleSystem.Emit(8);
                    Managers.SoundManager.PlayStarClip();
                })
                .Insert(0.8f, bonusRewardObj.transform.DOScale(1.3f, 0.2f))
                .Insert(1f, bonusRewardObj.transform.DOScale(1f, 0.2f));

        return sequence;
    }

    public Sequence AnimateHide()
    {
        return DOTween
            .Sequence()
            .AppendCallback(() =>
            {
                // Buttons are disabled first, so they cannot be pressed during the 0.7 s slide;
                // the fade clears from 0.5 to 0.7 s.
                foreach (var b in buttons)
                    b.interactable = false;
            })
            .Append(
                menuObj.DOAnchorPos(startPosition.anchoredPosition, 0.7f)
                    .SetEase(Ease.InBack)
            )
            .Insert(0.5f, fadeObj.DOFade(0f, 0.2f));
    }
}
