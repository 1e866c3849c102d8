/*
 * Drives the level info popup. AnimateShow returns a DOTween sequence that first fills in the
 * content for the given level, then fades in the backdrop and slides the panel up. AnimateHide
 * disables the buttons, slides the panel back and fades the backdrop out. The play callback passed
 * to AnimateShow is stored when the sequence starts and is run by HandlePlay. Regular levels show
 * three star conditions; bonus levels show a single completion star plus a booster reward.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoOverlay : MonoBehaviour
{
    [SerializeField] private Image fadeObj;
    [SerializeField] private RectTransform contentObj;
    [SerializeField] private RectTransform startPosition;
    [SerializeField] private RectTransform finalPosition;
    [Space]
    [SerializeField] private GameObject closeButton;

    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private List<StarCondition> starConditions;
    [SerializeField] private Sprite starSprite;
    [SerializeField] private Sprite starEmptySprite;

    [SerializeField] private Image fishImage;
    [SerializeField] private List<Sprite> fishSprites;

    [System.Serializable]
    public class StarCondition
    {
        public GameObject obj;
        public Image starImg;
        public TextMeshProUGUI text;
    }

    [SerializeField] private GameObject bonusRewardObj;

    [SerializeField] private CanvasGroup bonusRewardCG;
    [SerializeField] private TextMeshProUGUI rewardText;

    [SerializeField] private TextMeshProUGUI boosterCountText;
    [SerializeField] private Image boosterIconImg;

    /// <summary>
    /// The default list has one entry per BoosterType value, so the inspector shows a sprite slot
    /// for every booster.
    /// </summary>
    [SerializeField] private List<BoosterIconsEntry> boosterIconsArr = System.Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().Select(b => new BoosterIconsEntry() { booster = b }).ToList();
    [System.Serializable]
    public class BoosterIconsEntry
    {
        public BoosterType booster;
        public Sprite icon;
    }

    [SerializeField] private List<Button> buttons;

    private Dictionary<BoosterType, Sprite> boosterIcons;

    void Awake()
    {
        // ToDictionary throws if two entries share a booster. A booster with no entry makes the
        // lookup in ResetContent throw.
        boosterIcons = boosterIconsArr.ToDictionary(e => e.booster, e => e.icon);
    }

    public Sequence AnimateShow(LevelData level, System.Action OnPlay, bool shouldShowCloseButton = true)
    {
        var s = DOTween.Sequence();

        // The setup runs as the first step of the sequence, so the content and callback change
        // when the sequence plays, not when AnimateShow is called.
        s.AppendCallback(() =>
        {
            this.OnPlay = OnPlay;

            closeButton.SetActive(shouldShowCloseButton);

            fadeObj.color = fadeObj.color.WithAlpha(0);
            contentObj.anchoredPosition = startPosition.anchoredPosition;

            ResetContent(level);
        });

        // The backdrop fades to 0.78 alpha over 0.2 seconds.
        s.Append(fadeObj.DOFade(0.78f, 0.2f));

        // Inserted at time 0, the 0.7 second slide with an overshoot runs alongside the fade
        // rather than after it.
        s.Insert(0, contentObj.DOAnchorPos(finalPosition.anchoredPosition, 0.7f).SetEase(Ease.OutBack));

        return s;
    }

    public Sequence AnimateHide()
    {
        var s = DOTween.Sequence();

        s.AppendCallback(() =>
        {
            // Buttons are disabled at the start of the hide so the panel cannot be clicked while
            // it leaves. ResetContent enables them again on the next show.
            foreach (var button in buttons)
            {
                button.interactable = false;
            }
        });

        s.Append(contentObj.DOAnchorPos(startPosition.anchoredPosition, 0.7f).SetEase(Ease.InBack));

        // The fade starts at 0.5 seconds and lasts 0.2 seconds, so it ends at 0.7 seconds together
        // with the slide.
        s.Insert(0.5f, fadeObj.DOFade(0f, 0.2f));

        return s;
    }

    private void ResetContent(LevelData level)
    {
        titleText.text = level.levelNumberText;

        // The integer Random.Range excludes its upper bound, so the index always falls inside the
        // list.
        fishImage.sprite = fishSprites[Random.Range(0, fishSprites.Count)];

        fishImage.SetNativeSize();

        foreach (var button in buttons)
        {
            button.interactable = true;
        }

        if (level.isBonusLevel)
        {
            // For bonus levels, star 0 in the player's saved status serves as the completion flag.
            bool hasCompletedLevel = Managers.PlayerManager.levelStatuses[level.index].GetStar(0);

            {
                starConditions[0].obj.SetActive(true);

                starConditions[0].starImg.sprite = hasCompletedLevel ? starSprite : starEmptySprite;
                starConditions[0].starImg.SetNativeSize();

                starConditions[0].text.text = Managers.LocalizationManager.GetLevelStarCondition(new LevelStarData { condition = LevelStarCondition.CompleteLevel });
            }

            starConditions[1].obj.SetActive(false);
            starConditions[2].obj.SetActive(false);

            bonusRewardObj.SetActive(true);
            // The reward is dimmed to 0.2 alpha once it has already been earned.
            bonusRewardCG.alpha = hasCompletedLevel ? 0.2f : 1f;
            rewardText.text = Managers.LocalizationManager.GetREWARD();
            boosterCountText.text = level.bonusLevelReward.quantity + "x";
            boosterIconImg.sprite = boosterIcons[level.bonusLevelReward.booster];
        }
        else
        {
            // Each of the three slots pairs the player's saved star at that index with the level's
            // condition text at the same index.
            for (int i = 0; i < 3; i++)
            {
                starConditions[i].obj.SetActive(true);

                starConditions[i].starImg.sprite = Managers.PlayerManager.levelStatuses[level.index].GetStar(i) ? starSprite : starEmptySprite;
                starConditions[i].starImg.SetNativeSize();

                starConditions[i].text.text = Managers.LocalizationManager.GetLevelStarCondition(level.stars[i]);
            }

            bonusRewardObj.SetActive(false);
        }
    }

    /// <summary>
    /// This callback is replaced on every show, so HandlePlay runs the callback from the most
    /// recent show.
    /// </summary>
    private System.Action OnPlay;
    public void HandlePlay()
    {
        OnPlay?.Invoke();
    }

    public void HandleClose()
    {
        Managers.NavigationManager.HideLevelInfoOverlay();
    }
}
