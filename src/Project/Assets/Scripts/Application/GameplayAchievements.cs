/*
 * Advances achievements from in-level events. Start injects Gameplay and MissionManager,
 * subscribes to gameplay events and static ability events, and registers the loadout's towers once
 * the loadout is loaded. Per-level counters live in three dictionaries keyed by those tower types.
 * Net builds are credited to achievements only in OnEndComplete, and only when enough waves were
 * completed; upgrades, enemies affected, kills and ability events update achievements straight
 * away.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using LorvaTor.Achievements;
using LorvaTor.Injection;

namespace App
{
    public class GameplayAchievements : MonoBehaviour
    {
        /// <summary>
        /// Build totals are credited only when completed waves divided by total waves is strictly
        /// above this ratio: with 10 waves, 7 completed gives 0.7 and counts, while 6 gives 0.6 and
        /// does not.
        /// </summary>
        [Header("Players progress through the achievement if they won at least: ")]
        [Header("Tower built cumulatively:")]
        public float wavesCompletedRatio = .66f;

        /// <summary>
        /// Keys come only from OnLoadoutLoaded, so the ContainsKey checks make every counter ignore
        /// tower types outside the loadout.
        /// </summary>
        Dictionary<TowerType, int> towerBuilt = new Dictionary<TowerType, int>();
        Dictionary<TowerType, int> towerUpgraded = new Dictionary<TowerType, int>();
        /// <summary>
        /// Remembers which enemies each tower type has already affected, so each enemy is counted
        /// once per type.
        /// </summary>
        Dictionary<TowerType, List<Enemy>> enemyAffected = new Dictionary<TowerType, List<Enemy>>();

        public Achievement callAllEarlyWaves;
        public Achievement collectResources;
        public Achievement winDailyMissions;
        public Achievement winGames;

        public Achievement advBaseballCreateCandy;
        public Achievement advLightSlow;

        [Inject(optional = false)]
        Gameplay gameplay;
        [Inject(optional = false)]
        MissionManager missionsManager;

        /// <summary>
        /// Only the static ability events are unsubscribed here, since they are class-level and not
        /// released with this object; the gameplay listeners are left in place.
        /// </summary>
        void OnDestroy()
        {
            LaneFollowerSpeedChanger.onEnemyApply.RemoveListener(OnEnemyApply);
            HealthChangerOverTime.onEnemyApply.RemoveListener(OnEnemyApply);
            BaseballAdvancedCannonAbility.onCandyCreated.RemoveListener(OnAdvBaseballCreateCandy);
            LightAdvancedCannonAbility.onSlowEnd.RemoveListener(OnAdvLightSlowEnd);
        }

        void Start()
        {
            Injector.Inject(this);

            gameplay.onEnemyDeath.AddListener(OnEnemyDeath);
            gameplay.onEndComplete.AddListener(OnEndComplete);
            gameplay.onBuildTower.AddListener(OnBuildTower);
            gameplay.onSellTower.AddListener(OnSellTower);
            gameplay.onUpgradeTowerLevel.AddListener(OnUpgradeTower);

            LaneFollowerSpeedChanger.onEnemyApply.AddListener(OnEnemyApply);
            HealthChangerOverTime.onEnemyApply.AddListener(OnEnemyApply);
            LightAdvancedCannonAbility.onSlowEnd.AddListener(OnAdvLightSlowEnd);
            BaseballAdvancedCannonAbility.onCandyCreated.AddListener(OnAdvBaseballCreateCandy);

            //Mark towers
            if(gameplay.loadout.isLoaded)
            {
                // Registers the towers now if the loadout is already loaded, otherwise on its load
                // event, so registration happens either way.
                OnLoadoutLoaded();
            }
            else
            {
                gameplay.loadout.onLoad.AddListener(OnLoadoutLoaded);
            }
        }

        void OnLoadoutLoaded()
        {
            // Registers the first four loadout slots and skips empty ones. Each tower type may
            // fill only one slot, because Dictionary.Add throws on a repeated key; it would also
            // throw if this ran twice.
            for (int i = 0; i < 4; i++)
            {
                var tower = gameplay.loadout.towers[i];

                if (tower == null) continue;

                towerBuilt.Add(tower, 0);
                towerUpgraded.Add(tower, 0);
                enemyAffected.Add(tower, new List<Enemy>());
            }
        }


        /// <summary>
        /// Credits the kill to the killer's tower type, or to its hero type when no Tower component
        /// is present, and separately to the killed enemy's type. A null source or target skips its
        /// part.
        /// </summary>
        void OnEnemyDeath(Health health, Transform from = null)
        {
            if(from != null)
            {
                Tower tower = from.GetComponent<Tower>();
                Hero hero = from.GetComponent<Hero>();
                if (tower != null)
                {
                    if(tower.type.achievements.kills != null)
                    {
                        tower.type.achievements.kills.Increment(1);
                    }
                }
                else if(hero != null)
                {
                    if (hero.type.achievements.kills != null)
                    {
                        hero.type.achievements.kills.Increment(1);
                    }
                }
            }

            if (health != null)
            {
                var enemy = health.GetComponent<Enemy>();
                if(enemy != null && enemy.type.achievements.killTotal != null)
                {
                    enemy.type.achievements.killTotal.Increment(1);
                }
            }
        }

        /// <summary>
        /// Win-only achievements are handled first; resource collection and build totals are
        /// credited whether or not the game was won.
        /// </summary>
        void OnEndComplete(Gameplay gameplay)
        {
            GameResult result = gameplay.data.result;

            if(result.won)
            {
                if(!callAllEarlyWaves.IsComplete())
                {
                    // Adds the number of waves called early in this game, until the achievement is
                    // complete.
                    callAllEarlyWaves.Increment(result.wavesCalledEarly);
                }

                var winLevel = gameplay.currentLevel.achievements.winLevel;
                if (winLevel != null && !winLevel.IsComplete())
                {
                    gameplay.currentLevel.achievements.winLevel.Complete();
                }

                if (winDailyMissions != null && missionsManager.CurrentMission != null)
                {
                    winDailyMissions.Increment(1);
                }

                var passAllDifficulty = gameplay.currentLevel.achievements.passAllDifficulty;
                if (passAllDifficulty != null)
                {
                    float progress = 0;
                    // Progress becomes the one-based index of the highest of the first three
                    // difficulties with at least three stars: stars 3, 3, 1 give 2, and stars 3,
                    // 1, 3 give 3. Zero means none qualified, and nothing is sent.
                    for (int i = 0; i < 3; i++)
                    {
                        if (gameplay.currentLevel.difficulties[i].stars >= 3)
                        {
                            progress = i + 1;
                        }
                    }
                    if (progress > 0)
                    {
                        passAllDifficulty.SetProgress(progress, allowLower: false);
                    }
                }

                if (winGames != null)
                {
                    winGames.Increment(1);
                }
            }

            if (collectResources != null)
            {
                float startingResources = gameplay.difficultyParameters.resources;
                // Only resources gained during play count: starting with 200 and ending with a
                // total of 650 adds 450, and a total below the start is clamped to 0.
                float collectedResources = result.resourcesTotal - startingResources;
                if (collectedResources < 0)
                {
                    collectedResources = 0;
                }
                collectResources.Increment(collectedResources);
            }

            //Tower build total achievements
            float wavesTotal = gameplay.difficultyParameters.waves.waves.Length;
            float wavesCompleted = result.waves;
            if (wavesCompleted / wavesTotal > wavesCompletedRatio)
            {
                for (int i = 0; i < 4; i++)
                {
                    var tower = gameplay.loadout.towers[i];

                    if (tower == null || !towerBuilt.ContainsKey(tower)) continue;

                    if (tower.achievements.buildTotal != null)
                    {
                        // Adds this level's net build count, builds minus sells, for each loadout
                        // tower that has a build-total achievement.
                        tower.achievements.buildTotal.Increment(towerBuilt[tower]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds are counted only for loadout towers whose type has a build-total achievement.
        /// </summary>
        void OnBuildTower(TowerType type)
        {
            if(type.achievements.buildTotal != null && towerBuilt.ContainsKey(type))
            {
                towerBuilt[type]++;
            }
        }

        void OnSellTower(TowerType type)
        {
            if (!towerBuilt.ContainsKey(type)) return;
            towerBuilt[type]--;
        }
        
        /// <summary>
        /// Counts upgrades of this tower type during the level and raises the level-up achievement
        /// only when the count exceeds its stored progress; for example, a third upgrade sets
        /// progress to 3 if it was 2.
        /// </summary>
        void OnUpgradeTower(TowerType type)
        {
            if (!towerUpgraded.ContainsKey(type)) return;

            towerUpgraded[type]++;

            var achievement = type.achievements.levelUp;
            int newProgress = towerUpgraded[type];
            if(achievement != null && newProgress > achievement.Progress)
            {
                achievement.SetProgress(newProgress, allowLower: false);
            }
        }

        /// <summary>
        /// Both transforms must carry the expected components. The tower's type must also have been
        /// registered from the loadout, because the dictionary indexer below throws for an unknown
        /// key.
        /// </summary>
        void OnEnemyApply(Transform enemySource, Transform towerSource)
        {
            if (enemySource == null || towerSource == null)
            {
                return;
            }

            var tower = towerSource.GetComponent<Tower>();
            var enemy = enemySource.GetComponent<Enemy>();

            if (tower == null || enemy == null)
            {
                return;
            }

            var type = tower.type;
            if (type.achievements.enemyAffected == null) return;

            var list = enemyAffected[type];

            //Do nothing if enemy is in list
            if(list.Contains(enemy))
            {
                return;
            }

            // Increments once per distinct enemy per tower type for the level.
            type.achievements.enemyAffected.Increment(1);
            list.Add(enemy);
        }

        /// <summary>
        /// When assigned, the candy amount and slow duration are added to their achievements as
        /// reported.
        /// </summary>
        void OnAdvBaseballCreateCandy(int amount)
        {
            if(advBaseballCreateCandy != null)
            {
                advBaseballCreateCandy.Increment(amount);
            }
        }

        void OnAdvLightSlowEnd(float duration)
        {
            if(advLightSlow != null)
            {
                advLightSlow.Increment(duration);
            }
        }
    }
}
