/*
 * Plays clips on three AudioSources for music, effects and UI, all through the private Play that
 * sets clip, volume and loop, so a new clip replaces whatever that source was playing. Effect
 * playback is skipped when its owner object is inactive; PlayIn delays it, and PlayAndLock blocks
 * the same clip for a given time.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;

namespace Sound
{
    public class GameSound : MonoBehaviour
    {
        public GameSounds lib = new GameSounds();

        public AudioSource musicSource;
        public AudioSource sfxSource;
        public AudioSource uiSource;

        public float musicClipsVolume = 1;

        /// <summary>
        /// Clips blocked by PlayAndLock until their delayed removal runs.
        /// </summary>
        List<AudioClip> locked = new List<AudioClip>();

        public void PlayMusic(AudioClip clip, float volume = 1, bool loop = true)
        {
            Play(musicSource, clip, volume, loop);
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        public void PlayUI(AudioClip clip, float volume = 1)
        {
            Play(uiSource, clip, volume, false);
        }

        public void Play(AudioClip clip, GameObject from, float volume = 1, AudioSource source = null)
        {
            // A null owner is never checked; a null source falls back to sfxSource.
            if (from == null || from.activeInHierarchy)
                Play(source != null ? source : sfxSource, clip, volume, false);
        }

        public void PlayIn(AudioClip clip, GameObject from = null, float delay = 0, float volume = 1)
        {
            Delay.DelayCallTo(() => Play(clip, from, volume), delay, transform);
        }

        public void PlayAndLock(AudioClip clip, GameObject from, float volume, AudioSource source, float lockTime)
        {
            if (locked.Contains(clip))
                return;
            Play(clip, from, volume, source);
            // The clip is locked even when Play skipped it for an inactive owner or a null clip.
            locked.Add(clip);
            Delay.DelayCallTo(() => locked.Remove(clip), lockTime, transform);
        }

        void Play(AudioSource source, AudioClip clip, float volume, bool loop)
        {
            // Null clips are ignored; any other clip restarts the source from the beginning.
            if (clip == null)
                return;
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.Play();
        }
    }
}
