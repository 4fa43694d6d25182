/*
 * Persists per-level difficulty state under the levels key and hands it to the configured Level
 * objects on load. Load matches saved entries to levels by id. It creates and pads entries so that
 * every configured level and difficulty gets a state. Save writes the whole state back.
 */
using System;
using System.Collections.Generic;
using LorvaTor;

namespace App
{
    public class LevelManager : BaseManager
    {
        public const string STORAGE_KEY = "levels";

        [Serializable]
        public class LevelState
        {
            public string id;
            public List<DifficultyParameters.State> difficulties = new List<DifficultyParameters.State>();
        }

        [Serializable]
        public class SaveState
        {
            public List<LevelState> levels = new List<LevelState>();
        }

        public List<Level> levels = new List<Level>();

        SaveState state;

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            // When nothing is stored yet, loading starts from an empty state.
            state = storage.Get<SaveState>(STORAGE_KEY) ?? new SaveState();

            foreach (var level in levels)
            {
                // Saved entries whose ids are no longer in levels stay in the state untouched.
                var saved = state.levels.Find(l => l.id == level.id);
                if (saved == null)
                {
                    saved = new LevelState();
                    saved.id = level.id;
                    state.levels.Add(saved);
                }

                for (int i = 0; i < level.difficulties.Count; i++)
                {
                    // Adds one state for each missing difficulty: with 1 saved and 3 configured,
                    // entries are added at i = 1 and i = 2.
                    if (i == saved.difficulties.Count) saved.difficulties.Add(new DifficultyParameters.State());
                    level.difficulties[i].state = saved.difficulties[i];
                }
            }

            LoadComplete();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
