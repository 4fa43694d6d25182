using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    /// <summary> Achievement(s) that can be earned on a level </summary>
    [Serializable]
    public class LevelAchievements
    {
        [Tooltip("Win this level.")]
        public Achievement winLevel;
        [Tooltip("Three stars on each difficulty of this level, one difficulty after the other.")]
        public Achievement passAllDifficulty;
    }
}
