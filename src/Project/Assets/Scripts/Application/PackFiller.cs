/*
 * Rolls one round of pack contents: a random number of unit cards split between towers and heroes,
 * plus random currency amounts, all scaled by factor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    [Serializable]
    public class PackFiller
    {
        [Header("Unit cards")]
        public int minItems;
        public int maxItems;
        [Range(0f, 1f)]
        public float towerPercentage = 0.5f;

        [Header("Currency")]
        public int minHard;
        public int maxHard;
        public int minSoft;
        public int maxSoft;

        public void Fill(PackContents contents, float factor, List<TowerType> towers, List<HeroType> heroes)
        {
            // The +1 makes the maximum inclusive for integer Random.Range. For example, a roll of
            // 3 with factor 1.2 rounds to 4 cards, of which towerPercentage 0.5 makes 2 towers.
            int items = Mathf.RoundToInt(UnityEngine.Random.Range(minItems, maxItems + 1) * factor);
            int towerItems = Mathf.RoundToInt(items * towerPercentage);
            for (int i = 0; i < items; i++)
            {
                // The first towerItems cards are towers and the rest heroes. With no heroes every
                // card is a tower, with no towers every card is a hero, and with neither no card
                // is added.
                if ((i < towerItems || heroes.Count == 0) && towers.Count > 0)
                {
                    contents.Add(towers[UnityEngine.Random.Range(0, towers.Count)], 1);
                }
                else if (heroes.Count > 0)
                {
                    contents.Add(heroes[UnityEngine.Random.Range(0, heroes.Count)], 1);
                }
            }

            contents.soft += Mathf.RoundToInt(UnityEngine.Random.Range(minSoft, maxSoft + 1) * factor);
            contents.hard += Mathf.RoundToInt(UnityEngine.Random.Range(minHard, maxHard + 1) * factor);
        }
    }
}
