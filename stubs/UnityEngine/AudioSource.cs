// Stand-in for UnityEngine.AudioSource: no sound output; keeps the clip, volume and what was played.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, isPlaying stays true until Stop, whatever the clip's length.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public float time;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            Played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Played.Add(oneShot);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            Played.Add(oneShot);
        }

        public void Stop()
        {
            isPlaying = false;
        }

    }

}
