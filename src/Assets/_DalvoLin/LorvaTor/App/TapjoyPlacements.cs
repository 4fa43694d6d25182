/*
 * Shows Tapjoy placements by type and reports each outcome through an onDone or a fail-or-cancel
 * callback. Placements are created on first use and cached, and the types given to Preload are
 * requested again by Init. Show refuses when the ad limit is reached, when the placement is not
 * ready or when another show is open; without a connection it plays a fake content scene instead.
 * A real show is recorded in the shown fields. The Tapjoy events, subscribed while enabled, mark
 * it watched and, on dismissal, end it through Complete, which stamps the limiter for limited
 * shows and logs analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;
using LorvaTor;
using LorvaTor.Injection;
using UI;

namespace App
{
    public class TapjoyPlacements : MonoBehaviour
    {
        [Inject(false)]
        Scenes scenes;
        [Inject(false)]
        TapjoyIntegration tapjoy;
        [Inject(false)]
        GameAnalytics analytics;

        Dictionary<TapjoyPlacementType, TJPlacement> placements = new Dictionary<TapjoyPlacementType, TJPlacement>();
        List<TapjoyPlacementType> preloads = new List<TapjoyPlacementType>();

        /// <summary>
        /// The open placement, or null; dismissals of any other placement are ignored.
        /// </summary>
        TJPlacement shown;
        bool shownLimited;
        /// <summary>
        /// Set only by the video-complete event while a show is open; at dismissal it decides
        /// between onDone and the fail callback.
        /// </summary>
        bool shownWatched;
        Action shownDone;
        Action shownFailOrCancel;

        void Start()
        {
            Injector.Inject(this);
        }

        void OnEnable()
        {
            Tapjoy.OnVideoComplete += HandleVideoComplete;
            TJPlacement.OnContentDismiss += HandleContentDismiss;
        }

        private void OnDisable()
        {
            Tapjoy.OnVideoComplete -= HandleVideoComplete;
            TJPlacement.OnContentDismiss -= HandleContentDismiss;
        }

        public void Init()
        {
            // Covers the types that Preload queued while Tapjoy was not connected.
            foreach (var type in preloads)
            {
                Get(type).RequestContent();
            }
        }

        public void Preload(TapjoyPlacementType type)
        {
            if (!preloads.Contains(type))
                preloads.Add(type);

            if (Tapjoy.IsConnected)
                Get(type).RequestContent();
        }

        public void Show(TapjoyPlacementType type, Action onDone, Action onFailOrCancel, bool limited = true)
        {
            if (limited && !tapjoy.adsLimiter.CanPlayAds())
            {
                NoFreeAdsPopup.ShowNoFreeAdsPopup(scenes);
                onFailOrCancel();
                return;
            }

            var placement = Get(type);

            if (!Tapjoy.IsConnected)
            {
                scenes.Push(TapjoyFakeContent.SCENE, (result) =>
                {
                    // Completing the fake scene counts as a watched video: the integration's
                    // handler runs, then Complete runs as it does for real content.
                    var content = result.controller as TapjoyFakeContent;
                    content.onComplete.AddListener(() =>
                    {
                        tapjoy.HandleVideoComplete();
                        Complete(placement, limited, onDone);
                    });
                    content.onCancel.AddListener(() => onFailOrCancel());
                });
                return;
            }

            // A Show that arrives while another is open fails at once, but it still requests
            // content for this placement.
            if (shown != null || !placement.IsContentReady())
            {
                TapjoyIntegration.Log("Placement not ready: " + placement.GetName());
                placement.RequestContent();
                onFailOrCancel();
                return;
            }

            shown = placement;
            shownLimited = limited;
            shownWatched = false;
            shownDone = onDone;
            shownFailOrCancel = onFailOrCancel;
            placement.ShowContent();
        }

        TJPlacement Get(TapjoyPlacementType type)
        {
            TJPlacement placement;
            if (!placements.TryGetValue(type, out placement))
            {
                placement = TJPlacement.CreatePlacement(type.ToString());
                placements.Add(type, placement);
            }
            return placement;
        }

        void Complete(TJPlacement placement, bool limited, Action onDone)
        {
            if (limited)
                tapjoy.adsLimiter.AddTimestamp();

            analytics.AdsComplete(placement);
            onDone();
        }

        void HandleVideoComplete()
        {
            if (shown != null)
                shownWatched = true;
        }

        void HandleContentDismiss(TJPlacement placement)
        {
            if (placement != shown)
                return;

            shown = null;
            // Content is requested again at each dismissal, so the placement can be ready for the
            // next Show.
            placement.RequestContent();

            if (shownWatched)
                Complete(placement, shownLimited, shownDone);
            else
                shownFailOrCancel();
        }
    }
}
