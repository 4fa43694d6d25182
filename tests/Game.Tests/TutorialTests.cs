/*
 * Plays tutorials end to end by running command scripts against a started game and checking
 * TutorialManager.Current after each stage. Run, Boot and LevelScene come from AchievementTests
 * through using static. Current finds the manager again on each read, so it works across scene
 * changes and restarts.
 */
using App;
using LorvaTor;
using Player;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.AchievementTests;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class TutorialTests : EngineTest
	{
		static TutorialState Current { get { return Get<TutorialManager>().Current; } }

		[Fact]
		public void J47_TrainingGuidesTheFirstLevelThenTitleGoesToTheHub()
		{
			Player.Game.Start();
			UnityEngine.Engine.Run(1);
			Run("tap Title/Play", "tap ConfirmPopup/window/Yes", "tap Story/intro/overlayButton", "wait 2");
			Assert.IsType<TrainingTutorial>(Current);
			// The taps follow training step by step, and waiting 80 seconds lets the level end.
			// Training is then complete with no current tutorial, and after a restart Play goes to
			// the Hub and starts PackTutorial.
			Run("tap Tutorial/overlayButton", "tap Tutorial/overlayButton", "tap Tutorial/overlayButton", "tap " + LevelScene + "/TowerFoundation1",
				"tap Gameplay/Hud/TowerMenu/CircleMenu/archer", "tap Gameplay/Hud/TowerMenu/CircleMenu/archer", "tap Tutorial/overlayButton",
				"tap Gameplay/Hud/WaveIndicators/Lane1", "tap Gameplay/Hud/WaveIndicators/Lane1", "wait 80");
			Assert.True(SceneList.trainingTutorial.isComplete);
			Assert.Null(Current);
			Player.Game.Start();
			UnityEngine.Engine.Run(1);
			Run("tap Title/Play", "wait 2");
			Assert.True(SceneManager.GetSceneByName(UI.Hub.SCENE).isLoaded);
			Assert.IsType<PackTutorial>(Current);
		}

		[Fact]
		public void J48_HubTutorialRunsOnce()
		{
			Boot("DailyRewardTutorial");
			Run("tap Title/Play", "tap ConfirmPopup/window/Yes", "tap Story/intro/overlayButton", "wait 2");
			Assert.IsType<DailyRewardTutorial>(Current);
			var soft = Get<Wallet>().Get(Store.Resource.soft);
			// Claiming the daily reward raises soft currency. Once finished, neither back with
			// Play nor the Hub brings the tutorial back.
			Run("tap Tutorial/trigger_box", "tap DailyRewardPopup/window/Close", "tap Tutorial/overlayButton", "tap Tutorial/overlayButton", "wait 3");
			Assert.True(Get<Wallet>().Get(Store.Resource.soft) > soft);
			Assert.Null(Current);
			Run("back", "tap Title/Play", "wait 2");
			Assert.True(SceneManager.GetSceneByName(UI.Hub.SCENE).isLoaded);
			Assert.Null(Current);
		}

		[Fact]
		public void J49_HeroTutorialInALevelWithAHeroThenLevelUp()
		{
			Boot("HeroTutorial", "LevelUpTutorial");
			// The first level is forced with an empty tower and hero loadout before Gameplay
			// loads, which starts HeroTutorial.
			Get<GameData>().level = SceneList.levels[0];
			Get<Loadout>().towers.Fill(null);
			Get<Loadout>().heroes.Fill(null);
			Get<Scenes>().Change("Gameplay");
			UnityEngine.Engine.Run(3);
			Assert.IsType<HeroTutorial>(Current);
			Run("tap Tutorial/overlayButton", "tap Tutorial/overlayButton", "tap " + LevelScene + "/knight(Clone)/Model", "tap " + LevelScene + "/Ground/Spot2", "wait 3");
			Assert.IsType<LevelUpTutorial>(Current);
			// Once LevelUpTutorial starts, the sun light is back at intensity 1 and the tutorial's
			// object light container is gone.
			Assert.Equal(1, Commands.Find("Gameplay/SunLight").GetComponent<UnityEngine.Light>().intensity);
			Assert.Null(Commands.Find("Tutorial/lights/objectLightContainer"));
			const string MENU = "tap Gameplay/Hud/TowerMenu/CircleMenu/";
			// The script builds an archer, starts both waves, takes the pickup and upgrades the
			// tower. That leaves tower level 1 and no tutorial.
			Run("tap " + LevelScene + "/TowerFoundation1", MENU + "archer", MENU + "archer", "tap Gameplay/Hud/WaveIndicators/Lane1", "tap Gameplay/Hud/WaveIndicators/Lane1",
				"wait 10", "tap Pickup(Clone)", "tap Tutorial/overlayButton", "tap " + LevelScene + "/TowerFoundation1", MENU + "upgrade", "tap Tutorial/overlayButton",
				"tap Tutorial/overlayButton", "tap Tutorial/trigger_box", "wait 3");
			Assert.Equal(1, Get<Gameplay>().foundations[0].tower.level);
			Assert.Null(Current);
		}
	}
}
