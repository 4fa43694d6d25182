/*
 * Serializable set of mission overrides, grouped as loadout, level, enemy modifiers and wave
 * changes. Each option pairs a Use flag with the data it goes with. Reset sets all fourteen flags
 * to false and empties or clears each option's data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    [System.Serializable]
    public class MissionParameter
    {
        /// <summary>
        /// Scope of the wave delay modifier; Reset sets it to NONE.
        /// </summary>
        public enum ModifierTargetEnum
        {
            NONE,
            WAVE,
            GROUP,
            ALL
        }

        /// <summary>
        /// Pairs an enemy type with a replacement prefab; entries of this type fill
        /// WaveReplace_Pairs.
        /// </summary>
        [System.Serializable]
        public class WaveReplacePair
        {
            public EnemyType ReferenceType;
            public GameObject ReplaceByType;
        }

        [Header("Loadout")]
        public bool UseRestrictedTowers;
        public List<TowerType> RestrictedTowers = new List<TowerType>();
        public bool UseImposedTowers;
        public List<TowerType> ImposedTowers = new List<TowerType>();
        public bool UseRestrictedHeroes;
        public List<HeroType> RestrictedHeroes = new List<HeroType>();
        public bool UseImposedHeroes;
        public List<HeroType> ImposedHeroes = new List<HeroType>();

        [Header("Level")]
        public bool UseMissionLives;
        public int MissionLives;
        public bool UseMissionResources;
        public int MissionResources;
        public bool UsePrebuiltTowers;
        [Tooltip("Tower type per foundation, in order (null: no tower)")]
        public List<TowerType> PrebuiltTowers = new List<TowerType>();

        [Header("Enemies")]
        public bool UseHpModifier;
        public StatModifier Enemy_HpModifier = new StatModifier();
        public bool UseSpeedModifier;
        public StatModifier Enemy_SpeedModifier = new StatModifier();
        public bool UseDropModifier;
        public StatModifier Enemy_DropModifier = new StatModifier();

        [Header("Waves")]
        public bool UseWaveAddStream;
        public WaveStream WaveAdd_StreamToAdd;
        public bool UseWaveAddSpawns;
        public List<WaveSpawn> WaveAdd_SpawnsToAdd = new List<WaveSpawn>();
        public bool UseWaveReplaceType;
        public List<WaveReplacePair> WaveReplace_Pairs = new List<WaveReplacePair>();
        public bool UseWaveDelayModifier;
        public ModifierTargetEnum WaveDelayModifier_ModifierTarget;
        public float WaveDelayModifier_NewDelay;

        /// <summary>
        /// Lists are cleared in place, so any other holder of the same list sees it emptied.
        /// </summary>
        public void Reset()
        {
            UseRestrictedTowers = false;
            RestrictedTowers.Clear();
            UseImposedTowers = false;
            ImposedTowers.Clear();
            UseRestrictedHeroes = false;
            RestrictedHeroes.Clear();
            UseImposedHeroes = false;
            ImposedHeroes.Clear();
            UseMissionLives = false;
            MissionLives = 0;
            UseMissionResources = false;
            MissionResources = 0;
            UsePrebuiltTowers = false;
            PrebuiltTowers.Clear();
            UseHpModifier = false;
            // The stat modifiers are replaced with new objects rather than cleared, so older
            // references keep their values.
            Enemy_HpModifier = new StatModifier();
            UseSpeedModifier = false;
            Enemy_SpeedModifier = new StatModifier();
            UseDropModifier = false;
            Enemy_DropModifier = new StatModifier();
            UseWaveAddStream = false;
            WaveAdd_StreamToAdd = null;
            UseWaveAddSpawns = false;
            WaveAdd_SpawnsToAdd.Clear();
            UseWaveReplaceType = false;
            WaveReplace_Pairs.Clear();
            UseWaveDelayModifier = false;
            WaveDelayModifier_ModifierTarget = ModifierTargetEnum.NONE;
            WaveDelayModifier_NewDelay = 0;
        }
    }
}
