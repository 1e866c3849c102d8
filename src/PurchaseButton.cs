/*
 * Handles purchase clicks: with enough coins it takes the price, plays particles and raises
 * OnPurchase; without enough it plays a sound and shakes the content.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class PurchaseButton : MonoBehaviour
{
    [SerializeField] private int price = 100;
    [SerializeField] private RectTransform contentRT;
    [SerializeField] private ParticleSystem purchaseParticleSystem;
    [SerializeField] private UnityEvent OnPurchase;
    private Tween shakeTween;

    public void HandleClick()
    {
        if (Managers.PlayerManager.coins.Value < price)
        {
            Managers.SoundManager.PlayNotEnoughMoneyClip();
            ShakeContent();
        }
        else
        {
            Managers.PlayerManager.coins.Value -= price;
            purchaseParticleSystem.Emit(8);
            OnPurchase?.Invoke();
        }
    }

    public void HandleClickStars()
    {
        // Stars work only as a threshold of 135 here; nothing is subtracted.
        if (Managers.PlayerManager.starsCount.Value < 135)
        {
            Managers.SoundManager.PlayNotEnoughMoneyClip();
            ShakeContent();
        }
        else
        {
            purchaseParticleSystem.Emit(8);
            OnPurchase?.Invoke();
        }
    }

    private void ShakeContent()
    {
        // Killing with completion first restores the old position, so the origin captured next
        // isn't a shaken one.
        shakeTween?.Kill(true);
        var originalPos = contentRT.anchoredPosition;
        // Each update sets a fresh random horizontal offset within ±4 units for 0.2 s, then
        // restores the origin.
        shakeTween = DOTween.To(progress => contentRT.anchoredPosition = originalPos + Vector2.right * Random.Range(-1f, 1f) * 4, 0, 1, 0.2f)
               .OnComplete(() => contentRT.anchoredPosition = originalPos)
               .OnKill(() => shakeTween = null);
    }
}
