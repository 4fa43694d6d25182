/*
 * Checks the stat system by itself, without starting the game. It covers Stat values with base and
 * normal modifiers, StatUpgrader applying upgrades to a component's Stat fields matched by
 * StatType, and the formatting and display values of StatType. Type builds a bare StatType with
 * only its id and format set.
 */
using App;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StatTests : EngineTest
	{
		/// <summary>
		/// Exposes two Stat fields for the upgrader to match by their types.
		/// </summary>
		class Turret : MonoBehaviour
		{
			public Stat damage;
			public Stat range;
		}

		static StatType Type(string id, StatFormatType format = StatFormatType.value)
		{
			var type = new StatType();
			type.id = id;
			type.formatType = format;
			return type;
		}

		[Fact]
		public void UpgraderRaisesStatsAndTypeFormatsThem()
		{
			var damage = Type("damage");
			var range = Type("range", StatFormatType.percent);
			var turret = new GameObject("Turret").AddComponent<Turret>();
			turret.damage = new Stat(40, damage);
			turret.range = new Stat(5, range);
			var upgrader = new StatUpgrader { upgrades = new[] {
				new StatUpgrade { statType = damage, statModifier = new StatModifier(0.5f, StatModifierMode.Percent) },
				new StatUpgrade { statType = range, statModifier = new StatModifier(2) } } };
			upgrader.Upgrade(turret);
			// Damage is 40 × 1.5 = 60 from the percent modifier, and range is 5 + 2 = 7 from the
			// plain value modifier.
			Assert.Equal(60, turret.damage.value);
			Assert.Equal(7, turret.range.value);
			Assert.Equal("7<size=15>%</size>", range.Format(turret.range.value));
			Assert.Same(upgrader.upgrades[1], upgrader.GetUpgradeByType(range));
		}

		[Fact]
		public void BaseModifiersApplyBeforeModifiedOnes()
		{
			var stat = new Stat(100);
			var bonus = new StatModifier(0.5f, StatModifierMode.Percent);
			stat.AddModifier(bonus);
			stat.AddModifier(new StatModifier(0.1f, StatModifierMode.Percent, StatModifierTarget.Base));
			stat.AddModifier(new StatModifier(5, StatModifierMode.Value, StatModifierTarget.Base));
			// Base modifiers apply first, 100 × 1.1 + 5 = 115. The 50% bonus then adds 57.5 for
			// 172.5, and removing it leaves 115.
			Assert.Equal(115 + 57.5f, stat.value, 3);
			stat.RemoveModifier(bonus);
			Assert.Equal(115, stat.value, 3);
		}

		[Fact]
		public void FormatsAndDisplayValuesByType()
		{
			var type = Type("rate", StatFormatType.seconds);
			type.prefix = "+";
			// The seconds format adds a size-tagged unit after the prefix and value. noValue keeps
			// only the prefix.
			Assert.Equal("+2.5<size=10>s</size>", type.Format(2.5f, 15));
			type.formatType = StatFormatType.noValue;
			Assert.Equal("+", type.Format(3));
			type.formatType = StatFormatType.value;
			Assert.Equal("+3", type.Format(3));
			type.multiplier = 10;
			// With multiplier 10, 1.26 becomes 12.6 and rounds to 13. Unrounded, 1.2347 becomes
			// 12.347, which is shown as 12.35.
			Assert.Equal(13, type.GetDisplayValue(1.26f));
			type.roundedValue = false;
			Assert.Equal(12.35f, type.GetDisplayValue(1.2347f), 3);
		}

	}
}
