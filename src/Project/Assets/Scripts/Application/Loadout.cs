/*
 * Holds the player's chosen towers and heroes in fixed slots, four for towers and two for heroes,
 * and stores them as id arrays. Load binds each slot set to the workshop's unit lists before
 * resolving saved ids, because SetIds and Fill read that list. SetTemporary snapshots the current
 * ids so a level can change the units, and Revert restores them. Save writes whatever is in the
 * slots at that moment.
 */
using System;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class Loadout : BaseManager
    {
        public const string STORAGE_KEY = "loadout";

        [Serializable]
        public class SaveState
        {
            public string[] towers = new string[0];
            public string[] heroes = new string[0];
        }

        // Slots of one kind of unit
        public class Slots<T> where T : UnitType
        {
            /// <summary>
            /// A null entry is an empty slot, and the array length set by the constructor is the
            /// slot count.
            /// </summary>
            T[] units;
            BaseUnitList<T> list;

            public Slots(int count)
            {
                units = new T[count];
            }

            public T this[int index]
            {
                get { return units[index]; }
            }

            /// <summary>
            /// Must run before Fill or SetIds, which look units up in this list.
            /// </summary>
            public void Init(BaseUnitList<T> list)
            {
                this.list = list;
            }

            public void Set(int index, T unit)
            {
                units[index] = unit;
            }

            public void Set(List<T> list)
            {
                // Copies the list in order and empties the remaining slots; a null list clears
                // every slot.
                for (int i = 0; i < units.Length; i++)
                {
                    units[i] = list != null && i < list.Count ? list[i] : null;
                }
            }

            // Empty slots get unlocked units not already chosen (nor in avoid)
            public void Fill(List<T> avoid)
            {
                var chosen = GetList();
                if (avoid != null) chosen.AddRange(avoid);

                var unlocked = list.GetUnlocked(chosen);
                // Example: slots [A, null, B, null] with unlocked, unchosen units [C] become [A,
                // C, B, null]. Slots stay empty once the unlocked units run out.
                int next = 0;
                for (int i = 0; i < units.Length && next < unlocked.Count; i++)
                {
                    if (units[i] == null) units[i] = unlocked[next++];
                }
            }

            public List<T> GetList()
            {
                var result = new List<T>();
                foreach (var unit in units)
                {
                    if (unit != null) result.Add(unit);
                }
                return result;
            }

            public string[] GetIds()
            {
                // Empty slots stay null at their positions, so SetIds restores the same layout.
                var ids = new string[units.Length];
                for (int i = 0; i < units.Length; i++)
                {
                    ids[i] = units[i] != null ? units[i].id : null;
                }
                return ids;
            }

            public void SetIds(string[] ids)
            {
                for (int i = 0; i < units.Length; i++)
                {
                    // A shorter or null id array leaves the remaining slots empty.
                    units[i] = ids != null && i < ids.Length ? list.GetById(ids[i]) : null;
                }
            }
        }

        public Slots<TowerType> towers = new Slots<TowerType>(4);
        public Slots<HeroType> heroes = new Slots<HeroType>(2);

        [NonSerialized]
        public bool forceAvailable;

        [Inject(false)]
        Workshop workshop;

        SaveState state;
        SaveState saved;

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            towers.Init(workshop.towers);
            heroes.Init(workshop.heroes);

            state = storage.Get<SaveState>(STORAGE_KEY) ?? new SaveState();
            // Loading drops any temporary snapshot and clears forceAvailable before the saved
            // slots are restored.
            saved = null;
            forceAvailable = false;
            towers.SetIds(state.towers);
            heroes.SetIds(state.heroes);

            LoadComplete();
        }

        // Units set from now on are for one level only: Revert brings back the player's own
        public void SetTemporary()
        {
            // Only the first call takes a snapshot; later calls keep the player's original units
            // until Revert.
            if (saved != null) return;

            saved = new SaveState();
            saved.towers = towers.GetIds();
            saved.heroes = heroes.GetIds();
        }

        public bool IsTemporary()
        {
            return saved != null;
        }

        public void Revert()
        {
            // Without a snapshot there is nothing to restore, so the slots are left as they are.
            if (saved == null) return;

            towers.SetIds(saved.towers);
            heroes.SetIds(saved.heroes);
            saved = null;
            forceAvailable = false;
        }

        public override void Save()
        {
            // Copies the current slot ids into the state, including any units set after
            // SetTemporary.
            state.towers = towers.GetIds();
            state.heroes = heroes.GetIds();
            storage.Set(STORAGE_KEY, state);
        }
    }
}
