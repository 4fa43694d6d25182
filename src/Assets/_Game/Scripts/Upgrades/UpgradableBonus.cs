using LorvaTor;
using UnityEngine;

namespace App
{
    /// <summary> Workshop bonuses of a unit, applied one after another to the Stats of its instance </summary>
    public class UpgradableBonus : MonoBehaviour
    {
        public StatUpgrader[] bonuses = new StatUpgrader[0];

        [ReadOnly]
        public int level;

        public bool UpgradeBonus()
        {
            if (level >= bonuses.Length)
            {
                return false;
            }
            bonuses[level].Upgrade(this);
            level++;
            return true;
        }
    }
}
