/*
 * Four inspector-assigned Achievement references for one tower type; what each counts is set by
 * its tooltip, and the class only carries them as serialized data.
 */
using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    /// <summary> Achievement(s) that can be earned by a tower </summary>
    [Serializable]
    public class TowerAchievements
    {
        [Tooltip("Total kills with this type of tower (throughout many games).")]
        public Achievement kills;
        [Tooltip("Towers of this type built in won games.")]
        public Achievement buildTotal;
        [Tooltip("Level ups of this type of tower in one game.")]
        public Achievement levelUp;
        [Tooltip("Different enemies affected by this type of tower.")]
        public Achievement enemyAffected;
    }
}
