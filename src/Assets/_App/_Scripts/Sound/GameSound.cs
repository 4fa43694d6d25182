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

        List<AudioClip> locked = new List<AudioClip>();

        public void PlayMusic(AudioClip clip, float volume = 1, bool loop = true)
        {
            musicSource.clip = clip;
            musicSource.volume = volume;
            musicSource.loop = loop;
            musicSource.Play();
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        public void PlayUI(AudioClip clip, float volume = 1)
        {
            if (clip != null)
                uiSource.PlayOneShot(clip, volume);
        }

        public void Play(AudioClip clip, GameObject from, float volume = 1, AudioSource source = null)
        {
            if (clip == null || (from != null && !from.activeInHierarchy))
                return;
            (source != null ? source : sfxSource).PlayOneShot(clip, volume);
        }

        public void PlayIn(AudioClip clip, GameObject from = null, float delay = 0, float volume = 1)
        {
            Delay.DelayCallTo(() => Play(clip, from, volume), delay, transform);
        }

        public void PlayAndLock(AudioClip clip, GameObject from, float volume, AudioSource source, float lockTime)
        {
            if (clip == null || locked.Contains(clip))
                return;
            Play(clip, from, volume, source);
            locked.Add(clip);
            Delay.DelayCallTo(() => locked.Remove(clip), lockTime, transform);
        }
    }
}
