/*
 * Shows one of two sprites on this object's Image to match PlayerManager.soundsOn, and HandleClick
 * inverts that value; ResetUI is subscribed to the value's OnChanged event so the sprite follows
 * later changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSoundsButton : MonoBehaviour
{
    [SerializeField] private Sprite soundsOnSprite = null;
    [SerializeField] private Sprite soundsOffSprite = null;

    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void OnEnable() {
        // Removing the handler first keeps repeated enables from subscribing ResetUI twice.
        Managers.PlayerManager.soundsOn.OnChanged -= ResetUI;
        Managers.PlayerManager.soundsOn.OnChanged += ResetUI;
        // Refreshes right away, since the value may have changed while this object was disabled.
        ResetUI();
    }

    private void OnDestroy() {
        if (Managers.IsActive) {
            Managers.PlayerManager.soundsOn.OnChanged -= ResetUI;
        }
    }

    private void ResetUI() {
        image.sprite = Managers.PlayerManager.soundsOn.Value
            ? soundsOnSprite
            : soundsOffSprite;
    }

    public void HandleClick() {
        Managers.PlayerManager.soundsOn.Value = !Managers.PlayerManager.soundsOn.Value;
    }
}
