namespace LorvaTor.Achievements
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Achievement based on steps, when progress reaches a limit a step is complete,
    /// Step can have rewards linked
    /// </summary>
    public class AchievementSteps : Achievement
    {
        public class StepEvent : UnityEvent<AchievementSteps, Step> { }

        [Header("Steps")]
        /// <summary>
        /// The steps required for the achievement
        /// </summary>
        public List<Step> steps = new List<Step>();

        /// <summary>
        /// Event: Step complete
        /// </summary>
        public StepEvent onStepComplete = new StepEvent();

        /// <summary>
        /// Blocks the achievement progress if a reward is pending.
        /// </summary>
        [Tooltip("Blocks the achievement progress if a reward is pending.")]
        public bool blockIfPending = true;

        /// <summary>
        /// Created on the first GetSaveState, or taken from a loaded SaveState.
        /// </summary>
        [System.NonSerialized]
        [ReadOnly]
        public AchievementSteps.SaveState stepsState;
        /// <summary>
        /// Set by CheckForReward. Cleared only in Load and GetSaveState.
        /// </summary>
        protected bool pendingStepReward;

        // keep track of last progress value used to know which steps we have passed by,
        // and see which steps should be unlocked, and which rewards we gained
        protected float lastProgress = 0;
        /// <summary>
        /// A step is an individual limit where the user can receive rewards
        /// </summary>
        [System.Serializable]
        public class Step
        {
            /// <summary>
            /// ID , optional, unless using reward save.
            /// </summary>
            public string id;

            /// <summary>
            /// At what Achievement.progress value the step is unlocked
            /// </summary>
            [Tooltip("At what Achievement.progress value the step is unlocked")]
            public float at = 1;

            /// <summary>
            /// Specific reward for this achievement step
            /// </summary>
            [Tooltip("Specific reward for this achievement step")]
            public Reward reward;

            [HideInInspector]
            public int index = -1;

            [System.NonSerialized]
            [ReadOnly]
            public State state = new State();

            [System.Serializable]
            public class State
            {
                [ReadOnly]
                public bool collected = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Steps must be initialised first so total reflects them.
            InitSteps();
            lastProgress = state.progress;
        }

        public void InitSteps()
        {

            // The inspector total is overwritten by the largest step.at. Steps at 5, 10 and 3 give
            // 10; no steps give 0.
            total = 0;

            int index = 0;
            foreach (AchievementSteps.Step step in steps)
            {
                if (step.at > total)
                {
                    total = step.at;
                }
                step.index = index;
                // Create id if not present
                if (string.IsNullOrEmpty(step.id))
                {
                    // Ids are 1-based by position, so the third step becomes "step_3".
                    step.id = "step_" + (index + 1);
                }
                index++;
            }
        }

        public override bool IsComplete()
        {
            // Reads the cached total and does not rescan the steps.
            total = GetMax();
            return state.progress >= total;
        }

        public override void Complete()
        {
            SetProgress(GetMax());
        }

        public float GetMax(bool recalculate = false)
        {
            if (!recalculate)
                return total;

            // Rescans the steps exactly as InitSteps does, without touching ids.
            total = 0;

            foreach (Step step in steps)
            {
                if (step.at > total)
                {
                    total = step.at;
                }
            }
            return total;
        }

        public override bool SetProgress(float progress, bool allowLower = false)
        {
            if (!registered)
            {
                Debug.LogError("Achievement " + this + " not registered in an AchievementManager!");
            }

            // Unlike the base class, hidden is not checked and no warning is logged.
            if (!state.active)
            {
                return false;
            }

            // While a reward is pending, every change is rejected, including lowering with
            // allowLower.
            if (blockIfPending && HasStepReward())
            {
                return false;
            }

            progress = ValidateProgress(progress, allowLower);

            if (state.progress == progress)
            {
                return false;
            }

            this.state.progress = progress;

            // check each step 
            foreach (Step step in steps)
            {
                // if we cross the limit where a step is completed invoke an event
                if (step.at > lastProgress && step.at <= progress)
                {
                    // Crossing is measured from lastProgress. With lastProgress 2 and progress 5,
                    // steps at 3, 4 and 5 fire but not 2. They fire in list order. The reward
                    // check runs before the event so listeners see HasStepReward.
                    CheckForReward(step);
                    this.onStepComplete.Invoke(this, step);
                }
            }

            onChange.Invoke(this);
            if (IsComplete())
            {
                onComplete.Invoke(this);
            }
            else
            {
                onIncrement.Invoke(this, (int)progress, (int)total);
            }
            // Updated only after all events have fired.
            lastProgress = progress;
            return true;
        }

        public Step GetStep(int index)
        {
            // An index out of range throws.
            return this.steps[index];
        }

        public override void Reset()
        {
            foreach (Step a in steps)
            {
                // Cleared before base.Reset, which goes through Load and also clears
                // pendingStepReward.
                a.state.collected = false;
            }
            base.Reset();
        }

        /// <summary>
        /// Does it have a step reward to earn/spend/use?
        /// rewards are only registered when the achievement progress is updated
        /// </summary>
        /// <returns></returns>
        public bool HasStepReward()
        {
            return pendingStepReward;
        }

        /// <summary>
        /// Gets the next pending step reward
        /// </summary>
        /// <returns></returns>
        public Step GetRewardStep()
        {
            foreach (Step step in steps)
            {
                // Returns the first reached, uncollected step in list order, even one without a
                // reward.
                if (state.progress >= step.at && !step.state.collected)
                {
                    return step;
                }
            }
            return null;
        }

        protected void CheckForReward(Step step)
        {
            // Only steps that have a reward mark a reward as pending. Nothing here clears the
            // flag.
            if (state.progress >= step.at && !step.state.collected && step.reward != null)
            {
                pendingStepReward = true;
            }
        }

        public override void Load(AchievementState loadState)
        {
            pendingStepReward = false;

            if (loadState is SaveState)
            {
                // The loaded object becomes both state and stepsState and is shared, not copied.
                this.state = this.stepsState = loadState as SaveState;
                int c = steps.Count;
                for (int i = 0; i < c; i++)
                {
                    Step step = GetStep(i);
                    if (step != null)
                    {
                        // Saved step states are matched by position, so reordering steps
                        // mismatches them. Missing entries keep the step's current state.
                        Step.State stepState = (this.stepsState.steps != null && i < this.stepsState.steps.Count) ? this.stepsState.steps[i] : null;

                        if (stepState != null)
                        {
                            // The step shares the saved State object, so changing collected
                            // updates the save data.
                            step.state = stepState;
                        }
                        CheckForReward(step);
                    }
                }
                onChange.Invoke(this);
            }
            else
            {
                base.Load(loadState);
            }
            // Syncing lastProgress stops steps already passed from firing again after a load.
            lastProgress = state.progress = loadState.progress;
        }

        public override AchievementState GetSaveState()
        {
            // The first save swaps state for a SaveState copy. From then on, state and stepsState
            // are the same object.
            if (stepsState == null)
            {
                stepsState = new AchievementSteps.SaveState();
                stepsState.Copy(this.state);
                state = stepsState;
            }
            bool createSteps = false;
            // The list is rebuilt when the step count changes. Step State objects are added by
            // reference.
            if (this.stepsState.steps == null || this.stepsState.steps.Count != this.steps.Count)
            {
                createSteps = true;
                this.stepsState.steps = new List<Step.State>();
            }

            // Recomputed from all steps on every save.
            pendingStepReward = false;
            foreach (Step step in steps)
            {
                if (createSteps)
                {
                    this.stepsState.steps.Add(step.state);
                }
                CheckForReward(step);
            }
            return this.stepsState;
        }

        /// <summary>
        /// Save state for steps achievement. Also saves progress of each step.
        /// </summary>
        [System.Serializable]
        public class SaveState : AchievementState
        {
            /// <summary>
            /// Same order as steps.
            /// </summary>
            public List<Step.State> steps;
        }
    }
}
