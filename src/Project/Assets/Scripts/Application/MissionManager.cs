/*
 * Offers one mission per day from a rotating list and records the day on which the offered mission
 * was completed. A day is the time manager's date counted as whole days since DateTime.MinValue,
 * so the same day number always picks the same mission. StartMission marks the mission being
 * played. CompleteMission consumes it, stores today as completed, saves and returns its reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class MissionManager : BaseManager
    {
        public const string STORAGE_KEY = "missions";

        [Serializable]
        public class SaveState
        {
            public int completedDay = -1;
        }

        [Tooltip("One of them is offered each day, in turn")]
        public List<MissionAsset> missions = new List<MissionAsset>();

        [Inject(false)]
        TimeManager timeManager;

        SaveState state;

        public MissionAsset CurrentMission { get; private set; }

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY) ?? new SaveState();
            CurrentMission = null;

            LoadComplete();
        }

        // Today's mission; null when it is already completed or the time is not trusted
        public MissionAsset GetDailyMission()
        {
            // No mission is offered before loading, with an empty list, or while the clock is not
            // valid.
            if (!isLoaded || missions.Count == 0 || !timeManager.isValid) return null;

            int today = Today();
            if (state.completedDay == today) return null;

            // Rotates by day number: with three missions, day 1000 gives missions[1].
            return missions[today % missions.Count];
        }

        public void StartMission(MissionAsset mission)
        {
            CurrentMission = mission;
        }

        public void ClearMission()
        {
            CurrentMission = null;
        }

        // The mission is won: it is done for today and its reward is handed back
        public GameReward CompleteMission()
        {
            var mission = CurrentMission;
            CurrentMission = null;
            // With no mission started, nothing is recorded and the result is null.
            if (mission == null) return null;

            state.completedDay = Today();
            Save();

            return mission.Properties.Reward;
        }

        int Today()
        {
            return (int)(timeManager.GetDateTime().Date - DateTime.MinValue).TotalDays;
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
