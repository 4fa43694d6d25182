using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor.Achievements
{
	/// <summary>
	/// Registers achievements by id, re-raises their events and saves every state under storageKey.
	/// </summary>
	public class AchievementManager : BaseManager
	{
        /// <summary>
        /// Event, invoked when an achievement is completed.
        /// </summary>
        [Serializable]
        public class AchievementEvent : UnityEvent<Achievement> { }

        /// <summary>
        /// Event, invoked when an achievement step is compelted
        /// </summary>
        [Serializable]
        public class AchievementStepsEvent : UnityEvent<AchievementSteps, AchievementSteps.Step> { }

		/// <summary>
		/// Signature matches Achievement.IncrementEvent, so OnAchievementIncrement can be added as
		/// its listener.
		/// </summary>
		public class AchievementIncrementEvent : UnityEvent<Achievement, int, int> { }
		
		/// <summary>
		/// Only this group's list is registered, not the group asset itself.
		/// </summary>
		public AchievementGroup achievements;

        /// <summary>
        /// When set and Limit returns true, the Save call writes nothing.
        /// </summary>
        public RateLimiter saveLimiter;


        /// <summary>
        ///     Event invoked when achievement completes.
		/// </summary>
        [Header("Events")]
        public AchievementEvent onAchievementComplete = new AchievementEvent();

        /// <summary>
        ///     Event invoked when achievement is resetted.
        /// </summary>
        public AchievementEvent onAchievementReset = new AchievementEvent();

        /// <summary>
        ///     Event invoked when achievement step completes.
        /// </summary>
        /// <see cref="AchievementSteps.Step"/>
        public AchievementStepsEvent onAchievementStep = new AchievementStepsEvent();

		public AchievementIncrementEvent onAchievementIncrement = new AchievementIncrementEvent();
        /// <summary>
        ///     Stores achievements by ID.
        /// </summary>
        protected Dictionary<string, Achievement> map = new Dictionary<string, Achievement>();

		/// <summary>
		///     Sets the storage key and registers the attached achievements.
		/// </summary>
		protected void Awake()
		{
			if (StringExtensions.IsNullOrEmpty(storageKey)) {
                storageKey = "achievements";
			}

			// Only do if there are no achievements registered
			if (map.Count == 0)
			{
                // Skipped if achievements were already registered. Register also skips duplicate
                // ids.
                if (achievements != null)
                {
                    Register(achievements.achievements);
                    // A list that is empty or holds only nulls leaves the map empty.
                    if (map.Count == 0)
                    {
                        Debug.LogError("No achievements found");
                    }
                }
                else
                {
                    Debug.LogError("No achievements attached");
                }
            }
        }

        protected override void Start()
        {
            // With nothing registered, base.Start is not called.
            if (map == null || map.Count == 0)
            {
                Debug.LogWarning("No achievements registered");
                return;            
            }
            base.Start();
        }

        protected void OnDestroy()
        {
            // With the limiter cleared, any later Save writes at once.
            saveLimiter = null;
            // Achievement assets can outlive this component, so listeners are removed to stop
            // events reaching a destroyed manager.
            foreach (var achievement in map.Values)
            {
                achievement.onIncrement.RemoveListener(OnAchievementIncrement);
                achievement.onComplete.RemoveListener(OnAchievementComplete);
                achievement.onReset.RemoveListener(OnAchievementReset);
                if (achievement is AchievementSteps)
                {
                    (achievement as AchievementSteps).onStepComplete.RemoveListener(OnAchievementStepComplete);
                }
            }
        }

        /// <summary>
        ///     Register a collection of achievements.
        ///     Find any sub-achievements packaged in any group achievements and
        ///     register them as well.
        /// </summary>
        /// <param name="achievements">The achievements.</param>
        /// <param name="recursive">If set to <c>true</c> registers the sub-achievements of groups.</param>
        protected void Register(List<Achievement> achievements, bool recursive = true)
		{
			foreach (var achievement in achievements)
			{
				if (achievement == null)
				{ continue; }

				// The first achievement with an id wins. Later ones are logged and not wired up.
				if (map.ContainsKey(achievement.id))
				{
					Debug.LogError("Achievement '" + achievement.name + "' was already registered.");
					continue;
				}

				map.Add(achievement.id, achievement);
				// Stops SetProgress from logging the "not registered" error.
				achievement.registered = true;

                // Set handlers
				achievement.onIncrement.AddListener(OnAchievementIncrement);
				achievement.onComplete.AddListener(OnAchievementComplete);
				achievement.onReset.AddListener(OnAchievementReset);


                // Sub achievements
                if (recursive && achievement is AchievementGroup)
                {
                    // Sub-achievements are registered too. The same child in two groups hits the
                    // duplicate check.
                    var group = achievement as AchievementGroup;
                    Register(group.achievements);
                }
                else if (achievement is AchievementSteps)
                {
                    // Only steps achievements carry onStepComplete.
                    var steps = achievement as AchievementSteps;
                    steps.onStepComplete.AddListener(OnAchievementStepComplete); 
                }
            }
        }

        /// <summary>
        /// Each forwarding handler re-raises on the manager and then saves. onChange is not
        /// listened to, so Load alone does not save.
        /// </summary>
        protected void OnAchievementStepComplete(AchievementSteps achievement, AchievementSteps.Step step)
        {
            onAchievementStep.Invoke(achievement, step);
            Save();
        }

		protected void OnAchievementIncrement(Achievement achievement, int current, int total)
		{
			onAchievementIncrement.Invoke(achievement, current, total);
			Save();
		}

		protected void OnAchievementComplete(Achievement achievement)
		{
			onAchievementComplete.Invoke(achievement);
			Save();
		}

        protected void OnAchievementReset(Achievement achievement)
        {
            onAchievementReset.Invoke(achievement);
            Save();
        }

        public ICollection<Achievement> GetAll()
		{
			// A live view of the dictionary values, not a copy.
			return map.Values;
		}

		public Achievement Get(Achievement source)
		{
			// Returns the registered instance with the same id. A null source throws.
			return GetById(source.id);
		}

		public Achievement GetById(string id)
		{
			Achievement achievement = null;
			// An unknown id gives null. A null id makes the dictionary throw.
			map.TryGetValue(id, out achievement);
			return achievement;
		}

		/// <summary>
		/// Given an achievement will update its value.
		/// If the value of achievement reaches max => onAchievementComplete event is invoked
		/// Else onAchievementIncrement event is invoked
		/// </summary>
		/// <param name="achievement"></param>
		/// <param name="of"></param>
		/// <returns></returns>
		public bool Increment(Achievement achievement, float of)
		{
			// Calls the achievement directly, with no check that it is registered here.
			return achievement.Increment(of);
		}

        /// <summary>
        ///     Load progression.
        /// </summary>
        protected override void Load()
        {
			var saveData = storage.Get<AchievementState[]>(storageKey);
			if (saveData != null)
			{
				foreach (var state in saveData)
				{
					// Entries that are null or have an empty id are skipped.
					if(!ValidateState(state)) { continue; }

					var achievement = GetById(state.id);
					if (achievement != null)
					{
						achievement.Load(state);
					}
					else
					{
						// Other entries still load. Registered achievements absent from the save
						// keep their current state.
						Debug.LogWarning("Achievement not found: '" + state.id + "'");
					}
				}				
			}
			else
			{
				// No saved data: each Reset raises onReset, which already saves, and then one
				// final save writes the full set.
				foreach(var achievement in map.Values) {
					achievement.Reset();	
				}
				// Create save data
				Save();
            }

            // Reached on both paths.
            LoadComplete(); 
        }

        private bool ValidateState(AchievementState state, Achievement achievement = null)
        {
            if( state == null || StringExtensions.IsNullOrEmpty(state.id))
            {
                if (state != null) { 
                    // A null state fails silently. Only an empty id is logged.
                    Debug.LogError("Invalid state, id: '" + state.id + "' " + achievement);
                }
                return false; 
            }

            return true;
        }

        override public void Save()
        {
            if (saveLimiter != null && saveLimiter.Limit(Save))
            { return; }

            // collect save data from all achievements
            List<AchievementState> allData = new List<AchievementState>();
			AchievementState state;
			foreach (var record in map.Values) {
				state  = record.GetSaveState();
                // GetSaveState returns the live state, so this id is written into the
                // achievement's own state.
                state.id = record.id;

                if (!ValidateState(state, record)) { continue; }

	            allData.Add(state);
			}
            // The whole array is replaced, so stored entries for achievements not registered here
            // are dropped.
            storage.Set(storageKey, allData.ToArray());
        }
	}
}
