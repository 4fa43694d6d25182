using UnityEngine;

namespace App
{
    /// <summary> Data about each wave in your level </summary>
    public class WaveStream : ScriptableObject
    {
        public Wave[] waves = new Wave[0];
    }

    [System.Serializable]
    public class Wave
    {
        [SerializeField] public WaveSpawn[] spawns = new WaveSpawn[0];
    }

    [System.Serializable]
    public class WaveSpawn
    {
        /// <summary>
        /// For the first spawn this is added to the wait before the wave; otherwise it is the delay
        /// after the previous spawn.
        /// </summary>
        [SerializeField] public float time; // 0: Spawn at wave start
        [SerializeField] public string lane;
        [SerializeField] public WaveFormation formation;
        [SerializeField] public LaneFollower[] units = new LaneFollower[0];
    }
}
