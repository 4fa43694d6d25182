/*
 * Keeps a UTC clock taken from an NTP query and advances it locally with unscaled frame time.
 * UpdateTime starts a network query, and the clock stays invalid until OnNetworkTime answers.
 * UpdateComplete then schedules the next refresh, flushes queued callbacks when the clock is valid
 * and raises onUpdate or onInvalid. With allowOfflineTime, a failed query falls back to
 * UnbiasedTime's local time instead of leaving the clock invalid.
 */
using LorvaTor.Injection;
using LorvaTor.Web;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor {
    /// <summary>
    /// Provides valid time from an NTP server.
    /// </summary>
    public class TimeManager : MonoBehaviour {
        /// <summary>
        /// Sentinel returned while no valid time is known: file time zero in UTC.
        /// </summary>
        public static System.DateTime INVALID_TIME = System.DateTime.FromFileTimeUtc(0);

        [ReadOnly]
        public bool isValid;
        [ReadOnly]
        public bool isUpdating;

        public bool allowOfflineTime;

        public bool autoUpdate = true;

        public float networkUpdateInterval = 30f;
        private float nextUpdate;

        private System.DateTime time = INVALID_TIME;

        private System.Collections.Generic.List<UnityAction<System.DateTime>> updateCallbacks = new System.Collections.Generic.List<UnityAction<System.DateTime>>();

        // Events.

        [System.NonSerialized]
        [Header("Events")]
        public UnityEvent onUpdate = new UnityEvent();

        [System.NonSerialized]
        public UnityEvent onInvalid = new UnityEvent();

        private void Start() {
            // Inject dependencies.
            Injector.Inject(this);
            // Try connecting to the network.
            UpdateTime();
            // Initialize UnbiasedTime.
            var nt = UnbiasedTime.Instance;
        }

        private void Update() {
            // nextUpdate counts down only while positive. With the default of 30, a refresh starts
            // 30 unscaled seconds after the last one finished.
            if(autoUpdate && nextUpdate > 0) {
                nextUpdate -= Time.unscaledDeltaTime;
                if(nextUpdate <= 0) {
                    UpdateTime();
                    nextUpdate = networkUpdateInterval;
                }
            }
            if(isValid == true) {
                // Between network syncs the clock runs on unscaled frame time, so a zero time
                // scale does not stop it.
                time = time.AddSeconds(Time.unscaledDeltaTime);
            }
        }

        public bool ValidateStatus(bool required = true) {
            if(isValid == false && required == true) {
                Debug.LogError("Please make sure that TimerManager.isValid");
            }
            return isValid;
        }

        public void Invalidate() {
            isValid = false;
            time = INVALID_TIME;
            onInvalid.Invoke();
        }

        public System.DateTime GetDateTime() {
            // When the clock is invalid, this logs an error and still returns INVALID_TIME.
            ValidateStatus();
            return time;
        }

        public void UpdateTime(UnityAction<System.DateTime> onComplete = null) {
            if(onComplete != null) {
                updateCallbacks.Add(onComplete);
            }
            // Callback immediately if we are already valid.
            if(isValid && nextUpdate > 0) {
                UpdateComplete();
                return;
            }
            // Do not invoke again while updating.
            if(isUpdating == true) {
                return;
            }
            // Invalidate runs before the query starts, so onInvalid fires and GetDateTime returns
            // INVALID_TIME until the answer arrives.
            isUpdating = true;
            nextUpdate = -1f; // If another call happens while we are updating we should not schedule for an update.
            // Lose validity before trying to update.
            Invalidate();
            // Start time grab for over the network.
            SocketQuery query = TimeUtils.GetNetworkTime(OnNetworkTime);
            // With the offline fallback on, no retries are made, so a failure reaches OfflineTime
            // sooner.
            if(allowOfflineTime) {
                query.retries = 0;
            }
        }

        private void OfflineTime() {
            isValid = true;
            time = UnbiasedTime.Instance.Now().ToUniversalTime();
        }

        /// <summary>
        /// When success is false, networkTime is discarded, and the clock becomes valid again only
        /// through the offline fallback.
        /// </summary>
        protected void OnNetworkTime(System.DateTime networkTime, bool success) {
            if(success) {
                isValid = true;
                time = networkTime;
            } else {
                isValid = false;
                time = INVALID_TIME;
                Debug.LogWarning("Fail to connect to NTP server. Fallback to local time.");
                // Fallback to offline time.
                if(allowOfflineTime == true) {
                    OfflineTime();
                }
            }
            UpdateComplete();
        }

        protected void UpdateComplete() {
            isUpdating = false;
            nextUpdate = networkUpdateInterval;
            if(isValid == true) {
                // Flush delegates.
                var callbacks = updateCallbacks.ToArray();
                // The list is copied and cleared before any callback runs, so a callback that
                // calls UpdateTime queues for a later update. When the clock is invalid, the
                // callbacks stay queued for the next successful update.
                updateCallbacks.Clear();
                foreach(var callback in callbacks) {
                    callback(time);
                }
                onUpdate.Invoke();
            } else {
                onInvalid.Invoke();
            }
        }
    }
}
