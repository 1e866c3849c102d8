// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): AudioClip and AudioSource, which record what they play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        /// <summary>A blank clip; only the name is kept.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    /// <summary>Nothing sounds; Play/Stop only set isPlaying, and one-shots are listed.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float time { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>Clips passed to PlayOneShot, in order; the host clears it.</summary>
        public List<AudioClip> PlayedOneShots { get; } = new List<AudioClip>();

        public void Play() => isPlaying = m_Clip != null;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => PlayedOneShots.Add(clip);
    }
}
