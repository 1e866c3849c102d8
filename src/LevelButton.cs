/*
 * Shows one level's slot on the level select grid as a locked icon, a bonus icon with its booster,
 * or a numbered icon with earned stars, all read from the player's level statuses. Init assigns
 * the level and redraws, optionally behind a fade, and OnEnable redraws again once a level is set.
 * A click on an unlocked level opens the info overlay, whose confirm action starts that level.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;
using TMPro;

public class LevelButton : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] private Transform scaler;
    [SerializeField] private Image iconImage;
    [SerializeField] private Image boosterIconImage;
    [SerializeField] private TextMeshProUGUI levelNumberText;
    [SerializeField] private GameObject starsObj;
    [SerializeField] private List<Image> starImages;

    [Header("Sprites")]
    [SerializeField] private LevelButtonSprites sprites;
    
    [HideInInspector]
    public RectTransform rectTransform;
    /// <summary>
    /// -1 marks a button that Init has not yet given a level; it is never used as an index.
    /// </summary>
    private int levelId = -1;

    private void Awake()
    {
        rectTransform = transform as RectTransform;
    }
    
    public void Init(int levelId, bool animated = false)
    {
        if (animated)
        {
            // The id is swapped inside the callback, after the 0.23 s fade out, so the redraw
            // happens while the button is invisible; until then clicks still use the previous id.
            Sequence seq = DOTween.Sequence();
            seq.Append(GetComponent<CanvasGroup>().DOFade(0, 0.23f).SetEase(Ease.OutCubic));
            seq.AppendCallback(() => {
                this.levelId = levelId;
                ResetUI();
            });
            seq.Append(GetComponent<CanvasGroup>().DOFade(1, 0.23f).SetEase(Ease.InCubic));
        }
        else
        {
            this.levelId = levelId;
            ResetUI();  
        }

    }
    
    /// <summary>
    /// Redraws on re-enable so progress gained while hidden shows up; skipped before Init, since -1
    /// cannot index the statuses.
    /// </summary>
    void OnEnable()
    {
        if (levelId != -1)
            ResetUI();
    }

    public void HandeClick()
    {
        // Locked levels ignore clicks without playing the button sound.
        if (!Managers.PlayerManager.levelStatuses[levelId].GetIsUnlocked())
            return;
        
        Managers.SoundManager.PlayButtonClip();

        Managers.NavigationManager.ShowLevelInfoOverlay(
            Managers.LevelDataManager.GetLevel(levelId),
            () => {
                // The level is loaded, the menu hidden and gameplay music started from a callback
                // 0.4 s into the overlay's hide tween.
                Managers.NavigationManager.HideLevelInfoOverlay().InsertCallback(0.4f, () => {
                    GameController.Instance.LoadLevel(levelId, false);
                    Managers.NavigationManager.HideMenu();
                    Managers.MusicManager.PlayGameplayMusic();
                });
            }, 
                shouldShowCloseButton: true);
    }

    private void ResetUI()
    {
        if (!Managers.PlayerManager.levelStatuses[levelId].GetIsUnlocked())
        {
            iconImage.sprite = sprites.levelLocked;
            iconImage.SetNativeSize();
            boosterIconImage.gameObject.SetActive(false);
            starsObj.SetActive(false);
            levelNumberText.gameObject.SetActive(false);
            foreach (Image starImage in starImages)
                starImage.gameObject.SetActive(false);
        }
        else
        {
            LevelData levelData = Managers.LevelDataManager.GetLevel(levelId);
            if (levelData.isBonusLevel)
            {
                // Bonus levels treat star 0 as their completed flag: the full booster sprite shows
                // until then, the empty one afterwards.
                bool completed = Managers.PlayerManager.levelStatuses[levelId].GetStar(0);
                iconImage.sprite = completed ? sprites.bonusLevelCompleted : sprites.bonusLevel;
                iconImage.SetNativeSize();
                boosterIconImage.gameObject.SetActive(true);
                // The booster lookup needs an entry in the sprites asset for this level's reward
                // type.
                LevelButtonBoosterSprites s = sprites.boosters[levelData.bonusLevelReward.booster];
                boosterIconImage.sprite = completed ? s.empty : s.full;
                boosterIconImage.SetNativeSize();                
                starsObj.SetActive(false);
                levelNumberText.gameObject.SetActive(false);
            }
            else
            {
                iconImage.sprite = sprites.levelUnlocked;
                iconImage.SetNativeSize();
                boosterIconImage.gameObject.SetActive(false);
                starsObj.SetActive(true);
                levelNumberText.gameObject.SetActive(true);
                levelNumberText.text = Managers.LevelDataManager.GetLevel(levelId).levelNumber.ToString();
                int starCount = Managers.PlayerManager.levelStatuses[levelId].GetStarCount();
                // Exactly three stars are set, so starImages needs at least three entries; a star
                // count of 2 shows the first two and hides the third.
                for (int i = 0; i < 3; i++)
                    starImages[i].gameObject.SetActive(i < starCount);  
            }
        } 
    }
}
