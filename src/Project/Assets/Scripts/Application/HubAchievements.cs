/*
 * Advances two optional achievements from hub events: each opened pack item and each daily reward
 * claim adds 1. Start injects the pack and daily reward managers and subscribes to them; OnDestroy
 * removes both listeners. An unassigned achievement turns its event into a no-op.
 */
using UnityEngine;
using UnityEngine.Analytics;
using LorvaTor.Achievements;
using LorvaTor.Injection;

namespace App
{
    public class HubAchievements : MonoBehaviour
    {
        public Achievement openXPacks;
        public Achievement getXDailyRewards;

        [Inject(optional = false)]
        PackManager packManager;
        [Inject(optional = false)]
        DailyRewardManager dailyRewardManager;

        void Start()
        {
            Injector.Inject(this);

            packManager.onOpenPackItem.AddListener(OnOpenPack);
            dailyRewardManager.onGetReward.AddListener(OnGetDailyReward);
        }

        void OnDestroy()
        {
            packManager.onOpenPackItem.RemoveListener(OnOpenPack);
            dailyRewardManager.onGetReward.RemoveListener(OnGetDailyReward);
        }

        void OnOpenPack(PackItem packItem)
        {
            if(openXPacks != null)
            {
                openXPacks.Increment(1);
            }
        }
        void OnGetDailyReward()
        {
            if (getXDailyRewards != null)
            {
                getXDailyRewards.Increment(1);
            }
        }
    }
}
