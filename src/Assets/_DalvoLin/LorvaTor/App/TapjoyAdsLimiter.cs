/*
 * Limits ad playback with a saved list of the times ads were recorded. It allows at most five ads
 * in any rolling 24-hour window and requires at least 15 minutes between two ads. Load reads the
 * list from storage, or creates and saves an empty one when none exists. ManageList drops entries
 * older than 24 hours before every query, so CanPlayAds and GetShortestDelay only see the current
 * window. Load must run before any other method, because limiterState stays null until it does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvaTor;

namespace App
{
    public class TapjoyAdsLimiter : BaseManager
    {
        [Serializable]
        public class SaveState
        {
            public List<DateTime> timestamps = new List<DateTime>();
        }

        /// <summary>
        /// Both Awake and Load use this key, so the inherited storage key and the saved data point
        /// to the same entry.
        /// </summary>
        public const string STORAGE_KEY = "ads_limiter";
        public const int MAX_TIMESTAMP_DURATION = 86400; // 24 hours
        public const int MIN_DELAY_BETWEEN_AD = 900; //15 minutes
        public const int MAX_LISTED_ITEMS = 5;

        SaveState limiterState;

        private void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        /// <summary>
        /// Returns true when fewer than five recent entries exist and either the list is empty or
        /// the newest entry is at least 900 seconds old. Example: three entries, the newest 10
        /// minutes old, gives 600 &lt; 900, so the result is false.
        /// </summary>
        public bool CanPlayAds()
        {
            ManageList();
            
            if (limiterState.timestamps.Count < MAX_LISTED_ITEMS)
            {
                if (limiterState.timestamps.Count > 0)
                {
                    //get last item index
                    var index = limiterState.timestamps.Count - 1;

                    var now = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds;
                    var lastTimeSeen = TimeSpan.FromTicks(limiterState.timestamps[index].Ticks).TotalSeconds;

                    if (now - lastTimeSeen >= MIN_DELAY_BETWEEN_AD)
                        return true;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public void AddTimestamp()
        {
            // AddTimestamp appends entries in call order, so index 0 is the earliest kept entry
            // and the last index is the latest. CanPlayAds and GetShortestDelay both rely on that
            // order.
            limiterState.timestamps.Add(DateTime.Now);
            Save();
        }

        /// <summary>
        /// sync list to keep max timestamps and delete timestamps older than 24hours
        /// </summary>
        void ManageList()
        {
            var now = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds;

            var i = limiterState.timestamps.Count;
            // The loop walks backwards so that RemoveAt never shifts an index that has not been
            // checked yet.
            while (i-- > 0)
            {
                var timeSeen = TimeSpan.FromTicks(limiterState.timestamps[i].Ticks).TotalSeconds;
                if (now - timeSeen >= MAX_TIMESTAMP_DURATION)
                {
                    limiterState.timestamps.RemoveAt(i);
                    Save();
                }
            }
        }

        /// <summary>
        /// Returns the larger of two waits: the time until the oldest entry leaves the 24-hour
        /// window (only when five or more entries exist), and the rest of the 15-minute gap after
        /// the newest entry. Example: with five entries, the first 20 hours old and the last 5
        /// minutes old, the waits are 4 h and 600 s, so the result is 4 h. With no entries, or with
        /// a gap already met, the result is zero.
        /// </summary>
        public TimeSpan GetShortestDelay()
        {
            ManageList();

            var time = new TimeSpan();

            if (limiterState.timestamps.Count > 0)
            {
                var firstItemTimestamp = limiterState.timestamps[0];
                var lastItemTimestamp = limiterState.timestamps[limiterState.timestamps.Count - 1];

                //if reach max limit
                if (limiterState.timestamps.Count >= MAX_LISTED_ITEMS)
                {
                    time += TimeSpan.FromSeconds(MAX_TIMESTAMP_DURATION);
                    time -= DateTime.Now.Subtract(firstItemTimestamp);
                }

                double min_delay_time = MIN_DELAY_BETWEEN_AD - (DateTime.Now.Subtract(lastItemTimestamp)).TotalSeconds;
                Debug.Log(min_delay_time);
                if (min_delay_time > time.TotalSeconds)
                    time = TimeSpan.FromSeconds(min_delay_time);
            }

            return time;
        }

        protected override void Load()
        {
            limiterState = storage.Get<SaveState>(STORAGE_KEY);

            if (limiterState == null)
            {
                limiterState = new SaveState();
                Save();
            }

            ManageList();

            LoadComplete();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, limiterState);
        }
    }
}
