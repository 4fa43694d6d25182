using System;
using UnityEngine;
using UI;

namespace App
{
    // Reprensent a StatType and its StatModifier
    [Serializable]
    public class StatUpgrade
    {
        public StatType statType;
        /// <summary>
        /// The default flat zero add leaves the stat unchanged.
        /// </summary>
        public StatModifier statModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified);
    }
}
