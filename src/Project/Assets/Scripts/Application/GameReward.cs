/*
 * A serializable reward that pays out either a pack, soft currency or hard currency, chosen by its
 * category.
 */
using LorvaTor.Achievements;

namespace App
{
    [System.Serializable]
    public class GameReward : Reward
    {
        public enum Categories
        {
            pack,
            soft,
            hard
        }

        public Categories category;
        public Pack pack;
    }
}
