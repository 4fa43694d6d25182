/*
 * Launches the game from its entry point and walks the title, intro, settings, cloud save, loading
 * and start-up checks through tap commands. It asserts on loaded scenes, GameData and the save
 * file. Several tests call Start again to relaunch, so what they check afterwards is what came
 * back from the save under Application.persistentDataPath. Environment variables, the allowed
 * region list and the online config are changed in place to reach branches that a plain start
 * doesn't take.
 */
using System;
using System.IO;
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
	public class StartTests : EngineTest
	{
		/// <summary>
		/// Maps a save key to its file under the persistent data folder.
		/// </summary>
		static string File(string name) { return Path.Combine(Application.persistentDataPath, name); }

		/// <summary>
		/// One engine second lets Main and its managers finish loading before a test reads them.
		/// </summary>
		static void Start()
		{
			Player.Game.Start();
			Engine.Run(1);
		}

		[Fact]
		public void J9_MainBindsManagersLoadsSaveAndTitleEnablesPlay()
		{
			Start();
			Assert.True(Loaded(App.Main.SCENE));
			Assert.True(Get<GameData>().isLoaded);
			Assert.True(Get<Title>().playButton.interactable);
			// The save file already exists after the first start.
			Assert.True(System.IO.File.Exists(File(SaveController.SAVE_KEY)));
		}

		[Fact]
		public void J10_J11_PlayShowsIntroOnceThenTrainingAndProgressStays()
		{
			Start();
			// The first Play asks for confirmation. After the intro's overlay tap and two seconds,
			// Gameplay runs the training level.
			Tap("Title/Play", "ConfirmPopup/window/Yes");
			Assert.True(Loaded(StoryPlayer.SCENE));
			Tap("Story/intro/overlayButton");
			Engine.Run(2);
			Assert.True(Loaded("Gameplay"));
			Assert.Same(SceneList.trainingLevel, Get<GameData>().level);

			// On a relaunch with training complete, Play skips the story and goes to the Hub, and
			// introWatched has been kept.
			Start();
			SceneList.trainingTutorial.isComplete = true;
			Tap("Title/Play");
			Assert.False(Loaded(StoryPlayer.SCENE));
			Assert.True(Loaded("Hub") && Get<GameData>().introWatched);
		}

		[Fact]
		public void J12_DifferingCloudSaveIsOfferedAndTheChosenOneKept()
		{
			Start();
			// Vibration is toggled off, that save is copied as the cloud copy, and vibration is
			// toggled back on, so the two saves differ in vibration only.
			Tap("Title/Settings", "Settings/window/Vibration");
			System.IO.File.Copy(File("save"), File("save_editor_cloud"));
			Tap("Settings/window/Vibration");
			// The variable is set only around Start and cleared right after, so later tests don't
			// see it.
			Environment.SetEnvironmentVariable("SOUR_EDITOR", "1");
			Start();
			Environment.SetEnvironmentVariable("SOUR_EDITOR", null);
			Engine.Run(4);
			Assert.Equal("Cloud", Get<CloudConflictPopup>().rightItem.descriptionText.text);
			// Choosing the right-hand Cloud item keeps vibration off and makes the local save
			// byte-equal to the cloud copy.
			Tap("CloudConflictPopup/window/Right/Choose", "CloudConflictPopup/window/Right/Confirmation/Confirm");
			Assert.False(Get<GameData>().vibrationEnabled);
			Assert.Equal(System.IO.File.ReadAllText(File("save_editor_cloud")), System.IO.File.ReadAllText(File("save")));
		}

		[Fact]
		public void J13_SettingsTogglesAndButtons()
		{
			Start();
			// The social toggle is tapped twice. Afterwards the player is not authenticated and
			// the achievement group is not usable.
			Tap("Title/Settings", "Settings/window/Vibration", "Settings/window/Social/Toggle", "Settings/window/Social/Toggle");
			Assert.False(Get<GameData>().vibrationEnabled);
			Assert.False(Get<GameSocial>().isAuthenticated || Get<Settings>().achievementButtonGroup.interactable);
			Tap("Settings/window/Privacy");
			Assert.True(Loaded(ScrollableTextPopup.SCENE));
			Tap("ScrollableTextPopup/window/Ok", "Settings/window/DeleteGame");
			Assert.True(Loaded(ConfirmPopup.SCENE));
			// Credits is opened from Settings and is no longer loaded after 16 seconds.
			Tap("ConfirmPopup/window/No", "Settings/window/Credits");
			Engine.Run(16);
			Assert.False(Loaded(Credits.SCENE));
			Tap("Settings/window/Intro");
			Assert.True(Loaded(StoryPlayer.SCENE));
		}

		[Fact]
		public void CreditsRowsKeepTheirSizeOnAScaledCanvas()
		{
			// Builds a minimal Credits by hand, with every prefab slot set to the same row and the
			// root scaled to 0.5. The first row must still have scale 1, so rows don't pick up the
			// canvas scale.
			var row = Engine.AddPrefab<LayoutElement>("row", r => r.gameObject.AddComponent<Text>());
			var credits = Engine.AddRoot<Credits>(Credits.SCENE, c =>
			{
				c.background = Child("background", c.transform).AddComponent<PopupBackground>();
				c.background.overlay = Child("overlay", c.background.transform).AddComponent<Image>();
				c.background.overlay.gameObject.AddComponent<Button>();
				var list = Child("list", c.transform);
				c.scrollContainer = list.AddComponent<RectTransform>();
				list.AddComponent<VerticalLayoutGroup>();
				c.entryPrefab = c.titlePrefab = c.lorvaTorPrefab = c.lorlelioPrefab = c.separatorPrefab = row;
				c.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			});
			Assert.Equal(1f, credits.scrollContainer.GetChild(0).localScale.x);
		}

		[Fact]
		public void SettingsWithoutTheSocialServiceSetsVibrationAndVersion()
		{
			Start();
			// With GameSocial unbound, Settings must still toggle vibration and show the version.
			LorvaTor.Injection.Injector.Unbind<GameSocial>();
			Tap("Title/Settings", "Settings/window/Vibration");
			Assert.False(Get<GameData>().vibrationEnabled);
			Assert.Equal("v" + Application.version, Get<Settings>().versionText.text);
		}

		[Fact]
		public void DeleteGameClearsTheSaveAndTheNextStartIsAFirstStart()
		{
			Start();
			Get<GameData>().introWatched = true;
			// Deleting and confirming closes Settings. The next start has vibration back on and
			// introWatched false, even though it was set true before.
			Tap("Title/Settings", "Settings/window/Vibration", "Settings/window/DeleteGame", "ConfirmPopup/window/Yes");
			Assert.False(Loaded(Settings.SCENE));
			Start();
			Assert.True(Get<GameData>().vibrationEnabled && !Get<GameData>().introWatched);
		}

		[Fact]
		public void J14_BackClosesPopupThenQuitsAtTitle()
		{
			Start();
			Tap("Title/Settings");
			// The first back closes Settings without quitting, and the second, at the title,
			// requests quit.
			Commands.Run("back");
			Assert.False(Loaded(Settings.SCENE) || Engine.quitRequested);
			Commands.Run("back");
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void CommandsMissingTheirNumberOrDirectionAnswerWithTheCommandsForms()
		{
			Start();
			var errors = Engine.errors;
			// Each line lacks its number or direction. The reply must start with "unknown command:
			// " plus the line and an opening parenthesis, and the error count must not change.
			foreach (var line in new[] { "wait", "wait x", "swipe", "drag 5", "pinch", "pinch x" })
				Assert.StartsWith("unknown command: " + line + " (", Commands.Run(line));
			Assert.Equal(errors, Engine.errors);
		}

		[Fact]
		public void J15_LoadingShowsUntilTheHubHasLoadedItsSections()
		{
			Start();
			Get<Scenes>().Change(Hub.SCENE, null, UI.Loading.SCENE);
			// Timing depends on exact step counts: after two steps the Hub has pending operations
			// and the loading counter is 1. The third step finishes them and the Loading scene is
			// gone.
			Engine.Step();
			Engine.Step();
			Assert.True(Hub.main.hasOperations && Get<UI.Loading>().counter.value == 1);
			Engine.Step();
			Assert.False(Hub.main.hasOperations);
			Assert.Null(Get<UI.Loading>());
		}

		[Fact]
		public void J16_TimeFallsBackToTheOfflineClockWithinTheSameFramesEachSync()
		{
			Start();
			var time = Get<TimeManager>();
			Assert.True(time.isValid);
			var then = time.GetDateTime();
			// The clock starts within 5 seconds of UtcNow and advances 1.9 to 2.1 seconds over two
			// engine seconds. The loop steps until the time turns invalid, at most 1000 steps, and
			// 0.1 seconds later it must be valid again.
			Assert.InRange((DateTime.UtcNow - then).TotalSeconds, -5, 5);
			Engine.Run(2);
			Assert.InRange((time.GetDateTime() - then).TotalSeconds, 1.9, 2.1);
			for (int i = 0; i < 1000 && time.isValid; i++)
				Engine.Step();
			Engine.Run(0.1f);
			Assert.True(time.isValid);
		}

		[Fact]
		public void RefusedChecksGiveBackPlay()
		{
			Start();
			Get<RegionChecker>().allowedRegions.Add("ZZ");
			// Tapping the overlay and then No dismisses the confirmation and gives Play back. Yes
			// leads to an InformationPopup with Play still usable.
			Tap("Title/Play", "ConfirmPopup/background/overlay", "ConfirmPopup/window/No");
			Assert.True(Get<Title>().playButton.interactable);
			Tap("Title/Play", "ConfirmPopup/window/Yes");
			Assert.True(Loaded(InformationPopup.SCENE) && Get<Title>().playButton.interactable);
			// After Ok, four Logo taps and Play, the story loads.
			Tap("InformationPopup/window/Ok", "Title/Logo", "Title/Logo", "Title/Logo", "Title/Logo", "Title/Play");
			Assert.True(Loaded(StoryPlayer.SCENE));
		}

		[Fact]
		public void OldVersionIsRefusedAndRatingNeverAsksAgain()
		{
			Start();
			var online = Get<OnlineConfigManager>();
			// A minimum version of 2.0 makes Play show an InformationPopup. The rating popup shows
			// once, and after Never it is refused, so its close callback runs only once.
			online.config.minimumVersion = "2.0";
			Tap("Title/Play");
			Assert.True(Loaded(InformationPopup.SCENE) && Get<Title>().playButton.interactable);
			int closed = 0;
			Assert.True(online.ShowRatingPopup(Get<Scenes>(), () => closed++));
			Engine.Run(1);
			Tap("RatingPopup/window/Never");
			Assert.False(online.ShowRatingPopup(Get<Scenes>(), () => closed++));
			Assert.Equal(1, closed);
		}

		[Fact]
		public void UnreadableSaveStartsANewOne()
		{
			// The folder is created first so the bad save can be written before any start. Start
			// must then load fresh data and overwrite the file with a save containing gameData.
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File("save"), "{not json");
			Start();
			Assert.True(Get<GameData>().isLoaded && !Get<GameData>().introWatched);
			Assert.Contains("gameData", System.IO.File.ReadAllText(File("save")));
		}
	}
}
