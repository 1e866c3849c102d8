/*
 * Shows the star count capped at 135, for example 150 stars shows as "135/135", and redraws
 * whenever the count changes while enabled.
 */
using TMPro;
using UnityEngine;

public class StarsCounter : MonoBehaviour
{
    private TextMeshProUGUI text;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        Managers.PlayerManager.starsCount.OnChanged += ResetUI;
        ResetUI();
    }

    private void OnDisable()
    {
        // Unsubscribes only while Managers is still active.
        if (Managers.IsActive)
            Managers.PlayerManager.starsCount.OnChanged -= ResetUI;
    }

    private void ResetUI()
    {
        text.text = $"{Mathf.Min(Managers.PlayerManager.starsCount.Value, 135)}/135";
    }
}
