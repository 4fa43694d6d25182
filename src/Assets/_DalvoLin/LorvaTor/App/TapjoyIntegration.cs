/*
 * Central Tapjoy hookup. It holds the placement, currency, purchase-tracking and ad-limiter
 * components and listens for SDK connection and video events. A successful connection initialises
 * the placements. Each completed video increments the watch-ads achievement until that achievement
 * is complete. After the injected social service reports a successful sign-in, the local user id
 * is passed to Tapjoy. Engagement actions are reported only while the SDK is connected.
 */
using System;
using UnityEngine;
using TapjoyUnity;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.Achievements;
using DG.Tweening;

namespace App
{
    public class TapjoyIntegration : MonoBehaviour
    {
        static bool showLog = false;

        public TapjoyPlacements placements;

        public TapjoyCurrency currency;
        public TapjoyTrackPurchase trackPurchase;
        public TapjoyAdsLimiter adsLimiter;

        [Inject(false)]
        GameSocial social;
        
        [Space(4)]
        public Achievement watchAdsAchievement;

        void Start()
        {
            // Injection has to fill social before the next line adds a listener to it.
            Injector.Inject(this);

            social.onSignInResult.AddListener(OnSocialSignIn);
        }

        void OnEnable()
        {
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailure += HandleConnectFailure;
            
            Tapjoy.OnVideoStart += HandleVideoStart;
            Tapjoy.OnVideoError += HandleVideoError;
            Tapjoy.OnVideoComplete += HandleVideoComplete;
        }

        

        private void OnDisable()
        {
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;

            Tapjoy.OnVideoStart -= HandleVideoStart;
            Tapjoy.OnVideoError -= HandleVideoError;
            Tapjoy.OnVideoComplete -= HandleVideoComplete;
        }

        void OnSocialSignIn(bool success)
        {
            // A failed sign-in leaves the Tapjoy user id unchanged.
            if (success)
                Tapjoy.SetUserID(Social.localUser.id);
        }

        void HandleConnectSuccess()
        {
            Log("Handle Connect Success");
            // Placements are initialised only after the SDK reports a connection, not when this
            // component starts.
            placements.Init();
        }

        void HandleConnectFailure()
        {
            Log("Handle Connect Failure");
        }

        public void HandleVideoStart()
        {
            Log("HandleVideoStarted");
        }

        public void HandleVideoError(string status)
        {
            Log("HandleVideoError, status: " + status);
        }

        public void HandleVideoComplete()
        {
            Log("HandleVideoComplete");

            // The check stops the achievement from being incremented again once it is complete.
            if (!watchAdsAchievement.IsComplete())
            {
                watchAdsAchievement.Increment();
            }
        }

        //connections
        //event connected ids

        public void CompleteEngagementFirstLevel()
        {
            CompleteEngagement("YOUR_TAPJOY_ACTION_ID_FIRST_LEVEL");
        }

        public void CompleteEngagement2()
        {
            CompleteEngagement("YOUR_TAPJOY_ACTION_ID_2");
        }

        public void CompleteEngagement3()
        {
            CompleteEngagement("YOUR_TAPJOY_ACTION_ID_3");
        }

        void CompleteEngagement(string id)
        {
            // When the SDK is not connected the action is dropped, not queued.
            if (!Tapjoy.IsConnected)
                return;

            Tapjoy.ActionComplete(id);
        }

        public static void Log(string text)
        {
            // showLog is static and starts as false, so every message sent through Log is
            // discarded unless the flag is changed.
            if (showLog)
                Debug.Log("[" + DateTime.Now + "] " + "Tapjoy : " + text);
        }
    }
}
