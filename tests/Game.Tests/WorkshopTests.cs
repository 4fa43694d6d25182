/*
 * Checks UpgradableBonus on a fresh instance of the knight hero prefab. Each UpgradeBonus call
 * raises the unit's stats until the last bonus, after which it returns false, and the prefab
 * itself stays at level 0.
 */
using App;
using Player;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public partial class WorkshopTests : EngineTest
	{
		[Fact]
		public void BonusesRaiseTheUnitsStatsOneAtATimeUpToTheLast()
		{
			Player.Game.Start();
			var knight = SceneList.heroes.GetById("knight");
			var unit = Object.Instantiate(knight.prefab);
			var bonus = unit.GetComponent<UpgradableBonus>();
			var health = unit.GetComponent<Health>();
			// The first bonus takes health from 120 to 140. After three bonuses it is at 170 with
			// armor 3, and a fourth call fails.
			Assert.True(bonus.UpgradeBonus());
			Assert.Equal(140, health.health.value);
			Assert.True(bonus.UpgradeBonus() && bonus.UpgradeBonus());
			Assert.False(bonus.UpgradeBonus());
			Assert.Equal(170, health.health.value);
			Assert.Equal(3, health.armor.value);
			Assert.Equal(0, knight.prefab.GetComponent<UpgradableBonus>().level);
		}
	}
}
