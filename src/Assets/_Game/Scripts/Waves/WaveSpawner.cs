/*
 * Runs the waves of a WaveStream in a coroutine started by Init, driven by one shared countdown
 * timer that Update lowers only while not paused. Each wave may first wait out a surplus delay,
 * then enters a ready phase of at most timeWaveReady seconds during which CallEarly can zero the
 * timer for a gold bonus that shrinks as the countdown runs. When the timer expires, waveIndex
 * rises and the wave's spawns run in order. Later spawns use the same timer as their delay, and
 * DoSpawn places lane followers at the lane input. Events report ready, start, spawn and early
 * calls.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;

namespace App
{
    public class WaveSpawner : MonoBehaviour
    {
        public WaveStream stream;
        [Tooltip("Start the spawning without having to call Init()")]
        public bool autoStart;
        [Tooltip("Don't wait the time between wave for the first")]
        public bool startDirectly;
        [Tooltip("Overriden by game difficulty")]
        public Stat earlyCallBonus = new Stat(20);
        [Tooltip("Time between two waves")]
        public float timeBetweenWaves = 10;
        [Tooltip("Time before the start of the wave for early call")]
        public float timeWaveReady = 10;
        [Tooltip("Pause the first wave")]
        public bool firstWavePaused = true;
        [Tooltip("How much ALL waves will loop (mostly for debug)")]
        public int loop = 1;

        [HideInInspector] public float timer;
        [HideInInspector] public int waveIndex;

        [Header("Events")]
        public BonusEvent onEarlyWave = new BonusEvent();
        public WaveReadyEvent onWaveReady = new WaveReadyEvent();
        public WaveEvent onWaveStart = new WaveEvent();
        public SpawnEvent onWaveSpawn = new SpawnEvent();

        /// <summary>
        /// Starts true so nothing ticks before Init; while paused, TimerIsDone stays false and the
        /// coroutine waits indefinitely.
        /// </summary>
        bool paused = true;
        bool ready;
        /// <summary>
        /// Timer value when the ready phase began; it is the denominator of Progress.
        /// </summary>
        float bonusStartTime;

        void Start()
        {
            if (autoStart)
                Init();
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        void Update()
        {
            if (!paused)
                timer -= Time.deltaTime;
        }

        public void Init()
        {
            paused = firstWavePaused;

            StartCoroutine(Run());

            // StartCoroutine runs Run up to its first yield, so this overwrites the ready
            // countdown Run just set; once resumed, the first wave starts at once.
            if (firstWavePaused)
                timer = 0;
        }

        public void CallEarly(Transform from)
        {
            if (paused) Resume();
            // Read before NextWave zeroes the timer, since the bonus depends on the time
            // remaining.
            int bonus = GetCurrentBonus();
            NextWave();
            onEarlyWave.Invoke(bonus, from);
        }

        /// <summary> How much gold we can give if we call the wave right now </summary>
        public int GetCurrentBonus()
        {
            if (waveIndex == 0) return 0; // First wave can't have a bonus
            // Before the ready phase, an early call earns the full bonus.
            if (!ready) return Mathf.RoundToInt(earlyCallBonus.value);

            float pct = (1 - Progress()); // 100% bonus -> 0% progress, 0% bonus -> 100% progress

            // Example: bonus 20, bonusStartTime 10, timer 5 gives progress 0.5, so 10 gold.
            return Mathf.CeilToInt(earlyCallBonus.value * pct);
        }

        public float Progress()
        {
            if (!ready) return 0;
            // A ready phase that began at zero, as with startDirectly, counts as fully progressed.
            return bonusStartTime > 0 ? (bonusStartTime - timer) / bonusStartTime : 1;
        }

        public bool TimerIsDone()
        {
            if (paused) return false;
            return timer <= 0;
        }

        public void NextWave() => timer = 0;
        public Wave GetFirstWave() => stream.waves[0];
        public bool WaitingToStartFirstWave() => paused && waveIndex == 0;
        public void Pause() => paused = true;
        public void Resume() => paused = false;
        public int Count() => stream.waves.Length;

        System.Collections.IEnumerator Run()
        {
            for (int p = 0; p < loop; p++)
                foreach (Wave wave in stream.waves)
                {
                    // Start waiting a little before the wave starts
                    if (waveIndex == 0)
                        timer = startDirectly ? 0 : timeWaveReady;
                    else
                        timer = timeBetweenWaves + (wave.spawns.Length > 0 ? wave.spawns[0].time : 0);

                    // Example: timeBetweenWaves 10, first spawn time 3, timeWaveReady 10 gives 13,
                    // so 3 seconds pass not ready, then 10 ready.
                    if (timer > timeWaveReady)
                    {
                        ready = false;
                        timer -= timeWaveReady;
                        yield return new WaitUntil(TimerIsDone);
                        // An early call during the surplus wait only ends that wait; the full
                        // ready countdown still follows.
                        timer = timeWaveReady;
                    }

                    // Wave Ready
                    ready = true;
                    bonusStartTime = timer;
                    onWaveReady.Invoke(wave);

                    yield return new WaitUntil(TimerIsDone);

                    // Wave start                   
                    waveIndex++;
                    onWaveStart.Invoke(wave);

                    for (int i = 0; i < wave.spawns.Length; i++)
                    {
                        WaveSpawn spawn = wave.spawns[i];
                        // The first spawn never waits here; for waves after the first, its time
                        // was already added to the between-wave timer.
                        if (spawn.time > 0 && i > 0)
                        {
                            timer = spawn.time;
                            yield return new WaitUntil(TimerIsDone);
                        }

                        DoSpawn(spawn);
                    }
                }
        }

        void DoSpawn(WaveSpawn spawn)
        {
            Lane lane = Lane.GetLane(spawn.lane);
            if (lane == null)
                return; // Impossible to find this lane

            int count = spawn.units.Length;
            Transform[] spawned = new Transform[count];

            for (int i = 0; i < count; i++)
            {
                LaneFollower follower = Instantiate(spawn.units[i]);
                spawned[i] = follower.transform;
                // Parented under the spawner, so destroying the spawner also destroys spawned
                // units.
                follower.transform.SetParent(transform);
                follower.transform.position = lane.input.transform.position;
                follower.lane = lane;

                if (spawn.formation != null)
                    follower.offset = spawn.formation.GetOffset(i, count);
            }

            // The array holds one transform per unit, in spawn order.
            onWaveSpawn.Invoke(spawned);
        }
    }
}
