/*
 * Describes a level: its scene, the stars needed to unlock it, its achievements, and one set of
 * parameters per difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
	// A level to play, with its parameters per difficulty
	public class Level : ScriptableObject
	{
		public enum Difficulty
		{
			easy,
			normal,
			hard
		}

		public string id;
		[Tooltip("Scene holding the level's lanes and foundations")]
		public string scene;
		public int starsRequired;
		public List<DifficultyParameters> difficulties = new List<DifficultyParameters>();
		public LevelAchievements achievements = new LevelAchievements();

		public DifficultyParameters GetParameters (Difficulty difficulty)
		{
			// The enum value is the list index, so the list must follow the order easy, normal,
			// hard.
			return difficulties[(int)difficulty];
		}

		public bool isDifficultyUnlocked (Difficulty difficulty)
		{
			// Easy is always open. Any other difficulty opens once the one below it has stars, so
			// hard checks normal.
			return difficulty == Difficulty.easy || GetParameters(difficulty - 1).stars > 0;
		}
	}
}
