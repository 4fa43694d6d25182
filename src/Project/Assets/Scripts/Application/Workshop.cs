/*
 * Keeps each unit's item count and bonus level in a WorkshopState stored under STORAGE_KEY, and
 * mirrors them into every UnitType's state. Load reads the stored state, or on a first run grants
 * the start units and saves at once, then rebuilds every hero and tower state before calling
 * LoadComplete. AddItem and UnlockNextBonus change the counts, save, rebuild the unit's state and
 * raise onItemUpdated or onBonusUpgraded. The cost of the next bonus is read from bonusCosts at
 * the unit's current bonus level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class Workshop : BaseManager
    {
        public const string STORAGE_KEY = "workshop";

        [Serializable]
        public class UnitEvent : UnityEvent<UnitType> { }

        [Header("Units")]
        public TowerList towers;
        public HeroList heroes;

        [Header("New game")]
        [Tooltip("One card of each unit listed (a unit can be listed more than once)")]
        public List<UnitType> startUnits = new List<UnitType>();

        [Header("Bonuses")]
        [Tooltip("Items and soft currency needed for each bonus, in order")]
        public List<BonusCost> bonusCosts = new List<BonusCost>();

        [NonSerialized]
        public UnitEvent onBonusUpgraded = new UnitEvent();
        [NonSerialized]
        public UnitEvent onItemUpdated = new UnitEvent();

        [Inject(false)]
        GameAnalytics analytics;

        WorkshopState state;

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<WorkshopState>(STORAGE_KEY);

            if (state == null)
            {
                state = new WorkshopState();
                // Each entry adds one to the unit's current count, so a unit listed twice starts
                // with two items: startUnits [A, A, B] gives A=2 and B=1.
                foreach (var unit in startUnits)
                {
                    state.items[unit.id] = GetItem(unit) + 1;
                }
                // Saved here so the next Load finds a state and does not grant the start units
                // again.
                Save();
            }

            // Runs before LoadComplete so every hero and tower state is built from the loaded
            // counts.
            UpdateStates();
            LoadComplete();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }

        public int GetItem(UnitType unit)
        {
            int value;
            // A unit with no stored entry counts as zero.
            return state.items.TryGetValue(unit.id, out value) ? value : 0;
        }

        public int GetBonus(UnitType unit)
        {
            int value;
            return state.bonuses.TryGetValue(unit.id, out value) ? value : 0;
        }

        public int GetBonusItemCost(UnitType unit)
        {
            var cost = GetBonusCost(unit);
            // -1 means no further bonus can be bought; UnlockNextBonus refuses on a negative cost,
            // and UpdateState stores the value as max.
            return cost == null ? -1 : cost.items;
        }

        public int GetBonusSoftCost(UnitType unit)
        {
            var cost = GetBonusCost(unit);
            return cost == null ? -1 : cost.soft;
        }

        BonusCost GetBonusCost(UnitType unit)
        {
            var bonus = GetBonus(unit);
            var upgradable = unit.prefab != null ? unit.prefab.GetComponent<UpgradableBonus>() : null;
            // The bonus level indexes bonusCosts and must also be below the prefab's
            // UpgradableBonus count: with 3 bonuses and 5 costs, level 3 gives null, so the unit
            // is maxed. A unit without a prefab or without the component never has a cost.
            if (upgradable == null || bonus >= upgradable.bonuses.Length || bonus >= bonusCosts.Count)
            {
                return null;
            }
            return bonusCosts[bonus];
        }

        public void AddItem(UnitType unit, int amount)
        {
            // The state is rebuilt before the count changes so IsLocked judges the old count; it
            // is rebuilt again after the change.
            bool wasLocked = UpdateState(unit).IsLocked();
            state.items[unit.id] = GetItem(unit) + amount;
            Save();

            UpdateState(unit);
            // Only a unit that was locked and gains items is flagged new; later rebuilds in
            // UpdateState carry the flag forward.
            if (wasLocked && amount > 0)
            {
                unit.state.isNew = true;
            }
            onItemUpdated.Invoke(unit);
        }

        /// <summary>
        /// items lets a caller spend an amount other than the bonus cost; the default of -1 spends
        /// exactly the cost. With cost 10 and 12 items, the count drops to 2 and the level rises by
        /// one.
        /// </summary>
        public bool UnlockNextBonus(UnitType unit, int items = -1)
        {
            var cost = GetBonusItemCost(unit);
            if (cost < 0)
            {
                return false;
            }
            if (items < 0)
            {
                items = cost;
            }
            if (GetItem(unit) < items)
            {
                return false;
            }

            state.items[unit.id] = GetItem(unit) - items;
            state.bonuses[unit.id] = GetBonus(unit) + 1;
            Save();

            UpdateState(unit);
            // The level is read after the increment, so analytics gets the new level.
            analytics.UnitUpgradeBonus(unit, GetBonus(unit));
            onBonusUpgraded.Invoke(unit);
            return true;
        }

        public UnitType.UnitState UpdateState(UnitType unit)
        {
            // A new state is built on every call; only isNew survives from the previous one, and
            // max holds the next bonus's item cost or -1 when none is left.
            var unitState = new UnitType.UnitState();
            unitState.level = GetBonus(unit);
            unitState.count = GetItem(unit);
            unitState.max = GetBonusItemCost(unit);
            unitState.isNew = unit.state != null && unit.state.isNew;
            unit.state = unitState;
            return unitState;
        }

        public void UpdateStates()
        {
            foreach (var hero in heroes.list)
            {
                UpdateState(hero);
            }
            foreach (var tower in towers.list)
            {
                UpdateState(tower);
            }
        }

        /// <summary>
        /// Heroes are searched before towers, each in list order, and every unit checked has its
        /// state rebuilt along the way.
        /// </summary>
        public UnitType GetFirstUpgradeable()
        {
            foreach (var hero in heroes.list)
            {
                if (IsUpgradeable(hero))
                {
                    return hero;
                }
            }
            foreach (var tower in towers.list)
            {
                if (IsUpgradeable(tower))
                {
                    return tower;
                }
            }
            return null;
        }

        bool IsUpgradeable(UnitType unit)
        {
            var unitState = UpdateState(unit);
            return !unitState.IsLocked() && unitState.CanUpgrade();
        }
    }
}
