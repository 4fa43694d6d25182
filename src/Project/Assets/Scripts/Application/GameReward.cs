using LorvaTor.Achievements;

namespace App
{
    /// <summary>
    /// Reward of an achievement or a mission: an amount of soft or hard currency, or a pack
    /// </summary>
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
