/*
 * Popup telling the player that no free ad is available right now. Its localized text gives the
 * wait until the next ad and the limiter's rules. ShowNoFreeAdsPopup sets the time scale to 1
 * while the scene is pushed when the game is paused, fills in the text, and then restores the
 * paused time scale.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Injection;
using App;

namespace UI
{
    public class NoFreeAdsPopup : BasePopupScene
    {
        public const string SCENE = "TapjoyNoFreeAdsPopup";

        [Header("Layout")]
        public Localize title;
        public Localize description;

        [Inject(false)]TapjoyIntegration tapjoy;

        public static void ShowNoFreeAdsPopup(Scenes scenes)
        {
            var stopped = Time.timeScale <= 0f;

            // When the game is paused, the time scale is 1 during the push and is set back to 0 in
            // the push callback, after Set has run.
            if (stopped)
            {
                Time.timeScale = 1f;
            }

            scenes.Push(SCENE, (result) =>
            {
                var self = result.controller as NoFreeAdsPopup;
                self.Set();

                if (stopped)
                {
                    Time.timeScale = 0f;
                }
            });
        }

        public void Set()
        {
            var txt = description.GetComponent<Text>();

            var deltaTime = tapjoy.adsLimiter.GetShortestDelay();

            var timeString = string.Empty;

            // Hours and minutes are added only when they are nonzero, but seconds are always
            // added. Example: a wait of 1 h 5 min 3 s gives "1 hours-text, 5 minutes-text, 3
            // seconds-text", and a zero wait gives "0 seconds-text".
            if (deltaTime.Hours > 0)
                timeString += deltaTime.Hours + " " + Localization.Localize("time_hours");

            if (deltaTime.Minutes > 0)
            {
                if (!timeString.IsNullOrEmpty())
                    timeString += ", ";

                timeString += deltaTime.Minutes + " " + Localization.Localize("time_minutes");
            }

            if (!timeString.IsNullOrEmpty())
                timeString += ", ";

            timeString += deltaTime.Seconds + " " + Localization.Localize("time_seconds");

            // The format arguments, in order, are the wait text, the gap between ads in minutes
            // (15), the ad limit (5) and the window length in hours (24).
            txt.text = string.Format(Localization.Localize("tapjoy_nofreeads_desc"), timeString, TapjoyAdsLimiter.MIN_DELAY_BETWEEN_AD / 60, TapjoyAdsLimiter.MAX_LISTED_ITEMS, Mathf.RoundToInt(TapjoyAdsLimiter.MAX_TIMESTAMP_DURATION / 60 / 60));
        }

        public void ClickOk() { Close(); }
    }
}
