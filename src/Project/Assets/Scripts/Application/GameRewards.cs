/*
 * Turns game outcomes into rewards. A won level gives a pack picked by difficulty. Missions and
 * achievements pay a GameReward through the private Give, which sends packs to the pack manager
 * and currency to the wallet. The wallet and pack manager are injected in Start, so no Give or
 * Collect call works before then. Collecting an achievement or one of its steps also marks it
 * collected, saves the achievement manager on the same GameObject and then raises the matching
 * event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LorvaTor.Achievements;
using LorvaTor.Injection;

namespace App
{
    public class GameRewards : MonoBehaviour
    {
        public class AchievementEvent : UnityEvent<Achievement> { }

        public class StepEvent : UnityEvent<AchievementSteps, AchievementSteps.Step> { }

        [Header("Levels")]
        [Tooltip("Pack won with a level, by its difficulty")]
        public Pack[] levelPacks = new Pack[0];
        [Tooltip("Opened at once instead when a level is won with all pack slots taken")]
        public Pack allSlotsFullPack;

        [Header("Events")]
        public AchievementEvent onAchievementReward = new AchievementEvent();
        public StepEvent onStepReward = new StepEvent();

        [Inject(false)]
        Wallet wallet;
        [Inject(false)]
        PackManager packs;

        void Start()
        {
            // Fills the injected wallet and pack manager; both stay null until this runs.
            Injector.Inject(this);
        }

        public Pack Give(GameResult result, Gameplay gameplay)
        {
            if (!result.won || levelPacks.Length == 0)
            {
                return null;
            }

            // Difficulty indexes levelPacks and is clamped to the last entry: with three packs,
            // difficulty 5 picks levelPacks[2].
            var pack = levelPacks[Mathf.Min((int)gameplay.data.difficulty, levelPacks.Length - 1)];
            packs.Give(pack);
            return pack;
        }

        public void Give(MissionAsset mission, GameReward reward)
        {
            if (reward == null)
            {
                // When no reward is passed, the mission's own configured reward is paid.
                reward = mission.Properties.Reward;
            }
            Give(reward, new Wallet.UpdateReason("mission_reward", mission.name));
        }

        public void Collect(GameReward reward, Achievement achievement, AchievementSteps.Step step, Image icon)
        {
            Give(reward, new Wallet.UpdateReason("achievement_reward", achievement.id));

            if (step != null)
            {
                step.state.collected = true;
            }
            else
            {
                achievement.state.collected = true;
                achievement.Collect();
            }
            // The collected flags are saved before listeners hear of the reward.
            GetComponent<AchievementManager>().Save();

            if (step != null)
            {
                onStepReward.Invoke(achievement as AchievementSteps, step);
            }
            else
            {
                onAchievementReward.Invoke(achievement);
            }
        }

        void Give(GameReward reward, Wallet.UpdateReason reason)
        {
            switch (reward.category)
            {
                case GameReward.Categories.pack:
                    // Value is the pack count and is at least one, so a value of 0 still gives one
                    // pack; the cast truncates any fraction.
                    packs.Give(reward.pack, Mathf.Max(1, (int)reward.value));
                    break;
                case GameReward.Categories.soft:
                    wallet.Add(Store.Resource.soft, (int)reward.value, reason);
                    break;
                case GameReward.Categories.hard:
                    wallet.Add(Store.Resource.hard, (int)reward.value, reason);
                    break;
            }
        }
    }
}
