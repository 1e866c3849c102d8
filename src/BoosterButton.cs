/*
 * Button that shows how many of one booster type the player holds and spends one on click. While
 * enabled it listens to the stored count's OnChanged and to Player.OnBoosterBallUsed. A successful
 * use starts an endless fade blink, which stops when a ball mapped to this booster is used. A
 * tutorial copy shows one more than the stored count, skips the zero check and blinks
 * tutorialOrigButton instead of spending.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoosterButton : MonoBehaviour {
    [SerializeField] TextMeshProUGUI countText;
    [SerializeField] Material normalFontMaterial;
    [SerializeField] Material zeroFontMaterial;
    [Space]
    [SerializeField] BoosterType booster;
    [SerializeField] bool isTutorial;
    [SerializeField] BoosterButton tutorialOrigButton;

    /// <summary>
    /// Looked up from Managers.PlayerManager on every access rather than cached.
    /// </summary>
    PlayerPref<int> playerPref => Managers.PlayerManager.boosterCounts[booster];
    CanvasGroup CG;
    Tween tween;

    private void Awake() {
        CG = GetComponent<CanvasGroup>();
    }
    private void OnEnable() {
        Player.OnBoosterBallUsed += HandleBoosterBallUsed;
        playerPref.OnChanged += ResetUI;
        ResetUI();
    }
    private void OnDisable() {
        Player.OnBoosterBallUsed -= HandleBoosterBallUsed;
        if (Managers.IsActive) {
            playerPref.OnChanged -= ResetUI;
        }
    }

    public void OnClick() {
        // The count is reduced only when LevelController.UseBooster returns true, so a refused use
        // costs nothing.
        if (playerPref.Value <= 0 && !isTutorial) return;
        if (LevelController.Instance.UseBooster(booster)) {
            if (isTutorial) tutorialOrigButton.StartBlinking();
            else {
                Managers.PlayerManager.boosterCounts[booster].Value--;
                StartBlinking();
            }

            Managers.SoundManager.PlayUseBoosterClip();
        }
    }

    public void StartBlinking() {
        // Kill(true) completes the tween before killing it, and OnKill restores alpha to 1 in
        // either case.
        if (tween != null) tween.Kill(true);
        CG.alpha = 1f;
        tween = DOTween.Sequence()
            .Append(CG.DOFade(0.4f, 0.5f))
            .Append(CG.DOFade(1f, 0.5f))
            .SetLoops(-1).OnKill(() => CG.alpha = 1f);
    }

    void HandleBoosterBallUsed(BallColor ballColor) {
        if (BallColors.i.GetBoosterByBallColor(ballColor) != booster) return;
        if (tween != null) tween.Kill(true);
    }

    void ResetUI() {
        int count = playerPref.Value;
        // For example, a stored 0 on a tutorial button displays "x1" with the normal font
        // material.
        if (isTutorial) count++;
        countText.fontMaterial = count > 0 ? normalFontMaterial : zeroFontMaterial;
        countText.text = $"x{count}";
    }
}
