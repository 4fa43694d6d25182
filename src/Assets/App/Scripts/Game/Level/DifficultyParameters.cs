/*
 * Holds one difficulty's lives, resources, tower level cap and waves, together with the player's
 * stars on it. The shown waves count falls back to the stream's length until something sets it.
 */
using System;
using LorvaTor;
using UnityEngine;

namespace App
{
	[Serializable]
	public class DifficultyParameters
	{
		public Sprite previewImg;
		public int life;
		public int resources;
		public int maxTowerLevel;
		public WaveStream waves;

		// Waves shown when a mission adds some to the level's
		private int wavesCount = -1;

		[ReadOnly]
		public State state = new State();

		// Player's progress on this difficulty
		[Serializable]
		public class State
		{
			public int stars;
			public int pastStars;
			public bool neverSeenBefore = true;
		}

		public int stars
		{
			get { return state.stars; }
			set { state.stars = value; }
		}

		public int WavesCount ()
		{
			// A value of -1 means unset, so the count comes from the wave stream.
			return wavesCount >= 0 ? wavesCount : waves.waves.Length;
		}

		public void SetWavesCount (int count)
		{
			wavesCount = count;
		}

		public DifficultyParameters Clone ()
		{
			// MemberwiseClone is shallow: the copy shares waves and state with the original, so
			// stars set on the copy also change the original.
			return (DifficultyParameters)MemberwiseClone();
		}
	}
}
