/*
 * Applies the current mission's parameters to the running gameplay, each behind its own Use flag.
 * Prebuilt towers go to InitFoundations. HP, speed and drop modifiers are attached as onWaveSpawn
 * listeners so that every unit in each spawned group gets them, and the drop modifier also goes on
 * the early-call bonus. Each wave-stream edit (added waves, added spawns, replaced enemy types,
 * group delays) instantiates a copy of the spawner's current stream, changes it and assigns it
 * back, so later edits start from the earlier edit's copy.
 */
using System;
using UnityEngine.Events;

namespace App
{
    public class StartGameplayMission : BaseMissionCommand
    {
        #region Injected Dependencies
        [LorvaTor.Injection.Inject(false)]
        private Gameplay gameplay;
        #endregion

        public void Execute()
        {
            Init();
            
            if (parameters.UsePrebuiltTowers)
            {
                gameplay.InitFoundations(parameters.PrebuiltTowers);
            }

            if (parameters.UseHpModifier)
            {
                // The anonymous method reads parameters.Enemy_HpModifier when a group spawns, not
                // when it is registered; each spawned transform must carry a Health component,
                // since the result is used without a null check.
                gameplay.waveSpawner.onWaveSpawn.AddListener(delegate(UnityEngine.Transform[] group)
                {
                    for (int i = 0; i < group.Length; i++)
                    {
                        Health groupHealth = group[i].GetComponent<Health>();
                        groupHealth.health.AddModifier(parameters.Enemy_HpModifier);
                    }
                });
            }
            
            if (parameters.UseSpeedModifier)
            {
                // Same pattern as the HP listener, applied to each unit's LaneFollower movement
                // speed, so every spawned transform needs a LaneFollower.
                gameplay.waveSpawner.onWaveSpawn.AddListener(delegate(UnityEngine.Transform[] group)
                {
                    for (int i = 0; i < group.Length; i++)
                    {
                        LaneFollower groupSpeed = group[i].GetComponent<LaneFollower>();
                        groupSpeed.movementSpeed.AddModifier(parameters.Enemy_SpeedModifier);
                    }
                });
            }

            if (parameters.UseDropModifier)
            {
                gameplay.waveSpawner.onWaveSpawn.AddListener(delegate(UnityEngine.Transform[] group)
                {
                    for (int i = 0; i < group.Length; i++)
                    {
                        ResourceDropper groupDrop = group[i].GetComponent<ResourceDropper>();
                        groupDrop.amount.AddModifier(parameters.Enemy_DropModifier);
                    }
                });
                // Besides the per-unit drops, the same modifier is added once to the spawner's
                // earlyCallBonus.
                gameplay.waveSpawner.earlyCallBonus.AddModifier(parameters.Enemy_DropModifier);
            }

            if (parameters.UseWaveAddStream)
            {
                // Instantiate makes a new WaveStream object, and AddItem takes the clone's waves
                // field by ref; the spawner is switched to the clone only after the waves are
                // added.
                WaveStream missionStream = UnityEngine.Object.Instantiate<WaveStream>(gameplay.waveSpawner.stream);
                missionStream.name = gameplay.waveSpawner.stream.name + "_modified";

                // A null or empty add-stream leaves the clone's waves as they were, yet the clone
                // still replaces the spawner stream; null entries are skipped, so 20 waves plus 3
                // non-null waves gives 23.
                if (parameters.WaveAdd_StreamToAdd != null &&
                    parameters.WaveAdd_StreamToAdd.waves != null &&
                    parameters.WaveAdd_StreamToAdd.waves.Length > 0)
                {
                    for (int i = 0; i < parameters.WaveAdd_StreamToAdd.waves.Length; i++)
                    {
                        if (parameters.WaveAdd_StreamToAdd.waves[i] != null)
                        {
                            LorvaTor.ArrayUtils.AddItem<Wave>(ref missionStream.waves, parameters.WaveAdd_StreamToAdd.waves[i]);
                        }
                    }
                }

                gameplay.waveSpawner.stream = missionStream;
            }
            
            if (parameters.UseWaveAddSpawns)
            {
                // This step clones the spawner's current stream after the wave-add step has run,
                // so waves appended above also receive these spawns.
                WaveStream missionStream = UnityEngine.Object.Instantiate<WaveStream>(gameplay.waveSpawner.stream);
                missionStream.name = gameplay.waveSpawner.stream.name + "_modified";
                
                if (parameters.WaveAdd_SpawnsToAdd != null &&
                    parameters.WaveAdd_SpawnsToAdd.Count > 0)
                {
                    // Every spawn in the add list is appended to every non-null wave: with 10
                    // waves and 2 spawns, each wave grows by 2, making 20 appends in all.
                    for (int i = 0; i < missionStream.waves.Length; i++)
                    {
                        if (missionStream.waves[i] != null)
                        {
                            for (int x = 0; x < parameters.WaveAdd_SpawnsToAdd.Count; x++)
                            {
                                LorvaTor.ArrayUtils.AddItem<WaveSpawn>(ref missionStream.waves[i].spawns, parameters.WaveAdd_SpawnsToAdd[x]);
                            }
                        }
                    }
                }

                gameplay.waveSpawner.stream = missionStream;
            }
            
            if (parameters.UseWaveReplaceType)
            {
                WaveStream missionStream = UnityEngine.Object.Instantiate<WaveStream>(gameplay.waveSpawner.stream);
                missionStream.name = gameplay.waveSpawner.stream.name + "_modified";

                for (int i = 0; i < missionStream.waves.Length; i++)
                {
                    for (int s = 0; s < missionStream.waves[i].spawns.Length; s++)
                    {
                        for (int u = 0; u < missionStream.waves[i].spawns[s].units.Length; u++)
                        {
                            // Each unit slot is checked for an Enemy component; slots without one
                            // are left untouched.
                            Enemy enemy = missionStream.waves[i].spawns[s].units[u].GetComponent<Enemy>();

                            if (enemy != null)
                            {
                                EnemyType refType = enemy.type;

                                // The pair loop continues after a match but keeps comparing
                                // refType, read before the slot changed, so if two pairs share a
                                // ReferenceType, the last one wins.
                                for (int r = 0; r < parameters.WaveReplace_Pairs.Count; r++)
                                {
                                    if (refType == parameters.WaveReplace_Pairs[r].ReferenceType)
                                    {
                                        // The slot is overwritten with the replacement's
                                        // LaneFollower, which is the component type the units
                                        // array stores.
                                        LaneFollower newType = parameters.WaveReplace_Pairs[r].ReplaceByType.GetComponent<LaneFollower>();
                                        missionStream.waves[i].spawns[s].units[u] = newType;
                                    }
                                }
                            }
                        }
                    }
                }

                gameplay.waveSpawner.stream = missionStream;
            }
            
            if (parameters.UseWaveDelayModifier)
            {
                // NONE and any unlisted value only log an error; WAVE sets the delay between
                // waves, GROUP sets every spawn's time in a cloned stream, and ALL does both.
                switch (parameters.WaveDelayModifier_ModifierTarget)
                {
                    case MissionParameter.ModifierTargetEnum.NONE:
                    default:
                        UnityEngine.Debug.LogError("Cannot apply delay modifier over NONE target.");
                        break;
                    case MissionParameter.ModifierTargetEnum.WAVE:
                        gameplay.waveSpawner.timeBetweenWaves = parameters.WaveDelayModifier_NewDelay;
                        break;
                    case MissionParameter.ModifierTargetEnum.GROUP:
                        WaveStream missionStream = UnityEngine.Object.Instantiate<WaveStream>(gameplay.waveSpawner.stream);
                        missionStream.name = gameplay.waveSpawner.stream.name + "_modified";
                        for (int i = 0; i < missionStream.waves.Length; i++)
                        {
                            for (int g = 0; g < missionStream.waves[i].spawns.Length; g++)
                            {
                                // Replaces each spawn's own time: with a new delay of 1.5, every
                                // spawn in every wave gets 1.5, whatever its earlier value.
                                missionStream.waves[i].spawns[g].time = parameters.WaveDelayModifier_NewDelay;
                            }
                        }
                        gameplay.waveSpawner.stream = missionStream;
                        break;
                    case MissionParameter.ModifierTargetEnum.ALL:
                        gameplay.waveSpawner.timeBetweenWaves = parameters.WaveDelayModifier_NewDelay;
                        
                        // This is the missionStream declared in the GROUP section; C# switch
                        // sections share one scope, so ALL assigns it without declaring it again.
                        missionStream = UnityEngine.Object.Instantiate<WaveStream>(gameplay.waveSpawner.stream);
                        missionStream.name = gameplay.waveSpawner.stream.name + "_modified";
                        for (int i = 0; i < missionStream.waves.Length; i++)
                        {
                            for (int g = 0; g < missionStream.waves[i].spawns.Length; g++)
                            {
                                missionStream.waves[i].spawns[g].time = parameters.WaveDelayModifier_NewDelay;
                            }
                        }
                        gameplay.waveSpawner.stream = missionStream;
                        break;
                }
            }
        }
    }
}
