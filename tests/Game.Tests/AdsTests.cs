using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using App;
using Player;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class AdsTests : EngineTest
	{
		static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
		static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

		static string Log(Action action)
		{
			var old = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { action(); } finally { Console.SetOut(old); }
			return log.ToString();
		}

		static List<DateTime> Stamps(params double[] minutesAgo)
		{
			var state = (TapjoyAdsLimiter.SaveState)typeof(TapjoyAdsLimiter).GetField("limiterState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<TapjoyAdsLimiter>());
			if (minutesAgo.Length > 0)
				state.timestamps = new List<DateTime>(Array.ConvertAll(minutesAgo, m => DateTime.Now.AddMinutes(-m)));
			return state.timestamps;
		}

		int done, failed;

		void Show()
		{
			Get<TapjoyPlacements>().Show(TapjoyPlacementType.LevelLoseExtendPlay, () => done++, () => failed++, true);
			Engine.Run(0.5f);
		}

		[Fact]
		public void J50_J51_FakeVideoRewardsAndReportsThenTheNextIsRefused()
		{
			Player.Game.Start();
			Engine.Run(1);
			Show();
			Assert.True(Loaded(TapjoyFakeContent.SCENE));
			var log = Log(() => Engine.Run(3));
			Assert.False(Loaded(TapjoyFakeContent.SCENE));
			Assert.Equal(1, done);
			Assert.Single(Stamps());
			Assert.Equal(1, SceneList.watchAdsAchievement.Progress);
			foreach (var line in new[] { "Analytics: AdsComplete", "AppsFlyer: AdsComplete {placementType=LevelLoseExtendPlay}", "Flurry: event AdsComplete" })
				Assert.Contains(line, log);

			Show();
			Assert.True(Loaded(NoFreeAdsPopup.SCENE) && !Loaded(TapjoyFakeContent.SCENE));
			Assert.Equal(1, failed);
			Assert.Contains("14 min", Get<NoFreeAdsPopup>().description.GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void Limiter_FiveInADayFifteenMinutesApart_WaitIsTheLongerOne()
		{
			Player.Game.Start();
			Engine.Run(1);
			var limiter = Get<TapjoyAdsLimiter>();
			Stamps(23 * 60, 20 * 60, 600, 300, 10);
			Assert.False(limiter.CanPlayAds());
			Assert.Equal(60, Math.Round(limiter.GetShortestDelaiString().TotalMinutes));
			Stamps(25 * 60, 20 * 60, 600, 300, 20);
			Assert.True(limiter.CanPlayAds());
			Assert.Equal(4, Stamps().Count);
			Stamps(300, 10);
			Assert.False(limiter.CanPlayAds());
			Assert.Equal(5, Math.Round(limiter.GetShortestDelaiString().TotalMinutes));
		}

		[Fact]
		public void ClosedFakeVideo_NoRewardNorCount()
		{
			Player.Game.Start();
			Engine.Run(1);
			Show();
			Assert.StartsWith("tapped", Commands.Run("tap TapjoyFakeContent/Close"));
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
				Player.Game.Start();
				Engine.Run(1);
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
