/*
 * Tower type data: the build price, the level upgraders applied one per level, and the
 * achievements.
 */
using UnityEngine;

namespace App
{
	// Represents a type of Tower
	public class TowerType : UnitType
	{
		[Header("Tower")]
		public int price = 100;
		public StatUpgrader[] levelUpgraders = new StatUpgrader[0];

		public TowerAchievements achievements = new TowerAchievements();
	}
}
