using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    /// <summary>
    /// What an opened pack gave: unit cards (each unit once, with its count) and currency
    /// </summary>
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
            if (!uniqueItemsCount.TryGetValue(unit, out count))
            {
                uniqueItems.Add(unit);
            }
            uniqueItemsCount[unit] = count + amount;
        }
    }
}
