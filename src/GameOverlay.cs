/*
 * Front for the in-game UI, with four jobs. It forwards score and star updates to the Banner. It
 * wraps the pause, success, failed and tutorial panels so each is activated before its show
 * animation and deactivated after its hide. It toggles a raycast-blocking object, and it relays
 * effects to ScoreEffects. Show and Hide methods return sequences for the caller to chain or wait
 * on. Non-immediate score effects are buffered and merged in Update into one effect per frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOverlay : MonoBehaviour {
    [SerializeField] Banner banner;
    [SerializeField] PauseMenu pauseMenu;
    [SerializeField] SuccessMenu successMenu;
    [SerializeField] FailedMenu failedMenu;
    [SerializeField] ScoreEffects scoreEffects;
    [SerializeField] GameObject raycastBlockObj;
    [SerializeField] Tutorial tutorial;

    List<(int, Vector2)> frameScoreEffects = new List<(int, Vector2)>();

    /// <summary>
    /// Every panel starts inactive and is activated only by its Show method.
    /// </summary>
    void Awake() {
        pauseMenu.gameObject.SetActive(false);
        successMenu.gameObject.SetActive(false);
        failedMenu.gameObject.SetActive(false);
        tutorial.gameObject.SetActive(false);
    }

    public void Init(LevelData levelData) {
        banner.Init(levelData.isBonusLevel);
        // Clears any raycast block left from an earlier level.
        raycastBlockObj.SetActive(false);
    }

    public void UpdateScore(int score) {
        banner.UpdateScore(score);
    }

    public void UpdateStars(int count) {
        banner.UpdateStars(count);
    }

    public Sequence ShowPauseMenu(LevelData level, bool animated = true) {
        if (!animated) {
            pauseMenu.gameObject.SetActive(true);
            pauseMenu.Show(level);
            // The instant path activates and fills the menu at once and returns an empty sequence,
            // so callers can treat both paths the same.
            return DOTween.Sequence();
        }
        return DOTween.Sequence()
            .AppendCallback(() => {
                pauseMenu.gameObject.SetActive(true);
            })
            .Append(pauseMenu.AnimateShow(level));
    }

    public Sequence HidePauseMenu() {
        // Deactivation is appended after the hide animation, so the panel stays visible until its
        // slide ends.
        return pauseMenu.AnimateHide()
            .AppendCallback(() => {
                pauseMenu.gameObject.SetActive(false);
            });
    }

    public void ActivateRaycastBlock() {
        raycastBlockObj.SetActive(true);
    }

    public void DeactivateRaycastBlock() {
        raycastBlockObj.SetActive(false);
    }

    public bool IsRaycastBlockActive => raycastBlockObj.activeSelf;

    public Sequence ShowSuccessMenu(int? stars, BonusLevelReward bonusReward, int score, int coins, bool showNextButton = true) {
        return DOTween.Sequence()
            .AppendCallback(() => {
                successMenu.gameObject.SetActive(true);
            })
            .Append(successMenu.AnimateShow(stars, bonusReward, score, coins, showNextButton));
    }

    public Sequence HideSuccessMenu() {
        return successMenu.AnimateHide()
            .AppendCallback(() => {
                successMenu.gameObject.SetActive(false);
            });
    }

    public Sequence ShowFailedMenu(int score, int coins) {
        return DOTween.Sequence()
            .AppendCallback(() => {
                failedMenu.gameObject.SetActive(true);
            })
            .Append(failedMenu.AnimateShow(score, coins));
    }

    public Sequence HideFailedMenu() {
        return failedMenu.AnimateHide()
            .AppendCallback(() => {
                failedMenu.gameObject.SetActive(false);
            });
    }

    public Sequence ShowTutorial(System.Action OnHide) {
        return DOTween.Sequence()
            .AppendCallback(() => tutorial.gameObject.SetActive(true))
            .Append(tutorial.AnimateShow(OnHide));
    }

    public void HideTutorial() {
        // The sequence runs without being returned, so callers cannot wait for it.
        tutorial.AnimateHide()
            .AppendCallback(() => tutorial.gameObject.SetActive(false));
    }

    public void ShowComboEffect(int comboLength) {
        scoreEffects.ShowComboEffect(comboLength);
    }

    public void ShowPathBoosterEffect(PathBoosterType pathBooster) {
        scoreEffects.ShowPathBoosterEffect(pathBooster);
    }

    /// <summary>
    /// Immediate effects bypass the per-frame merge.
    /// </summary>
    public void ShowScoreEffect(int value, Vector2 position, bool immediate = false) {
        if (immediate) scoreEffects.ShowScoreEffect(value, position);
        else frameScoreEffects.Add((value, position));
    }

    private void Update() {
        if (frameScoreEffects.Count > 0) {
            int totalValue = 0;
            var totalPosition = Vector2.zero;

            foreach (var effect in frameScoreEffects) {
                totalValue += effect.Item1;
                totalPosition += effect.Item2;
            }

            // Values are summed and positions averaged; for example, (10 at (0,0)) and (30 at
            // (2,4)) become one effect of 40 at (1,2).
            totalPosition /= frameScoreEffects.Count;

            scoreEffects.ShowScoreEffect(totalValue, totalPosition);
            // Cleared after showing so the next frame starts with an empty buffer.
            frameScoreEffects.Clear();
        }
    }
}
