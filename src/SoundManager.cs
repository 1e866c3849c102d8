/*
 * Plays the game's sound effects as one-shots on a shared AudioSource, each at a fixed volume, and
 * plays nothing while the soundsOn setting is off. The ending stars sound uses its own source so
 * it can be started and later faded out and stopped through the action it returns.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioSource endingStarsAudioSource;
    [SerializeField] AudioClip buttonClip;
    [SerializeField] AudioClip starClip;
    [SerializeField] List<AudioClip> match3Clips;
    [SerializeField] AudioClip failClip;
    [SerializeField] AudioClip successClip;
    [SerializeField] AudioClip fireClip;
    [SerializeField] AudioClip obstacleHitClip;
    [SerializeField] AudioClip useBoosterClip; 
    [SerializeField] AudioClip pathBoosterPauseClip;
    [SerializeField] AudioClip pathBoosterSlowClip;
    [SerializeField] AudioClip pathBoosterReverseClip;
    [SerializeField] AudioClip openShellClip;
    [SerializeField] AudioClip laserClip;
    [SerializeField] AudioClip bombClip;
    [SerializeField] AudioClip purchaseBoosterClip;
    [SerializeField] AudioClip purchaseSkinClip;
    [SerializeField] AudioClip notEnoughMoneyClip;

    public void PlayButtonClip() => PlayClip(buttonClip, 1);
    public void PlayStarClip() => PlayClip(starClip, 1);
    /// <summary>
    /// comboLength selects the clip at comboLength - 1, capped at the last clip: with 3 clips,
    /// comboLength 5 plays index 2.
    /// </summary>
    public void PlayMatch3Clip(int comboLength = 1) => PlayClip(match3Clips[Mathf.Min(match3Clips.Count - 1, comboLength - 1)], .7f);
    public void PlayFailClip() => PlayClip(failClip, 1);
    public void PlaySuccessClip() => PlayClip(successClip, 1);
    public void PlayFireClip() => PlayClip(fireClip, .3f);
    public void PlayObstacleHitClip() => PlayClip(obstacleHitClip, 1);
    public void PlayUseBoosterClip() => PlayClip(useBoosterClip, 1);

    /// <summary>
    /// Types other than these three play nothing; these clips use the default volume of 1.
    /// </summary>
    public void PlayPathBoosterClip(PathBoosterType pb)
    {
        if (pb == PathBoosterType.Slow) PlayClip(pathBoosterSlowClip);
        if (pb == PathBoosterType.Pause) PlayClip(pathBoosterPauseClip);
        if (pb == PathBoosterType.Reverse) PlayClip(pathBoosterReverseClip);
    }

    public void PlayOpenShellClip() => PlayClip(openShellClip);
    public void PlayLaserClip() => PlayClip(laserClip);
    public void PlayBombClip() => PlayClip(bombClip);
    public void PlayPurchaseBoosterClip() => PlayClip(purchaseBoosterClip);
    public void PlayPurchaseSkinClip() => PlayClip(purchaseSkinClip);
    public void PlayNotEnoughMoneyClip() => PlayClip(notEnoughMoneyClip, .5f);

    public Action PlayEndingStarsClip()
    {
        // With sounds off a no-op is returned, so callers can invoke the result without checking.
        if (!Managers.PlayerManager.soundsOn.Value) return () => { };

        // Rewinds and restores volume every time, because the returned stop action fades the
        // volume to zero.
        endingStarsAudioSource.time = 0;
        endingStarsAudioSource.volume = 0.7f;
        endingStarsAudioSource.Play();
        
        return () =>
            endingStarsAudioSource.DOFade(0, 0.3f).OnComplete(() => endingStarsAudioSource.Stop());
    }

    void PlayClip(AudioClip clip, float volume = 1)
    {
        if (!Managers.PlayerManager.soundsOn.Value) return;
        audioSource.PlayOneShot(clip, volume);
    }
}
