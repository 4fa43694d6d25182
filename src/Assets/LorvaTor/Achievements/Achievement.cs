namespace LorvaTor.Achievements
{
    using UnityEngine;
    using UnityEngine.Events;
    using System;

    /// <summary>
	/// Achievement base class.
	/// </summary>
    public class Achievement : ScriptableObject
    {
        /// <summary>
        /// ID of the achievement, must be unique
        /// </summary>
        [ReadOnly]
        public string id;

        /// <summary>
        /// Whether this achievement is registered in an achievement manager
        /// </summary>
        [ReadOnly]
        public bool registered = false;

        /// <summary>
        /// Achievements can be connected to online leaderboards (like iTunes connect or Google play)
        /// and receive events for that purpose
        /// </summary>
        [Tooltip("If achievement linkts to iTunes connect, Google play achievements, etc.")]
        public OnlineData online;

        /// <summary>
        /// Title for the achievement
        /// </summary>
        [Tooltip("Locale if using a localization system.")]
        public string title;

        /// <summary>
        /// Type of achievement, for sorting, etc.
        /// </summary>
        public string type;

        /// <summary>
        /// Achievement icon
        /// </summary>
        public Sprite icon;

        /// <summary>
        /// Overlay optional
        /// </summary>
        public Sprite iconOverlay;

        /// <summary>
        /// How the description should be updated, depending on settings and current state
        /// </summary>
        public DescriptionFilling descriptionFillingType;

        /// <summary>
        /// Hidden achievements cannot be updated
        /// </summary>
        [Header("Options")]
        public bool hidden = false;

        /// <summary>
        /// Whether the achievement should automatically launch the reward earn process
        /// </summary>
        [Header("Reward")]
        public bool autoCollectReward = false;

        /// <summary>
        /// Reward attached to this achievement
        /// </summary>
        public Reward reward;

        /// <summary>
        /// The maximum progress value for this achievement. If the player progress value reaches total, the achievement is considered complete
        /// </summary>
        public float total = 1;
        
        /// <summary>
        /// The current state, on the scriptable object it is the default state, on an instance the save/load state
        /// </summary>
        [NonSerialized]
        [Header("Status")]
        [Tooltip("The current state, on the scriptable object it is the default state, on an instance the save/load state")]
        public AchievementState state = new AchievementState();

        /// <summary>
        /// The default state used when reseting
        /// </summary>
        protected AchievementState defaultState = new AchievementState();

        /// <summary>
        /// Event: achievement changed
        /// </summary>
        public Event onChange = new Event();

        /// <summary>
        /// Event: achievement value is changed, but not completed
        /// </summary>
        public IncrementEvent onIncrement = new IncrementEvent();

        /// <summary>
        /// Event: Achievement completed (progress >= total)
        /// </summary>
        public Event onComplete = new Event();

        /// <summary>
        /// Event: achievement reset
        /// </summary>
        public Event onReset = new Event();
        /// <summary>
        /// An achievement event
        /// </summary>
        public class Event : UnityEvent<Achievement> { }

        /// <summary>
        /// Arguments are the achievement, then progress and total truncated to int.
        /// </summary>
        public class IncrementEvent : UnityEvent<Achievement, int, int> { }

        /// <summary>
        /// Runs whenever the asset is enabled. It leaves the achievement unregistered until
        /// AchievementManager.Register sets the flag again.
        /// </summary>
        protected virtual void OnEnable()
        {
            registered = false;
            // make sure we have a id
            if (string.IsNullOrEmpty(id))
            {
                // The manager keys its map by id, so every achievement needs a non-empty id before
                // it is registered.
                id = DataUtils.GetGuid(true);
            }

            // copy default state
            state.Copy(defaultState);
        }

        /// <summary>
        /// Whether the achievement is complete
        /// </summary>
        /// <returns>true if cmpleted progress > total</returns>
        public virtual bool IsComplete()
        {
            // With the default total of 1, progress 1 completes the achievement. With total 0 it
            // counts as complete even at progress 0.
            return state.progress >= total;
        }

        /// <summary>
        /// True only for an active achievement that is not complete yet.
        /// </summary>
        public virtual bool CanComplete()
        {
            return state.active && !IsComplete();
        }
        
        /// <summary>
        /// The setter goes through SetProgress, so the same clamping, inactive and hidden checks,
        /// and events apply.
        /// </summary>
        public float Progress { get { return state.progress; } set { SetProgress(value); } }
        /// <summary>
        /// Set the progress value of achivement
        /// </summary>
        /// <returns>true if value was updated, false otherwise (no change, reached max value, etc.)</returns>
        public virtual bool SetProgress(float progress, bool allowLower = false)
        {
            // This only logs and does not stop the update. Events still fire, but no manager is
            // listening, so nothing is saved.
            if (!registered)
            {
                Debug.LogError("Achievement " + this + " not registered in an AchievementManager!");
            }

            // Rejected before validation, so no events fire.
            if (!state.active || hidden)
            {
                Debug.LogWarning("Achievement :: SetProgress :: Achievement " + this.id + " is inactive or hidden. Progress will not be updated");
                return false;
            }

            // Example: progress 3, total 5. A request of 7 becomes 5. A request of 2 stays 3, or
            // becomes 2 with allowLower.
            progress = ValidateProgress(progress, allowLower);

            // An unchanged value raises no events, so repeated calls at the maximum do not fire
            // onComplete again.
            if (state.progress == progress)
            {
                return false;
            }

            this.state.progress = progress;
            // onChange always fires first, then exactly one of onComplete or onIncrement.
            onChange.Invoke(this);
            if (IsComplete())
            {
                onComplete.Invoke(this);
            }
            else
            {
                // The casts truncate: progress 2.7 of total 5.5 is reported as 2 and 5.
                onIncrement.Invoke(this, (int)state.progress, (int)total);
            }
            return true;
        }

        protected virtual float ValidateProgress(float progress, bool allowLower)
        {
            // Limits value and do not allow lower values, unless requested
            if (allowLower)
            {
                // Only the upper bound is enforced here, so values below zero pass through.
                return Mathf.Min(total, progress);
            }
            else
            {
                // The lower bound is the current progress, so without allowLower progress never
                // decreases.
                return Mathf.Clamp(progress, state.progress, total);
            }
        }

        /// <summary>
        /// Increment progress of this achievement.
        /// </summary>
        /// <param name="of"></param>
        /// <returns>true if value was updated, false otherwise (no change, reached max value, etc.)</returns>
        public virtual bool Increment(float of = 1)
        {
            // Clamping has no allowLower here, so a negative step yields no change and returns
            // false.
            return SetProgress(state.progress + of);
        }

        public virtual void Complete()
        {
            // Already complete means no change and no events. Inactive or hidden achievements are
            // left untouched.
            SetProgress(total);
        }

        /// <summary>
        /// Load a state.
        /// Retrieves the current progress of this achievement
        /// </summary>
        /// <param name="loadState"></param>
        public virtual void Load(AchievementState loadState)
        {
            // Raises only onChange, even when the loaded state is complete, so onComplete is not
            // fired on load.
            state.Copy(loadState);
            onChange.Invoke(this);
        }

        /// <summary>
        /// Transforms achievement progress into a value the plugin can store in persistent data
        /// Called by Manager when storing achievement data
        /// </summary>
        /// <returns>The save state.</returns>
        public virtual AchievementState GetSaveState()
        {
            // Returns the live state object. The manager writes the id into it.
            return state;
        }

        public virtual void Reset()
        {
            // Goes through the virtual Load, which raises onChange before onReset.
            Load(defaultState);
            onReset.Invoke(this);
        }

        public virtual void Collect()
        {

        }

        /// <summary>
        /// Play Games and iTunes have internal achievement system integrated with them and an online component that may be accessed even when the user is offline
        /// </summary>
        [Serializable]
        public class OnlineData
        {
            /// <summary>
            /// This property maps to a Google Play achievement id
            /// </summary>
            public string googlePlayId;

            /// <summary>
            /// A unique identifier for achievement
            /// </summary>
            public string itunesConnectId;
        }
        
        /// <summary>
        /// How the description should be updated depending on the settings and the current state
        /// </summary>
        public enum DescriptionFilling
        {
            NextAmountToReach,
            EasyMediumHard,
            None
        }
    }
}
