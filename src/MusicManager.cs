/*
 * Plays background music through one AudioSource and switches between a menu clip and a gameplay
 * clip with a short fade. It follows the player's music setting in PlayerManager: OnEnable
 * subscribes to that setting and applies it at once, OnDisable unsubscribes, and PlayClip checks
 * the setting again after its fade.
 */
using DG.Tweening;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip menuClip;
    [SerializeField]
    private AudioClip gameplayClip;

    /// <summary>
    /// Captured in Awake, before any fade, and restored after each clip swap, because the fade
    /// leaves the source at volume 0.
    /// </summary>
    private float defaultVolume;

    public void PlayMenuMusic()
    {
        PlayClip(menuClip);
    }

    public void PlayGameplayMusic()
    {
        PlayClip(gameplayClip);
    }

    private void Awake()
    {
        defaultVolume = audioSource.volume;
    }
    
    private void OnEnable()
    {
        Managers.PlayerManager.musicOn.OnChanged += ResetMusic;

        ResetMusic();
    }
    
    private void OnDisable()
    {
        // Skipped when the cached Managers object is destroyed or was never found, so no tag
        // search runs during teardown.
        if(Managers.IsActive)
            Managers.PlayerManager.musicOn.OnChanged -= ResetMusic;
    }

    private void ResetMusic()
    {
        bool isOn = Managers.PlayerManager.musicOn.Value;
        // Starts or stops playback only when it disagrees with the setting, so a call in the right
        // state does nothing.
        if(isOn == true && audioSource.isPlaying == false)
        {
            audioSource.Play();
        } 
        else if (isOn == false && audioSource.isPlaying == true)
        {
            audioSource.Stop();
        }
    }

    private void PlayClip(AudioClip clip)
    {
        // Asking for the clip that is already loaded returns at once, leaving playback and volume
        // unchanged.
        if (audioSource.clip == clip)
            return;
        
        // Fades to silence over 0.5 seconds before swapping the clip; without the volume reset
        // afterwards, the new clip would play silently.
        audioSource
            .DOFade(0, 0.5f)
            .OnComplete(() =>
            {
                audioSource.clip = clip;
                audioSource.volume = defaultVolume;
                // The setting is read now, as it may have changed during the fade.
                if (Managers.PlayerManager.musicOn.Value)
                {
                    audioSource.Play();
                }
            });
    }
}
