/*
 * Asset data for a unit kind, with a UnitState holding progress: a state with level 0 and count 0
 * counts as locked, and a max below 0 disables upgrading.
 */
using UnityEngine;
using LorvaTor ;

namespace App
{
	// Represents a certain type of Unit
	public class UnitType : ScriptableObject
	{
		 
		public Sprite icon;
		public Sprite iconLarge;
		public Transform prefab;
		public string id = string.Empty;

		public string description = string.Empty;

		[ReadOnly]
		public UnitState state;

		// State class for UI custome tools 
		public class UnitState
		{
			public int level;
			public int count;
			public int max;
			// cached value
			public bool isNew;
			// cached value
			private UnitState unlocked;

			public string GetDisplayLevel ()
			{
				return (level + 1 ).ToString() ;
			}

			public bool IsLocked ()
			{
				return level == 0  && count == 0;
			}

			public bool CanUpgrade ()
			{
				return max >= 0 && count >= max;
			}

			public UnitState Clone ()
			{
				return LorvaTor.DataUtils.ShallowCopy<UnitState>(this);
			}

			/// <summary>
			/// Caches a shallow copy with count set to 1 on first call; later calls return that
			/// same copy even if this state has changed since.
			/// </summary>
			public UnitState GetUnlocked ()
			{
				if (unlocked != null)
				{
					return unlocked;
				}
				unlocked = Clone();
				unlocked.count = 1;
				return unlocked;
			}
		}
	}
}
