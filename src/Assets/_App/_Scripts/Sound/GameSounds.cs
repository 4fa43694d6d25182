/*
 * Button click and error clips, set in the inspector.
 */
using UnityEngine;

namespace Sound
{
    [System.Serializable]
    public class GameSounds
    {
        public AudioClip buttonClickSound;
        public AudioClip buttonErrorSound;
    }
}
