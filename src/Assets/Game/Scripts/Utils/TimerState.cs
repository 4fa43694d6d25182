using System;
using UnityEngine.Events;

namespace LorvaTor {
    /// <summary>
    /// Serializable timer record.
    /// </summary>
    [Serializable]
    public class TimerState {
        public class TimerEvent : UnityEvent<TimerState> {}

        public string id;

        // Seconds elapsed since the timer was started.
        public float elapsed;

        // Seconds remaining until the timer ends.
        // When this value drops below 0 the timer is considered outdated.
        public float remaining;

        // Total duration of the timer in seconds.
        public float total;

        // Flag that an end of the timer was triggered.
        private bool eventTriggered = false;

        /// <summary>
        /// Not clamped: it goes above 1 after the end, and a total of 0 gives NaN or infinity.
        /// </summary>
        public float progress {
            get {
                return elapsed / total;
            }
        }

        // Ticks of date time on which this timer objective was started.
        public long start = -1;

        /// <summary>
        /// pending stays true and start stays -1 until Start is called.
        /// </summary>
        public bool running = true;
        public bool pending = true;

        [NonSerialized]
        // Callback for when this timer objective runs out.
        public TimerEvent onEnd = new TimerEvent();

        /// <summary>
        /// Clears eventTriggered so a restarted timer can fire onEnd again.
        /// </summary>
        public void Start(DateTime time) {
            start = time.Ticks;
            pending = false;
            running = true;
            eventTriggered = false;
        }

        public void End() {
            remaining = 0;
            running = false;
            pending = false;
            onEnd.Invoke(this);
        }

        public void Update(DateTime time) {
            // onEnd is NonSerialized and can be null after deserialization; any earlier listeners
            // are gone.
            if(onEnd == null) {
                onEnd = new TimerEvent();
            }
            elapsed = (float)TimeSpan.FromTicks(time.Ticks - start).TotalSeconds;
            // A clock earlier than start re-anchors start to now, so the timer restarts from zero
            // instead of counting negative.
            if(elapsed < 0) {
                start = time.Ticks;
                elapsed = 0;
            }
            remaining = total - elapsed;
            // Fires once per Start, on the first update where remaining is below zero; exactly 0
            // does not trigger.
            if(remaining < 0 && !eventTriggered) {
                eventTriggered = true;
                onEnd.Invoke(this);
            }
        }
    }
}
