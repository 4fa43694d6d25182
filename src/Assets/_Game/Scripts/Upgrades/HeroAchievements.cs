using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    /// <summary> Achievement(s) that can be earned by a hero </summary>
    [Serializable]
    public class HeroAchievements
    {
        /// <summary>
        /// Serialized inline, so the achievement is set up on whatever holds this.
        /// </summary>
        [Tooltip("Total kills with this type of hero (throughout many games).")]
        public Achievement kills;
    }
}
