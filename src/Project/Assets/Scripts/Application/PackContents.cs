/*
 * Accumulates what one pack roll gives: unit cards counted per unit type, plus soft and hard
 * currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    [Serializable]
    public class PackContents
    {
        public List<ScriptableObject> uniqueItems = new List<ScriptableObject>();
        public Dictionary<UnitType, int> uniqueItemsCount = new Dictionary<UnitType, int>();
        public int soft;
        public int hard;

        public void Add(UnitType unit, int amount)
        {
            int count;
            // A unit seen for the first time is listed once in uniqueItems; later adds only raise
            // its count, so two adds of 1 give one entry with count 2.
            if (!uniqueItemsCount.TryGetValue(unit, out count))
            {
                uniqueItems.Add(unit);
            }
            uniqueItemsCount[unit] = count + amount;
        }
    }
}
