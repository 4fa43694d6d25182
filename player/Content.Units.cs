/*
 * Defines the unit stats, the three towers and the hero as loaded assets, then builds one prefab
 * per unit. RegisterUnits creates the stats first, since every Bonus call refers to them. Unit
 * records each unit's bonus list in unitBonuses, and LoadUnitPrefabs walks that dictionary, so it
 * must run after RegisterUnits. Register calls RegisterUnits before RegisterHub and
 * RegisterAchievements, which read towers and heroes by index.
 */
using System.Collections.Generic;
using App;
using UnityEngine;

namespace Player
{
	public static partial class SceneList
	{
		public static StatType damage, range, fireRate, health, armor;
		public static TowerList towers;
		public static HeroList heroes;

		/// <summary>
		/// Bonus list per unit instance, filled by Unit and read by LoadUnitPrefabs.
		/// </summary>
		static Dictionary<UnitType, StatUpgrade[]> unitBonuses;

		static partial void RegisterWorkshop();
		static partial void AddWorkshop(GameObject main);
		static partial void AddUnit(UnitType unit);

		static void RegisterUnits()
		{
			unitBonuses = new Dictionary<UnitType, StatUpgrade[]>();
			damage = Stat("damage", StatFormatType.value);
			// Range and fire rate take fractional bonuses (0.5 range, 0.1 fire rate), so they pass
			// rounded false; the other three stats keep the default true.
			range = Stat("range", StatFormatType.value, false);
			fireRate = Stat("fire_rate", StatFormatType.perSecond, false);
			health = Stat("health", StatFormatType.value);
			armor = Stat("armor", StatFormatType.value);

			// Each tower gets its price, a level-1 upgrade, a level-2 upgrade and then its bonus
			// list. Archer costs 70; its first upgrade costs 60 for +2 damage, and its second
			// costs 90 for +3 damage and +1 range.
			towers = Engine.LoadAsset(new TowerList { name = "Towers", list = new List<TowerType>
			{
				Tower("archer", 70, Upgrade(60, Bonus(damage, 2)), Upgrade(90, Bonus(damage, 3), Bonus(range, 1)),
					Bonus(damage, 1), Bonus(range, 0.5f), Bonus(fireRate, 0.1f), Bonus(damage, 2)),
				Tower("cannon", 120, Upgrade(100, Bonus(damage, 5)), Upgrade(150, Bonus(damage, 8), Bonus(range, 0.5f)),
					Bonus(damage, 3), Bonus(range, 0.5f), Bonus(damage, 4)),
				Tower("beam", 180, Upgrade(140, Bonus(fireRate, 0.5f)), Upgrade(200, Bonus(damage, 1), Bonus(fireRate, 1)),
					Bonus(fireRate, 0.5f), Bonus(range, 1), Bonus(damage, 1)),
			} });

			heroes = Engine.LoadAsset(new HeroList { name = "Heroes", list = new List<HeroType>
			{
				Hero("knight", Bonus(health, 20), Bonus(armor, 1), Bonus(health, 30)),
			} });
		}

		static StatType Stat(string id, StatFormatType format, bool rounded = true)
		{
			return Engine.LoadAsset(new StatType { name = id, id = id, formatType = format, roundedValue = rounded, icon = new Sprite { name = "stat_" + id } });
		}

		static StatUpgrader Upgrade(int cost, params StatUpgrade[] upgrades)
		{
			return new StatUpgrader { cost = cost, upgrades = upgrades };
		}

		static StatUpgrade Bonus(StatType type, float value)
		{
			return new StatUpgrade { statType = type, statModifier = new StatModifier(value) };
		}

		static TowerType Tower(string id, int price, StatUpgrader level1, StatUpgrader level2, params StatUpgrade[] bonuses)
		{
			// Unit runs before LoadAsset, so the instance keyed in unitBonuses is the one handed
			// to LoadAsset.
			var tower = Unit(new TowerType { price = price, levelUpgraders = new[] { level1, level2 } }, id, bonuses);
			return Engine.LoadAsset(tower);
		}

		static HeroType Hero(string id, params StatUpgrade[] bonuses)
		{
			return Engine.LoadAsset(Unit(new HeroType(), id, bonuses));
		}

		static T Unit<T>(T unit, string id, StatUpgrade[] bonuses) where T : UnitType
		{
			// Name and id both come from id, and the icons are named after it, e.g. archer and
			// archer_large; the indexer overwrites any earlier list for the same instance.
			unit.name = unit.id = id;
			unit.icon = new Sprite { name = id };
			unit.iconLarge = new Sprite { name = id + "_large" };
			unitBonuses[unit] = bonuses;
			return unit;
		}

		// prefabs are made while Main is built: a GameObject made before any scene loads would open an untitled active scene
		static void LoadUnitPrefabs()
		{
			foreach (var pair in unitBonuses)
			{
				// Copied into a per-iteration local so each prefab's callback keeps its own unit's
				// list, even if AddPrefab runs it later.
				var bonuses = pair.Value;
				pair.Key.prefab = Engine.AddPrefab<UpgradableBonus>(pair.Key.id, bonus =>
				{
					// Each bonus becomes its own zero-cost StatUpgrader holding one upgrade, so
					// archer's four bonuses give four entries.
					bonus.bonuses = new StatUpgrader[bonuses.Length];
					for (int i = 0; i < bonuses.Length; i++)
						bonus.bonuses[i] = Upgrade(0, bonuses[i]);
				}).transform;
				// Only heroes get a Health component, added after the prefab exists, with 120
				// health on the health stat and 2 armor on the armor stat.
				var hero = pair.Key as HeroType;
				if (hero != null)
				{
					var stats = hero.prefab.gameObject.AddComponent<Health>();
					stats.health = new App.Stat(120, health);
					stats.armor = new App.Stat(2, armor);
				}
				AddUnit(pair.Key);
			}
		}
	}
}
