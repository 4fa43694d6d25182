/*
 * Offers a video for a daily reward. Setup stores the reward and reveals the texts hidden in
 * Awake, and WatchVideo records the choice and closes. OnHideComplete reports the outcome to the
 * reward only after the popup has hidden. The video placement is preloaded in Awake, after
 * injection fills the placement field.
 */
using UnityEngine;

namespace UI
{
    public class DailyRewardVideoPopup : BasePopupScene
    {
        public const string SCENE = "DailyRewardPopup";

        [Header("Layout")]
        public I2.Loc.Localize title;
        public I2.Loc.Localize description;

        private bool watchVideo;
        private App.Store.Currency currency;
        private DailyReward dailyReward;

        [LorvaTor.Injection.Inject(false)]
        private App.TapjoyPlacements tapjoyPlacements;

        protected override void Awake()
        {
            base.Awake();

            LorvaTor.Injection.Injector.Inject(this);

            if (title != null)
            {
                title.gameObject.SetActive(false);
            }

            if (description != null)
            {
                description.gameObject.SetActive(false);
            }

            tapjoyPlacements.Preload(App.TapjoyPlacementType.DailyDoubleReward);
        }

        public void Setup(DailyReward dailyReward)
        {
            this.dailyReward = dailyReward;

            UpdateLayout();
        }


        private void UpdateLayout()
        {
            if (title != null)
            {
                title.gameObject.SetActive(true);
            }

            if (description != null)
            {
                description.gameObject.SetActive(true);
            }
        }

        public void WatchVideo()
        {
            // Read in OnHideComplete, which runs after Close finishes hiding the popup.
            watchVideo = true;

            Close();
        }

        protected override void OnHideComplete()
        {
            // If Setup was never called, nothing is reported.
            if (dailyReward != null)
            {
                if (watchVideo)
                {
                    // The first callback calls OnVideoPopupEnd with its default argument; the
                    // second passes false, the same as when the video is declined.
                    tapjoyPlacements.Show(App.TapjoyPlacementType.DailyDoubleReward, () =>
                    {
                        dailyReward.OnVideoPopupEnd();
                    }, () =>
                    {
                        dailyReward.OnVideoPopupEnd(false);
                    });
                }
                else
                {
                    dailyReward.OnVideoPopupEnd(false);
                }
            }

            base.OnHideComplete();
        }
    }
}
