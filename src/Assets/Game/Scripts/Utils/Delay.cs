/*
 * Runs a callback once after a number of seconds, on a temporary GameObject. DelayCallTo creates
 * the object and timer, Start copies total into remaining and Update counts it down on unscaled or
 * scaled time. Complete then destroys the object and fires the callback once.
 */
using System;
using UnityEngine;

namespace LorvaTor {
    /// <summary>
    /// Invoke a callback after a delay in seconds.
    /// </summary>
    public class Delay : MonoBehaviour {
        public float total;

        public float remaining;

        [Header("Events")]
        public Action onComplete;

        public bool unscaledTime = true;

        public static Delay DelayCallTo(Action to, float seconds, Transform context) {
            // Shortcut, no need to add timer to game loop.
            if(seconds <= 0) {
                to();
                // No timer exists on this path, so callers get null and cannot cancel it.
                return null;
            }
            // Create game object.
            var go = new GameObject();
            go.name = "Delay_" + to.Method.Name;
            // Attach to context (optional)
            if(context != null) {
                // Destroying the context also destroys the timer, and the callback then never
                // fires.
                go.transform.SetParent(context);
            }
            // Setup timer.
            var timer = go.AddComponent<Delay>();
            timer.total = seconds;
            timer.onComplete = to;
            // Done.
            return timer;
        }

        private void Start() {
            remaining = total;
        }

        private void Update() {
            if(remaining > 0) {
                // Example: with total 2 and 0.5 seconds per frame, the callback fires on the
                // fourth Update.
                remaining -= unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                if(remaining <= 0) {
                    Complete();
                }
            }
        }

        private void Complete() {
            // Destroy is deferred to the end of the frame, so the callback still runs, and
            // clearing it afterwards prevents a second call.
            Destroy(gameObject);
            if(onComplete != null) {
                onComplete();
            }
            onComplete = null;
        }

        public Delay SetUpdate(bool unscaledTime = true) {
            this.unscaledTime = unscaledTime;
            return this;
        }

        public Delay Cancel(bool complete = false) {
            // Cancel(true) fires the callback now; Cancel() discards it and only destroys the
            // timer.
            if(!complete) {
                onComplete = null;
            }
            Complete();
            return this;
        }
    }
}
