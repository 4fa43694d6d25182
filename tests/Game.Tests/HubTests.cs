/*
 * Walks the hub and its popups through taps and console commands: the title flow, the level map's
 * stars and locks, the loadout, daily rewards, daily missions and the temporary loadout. Start
 * boots the game, skips tutorials and opens the hub. When given a star count, it writes that count
 * to the first level's easy difficulty, saves, and boots again so the hub reads the saved value.
 * LEVELS is the path prefix of the level buttons inside the levels section.
 */
using App;
using LorvaTor;
using Player;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class HubTests : EngineTest
	{
		const string LEVELS = "Hub/Pages/Sections/levels/Section/Levels/";


		static void Start(int easyStars = 0)
		{
			Player.Game.Start();
			Engine.Run(1);
			SkipTutorials();
			Player.Game.Start(Hub.SCENE);
			Engine.Run(1);
			WaitForTime();
			if (easyStars == 0)
				return;
			SceneList.levels[0].difficulties[0].stars = easyStars;
			Get<LevelManager>().Save();
			// Rebooting makes the hub rebuild from the save; the inner call passes 0, so it stops
			// after one more boot.
			Start();
		}

		[Fact]
		public void J28_TitlePlayLoadsTheHubWhoseMenuSwipesBadgesAndHelpWork()
		{
			Player.Game.Start();
			Engine.Run(1);
			SkipTutorials();
			// The title's Play goes through a confirm popup and the story intro before the hub
			// appears.
			Tap("Title/Play");
			Tap("ConfirmPopup/window/Yes");
			Tap("Story/intro/overlayButton");
			Engine.Run(2);
			var hub = Hub.main;
			Assert.Equal("levels", hub.currentSection.id);
			Assert.IsType<LevelSelect>(hub.GetSectionByIndex((int)Section.LevelSelect));
			var scroll = hub.currentSection.verticalScroll;
			float position = scroll.verticalNormalizedPosition;
			// A drag of 30 must move the list, which shows as a lower normalized position.
			Commands.Run("drag 0 30");
			Assert.True(scroll.verticalNormalizedPosition < position);

			// A left swipe moves the snap to index 3. After tapping shop, a right swipe still
			// leaves the shop section current, and the levels path no longer resolves.
			Commands.Run("swipe left");
			Assert.Equal(3, hub.scrollSnap.currentIndex);
			Tap("Hub/Menu/Buttons/shop");
			Commands.Run("swipe right");
			Assert.Equal("shop", hub.currentSection.id);
			Assert.Null(Commands.Find(LEVELS));

			// Adding 2 to the workshop section makes its badge read 3, so added notifications sum
			// with the one already counted.
			hub.GetSectionByIndex((int)Section.Workshop).NotificationAdd(2);
			Assert.Equal("3", Text("Hub/Menu/Buttons/workshop/notify"));
			Tap("Hub/Help");
			Assert.Equal("Stars won on all levels", Text("Hub/Stars/Help/Tooltip/Text"));
		}

		[Fact]
		public void J29_StarsShowUnlockTheNextLevelAndAddUp()
		{
			Start();
			var next = Commands.Find(LEVELS + "Level2").GetComponent<LevelSelectButton>();
			// With no stars, Level2 is locked and its counter reads 0 of 3.
			Assert.True(next.currentLock);
			Assert.Equal("<color=#FF0000FF>0</color>/3", Text(LEVELS + "Level2/StarCounter"));

			// Three easy stars unlock Level2 and the normal difficulty but not hard, and the hub
			// total counts them out of 18; seven seconds of play let the map finish updating
			// first.
			Start(3);
			Engine.Run(7);
			next = Commands.Find(LEVELS + "Level2").GetComponent<LevelSelectButton>();
			Assert.False(next.currentLock);
			Assert.Equal("iconNormal", Commands.Find(LEVELS + "Level1/Flag").GetComponent<Image>().sprite.name);
			Assert.Equal("<color=#8CF239FF>3</color>/18", Text("Hub/Stars"));
			Assert.True(SceneList.levels[0].isDifficultyUnlocked(Level.Difficulty.normal));
			Assert.False(SceneList.levels[0].isDifficultyUnlocked(Level.Difficulty.hard));
		}

		[Fact]
		public void J29_NewStarsShowOnceAndTheFlagRises()
		{
			Start();
			var d = SceneList.levels[0].difficulties;
			// Easy gets a third star with 2 already seen, and normal gets its first. After the map
			// sets up, every pastStars must equal stars, so new stars are shown only once.
			d[0].stars = 3;
			d[0].state.pastStars = 2;
			d[1].stars = 1;
			Get<LevelManager>().Save();
			Start();
			Engine.Run(5);
			Assert.True(Get<LevelSelectMap>().setupDone);
			foreach (var difficulty in SceneList.levels[0].difficulties)
				Assert.Equal(difficulty.stars, difficulty.state.pastStars);

			// Just as three easy stars gave iconNormal, three stars on normal should raise the
			// flag to iconHard.
			SceneList.levels[0].difficulties[1].stars = 3;
			Get<LevelManager>().Save();
			Start();
			var button = Commands.Find(LEVELS + "Level1").GetComponent<LevelSelectButton>();
			// The button's eat clips are emptied before the run in which the new difficulty is
			// shown.
			button.newDifficultyEatClip = new AudioClip[0];
			Engine.Run(5);
			Assert.Equal("iconHard", button.image.sprite.name);
		}

		[Fact]
		public void LockedLevelIsRefused()
		{
			Start();
			// Tapping the locked Level2 must not load the loadout scene.
			Tap(LEVELS + "Level2");
			Assert.False(Loaded(LoadoutScene.SCENE));
		}

		[Fact]
		public void J30_ChosenLevelDifficultyAndLoadoutStartTheLevel()
		{
			// One easy star unlocks normal, which the loadout then preselects, while the hard
			// toggle stays non-interactable.
			Start(1);
			Tap(LEVELS + "Level1");
			Assert.Equal(Level.Difficulty.normal, Get<DifficultySelector>().GetDifficulty());
			Assert.False(Commands.Find("Loadout/window/Difficulty/Hard").GetComponent<Toggle>().interactable);
			Tap("Loadout/window/Difficulty/Easy");
			// Switching to easy shows 20 lives.
			Assert.EndsWith(">20</color>", Text("Loadout/window/Info/Lives"));
			// Picking archer from the selector closes the selector and fills the first tower slot.
			Tap("Loadout/window/Towers/Tower1/icon");
			Assert.True(Get<Selector>().isVisible);
			Tap("Loadout/Selector/Grid/archer/icon");
			Assert.Null(Commands.Find("Loadout/Selector"));

			Tap("Loadout/window/Play");
			Engine.Run(2);
			// Once gameplay loads, the chosen level, difficulty and tower must reach GameData and
			// the Loadout.
			var data = Get<GameData>();
			Assert.True(Get<Scenes>().HasInstance(SceneList.GAMEPLAY));
			Assert.Same(SceneList.levels[0], data.level);
			Assert.Equal(Level.Difficulty.easy, data.difficulty);
			Assert.Equal("archer", Get<Loadout>().towers[0].id);
		}

		[Fact]
		public void J31_DailyRewardIsCollectedOnceADayAndDoubledByTheVideo()
		{
			Start();
			Tap("Hub/DailyReward");
			Tap("DailyRewardPopup/window/Close");
			// Collecting and closing leaves 300 soft coins, and the button refuses a second tap
			// that day, even after a reboot.
			Assert.Equal(300, Get<Wallet>().soft);
			Assert.StartsWith("not interactable", Commands.Run("tap Hub/DailyReward"));

			Start();
			Assert.StartsWith("not interactable", Commands.Run("tap Hub/DailyReward"));
			// Shifting the unbiased clock by 86400 seconds, one day, and refreshing the time
			// manager makes the reward available again, now worth 250.
			UnbiasedTime.Instance.timeOffset = -86400;
			Get<TimeManager>().Invalidate();
			Get<TimeManager>().UpdateTime();
			WaitForTime();
			Assert.Equal("250", Text("Hub/DailyReward/Amount"));
			Tap("Hub/DailyReward");
			Tap("DailyRewardPopup/window/Watch");
			Engine.Run(3);
			// Watching the video doubles the reward: 300 + 2 × 250 = 800.
			Assert.Equal(800, Get<Wallet>().soft);
		}

		[Fact]
		public void J32_MissionPopupAcceptedFixesTheLoadoutAndIsDoneOnceWon()
		{
			Start();
			Tap("Hub/DailyMission");
			// The mission popup shows a reward of 20, the same value CompleteMission pays at the
			// end.
			Assert.Equal("20x", Text("MissionPopup/window/Reward/Value"));
			Tap("MissionPopup/window/Start");
			var missions = Get<MissionManager>();
			Assert.Same(SceneList.missions[0], missions.CurrentMission);
			// Accepting fixes one life, the difficulty and a cannon_large first tower that cannot
			// be swapped; going back clears the current mission.
			Assert.EndsWith(">1</color>", Text("Loadout/window/Info/Lives"));
			Assert.True(Get<DifficultySelector>().isFixed);
			Assert.Equal("cannon_large", Commands.Find("Loadout/window/Towers/Tower1/icon").GetComponent<Image>().sprite.name);
			Tap("Loadout/window/Towers/Tower1/icon");
			Assert.Null(Commands.Find("Loadout/Selector"));
			Commands.Run("back");
			Engine.Run(1);
			Assert.Null(missions.CurrentMission);

			Tap("Hub/DailyMission");
			Tap("MissionPopup/window/Start");
			// From the loadout, MissionInfo reopens the popup for reading only, with no Start
			// button.
			Tap("Loadout/window/MissionInfo");
			Assert.Equal("One life only", Text("MissionPopup/window/Title"));
			Assert.Null(Commands.Find("MissionPopup/window/Start"));
			Tap("MissionPopup/window/Close");
			Tap("Loadout/window/Play");
			Engine.Run(2);
			Assert.Same(SceneList.levels[0], Get<GameData>().level);
			// Completing pays 20 and leaves no daily mission to offer.
			Assert.Equal(20, missions.CompleteMission().value);
			Assert.Null(missions.GetDailyMission());
		}

		[Fact]
		public void TemporaryLoadoutRevertsAndSavedLoadoutComesBack()
		{
			Start();
			var loadout = Get<Loadout>();
			// After Fill(null) the list holds a single tower, and saving it makes that the state
			// that both Revert and a reboot go back to.
			loadout.towers.Fill(null);
			Assert.Single(loadout.towers.GetList());
			loadout.Save();
			loadout.SetTemporary();
			// The temporary loadout takes the catalogue's towers at indexes 1 and 2.
			loadout.towers.Set(SceneList.towers.list.GetRange(1, 2));
			Assert.Equal("beam", loadout.towers[1].id);
			loadout.Revert();
			Assert.Equal("archer", loadout.towers[0].id);
			Assert.Null(loadout.towers[1]);

			// A reboot loads the saved loadout and drops the temporary flag.
			Start();
			Assert.Equal("archer", Get<Loadout>().towers[0].id);
			Assert.False(Get<Loadout>().IsTemporary());
		}
	}
}
