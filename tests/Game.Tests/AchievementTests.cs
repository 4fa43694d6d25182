/*
 * Tests of achievements, driven through the running game: kills and built towers counted from
 * gameplay, progress and collected rewards kept across a restart, the achievement list showing
 * steps and paying their rewards, platform reports only after sign-in, and a pending step reward
 * that blocks further progress. Boot starts the game and marks tutorials done. A second Boot in
 * the same test restarts the game, so values read before it must come back from saved state. UI
 * input goes through Commands as text lines, and Run fails the test on any reply that is not a
 * tap, wait or back.
 */
using System;
using System.IO;
using App;
using LorvaTor;
using LorvaTor.Achievements;
using Player;
using UI;
using Xunit;
using static Game.Tests.Ui;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class AchievementTests : EngineTest
	{
		/// <summary>
		/// Scene of the first level in SceneList, used as the path prefix for tap targets inside
		/// the level, such as its tower foundations.
		/// </summary>
		internal static string LevelScene { get { return SceneList.levels[0].scene; } }

		/// <summary>
		/// Any other reply, such as "not interactable" for a disabled button, fails the test at
		/// that line, so a broken path shows up where it happens.
		/// </summary>
		internal static void Run(params string[] lines)
		{
			foreach (var line in lines)
				Assert.Matches("^(tapped|waited|back)", Commands.Run(line));
		}

		// A started game with a trusted time (the device clock once NTP fails) and its tutorials done, but those named
		internal static void Boot(params string[] pending)
		{
			Player.Game.Start();
			UnityEngine.Engine.Run(1);
			WaitForTime();
			// Array.IndexOf gives -1 for a tutorial not named in pending, so with no arguments
			// every tutorial is completed, and a named one is left for the test to play.
			foreach (var type in SceneList.tutorials)
				if (Array.IndexOf(pending, type.name) < 0)
					Get<TutorialManager>().SetComplete(type);
		}

		// The training level played with an archer built on its first foundation
		static Gameplay PlayWithAnArcher()
		{
			Get<GameData>().level = SceneList.trainingLevel;
			Get<Loadout>().towers.Fill(null);
			Get<Scenes>().Change("Gameplay");
			UnityEngine.Engine.Run(2);
			Run("tap " + LevelScene + "/TowerFoundation1", "tap Gameplay/Hud/TowerMenu/CircleMenu/archer", "tap Gameplay/Hud/TowerMenu/CircleMenu/archer");
			return Get<Gameplay>();
		}

		[Fact]
		public void J44_KillsAdvanceAchievementsKeptAfterRestart()
		{
			Boot();
			PlayWithAnArcher();
			// After the two Lane1 taps, 30 seconds of play must give the archer at least one kill.
			Run("tap Gameplay/Hud/WaveIndicators/Lane1", "tap Gameplay/Hud/WaveIndicators/Lane1", "wait 30");
			var kills = SceneList.towers.list[0].achievements.kills.Progress;
			Assert.True(kills > 0);
			// The second Boot restarts the game, so an equal count shows the kill progress was
			// saved and loaded again.
			Boot();
			Assert.Equal(kills, SceneList.towers.list[0].achievements.kills.Progress);
		}

		[Fact]
		public void J44_BuiltTowersCountAtTheEndOfALevelPlayedPastTwoThirdsOfItsWaves()
		{
			Boot();
			var built = SceneList.towers.list[0].achievements.buildTotal;
			// Lives set to 0 ends the level before any wave is played; with the last chance
			// refused the level is lost, and the built archer must not count.
			PlayWithAnArcher().life = 0;
			Run("wait 3", "tap WinChancePopup/window/Cancel", "wait 6");
			Assert.Equal(0, built.Progress);
			PlayWithAnArcher();
			Run("tap Gameplay/Hud/WaveIndicators/Lane1", "tap Gameplay/Hud/WaveIndicators/Lane1", "wait 30");
			// Thirty seconds in, the level has not ended yet, so the tower is still not counted;
			// after 45 more the level ends past two thirds of its waves and it counts once.
			Assert.Equal(0, built.Progress);
			Run("wait 45");
			Assert.Equal(1, built.Progress);
		}

		[Fact]
		public void J45_ListShowsTheStepReachedAndCollectsItsReward()
		{
			Boot();
			// Taking the daily reward raises dailyRewardsTaken to its first step, so its list item
			// opens at level 1 with the collect footer.
			Run("tap Title/Play", "tap ConfirmPopup/window/Yes", "tap Story/intro/overlayButton", "wait 2", "tap Hub/DailyReward",
				"tap DailyRewardPopup/window/Close", "tap Hub/Menu/Buttons/achievements");
			var item = Array.Find(Object.FindObjectsOfType<AchievementListItem>(), i => i.achievement == SceneList.dailyRewardsTaken);
			var soft = Get<Wallet>().Get(Store.Resource.soft);
			Assert.Equal(1, item.level.level);
			Assert.Same(item.progressFooters.collect, item.currentFooter);
			Run("tap Hub/Pages/Sections/achievements/Section/List/Item(Clone)/Collect/Button", "wait 2");
			Assert.Equal(soft + 50, Get<Wallet>().Get(Store.Resource.soft));
			Assert.True(SceneList.dailyRewardsTaken.steps[0].state.collected);
			Assert.Same(item.progressFooters.inProgress, item.currentFooter);
			var vfx = Get<AchievementList>().vfxRenderer.transform;
			var icon = item.progressFooters.collectIcon.transform;
			// In Unity UI a later sibling is drawn over earlier ones, so the collect effect must
			// sit under the icon's parent with a higher index to show over the icon.
			Assert.True(vfx.parent == icon.parent && vfx.GetSiblingIndex() > icon.GetSiblingIndex());
			Run("back");
			// Once the step's reward is collected, the achievement may advance again; compare the
			// last test, where an uncollected reward makes Increment return false.
			Assert.True(SceneList.dailyRewardsTaken.Increment());
		}

		[Fact]
		public void J45_ListTakesTwoStepAchievementsAndCollectsPastARewardlessStep()
		{
			Boot();
			var packs = SceneList.openPacks;
			// Dropping the third step and rebuilding with InitSteps leaves openPacks with two
			// steps; progress 5 lets both be collected one after another.
			packs.steps.RemoveAt(2);
			packs.InitSteps();
			packs.SetProgress(5);
			var daily = SceneList.dailyRewardsTaken;
			// With the first daily step rewardless, one tap must pass over it and pay the next
			// step's reward, seen as 100 soft.
			daily.steps[0].reward = null;
			daily.SetProgress(3);
			var errors = UnityEngine.Engine.errors;
			Run("tap Title/Play", "tap ConfirmPopup/window/Yes", "tap Story/intro/overlayButton", "wait 2", "tap Hub/Menu/Buttons/achievements");
			var items = Object.FindObjectsOfType<AchievementListItem>();
			var soft = Get<Wallet>().Get(Store.Resource.soft);
			Tap(Array.Find(items, i => i.achievement == daily).collectButton);
			Run("wait 2");
			Assert.Equal(soft + 100, Get<Wallet>().Get(Store.Resource.soft));
			Assert.True(daily.Increment());
			var item = Array.Find(items, i => i.achievement == packs);
			Tap(item.collectButton);
			Run("wait 2");
			Tap(item.collectButton);
			Run("wait 2");
			Assert.Same(item.progressFooters.completed, item.currentFooter);
			// An unchanged error count means collecting logged no errors.
			Assert.Equal(errors, UnityEngine.Engine.errors);
		}

		[Fact]
		public void J46_PlatformProgressIsReportedOnlyWhenSignedIn()
		{
			Boot();
			var log = new StringWriter();
			Console.SetOut(log);
			// Completed before sign-in, so nothing reaches the platform and no AchievementsSocial
			// line is printed.
			SceneList.winGames.Complete();
			Assert.DoesNotContain("AchievementsSocial", log.ToString());
			Get<GameSocial>().onSignInResult.Invoke(true);
			SceneList.winDailyMissions.Complete();
			Assert.Contains("AchievementsSocial :: onAchievementComplete", log.ToString());
		}

		[Fact]
		public void PendingStepRewardBlocksProgressAndCollectedRewardsStayAfterRestart()
		{
			Boot();
			// The first Increment reaches a step whose reward is still pending; the second is
			// refused until that reward is collected.
			Assert.True(SceneList.dailyRewardsTaken.Increment());
			Assert.False(SceneList.dailyRewardsTaken.Increment());
			var win = SceneList.levels[0].achievements.winLevel;
			win.Complete();
			win.state.collected = true;
			Get<AchievementManager>().Save();
			Run("wait 2");
			// After the restart the collected flag and the progress of 1 are read back, and the
			// pending reward still blocks Increment.
			Boot();
			Assert.True(SceneList.levels[0].achievements.winLevel.state.collected);
			Assert.Equal(1, SceneList.dailyRewardsTaken.Progress);
			Assert.False(SceneList.dailyRewardsTaken.Increment());
		}
	}
}
