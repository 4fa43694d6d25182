/*
 * Holds in memory the level, difficulty, last difficulty and result chosen for a run, and persists
 * two player settings, intro watched and vibration, through the BaseManager storage under the
 * gameData key. Awake sets the storage key. Load reads the saved state, creates and stores
 * defaults when nothing is saved, then signals LoadComplete. The two setting properties read from
 * that state, so they work only after Load.
 */
using System;
using LorvaTor;

namespace App
{
    /// <summary>
    /// Keeps game data and remember that across scenes
    /// </summary>
    public class GameData : BaseManager
    {
        public const string STORAGE_KEY = "gameData";

        #region State
        [Serializable]
        public class SaveState
        {
            public bool introWatched;
            public bool vibrationEnabled = true;
        }

        SaveState state;
        #endregion


        //Level to start
        public Level level;
        public Level.Difficulty difficulty;
        //Last level difficulty, to use if player chooses to Play Again
        public Level.Difficulty lastDifficulty;
        public GameResult result = new GameResult();


        public bool introWatched
        {
            get
            {
                return state.introWatched;
            }
            set
            {
                state.introWatched = value;
                // Each setter writes the whole state back to storage at once.
                Save();
            }
        }

        public bool vibrationEnabled
        {
            get
            {
                return state.vibrationEnabled;
            }
            set
            {
                state.vibrationEnabled = value;
                Save();
            }
        }

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY);

            if(state == null)
            {
                state = new SaveState();
                Save();
            }

            LoadComplete();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
