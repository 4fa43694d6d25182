/*
 * Throttles an action. A call in a quiet period makes Limit return false and starts an interval
 * timer. Calls made during the interval are held and return true. When the timer fires, the held
 * call runs and a new interval begins.
 */
using System;

namespace LorvaTor {
    [Serializable]
    public class RateLimiter {
        public float interval = 1f;

        [NonSerialized]
        private Delay timer;
        [NonSerialized]
        private Action pending;
        [NonSerialized]
        private bool calling;

        public bool Limit(Action action) {
            // Calls made from inside the released action are never held.
            if(calling) {
                return false;
            }
            if(timer != null) {
                // Each held call replaces the previous one, so only the latest runs when the
                // interval ends.
                pending = action;
                return true;
            }
            Schedule();
            return false;
        }

        private void Schedule() {
            timer = Delay.DelayCallTo(Release, interval, null);
            if(timer != null) {
                // Keeps the timer object alive across scene loads, so a held action still fires.
                UnityEngine.Object.DontDestroyOnLoad(timer.gameObject);
            }
        }

        private void Release() {
            timer = null;
            var action = pending;
            pending = null;
            if(action == null) {
                return;
            }
            // The next interval is scheduled before the action runs, so throttling goes on even if
            // the action throws.
            Schedule();
            calling = true;
            try {
                action();
            } finally {
                calling = false;
            }
        }
    }
}
