namespace LorvaTor.Achievements
{
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward base class (for achievements)
/// </summary>
[System.Serializable]
public class Reward : ScriptableObject
{
    public float value;

    public string type;

    public Reward() { }
}

/// <summary>
/// Group rewards, can be a single reward or a collection of rewards.
/// </summary>
[System.Serializable]
public class RewardGroup : Reward
{
    /// <summary>
    /// Whether reward item should be returned randomly
    /// </summary>
    public bool random = false;

    [Header("Group")]
    /// <summary>
    /// List of rewards to be returned.
    /// </summary>
    public List<Reward> rewards = new List<Reward>();
    /// <summary>
    /// How many items should be returned (on getRewards)
    /// </summary>
    public int randomMax = 1;

    /// <summary>
    /// Gets the rewards.
    /// </summary>
    /// <returns></returns>
    public List<Reward> GetRewards()
    {
        // Returns the live list itself, so callers that modify it change the group.
        if(!random)
            return this.rewards;

        List<Reward> result = new List<Reward>();

        if (randomMax == 1)
        {
            result.Add(GetRandom());
            return result;
        }

        this.rewards.ForEach((item) => result.Add(item));
        result.Shuffle();

        // A randomMax of 0 or less returns every reward in shuffled order. Five rewards with
        // randomMax 2 give 2.
        if(randomMax > 0) {

            while (result.Count > randomMax)
            {
                result.RemoveAt(result.Count -1);
            }
        }



        return result;
    }

    public Reward GetRandom()
    {
        // The integer Random.Range excludes its maximum. An empty list throws.
        return rewards[Random.Range(0, rewards.Count)];
    }
}
}
