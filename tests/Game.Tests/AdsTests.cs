using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using App;
using LorvaTor;
using Player;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class AdsTests : EngineTest
	{
		static void Start(string scene = Hub.SCENE)
		{
			Player.Game.Start();
			Engine.Run(1);
			SkipTutorials();
			Player.Game.Start(scene);
			WaitForTime();
			Engine.Run(1);
		}

		static string Log(Action action)
		{
			var old = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			// Console output is restored even if the action throws, so later output is not
			// swallowed into this log.
			try { action(); } finally { Console.SetOut(old); }
			return log.ToString();
		}

		static List<DateTime> Stamps(params double[] minutesAgo)
		{
			var state = (TapjoyAdsLimiter.SaveState)typeof(TapjoyAdsLimiter).GetField("limiterState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<TapjoyAdsLimiter>());
			// Each argument becomes a play time that many minutes before now; with no arguments
			// the list is only returned, which tests use to count the stored plays.
			if (minutesAgo.Length > 0)
				state.timestamps = new List<DateTime>(Array.ConvertAll(minutesAgo, m => DateTime.Now.AddMinutes(-m)));
			return state.timestamps;
		}

		/// <summary>
		/// Success and failure counts from Show's callbacks; xUnit builds a new test class object
		/// per test, so both start at 0.
		/// </summary>
		int done, failed;

		void Show()
		{
			Get<TapjoyPlacements>().Show(TapjoyPlacementType.LevelLoseExtendPlay, () => done++, () => failed++, true);
			Engine.Run(0.5f);
		}

		[Fact]
		public void J50_DailyRewardDoubledByTheFakeVideoThenASixthVideoIsRefused()
		{
			Start();
			Tap("Hub/DailyReward");
			Tap("DailyRewardPopup/window/Watch");
			Assert.True(Loaded(TapjoyFakeContent.SCENE));
			Engine.Run(3);
			Assert.False(Loaded(TapjoyFakeContent.SCENE));
			Assert.Equal(400, Get<Wallet>().soft);
			Assert.Equal(1, SceneList.watchAdsAchievement.Progress);

			// Five plays within 24 hours refuse a sixth. The oldest, 23 hours ago, leaves the
			// window in 60 minutes, longer than the 15-minute gap already past after 30 minutes,
			// so the popup shows just under an hour, printed as 59 min.
			Stamps(23 * 60, 20 * 60, 600, 300, 30);
			Show();
			Assert.True(Loaded(NoFreeAdsPopup.SCENE) && !Loaded(TapjoyFakeContent.SCENE));
			Assert.Equal(1, failed);
			var text = Get<NoFreeAdsPopup>().description.GetComponent<UnityEngine.UI.Text>().text;
			Assert.Contains("the next one in 59 min, ", text);
			Assert.EndsWith("15 minutes apart, 5 every 24 hours.", text);
			Tap("TapjoyNoFreeAdsPopup/window/Ok");
			Assert.False(Loaded(NoFreeAdsPopup.SCENE));
		}

		[Fact]
		public void J51_AnalyticsEventsReachFlurryAppsFlyerAndUnityAnalytics()
		{
			Start();
			var log = Log(() =>
			{
				Tap("Hub/Menu/Buttons/shop");
				Tap("Hub/DailyReward");
				Tap("DailyRewardPopup/window/Watch");
				Engine.Run(3);
			});
			foreach (var line in new[] { "Flurry: end timed event HubSection_levels", "Flurry: event HubSection_shop (timed)", "Analytics: DailyRewardOpen",
				"AppsFlyer: DailyRewardOpen", "Flurry: event DailyRewardOpen", "AppsFlyer: AdsComplete {placementType=DailyDoubleReward}",
				"Flurry: event WalletUpdate {currency=soft, amount=100, type=dailyReward, data=video}" })
				Assert.Contains(line, log);
		}

		[Fact]
		public void Limiter_FifteenMinutesApartFiveADay_WaitIsTheLongerOne()
		{
			Start(Title.SCENE);
			var limiter = Get<TapjoyAdsLimiter>();
			// Five plays in the window, the last 10 minutes ago: the wait is the longer of 60
			// minutes (the 23-hour play leaving the window) and 5 minutes (the gap), so 60.
			Stamps(23 * 60, 20 * 60, 600, 300, 10);
			Assert.False(limiter.CanPlayAds());
			Assert.Equal(60, Math.Round(limiter.GetShortestDelay().TotalMinutes));
			// The 25-hour play is outside the window and is dropped from the list, leaving four;
			// the last is 20 minutes old, past the gap, so a video is allowed.
			Stamps(25 * 60, 20 * 60, 600, 300, 20);
			Assert.True(limiter.CanPlayAds());
			Assert.Equal(4, Stamps().Count);
			// Only two plays in the window, but the last is 10 minutes old, so the gap decides: 15
			// - 10 = 5 minutes.
			Stamps(300, 10);
			Assert.False(limiter.CanPlayAds());
			Assert.Equal(5, Math.Round(limiter.GetShortestDelay().TotalMinutes));
		}

		[Fact]
		public void ClosedFakeVideo_NoRewardNorCount()
		{
			Start(Title.SCENE);
			Show();
			// Closing the video early calls only the failure callback and stores no play time.
			Tap("TapjoyFakeContent/Close");
			Assert.False(Loaded(TapjoyFakeContent.SCENE));
			Assert.Equal(0, done);
			Assert.Equal(1, failed);
			Assert.Empty(Stamps());
		}

		[Fact]
		public void J52_TapjoyCurrencyAndFacebookReachTheirStandIns()
		{
			var log = Log(() =>
			{
				Start(Title.SCENE);
				var currency = Get<TapjoyCurrency>();
				currency.GetCurrencyBalance();
				currency.SpendCurrency(5);
				currency.AwardCurrency(10);
			});
			foreach (var line in new[] { "Facebook: ActivateApp", "Tapjoy: GetCurrencyBalance", "HandleGetCurrencyBalanceResponseFailure",
				"Tapjoy: SpendCurrency 5", "HandleSpendCurrencyResponseFailure", "Tapjoy: AwardCurrency 10", "HandleAwardCurrencyResponseFailure" })
				Assert.Contains(line, log);
		}
	}
}
