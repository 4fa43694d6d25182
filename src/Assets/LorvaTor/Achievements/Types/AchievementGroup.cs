namespace LorvaTor.Achievements
{
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Achievements that include a group of achievements.
/// Such achievements progress at 100% only when all its "children" achievemenst are
/// also at 100% (complete).
/// </summary>
public class AchievementGroup : Achievement
{
    [Header("Group")]
    /// <summary>
    /// A collection of (sub) achievements 
    /// </summary>
    public List<Achievement> achievements = new List<Achievement>();

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Checks whether achievement is complete
    /// </summary>
    /// <returns></returns>
    public override bool IsComplete()
    {
        // Completion depends only on the children; this group's own progress is not checked.
        if (achievements.Count > 0)
        {
            // If we have any sub-achievement, then check for the completion of those achievements,
            // and only if all the sub-achievements are completed we consider this one as completed too
            foreach (Achievement a in achievements)
            {
                // all sub-achievements should be 100% in total and progress
                if (!a.IsComplete())
                {
                    return false;
                }
            }
            return true;
        }
        // If there is no sub-achievement the group counts as complete
        return true;
    }

    /// <summary>
    /// Completes the achievement.
    /// </summary>

    public override void Complete()
    {
        // The group uses progress 1 as its completion flag regardless of total. Already at 1, no
        // events fire.
        if (state.progress >= 1)
        {
            return;
        }
        state.progress = 1;

        foreach (Achievement a in this.achievements)
        {
            // Each child completes through its own logic and raises its own events.
            a.Complete();
        }

        // Bypasses SetProgress, so the registered, active and hidden checks are skipped and no
        // onChange fires.
        onComplete.Invoke(this);
    }

    public List<Achievement> GetAll()
    {
        return this.achievements;
    }

    /// <summary>
    /// Gets the sub-achievements that are not complete.
    /// </summary>
    /// <returns>The incomplete.</returns>
    public List<Achievement> GetIncomplete()
    {
        // This local list shadows the field; the field is not modified.
        List<Achievement> achievements = new List<Achievement>();

        foreach (Achievement a in this.achievements)
        {
            if (!a.IsComplete())
            {
                achievements.Add(a);
            }
        }
        return achievements;
    }

    public override void Reset()
    {
        // Sets progress directly instead of loading defaultState, so onChange does not fire for
        // the group.
        this.state.progress = 0;
        foreach (Achievement a in this.achievements)
        {
            a.Reset();
        }
        onReset.Invoke(this);
    }

    public override bool Increment(float value)
    {
        // Group progress changes only via Complete and Reset.
        Debug.LogWarning("Cannot increment AchievementGroup");
        return false;
    }
}
}
