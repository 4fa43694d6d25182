using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    /// <summary> Achievement(s) that can be earned by killing an enemy </summary>
    [Serializable]
    public class EnemyAchievements
    {
        [Tooltip("Total kills of this type of enemy (throughout many games).")]
        public Achievement killTotal;
    }
}
