/*
 * Keeps one skin's shop entry in step with the player data. It shows the purchase button until the
 * skin is owned, then a use button whose text and sprite mark whether this skin is active. Changes
 * to the active skin or to this skin's ownership redraw it through subscriptions made in OnEnable
 * and removed in OnDisable.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    [SerializeField] private int id;
    [SerializeField] private Transform skinSprite;
    [SerializeField] private GameObject purchaseButton;
    [SerializeField] private GameObject useButton;
    [SerializeField] private Image useButtonImage;
    [SerializeField] private TextMeshProUGUI useButtonText;
    [SerializeField] private Sprite useButtonSprite;
    [SerializeField] private Sprite usingButtonSprite;

    private Tween purchaseTween;

    private void OnEnable()
    {
        Managers.PlayerManager.activeSkinId.OnChanged += ResetUI;
        Managers.PlayerManager.purchasedSkins[id].OnChanged += ResetUI;

        ResetUI();
    }

    private void OnDisable()
    {
        // The handlers are removed only while Managers is still active.
        if (Managers.IsActive)
        {
            Managers.PlayerManager.activeSkinId.OnChanged -= ResetUI;
            Managers.PlayerManager.purchasedSkins[id].OnChanged -= ResetUI;
        }
    }

    private void ResetUI()
    {
        if (!Managers.PlayerManager.purchasedSkins[id].Value)
        {
            purchaseButton.SetActive(true);
            useButton.gameObject.SetActive(false);
        }
        else
        {
            purchaseButton.SetActive(false);
            useButton.gameObject.SetActive(true);
            if (Managers.PlayerManager.activeSkinId.Value == id)
            {
                useButtonText.text = Managers.LocalizationManager.GetUSING();
                useButtonImage.sprite = usingButtonSprite;
            }
            else
            {
                useButtonText.text = Managers.LocalizationManager.GetUSE();
                useButtonImage.sprite = useButtonSprite;
            }
        }
    }

    /// <summary>
    /// Both value changes raise OnChanged, so the buttons redraw through ResetUI.
    /// </summary>
    public void HandlePurchase()
    {
        Managers.PlayerManager.purchasedSkins[id].Value = true;
        Managers.PlayerManager.activeSkinId.Value = id;
        Managers.SoundManager.PlayPurchaseSkinClip();

        // Completing the earlier bounce returns the sprite to scale 1 before the new bounce
        // starts.
        purchaseTween?.Kill(true);
        purchaseTween = DOTween.Sequence()
            .Append(skinSprite.DOScale(1.3f, 0.2f))
            .Append(skinSprite.DOScale(1, 0.2f))
            .OnKill(() => purchaseTween = null);
    }

    public void HandleButtonClick()
    {
        Managers.PlayerManager.activeSkinId.Value = id;
    }
}
