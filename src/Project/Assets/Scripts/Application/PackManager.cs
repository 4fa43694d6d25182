/*
 * Manages the player's packs, saved under the packs key, through their lifecycle. A pack enters a
 * free numbered slot via Add or Give, Unlock starts its timer, and Update advances running timers
 * from the time manager. Accelerate can end a timer for hard currency. Open removes a ready pack,
 * rolls its contents and credits units to the workshop and currency to the wallet. GiveAndOpen
 * rolls and credits at once without taking a slot. bestTier records the highest tier added and
 * sets the tier of packs from Give and GiveAndOpen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class PackManager : BaseManager
    {
        public const string STORAGE_KEY = "packs";

        [Serializable]
        public class SaveState
        {
            public List<PackItem> items = new List<PackItem>();
            /// <summary>
            /// The highest tier ever added; by enum order, Tier3 is the highest.
            /// </summary>
            public PackTier bestTier;
        }

        [Header("Packs")]
        public List<Pack> packs = new List<Pack>();
        /// <summary>
        /// Slots are numbered from 0 to packSlots - 1.
        /// </summary>
        public int packSlots = 4;

        [NonSerialized]
        public bool bypassValidTest;

        [NonSerialized]
        public PackItem.PackItemEvent onAmountChange = new PackItem.PackItemEvent();
        [NonSerialized]
        public PackItem.PackItemEvent onOpenPackItem = new PackItem.PackItemEvent();

        [Inject(false)]
        Wallet wallet;
        [Inject(false)]
        Workshop workshop;
        [Inject(false)]
        TimeManager timeManager;
        [Inject(false)]
        GameAnalytics analytics;

        [NonSerialized]
        public SaveState state = new SaveState();

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY) ?? new SaveState();

            // Walks backwards so that RemoveAt does not skip the next item. Items whose id matches
            // no configured pack are dropped.
            for (int i = state.items.Count - 1; i >= 0; i--)
            {
                var item = state.items[i];
                // packRef is not saved, so it is relinked by id.
                item.packRef = packs.Find(pack => pack.id == item.id);
                if (item.packRef == null)
                {
                    Debug.LogWarning("Unknown pack " + item.id);
                    state.items.RemoveAt(i);
                }
            }

            LoadComplete();
            // A null item tells listeners that the whole list changed after loading.
            onAmountChange.Invoke(null);
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }

        void Update()
        {
            // Timers are not updated before loading or while the time manager reports an invalid
            // time.
            if (!isLoaded || !timeManager.isValid)
            {
                return;
            }

            var now = timeManager.GetDateTime();
            foreach (var item in state.items)
            {
                if (item.IsUnlocking())
                {
                    item.timer.Update(now);
                }
            }
        }

        // Packs can be unlocked and opened only on a trusted time
        public bool IsInValidState(bool required)
        {
            // required is passed to the time manager's check. bypassValidTest skips that check,
            // but loading is still required.
            return isLoaded && (bypassValidTest || timeManager.ValidateStatus(required));
        }

        public bool IsFull()
        {
            return GetFreeSlot() < 0;
        }

        public bool IsUnlocking()
        {
            return state.items.Exists(item => item.IsUnlocking());
        }

        public PackItem GetPackItemBySlot(int slot)
        {
            return state.items.Find(item => item.slot == slot);
        }

        int GetFreeSlot()
        {
            // Returns the lowest slot that holds no item, or -1 when all packSlots are taken.
            for (int slot = 0; slot < packSlots; slot++)
            {
                if (GetPackItemBySlot(slot) == null)
                {
                    return slot;
                }
            }
            return -1;
        }

        public PackItem Add(Pack pack, PackTier tier)
        {
            int slot = GetFreeSlot();
            if (slot < 0)
            {
                // When every slot is full, a warning is logged and null is returned without
                // saving.
                Debug.LogWarning("No free slot for pack " + pack.id);
                return null;
            }

            var item = new PackItem(pack, tier);
            item.slot = slot;
            state.items.Add(item);
            if (tier > state.bestTier)
            {
                state.bestTier = tier;
            }
            Save();
            analytics.PackAdd(pack);

            onAmountChange.Invoke(item);
            return item;
        }

        public PackItem Give(Pack pack, int amount = 1)
        {
            PackItem item = null;
            // Stops as soon as the slots are full: amount 3 with one free slot adds one pack and
            // returns it, and with no free slot the result is null.
            for (int i = 0; i < amount && !IsFull(); i++)
            {
                // Packs given this way take bestTier rather than a tier of their own.
                item = Add(pack, state.bestTier);
            }
            return item;
        }

        public bool Unlock(PackItem item, bool onlyOne)
        {
            // Rejects a pack that already has a timer, an invalid time state, or, with onlyOne,
            // any case where another pack is still unlocking.
            if (item.timer != null || !IsInValidState(true) || (onlyOne && IsUnlocking()))
            {
                return false;
            }

            // With bypassValidTest the time manager may be invalid, so the device's UTC time is
            // used instead.
            var now = timeManager.isValid ? timeManager.GetDateTime() : DateTime.UtcNow;
            item.timer = new TimerState();
            item.timer.id = item.id;
            item.timer.total = item.packRef.unlockTime;
            item.timer.remaining = item.timer.total;
            item.timer.Start(now);
            item.timer.Update(now);
            Save();
            analytics.PackUnlock(item.packRef);

            item.onStartUnlock.Invoke(item);
            return true;
        }

        public void Accelerate(PackItem item, UnityAction<PackItem, bool, StoreTransaction> callback)
        {
            // The transaction only carries the result to the callback; its errors are pack_locked
            // or not_enough_hard.
            var transaction = new StoreTransaction(item.packRef.storeItem);
            if (item.timer == null)
            {
                transaction.error = "pack_locked";
            }
            else if (wallet.Debit(item.GetAcceleratePrice(), Store.Currency.hard, new Wallet.UpdateReason("pack_accelerate", item.id)))
            {
                // The price is taken from the time remaining right now; after a successful debit
                // the timer is ended and the change saved.
                item.timer.End();
                transaction.success = true;
                Save();
                analytics.PackAccelerate(item.packRef);
            }
            else
            {
                transaction.error = "not_enough_hard";
            }

            if (callback != null)
            {
                callback(item, transaction.success, transaction);
            }
        }

        public PackContents Open(PackItem item)
        {
            // Because isOpening is set and Remove fails for an item no longer in the list, a
            // second Open of the same item returns null instead of crediting twice.
            if (item.isOpening || !item.IsReadyToOpen() || !state.items.Remove(item))
            {
                return null;
            }

            // A slotted pack rolls its filler once.
            item.contents = Roll(item.packRef, item.tier, 1);
            Credit(item.contents, new Wallet.UpdateReason("pack_open", item.id));
            item.isOpening = true;
            Save();
            analytics.PackOpen(item.packRef);

            onOpenPackItem.Invoke(item);
            return item.contents;
        }

        public PackItem GiveAndOpen(Pack pack, int amount, GameReward reward = null)
        {
            // Takes no slot and leaves the pack list unchanged, so it works even with all slots
            // full.
            var item = new PackItem(pack, state.bestTier);
            item.contents = Roll(pack, item.tier, amount);
            // The reason type is pack_reward when a reward is passed and pack_open otherwise; the
            // reward is not read any further.
            Credit(item.contents, new Wallet.UpdateReason(reward != null ? "pack_reward" : "pack_open", pack.id));
            item.isOpening = true;
            analytics.PackOpen(pack);

            onOpenPackItem.Invoke(item);
            return item;
        }

        PackContents Roll(Pack pack, PackTier tier, int amount)
        {
            var contents = new PackContents();
            var filler = pack.GetFiller(tier);
            for (int i = 0; i < amount; i++)
            {
                // Each pass adds to the same contents, so amount 2 rolls the filler twice into one
                // result.
                filler.Fill(contents, pack.fillerFactor, workshop.towers.list, workshop.heroes.list);
            }
            return contents;
        }

        void Credit(PackContents contents, Wallet.UpdateReason reason)
        {
            foreach (var unit in contents.uniqueItemsCount)
            {
                // Each distinct unit is added to the workshop once, with its summed count.
                workshop.AddItem(unit.Key, unit.Value);
            }
            // Zero amounts are skipped, so no empty wallet update is saved or reported.
            if (contents.soft > 0)
            {
                wallet.Add(Store.Resource.soft, contents.soft, reason);
            }
            if (contents.hard > 0)
            {
                wallet.Add(Store.Resource.hard, contents.hard, reason);
            }
        }
    }
}
