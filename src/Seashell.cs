/*
 * Runs a timed shell that cycles between closed and open, showing its assigned booster's sprite
 * while open. Init sets the durations and booster and closes the shell; Update advances a timer,
 * frozen while the level is paused, that opens the shell after timeClosed seconds and closes it
 * and restarts at timeOpened + timeClosed. A booster hit passes the booster to the level
 * controller and restarts the closed phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Seashell : MonoBehaviour
{
    [SerializeField] private Sprite closedSprite;
    [SerializeField] private Sprite openedSprite;
    [SerializeField] private GameObject boosterObj;
    [SerializeField] private SpriteRenderer boosterSpriteRenderer;

    /// <summary>
    /// Defaults to one entry per BoosterType value, so each booster has a sprite slot in the
    /// inspector.
    /// </summary>
    [SerializeField] private List<BoosterSpritesEntry> boosterSprites =
    Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().Select(b =>
    new BoosterSpritesEntry
    {
        booster = b,
    }
    ).ToList();

    private float timeOpened;
    private float timeClosed;
    [NonSerialized] private BoosterType booster;

    private SpriteRenderer spriteRenderer;
    private float time = 0;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init(float timeOpened, float timeClosed, BoosterType booster)
    {
        this.timeOpened = timeOpened;
        this.timeClosed = timeClosed;
        this.booster = booster;
        // If no entry matches, the booster sprite keeps whatever it held before.
        foreach (var entry in boosterSprites)
        {
            if (entry.booster == booster)
            {
                boosterSpriteRenderer.sprite = entry.sprite;
                break;
            }
        }
        SetUIClosed();
    }

    private void SetUIOpened()
    {
        spriteRenderer.sprite = openedSprite;
        boosterObj.SetActive(true);
    }

    private void SetUIClosed()
    {
        spriteRenderer.sprite = closedSprite;
        boosterObj.SetActive(false);
    }

    void Update()
    {
        if (LevelController.Instance.IsPaused) return;

        // The shown sprite serves as the open/closed state.
        if (spriteRenderer.sprite == closedSprite)
        {
            if (time > timeClosed)
            {
                SetUIOpened();
                Managers.SoundManager.PlayOpenShellClip();
            }
        }
        else
        {
            // Example: with timeClosed 2 and timeOpened 1, the shell opens once time passes 2 and
            // closes once it passes 3.
            if (time > timeOpened + timeClosed)
            {
                SetUIClosed();
                time = 0;
            }
        }
        time += Time.deltaTime;
    }

    public void HandleBoosterHit()
    {
        Managers.SoundManager.PlayObstacleHitClip();
        Managers.SoundManager.PlayUseBoosterClip();
        LevelController.Instance.UseBooster(booster);
        SetUIClosed();
        time = 0;
    }

    [System.Serializable]
    public class BoosterSpritesEntry
    {
        public BoosterType booster;
        public Sprite sprite;
    }
}
