/*
 * Shows the level's running score and earned stars on a banner. Init resets the score and stars
 * and picks the banner sprite. An animated UpdateScore call only records the target and raises a
 * flag. Update picks up that flag on the next frame and starts a scale pulse plus a 0.7 s count-up
 * from the currently shown value, so several calls in one frame produce one animation toward the
 * last target. On bonus levels star updates are ignored and the star row is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Banner : MonoBehaviour {

    [SerializeField] TextMeshProUGUI scoreText;
    [SerializeField] GameObject starsObj;
    [SerializeField] List<Image> starImages;
    [Space]
    [SerializeField] Sprite bannerSprite;
    [SerializeField] Sprite bannerNoStarsSprite;

    /// <summary>
    /// Raised by an animated UpdateScore and cleared by Update once the tweens are started.
    /// </summary>
    bool targetScoreChanged;
    /// <summary>
    /// Kept as a float so the tween can interpolate smoothly; it is rounded only when written to
    /// the text.
    /// </summary>
    float displayedScore;
    int targetScore;
    bool isBonusLevel;

    Tween scaleTween, textTween;

    public void Init(bool isBonusLevel) {
        UpdateScore(0, false);
        UpdateStars(0);
        this.isBonusLevel = isBonusLevel;
        GetComponent<Image>().sprite = isBonusLevel ? bannerNoStarsSprite : bannerSprite;
        starsObj.SetActive(!isBonusLevel);
    }

    public void UpdateScore(int score, bool animated = true) {
        targetScore = score;
        // Without animation the text jumps straight to the new score.
        if (!animated) {
            UpdateDisplayedScore(score);
            return;
        }
        targetScoreChanged = true;
    }
    public void UpdateStars(int count) {
        if (isBonusLevel) return;

        // Stars with an index below count are shown and the rest are hidden; with count 2 and
        // three images, stars 0 and 1 are shown and star 2 is hidden. Stars that are already
        // active are left alone, so only newly earned ones fade in from alpha 0 and shrink from 4x
        // to 1x over 0.4 s.
        for (int i = 0; i < starImages.Count; i++) {
            Image star = starImages[i];
            if (i < count) {
                if (!star.gameObject.activeSelf) {
                    star.gameObject.SetActive(true);
                    star.color = star.color.WithAlpha(0f);
                    star.DOFade(1f, 0.4f).SetEase(Ease.OutCubic);
                    star.transform.localScale = Vector2.one * 4f;
                    star.transform.DOScale(Vector2.one, 0.4f).SetEase(Ease.OutCubic);
                }
            } else star.gameObject.SetActive(false);
        }
    }

    void UpdateDisplayedScore(float score) {
        displayedScore = score;
        scoreText.text = Mathf.RoundToInt(displayedScore).Formatted();
    }
    void Update() {
        if (targetScoreChanged) {
            // The old sequence is killed so two pulses never drive the scale at once. OnKill nulls
            // the field, keeping these null checks accurate.
            if(scaleTween != null) scaleTween.Kill();
            scaleTween = DOTween.Sequence()
                .Append(scoreText.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.3f).SetEase(Ease.InOutQuad))
                .Append(scoreText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.4f).SetEase(Ease.InOutQuad))
                .OnKill(() => scaleTween = null);

            if (textTween != null) textTween.Kill();
            // The count starts from displayedScore, so a new target mid-animation continues from
            // the shown number. For example, if 120 is shown while counting toward 200 and the
            // target becomes 350, the count runs 120→350.
            textTween = DOTween.To(() => displayedScore, x => UpdateDisplayedScore(x), targetScore, 0.7f)
                .SetEase(Ease.OutCubic).OnKill(() => textTween = null);
            targetScoreChanged = false;
        }
    }
}
