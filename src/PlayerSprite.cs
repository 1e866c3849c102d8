/*
 * Shows the skins entry picked by the player's active skin id on this object's SpriteRenderer,
 * updating on each id change while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSprite : MonoBehaviour
{
    [SerializeField] private List<Sprite> skins;
    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        Managers.PlayerManager.activeSkinId.OnChanged += ResetSkin;
        ResetSkin();
    }

    void OnDisable()
    {
        if (Managers.IsActive)
        {
            Managers.PlayerManager.activeSkinId.OnChanged -= ResetSkin;
        }
    }

    private void ResetSkin()
    {
        // The id indexes skins directly, so it must be below skins.Count.
        spriteRenderer.sprite = skins[Managers.PlayerManager.activeSkinId.Value];
    }
}
