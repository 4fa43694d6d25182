using System;

namespace App
{
	// Class that modify the value of a list of Stat
	[Serializable]
	public class StatUpgrader
	{
		public int cost = 50;
		public StatUpgrade[] upgrades = new StatUpgrade[0];

		/// <summary>
		/// Each upgrade changes only the first stat of its type. Applying it twice adds the same
		/// modifier instance twice.
		/// </summary>
		public void Upgrade (UnityEngine.Component target)
		{
			// Get Target Stats
			System.Collections.Generic.List<Stat> stats = Stat.GetStats(target);
			// Foreach upgrade
			foreach (StatUpgrade upgrade in upgrades)
			{
				// Foreach Stat
				foreach (Stat stat in  stats)
				{
					// Find StatType
					if (upgrade.statType == stat.type)
					{
						// Add Modifier to Stat
						stat.AddModifier(upgrade.statModifier);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no upgrade targets type.
		/// </summary>
		public StatUpgrade GetUpgradeByType (StatType type)
		{
			foreach (StatUpgrade upgrade in upgrades)
			{
				if (upgrade.statType == type)
				{
					return upgrade;
				}
			}
			return null;
		}
	}
}
