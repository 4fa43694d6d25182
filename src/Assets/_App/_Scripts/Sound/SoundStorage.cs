/*
 * Serializable sound and music volume settings, both starting at -1.
 */
using UnityEngine;

namespace Sound
{
    [System.Serializable]
    public class SoundState
    { 
        public float  sfxVolume = -1;
        public float  musicVolume = -1;
    }
}
