/*
 * Configures a pack: how long its unlock runs, its skip price in hard currency and one content
 * filler per tier.
 */
using UnityEngine;

namespace App
{
    public class Pack : ScriptableObject
    {
        public string id;
        public Sprite icon;
        public StoreItem storeItem;

        [Header("Unlock")]
        [Tooltip("Seconds the unlock timer runs")]
        public float unlockTime = 3600f;
        [Tooltip("Hard currency to skip the whole unlock time")]
        public int acceleratePrice = 10;

        [Header("Content")]
        [Tooltip("One filler per tier")]
        public PackFiller[] fillers = new PackFiller[0];
        public float fillerFactor = 1f;

        public PackFiller GetFiller(PackTier tier)
        {
            // Tiers past the last filler use the last one: Tier3 with two fillers gives
            // fillers[1].
            return fillers[Mathf.Min((int)tier, fillers.Length - 1)];
        }

        // Hard currency price to skip the remaining seconds
        public int GetAcceleratePrice(float remaining)
        {
            if (remaining <= 0f)
            {
                return 0;
            }
            // The price scales with the share of unlockTime still remaining, is rounded up and is
            // at least 1. With price 10 and unlockTime 3600, 1800 s left costs 5 and 1 s left
            // costs 1.
            return Mathf.Max(1, Mathf.CeilToInt(acceleratePrice * Mathf.Min(remaining, unlockTime) / unlockTime));
        }
    }
}
