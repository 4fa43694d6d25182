/*
 * One pack instance the player holds. Its id, tier, slot and unlock timer are saved, while
 * packRef, contents, isOpening and the events exist only at runtime. A null timer means locked, a
 * timer with time left means unlocking, and a timer at or below zero means ready to open.
 */
using System;
using UnityEngine.Events;
using LorvaTor;

namespace App
{
    [Serializable]
    public class PackItem
    {
        [Serializable]
        public class PackItemEvent : UnityEvent<PackItem> { }

        public string id;
        public PackTier tier;
        public int slot = -1;
        public TimerState timer;

        [NonSerialized]
        public Pack packRef;
        [NonSerialized]
        public PackContents contents;
        [NonSerialized]
        public bool isOpening;

        [NonSerialized]
        public PackItemEvent onStartUnlock = new PackItemEvent();
        [NonSerialized]
        public PackItemEvent onOpenComplete = new PackItemEvent();

        public PackItem() { }

        public PackItem(Pack pack, PackTier tier)
        {
            packRef = pack;
            id = pack.id;
            this.tier = tier;
        }

        public bool IsUnlocking()
        {
            return timer != null && timer.remaining > 0f;
        }

        public bool IsReadyToOpen()
        {
            return timer != null && timer.remaining <= 0f;
        }

        public int GetAcceleratePrice()
        {
            // A locked pack is priced as if its whole unlock time remains.
            return packRef.GetAcceleratePrice(timer != null ? timer.remaining : packRef.unlockTime);
        }

        public void OpenComplete()
        {
            onOpenComplete.Invoke(this);
        }
    }
}
