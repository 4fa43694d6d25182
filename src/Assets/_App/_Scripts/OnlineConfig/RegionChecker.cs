/*
 * Decides whether the game may start in the player's region. Check allows at once when bypassed or
 * when the list is empty. Otherwise it uses the device region when offline, or starts an HTTP GET
 * to regionUrl with the given timeout. Update polls that request each frame: a successful
 * response's trimmed body is the region, and any failure or timeout falls back to the device
 * region. Complete matches the region case-insensitively against the list, shows a localized popup
 * when it is not allowed, then calls the callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App
{
    /// <summary>
    /// Lets the game start only in the allowed regions, asking the region server or else the device
    /// </summary>
    public class RegionChecker : MonoBehaviour
    {
        [Header("Server")]
        public string regionUrl = "http://localhost:8080/sourtowers/region";
        public float timeout = 5;

        [Header("Regions")]
        [Tooltip("Two-letter region codes; empty allows every region")]
        public List<string> allowedRegions = new List<string>();

        [Inject(false)]
        private Scenes scenes;

        private Task<string> request;
        private Action<bool> callback;

        private void Start()
        {
            Injector.Inject(this);
        }

        private void Update()
        {
            if (request != null && request.IsCompleted)
            {
                var region = request.Status == TaskStatus.RanToCompletion ? request.Result.Trim() : RegionInfo.CurrentRegion.TwoLetterISORegionName;
                // Cleared before Complete so a finished request is reported only once.
                request = null;
                Complete(region);
            }
        }

        public void Check(Action<bool> callback, bool bypass)
        {
            if (bypass || allowedRegions.Count == 0)
            {
                callback(true);
                return;
            }
            this.callback = callback;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Complete(RegionInfo.CurrentRegion.TwoLetterISORegionName);
                return;
            }
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout) };
            request = client.GetStringAsync(regionUrl);
            // Disposes the client once the request finishes, whatever its outcome.
            request.ContinueWith(t => client.Dispose());
        }

        private void Complete(string region)
        {
            bool allowed = allowedRegions.Exists(r => string.Equals(r, region, StringComparison.OrdinalIgnoreCase));
            if (!allowed)
            {
                InformationPopup.ShowSimpleLocalized(scenes, "region_title", "region_description");
            }
            callback(allowed);
        }
    }
}
