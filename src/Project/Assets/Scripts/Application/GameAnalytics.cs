/*
 * Sends game, hub, store and achievement events to Unity Analytics, AppsFlyer and Flurry. Start
 * injects the achievement manager and social service, subscribes to achievement step, reward and
 * sign-in events, and fetches the Flurry instance. Every public tracking method and every handler
 * builds an event name and a parameter dictionary, then passes them to TrackEvent. TrackEvent
 * sends the same event to all three services: Unity Analytics gets the raw object values, and the
 * other two get a string copy. Timed hub-section events go to Flurry alone. Start has to run
 * before any tracking call, because the Flurry reference is only set there.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using LorvaTor;
using LorvaTor.Achievements;
using UI;
using LorvaTor.Injection;
using KHD;

namespace App
{
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>
        /// Injector.Inject fills both dependencies at the top of Start, and they are used right
        /// after it, so both must be resolvable when Start runs.
        /// </summary>
        [Inject(optional = false)]
        AchievementManager achievements;
        [Inject(optional = false)]
        GameSocial social;

        /// <summary>
        /// Set at the end of Start; until then TrackEvent, StartTimedEvent and StopTimedEvent would
        /// dereference null.
        /// </summary>
        FlurryAnalytics flurry;

        void Start()
        {
            Injector.Inject(this);

            achievements.onAchievementStep.AddListener(OnAchievementStep);
            // GameRewards is looked up on the same GameObject as the injected achievement manager,
            // not on this one.
            var rewards = achievements.GetComponent<GameRewards>();
            rewards.onAchievementReward.AddListener(OnAchievementReward);
            // Both reward events bind to OnAchievementReward, and C# picks the overload that
            // matches each event: the single-argument one for whole achievements and the
            // achievement-plus-step one for step rewards.
            rewards.onStepReward.AddListener(OnAchievementReward);

            social.onSignInResult.AddListener(OnSocialSignIn);

            flurry = SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance;
        }

        /// <summary>
        /// Converts every parameter value to a string for AppsFlyer and Flurry, writing the text
        /// null for null values; for example, difficulty 2 becomes "2" and a true flag becomes
        /// "True". Keys are copied one to one from the source dictionary, so Add never meets a
        /// duplicate.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, object> parameters)
        {
            var parametersString = new Dictionary<string, string>();

            foreach (var key in parameters.Keys)
            {
                var value = parameters[key];
                parametersString.Add(key, value == null ? "null" : value.ToString());
            }

            // Unity Analytics receives the original object-valued dictionary, not the string copy.
            Analytics.CustomEvent(eventName, parameters);
            AppsFlyer.trackRichEvent(eventName, parametersString);
            flurry.LogEventWithParameters(eventName, parametersString);
        }
        /// <summary>
        /// Passing true to LogEvent starts a Flurry timed event, which stays open until
        /// StopTimedEvent is called with the same name.
        /// </summary>
        public void StartTimedEvent(string eventName)
        {
            flurry.LogEvent(eventName, true);
        }
        public void StopTimedEvent(string eventName)
        {
            flurry.EndTimedEvent(eventName);
        }

        /// <summary>
        /// Identifies assets by their Unity object name; a missing or destroyed object yields the
        /// text null, so events still carry a value.
        /// </summary>
        string GetId(ScriptableObject o)
        {
            return o == null ? "null" : o.name;
        }

        /// <summary>
        /// Only a successful sign-in sets the user id, on both Unity Analytics and Flurry, taken
        /// from the platform's local user; failures are ignored.
        /// </summary>
        void OnSocialSignIn(bool success)
        {
            if (success)
            {
                Analytics.SetUserId(Social.localUser.id);
                flurry.SetUserId(Social.localUser.id);
            }
        }

        void OnAchievementStep(AchievementSteps achievement, AchievementSteps.Step step)
        {
            string eventName = "AchievementStepCompleted";
            var parameters = new Dictionary<string, object>();
            parameters.Add("achievement", GetId(achievement));
            // Step positions are reported one-based: the second step in achievement.steps, at
            // index 1, is sent as 2. A step absent from the list makes IndexOf return -1, so it is
            // sent as 0.
            parameters.Add("step", achievement.steps.IndexOf(step) + 1);

            TrackEvent(eventName, parameters);
        }

        void OnAchievementReward(Achievement achievement)
        {
            // Step-based achievements are skipped here; the two-argument overload below reports
            // them with their real step number.
            if (achievement is AchievementSteps) return;

            string eventName = "AchievementRewardCollected";
            var parameters = new Dictionary<string, object>();
            parameters.Add("achievement", GetId(achievement));
            parameters.Add("step", 3);

            TrackEvent(eventName, parameters);
        }

        void OnAchievementReward(AchievementSteps achievement, AchievementSteps.Step step)
        {
            string eventName = "AchievementRewardCollected";
            var parameters = new Dictionary<string, object>();
            parameters.Add("achievement", GetId(achievement));
            parameters.Add("step", achievement.steps.IndexOf(step) + 1);

            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Starts a timed event named HubSection_ plus the section id, for example HubSection_shop
        /// for id shop. HubSectionClose must pass a section with the same id to end it, and both
        /// methods ignore null sections.
        /// </summary>
        public void HubSectionOpen(HubSection section)
        {
            if (section == null) return;

            StartTimedEvent("HubSection_" + section.id);
        }
        public void HubSectionClose(HubSection section)
        {
            if (section == null) return;

            StopTimedEvent("HubSection_" + section.id);
        }

        /// <summary>
        /// Reports a level start as one LevelBegin event, followed by one UnitLoadout event per
        /// tower and then one per hero in the loadout. The loadout field joins tower names and then
        /// hero names with underscores, so towers A and B with hero H give A_B_H; a null entry
        /// appears as null.
        /// </summary>
        public void LevelBegin(GameData data, Loadout loadout)
        {
            var unitIds = new List<string>();
            var towers = loadout.towers.GetList();
            for (int i = 0; i < towers.Count; i++)
            {
                unitIds.Add(GetId(towers[i]));
            }
            var heroes = loadout.heroes.GetList();
            for (int i = 0; i < heroes.Count; i++)
            {
                unitIds.Add(GetId(heroes[i]));
            }

            string units = string.Join("_", unitIds.ToArray());

            // Mission may be null; GetId then reports null, and the restricted and imposed checks
            // below short-circuit to false.
            var mission = data.result.mission;

            string eventName = "LevelBegin";
            var parameters = new Dictionary<string, object>();
            parameters.Add("level", GetId(data.level));
            parameters.Add("mission", GetId(mission));
            parameters.Add("difficulty", (int)data.difficulty);
            parameters.Add("loadout", units);
            TrackEvent(eventName, parameters);

            for (int i = 0; i < towers.Count; i++)
            {
                // A tower counts as restricted or imposed only when a mission exists, its matching
                // Use flag is on and the tower is in the corresponding list.
                bool restricted = mission != null && mission.Properties.Parameters.UseRestrictedTowers && mission.Properties.Parameters.RestrictedTowers.Contains(towers[i]);
                bool imposed = mission != null && mission.Properties.Parameters.UseImposedTowers && mission.Properties.Parameters.ImposedTowers.Contains(towers[i]);
                eventName = "UnitLoadout";
                parameters = new Dictionary<string, object>();
                parameters.Add("level", GetId(data.level));
                parameters.Add("mission", GetId(mission));
                parameters.Add("difficulty", (int)data.difficulty);
                parameters.Add("unit", GetId(towers[i]));
                parameters.Add("restricted", restricted);
                parameters.Add("imposed", imposed);
                TrackEvent(eventName, parameters);
            }

            for (int i = 0; i < heroes.Count; i++)
            {
                bool restricted = mission != null && mission.Properties.Parameters.UseRestrictedHeroes && mission.Properties.Parameters.RestrictedHeroes.Contains(heroes[i]);
                bool imposed = mission != null && mission.Properties.Parameters.UseImposedHeroes && mission.Properties.Parameters.ImposedHeroes.Contains(heroes[i]);
                eventName = "UnitLoadout";
                parameters = new Dictionary<string, object>();
                parameters.Add("level", GetId(data.level));
                parameters.Add("mission", GetId(mission));
                parameters.Add("difficulty", (int)data.difficulty);
                parameters.Add("unit", GetId(heroes[i]));
                parameters.Add("restricted", restricted);
                parameters.Add("imposed", imposed);
                TrackEvent(eventName, parameters);
            }
        }

        public void TrackLevelStop(string eventName, GameData data)
        {
        }

        /// <summary>
        /// Emits three event kinds: the main event under eventName, a resource summary under
        /// eventName plus Resource, and one UnitKills event per unit in unitKills. Callers can
        /// rename only the first two, so LevelRestart yields LevelRestart and LevelRestartResource,
        /// while kill events are always named UnitKills.
        /// </summary>
        public void LevelEnd(GameData data, string eventName = "LevelEnd")
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("level", GetId(data.level));
            parameters.Add("mission", GetId(data.result.mission));
            parameters.Add("difficulty", (int)data.difficulty);
            parameters.Add("life", data.result.livesLeft);
            parameters.Add("waves", data.result.waves);
            parameters.Add("callEarly", data.result.wavesCalledEarly);
            parameters.Add("lastChance", data.result.lastChanceUsed);
            parameters.Add("teleport", data.result.teleport);
            parameters.Add("duration", UnityEngine.Mathf.RoundToInt(data.result.duration));
            // Share of the level spent sped up, as a rounded percent: 30 of 120 gives 30 * 100 /
            // 120 = 25.
            parameters.Add("speedUpPercent", UnityEngine.Mathf.RoundToInt(data.result.speedUpDuration * 100f / data.result.duration));
            TrackEvent(eventName, parameters);

            eventName += "Resource";
            parameters = new Dictionary<string, object>();
            parameters.Add("level", GetId(data.level));
            parameters.Add("mission", GetId(data.result.mission));
            parameters.Add("difficulty", (int)data.difficulty);
            parameters.Add("life", data.result.livesLeft);
            parameters.Add("waves", data.result.waves);
            parameters.Add("resourceTotal", data.result.resourcesTotal);
            parameters.Add("resourceSpent", data.result.resourcesSpent);
            // Resources left is derived as total minus spent; for example, 500 total and 320 spent
            // gives 180.
            parameters.Add("resourceLeft", data.result.resourcesTotal - data.result.resourcesSpent);
            TrackEvent(eventName, parameters);

            foreach (var unit in data.result.unitKills.Keys)
            {
                eventName = "UnitKills";
                parameters = new Dictionary<string, object>();
                parameters.Add("level", GetId(data.level));
                parameters.Add("mission", GetId(data.result.mission));
                parameters.Add("difficulty", (int)data.difficulty);
                parameters.Add("life", data.result.livesLeft);
                parameters.Add("waves", data.result.waves);
                parameters.Add("unit", GetId(unit));
                parameters.Add("kills", data.result.unitKills[unit]);
                TrackEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// Restart reuses LevelEnd's full report under a different event name; LevelSurrender does
        /// the same.
        /// </summary>
        public void LevelRestart(GameData data)
        {
            LevelEnd(data, "LevelRestart");
        }

        public void LevelSurrender(GameData data)
        {
            LevelEnd(data, "LevelSurrender");
        }

        /// <summary>
        /// Pack events send pack.id directly rather than through GetId, so the pack must not be
        /// null.
        /// </summary>
        public void PackAdd(Pack pack)
        {
            string eventName = "PackAdd";
            var parameters = new Dictionary<string, object>();
            parameters.Add("pack", pack.id);

            TrackEvent(eventName, parameters);
        }

        public void PackUnlock(Pack pack)
        {
            string eventName = "PackUnlock";
            var parameters = new Dictionary<string, object>();
            parameters.Add("pack", pack.id);

            TrackEvent(eventName, parameters);
        }

        public void PackAccelerate(Pack pack)
        {
            string eventName = "PackAccelerate";
            var parameters = new Dictionary<string, object>();
            parameters.Add("pack", pack.id);

            TrackEvent(eventName, parameters);
        }

        public void PackOpen(Pack pack)
        {
            string eventName = "PackOpen";
            var parameters = new Dictionary<string, object>();
            parameters.Add("pack", pack.id);

            TrackEvent(eventName, parameters);
        }

        public void UnitBuild(TowerType type)
        {
            string eventName = "UnitBuild";
            var parameters = new Dictionary<string, object>();
            parameters.Add("unit", GetId(type));

            TrackEvent(eventName, parameters);
        }

        public void UnitSell(TowerType type)
        {
            string eventName = "UnitSell";
            var parameters = new Dictionary<string, object>();
            parameters.Add("unit", GetId(type));

            TrackEvent(eventName, parameters);
        }

        public void UnitUpgradeLevel(TowerType type, int level)
        {
            string eventName = "UnitUpgradeLevel";
            var parameters = new Dictionary<string, object>();
            parameters.Add("unit", GetId(type));
            parameters.Add("level", level);

            TrackEvent(eventName, parameters);
        }
        /// <summary>
        /// The bonus value is sent under the key level, the same key UnitUpgradeLevel uses for its
        /// level.
        /// </summary>
        public void UnitUpgradeBonus(UnitType type, int bonus)
        {
            string eventName = "UnitUpgradeBonus";
            var parameters = new Dictionary<string, object>();
            parameters.Add("unit", GetId(type));
            parameters.Add("level", bonus);

            TrackEvent(eventName, parameters);
        }

        public void AdsComplete(TapjoyUnity.TJPlacement placement)
        {
            string eventName = "AdsComplete";
            var parameters = new Dictionary<string, object>();
            parameters.Add("placementType", placement.GetName());

            TrackEvent(eventName, parameters);
        }

        public void ProductBuy(StoreItem item)
        {
            string eventName = "ProductBuy";
            var parameters = new Dictionary<string, object>();
            parameters.Add("product", item.id);

            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Currency is sent as its enum name, and the update reason's type and data are passed
        /// through unchanged; TrackEvent converts them to strings for AppsFlyer and Flurry.
        /// </summary>
        public void WalletUpdate(Store.Currency currency, float amount, Wallet.UpdateReason reason)
        {
            string eventName = "WalletUpdate";
            var parameters = new Dictionary<string, object>();
            parameters.Add("currency", currency.ToString());
            parameters.Add("amount", amount);
            parameters.Add("type", reason.type);
            parameters.Add("data", reason.data);

            TrackEvent(eventName, parameters);
        }

        public void LastChanceChoice(WinChancePopup.LastChanceChoice choice)
        {
            string eventName = "LastChanceChoice";
            var parameters = new Dictionary<string, object>();
            // The choice enum goes in as an object, so Unity Analytics gets the value itself and
            // the other services get its name through ToString.
            parameters.Add("choice", choice);

            TrackEvent(eventName, parameters);
        }

        public void DailyRewardOpen()
        {
            string eventName = "DailyRewardOpen";
            // An empty dictionary is still passed, so each service receives the event with no
            // parameters.
            var parameters = new Dictionary<string, object>();

            TrackEvent(eventName, parameters);
        }
    }
}
