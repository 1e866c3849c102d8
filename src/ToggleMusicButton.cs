/*
 * A UI button that flips the player's musicOn setting on click and shows the matching on or off
 * sprite, redrawn whenever the setting changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleMusicButton : MonoBehaviour
{
    [SerializeField] private Sprite musicOnSprite;
    [SerializeField] private Sprite musicOffSprite;

    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        // Removing before adding keeps one subscription however often the button is enabled.
        Managers.PlayerManager.musicOn.OnChanged -= ResetUI;
        Managers.PlayerManager.musicOn.OnChanged += ResetUI;
        ResetUI();
    }

    private void OnDestroy()
    {
        // The subscription outlives OnDisable, so it is removed here, skipped once Managers is no
        // longer active.
        if (Managers.IsActive)
            Managers.PlayerManager.musicOn.OnChanged -= ResetUI;
    }

    private void ResetUI()
    {
        image.sprite = Managers.PlayerManager.musicOn.Value ? musicOnSprite : musicOffSprite;
    }

    public void HandleClick()
    {
        Managers.PlayerManager.musicOn.Value = !Managers.PlayerManager.musicOn.Value;
    }
}
