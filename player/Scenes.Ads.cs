/*
 * Registers the two ad popup scenes and adds the ad, analytics and social integrations under Main.
 * AddAdsManagers hands on watchAdsAchievement, which RegisterAchievements assigns.
 */
using App;
using LorvaTor.Achievements;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public static Achievement watchAdsAchievement;

		static void RegisterAds()
		{
			Add(TapjoyFakeContent.SCENE, BuildTapjoyFakeContent);
			Add(NoFreeAdsPopup.SCENE, BuildNoFreeAds);
		}

		static void AddAdsManagers(GameObject main)
		{
			// Every ad part shares one child object of main, and the integration component is
			// given each of the other four plus the watch-ads achievement.
			var tapjoy = new GameObject("Tapjoy");
			tapjoy.transform.SetParent(main.transform);
			var integration = tapjoy.AddComponent<TapjoyIntegration>();
			integration.placements = tapjoy.AddComponent<TapjoyPlacements>();
			integration.currency = tapjoy.AddComponent<TapjoyCurrency>();
			integration.trackPurchase = tapjoy.AddComponent<TapjoyTrackPurchase>();
			integration.adsLimiter = tapjoy.AddComponent<TapjoyAdsLimiter>();
			integration.watchAdsAchievement = watchAdsAchievement;
			// The two remaining integrations go on main itself.
			main.AddComponent<GameAnalytics>();
			main.AddComponent<FacebookIntegration>();
		}

		static void BuildTapjoyFakeContent()
		{
			Engine.AddRoot<TapjoyFakeContent>(TapjoyFakeContent.SCENE, content =>
			{
				content.text = Child(content, "text").AddComponent<Text>();
				Button(content, "Close", "popup_close", content.OnButtonClose);
			});
		}

		static void BuildNoFreeAds()
		{
			Popup<NoFreeAdsPopup>(NoFreeAdsPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "tapjoy_nofreeads_title");
				popup.description = Label(Child(window, "Description"), "tapjoy_nofreeads_desc");
				Button(window, "Ok", "popup_ok", popup.ClickOk);
			});
		}
	}
}
