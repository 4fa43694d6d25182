/*
 * Serializable record of one game's outcome: result, stars, rewards, lives, kills, waves,
 * resources and timing.
 */
using System;
using System.Collections.Generic;

namespace App
{
    [Serializable]
    public class GameResult
    {
        public bool won;
        public int stars;
        public bool openNow;
        public bool lastChanceUsed;
        public Pack pack;
        public MissionAsset mission;
        public GameReward missionReward;

        public int livesLeft;
        public int livesTotal;
        public int killCount;
        /// <summary>
        /// Starts empty rather than null so kills can be counted at once.
        /// </summary>
        public Dictionary<UnitType, int> unitKills = new Dictionary<UnitType, int>();

        public int waves;
        public int wavesTotal;
        public int wavesCalledEarly;
        public float wavesEarlyPercent;
        /// <summary>
        /// Raised by HeroMenu on each hero teleport.
        /// </summary>
        public int teleport;

        public int resourcesTotal;
        public int resourcesSpent;

        public float duration;
        public float speedUpDuration;
    }
}
