/*
 * Configures one store item: what it costs, in which currency, and what it delivers.
 */
using UnityEngine;

namespace App
{
    public class StoreItem : ScriptableObject
    {
        public string id;
        public Sprite icon;
        public float iconScale = 1f;

        [Header("Price")]
        public Store.Currency input;
        public float price;

        [Header("Value")]
        public Store.Resource output;
        public int value;
        public Pack packRef;

        public float GetPrice()
        {
            return price;
        }

        public int GetValue()
        {
            return value;
        }

        public string GetLocale()
        {
            // Builds a key from the id: id gems_small gives Store/item_gems_small.
            return "Store/item_" + id;
        }
    }
}
