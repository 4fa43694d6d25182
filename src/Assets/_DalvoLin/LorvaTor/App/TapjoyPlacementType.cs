/*
 * Placement points: shop, level win, level completion, level loss and daily reward.
 */
namespace App
{
    public enum TapjoyPlacementType
    {
        ShopFreeVideo,
        LevelWinFreePack,
        LevelCompletedInterstitial,
        LevelLoseExtendPlay,
        DailyDoubleReward
    }
}
