/*
 * Shows how many of one booster type the player owns, adds a set quantity on purchase and bounces
 * the icon.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopBooster : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI countText;
    [SerializeField] private Image iconImage;
    [SerializeField] private int quantity = 3;
    [SerializeField] private BoosterType booster;

    private Tween iconTween;

    private void OnEnable()
    {
        // Displayed as the count followed by "x", for example "3x".
        countText.text = Managers.PlayerManager.boosterCounts[booster].Value.ToString() + "x";
    }

    public void PurchaseBooster()
    {
        // No coins are taken here.
        Managers.PlayerManager.boosterCounts[booster].Value += quantity;
        countText.text = Managers.PlayerManager.boosterCounts[booster].Value.ToString() + "x";
        Managers.SoundManager.PlayPurchaseBoosterClip();

        // Kill(false) leaves the icon at its current scale, and the new bounce starts from there.
        iconTween?.Kill(false);
        iconTween = DOTween.Sequence()
            .Append(iconImage.transform.DOScale(1.4f, 0.2f))
            .Append(iconImage.transform.DOScale(1, 0.2f))
            .OnKill(() => iconTween = null);
    }
}
