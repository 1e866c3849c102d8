/*
 * Shows floating text effects from a fixed pool of 20 pre-made labels. Each label fades out while
 * rising one unit over 0.8 s and then returns to the pool.
 */
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using TMPro;

using UnityEngine;

public class ScoreEffects : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreEffectTextPrefab;
    private HashSet<TextMeshProUGUI> textPool = new HashSet<TextMeshProUGUI>();

    private void Start()
    {
        for (int i = 0; i < 20; i++)
        {
            var text = Instantiate(scoreEffectTextPrefab, transform);
            text.gameObject.SetActive(false);
            textPool.Add(text);
        }
    }

    private void ShowEffect(string str, Vector2 position, float fontSize)
    {
        // When all 20 labels are in use, the effect is dropped.
        if (textPool.Count == 0)
            return;

        var text = textPool.First();
        textPool.Remove(text);
        text.text = str;
        // Alpha is reset because a reused label was left fully faded.
        text.color = text.color.WithAlpha(1f);
        text.transform.localPosition = transform.InverseTransformPoint(position);
        text.gameObject.SetActive(true);
        text.fontSize = fontSize;
        DOTween.Sequence()
               .Append(text.DOFade(0, 0.8f))
               .Insert(0, text.transform.DOMoveY(text.transform.position.y + 1, 0.8f))
               .OnComplete(() =>
               {
                   text.gameObject.SetActive(false);
                   textPool.Add(text);
               });
    }

    public void ShowScoreEffect(int value, Vector2 position) =>
        ShowEffect($"+{value}", position, 60);

    /// <summary>
    /// Vector2.zero is a world point that is converted to local space, so combo and path booster
    /// texts appear at the world origin.
    /// </summary>
    public void ShowComboEffect(int comboLength) =>
        ShowEffect($"{Managers.LocalizationManager.GetCOMBO()} x{comboLength}", Vector2.zero, 85);

    public void ShowPathBoosterEffect(PathBoosterType pathBooster) =>
        ShowEffect(Managers.LocalizationManager.GetPathBooster(pathBooster), Vector2.zero, 85);
}
