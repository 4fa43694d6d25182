/*
 * Gives one reward per day, cycling through rewards in order. lastDay and collected are read from
 * storage under STORAGE_KEY and saved on each collect. A reward is available when loaded, rewards
 * is non-empty, the time manager is valid and today is later than lastDay. Double adds the same
 * reward again with a video reason.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class DailyRewardManager : BaseManager
    {
        public const string STORAGE_KEY = "dailyReward";

        [Serializable]
        public class SaveState
        {
            /// <summary>
            /// -1 lets the first collect pass, since Today is never negative.
            /// </summary>
            public int lastDay = -1;
            /// <summary>
            /// Total collects, used modulo the reward count.
            /// </summary>
            public int collected;
        }

        [Serializable]
        public class Reward
        {
            public Store.Resource resource = Store.Resource.soft;
            public int amount;
        }

        public List<Reward> rewards = new List<Reward>();

        [NonSerialized]
        public UnityEvent onGetReward = new UnityEvent();

        [Inject(false)]
        TimeManager timeManager;
        [Inject(false)]
        Wallet wallet;

        SaveState state;

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY) ?? new SaveState();

            LoadComplete();
        }

        public bool IsAvailable()
        {
            return isLoaded && rewards.Count > 0 && timeManager.isValid && Today() > state.lastDay;
        }

        // The reward the next collect gives
        public Reward GetReward()
        {
            // E.g. three rewards and 4 collects give rewards[1].
            return rewards[state.collected % rewards.Count];
        }

        // Gives today's reward; null when it was already collected today
        public Reward Collect()
        {
            if (!IsAvailable()) return null;

            var reward = GetReward();
            // State changes are saved before the wallet is credited.
            state.lastDay = Today();
            state.collected++;
            Save();

            wallet.Add(reward.resource, reward.amount, new Wallet.UpdateReason("dailyReward"));
            onGetReward.Invoke();
            return reward;
        }

        // The rewarded video doubles the reward just collected
        public void Double(Reward reward)
        {
            // Checks neither availability nor whether this reward was collected.
            wallet.Add(reward.resource, reward.amount, new Wallet.UpdateReason("dailyReward", "video"));
        }

        int Today()
        {
            // Whole days since DateTime.MinValue; comparing with > lets a collect follow any gap,
            // while a clock moved back waits until it passes lastDay.
            return (int)(timeManager.GetDateTime().Date - DateTime.MinValue).TotalDays;
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
