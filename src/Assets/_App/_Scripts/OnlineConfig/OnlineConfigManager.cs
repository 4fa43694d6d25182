/*
 * Fetches a JSON config once at start and merges it into the defaults, then sets initialized and
 * raises onInitialized. With no network or a failed or invalid response, the defaults stay. Update
 * polls the HTTP task each frame, so completion is handled on the main thread. Callers wait with
 * WhenInitialized and then run the checks. The version check compares against minimumVersion. The
 * age confirmation is asked until confirmed. The rating popup shows until the player rates or
 * takes the store route. Both the age and rating results are stored in PlayerPrefs.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LorvaTor;
using Newtonsoft.Json;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    /// <summary>
    /// Game settings read from the config server, with the defaults below when it can't be reached
    /// </summary>
    public class OnlineConfigManager : MonoBehaviour
    {
        public const string AGE_CHECKED_KEY = "OnlineConfigAgeChecked";
        public const string RATED_KEY = "OnlineConfigRated";

        [Serializable]
        public class Config
        {
            public string minimumVersion = "0.0";
            public bool ageCheck = true;
            public bool rating = true;
            public string storeUrl = "market://details?id=" + AppInfo.NAMESPACE;
        }

        [Header("Server")]
        public string configUrl = "http://localhost:8080/sourtowers/config.json";
        public float timeout = 5;

        [Header("Config")]
        public Config config = new Config();

        [ReadOnly]
        public bool initialized;

        [NonSerialized]
        public UnityEvent onInitialized = new UnityEvent();

        private Task<string> request;

        private void Start()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Complete(null);
                return;
            }
            // The timeout makes the task fail after this many seconds, and Update treats that like
            // any other failure.
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout) };
            request = client.GetStringAsync(configUrl);
        }

        private void Update()
        {
            if (request != null && request.IsCompleted)
            {
                // A faulted or cancelled request gives null, which leaves the defaults.
                var json = request.Status == TaskStatus.RanToCompletion ? request.Result : null;
                request = null;
                Complete(json);
            }
        }

        private void Complete(string json)
        {
            if (json != null)
            {
                try
                {
                    // PopulateObject overwrites only the fields present in the JSON; for example,
                    // {"rating": false} changes rating and leaves the rest.
                    JsonConvert.PopulateObject(json, config);
                }
                catch (Exception e)
                {
                    // Invalid JSON is logged, and initialization still completes.
                    Debug.LogWarning("OnlineConfigManager : invalid config: " + e.Message);
                }
            }
            initialized = true;
            onInitialized.Invoke();
        }

        public void WhenInitialized(UnityAction action)
        {
            // Runs the action at once if already initialized, so callers need not care about
            // order.
            if (initialized)
                action();
            else
                onInitialized.AddListener(action);
        }

        public void CheckVersion(Scenes scenes, Action<bool> callback)
        {
            Version current, minimum;
            // Unparseable versions pass, as does current ≥ minimum. Version compares each part as
            // a number: 1.2 against 1.10 compares 2 < 10, so 1.2 counts as older.
            if (!Version.TryParse(Application.version, out current) || !Version.TryParse(config.minimumVersion, out minimum) || current >= minimum)
            {
                callback(true);
                return;
            }
            InformationPopup.ShowSimpleLocalized(scenes, "update_title", "update_description", "update_button", popup => Application.OpenURL(config.storeUrl));
            // The callback gets false right away, while the update popup stays up.
            callback(false);
        }

        public void CheckAge(Scenes scenes, Action<bool> callback)
        {
            if (!config.ageCheck || PlayerPrefs.GetInt(AGE_CHECKED_KEY, 0) == 1)
            {
                callback(true);
                return;
            }
            ConfirmPopup.ShowConfirmPopup(scenes, (confirmed, popup) =>
            {
                if (confirmed)
                {
                    // Only a confirmation is stored, so declining means the question is asked
                    // again next time.
                    PlayerPrefs.SetInt(AGE_CHECKED_KEY, 1);
                    PlayerPrefs.Save();
                }
                callback(confirmed);
            }, popup =>
            {
                popup.title.SetTerm("age_check_title");
                popup.description.SetTerm("age_check_description");
                // Clicking the overlay cannot dismiss the popup, so an answer is required.
                popup.overlayClickHides = false;
            });
        }

        public bool ShowRatingPopup(Scenes scenes, Action onClose)
        {
            if (!config.rating || PlayerPrefs.GetInt(RATED_KEY, 0) == 1)
                return false;

            // Of the three handlers, the first and third mark the game as rated, which stops the
            // popup from showing again. The second only closes, so the popup can show again later.
            RatingPopup.Show(scenes, popup =>
            {
                Rated();
                Application.OpenURL(config.storeUrl);
                onClose();
            }, popup => onClose(), popup =>
            {
                Rated();
                onClose();
            });
            // True tells the caller that onClose will be called later; false means it will not.
            return true;
        }

        private void Rated()
        {
            PlayerPrefs.SetInt(RATED_KEY, 1);
            PlayerPrefs.Save();
        }
    }
}
