/*
 * Tests of how a level ends and the screens around it: the victory screen and its rewards, the
 * last chance bought with hard currency or refused, defeat, pause and game speed, restart and
 * surrender, missions changing lives, resources, waves and enemies, and a won pack when every pack
 * slot is taken. Start picks a level through ChooseLevel with a given life and its first waves;
 * Play then enters the gameplay scene. Lose calls the waves and steps until lives run out. UI
 * input goes through Commands text lines and WIN or CHANCE paths.
 */
using App;
using LorvaTor;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class EndTests : EngineTest
	{
		const string WIN = "WinLevel/window/", CHANCE = "WinChancePopup/window/";
		Gameplay g;

		static string Run(string command) { return Commands.Run(command); }

		/// <summary>
		/// Keeps the level's first waves in a new WaveStream; waves must not exceed the level's own
		/// count, as Array.Copy reads that many from it. With 0 waves the level is won within a few
		/// seconds.
		/// </summary>
		static Level Start(int life, int waves)
		{
			return ChooseLevel(d =>
			{
				var all = d.waves.waves;
				d.life = life;
				d.waves = Engine.LoadAsset(new WaveStream { waves = new Wave[waves] });
				System.Array.Copy(all, d.waves.waves, waves);
			});
		}

		void Play(int life = 20, int waves = 0)
		{
			Start(life, waves);
			g = Ui.Play();
		}

		void Lose()
		{
			Run("tap Gameplay/Hud/WaveIndicators/Lane1");
			Run("tap Gameplay/Hud/WaveIndicators/Lane1");
			// At most 900 frames, stopping as soon as lives reach 0, then 3 seconds for the end
			// screens to open.
			for (int i = 0; i < 900 && g.life > 0; i++)
				Engine.Step();
			Engine.Run(3);
		}

		[Fact]
		public void J41_WinKeepsStarsGivesPackAndGoesBackToHub()
		{
			Play();
			Engine.Run(8);
			var shown = Run("show WinLevel");
			Assert.Contains("Header \"Victory!\"", shown);
			Assert.Contains("Star3", shown);
			Assert.Contains("Pack [pack_wood]", shown);
			Assert.Equal("wood", Get<PackManager>().GetPackItemBySlot(0).id);
			Assert.StartsWith("tapped", Run("tap " + WIN + "Continue"));
			Run("tap WinDoublePackPopup/window/Close");
			Run("tap RatingPopup/window/Later");
			Engine.Run(3);
			Assert.NotNull(Get<UI.Hub>());
			// After the reset the level is read again, so 3 stars show the win was saved.
			Engine.Reset();
			Assert.Equal(3, Start(20, 0).difficulties[0].stars);
		}

		[Fact]
		public void OverlayTapsKeepWinAndRatingOpenAndBackAnswersThem()
		{
			Play();
			Engine.Run(8);
			// Taps on the overlay keep the victory screen open; only back answers it, and the same
			// holds for the rating popup.
			Tap("WinLevel/background/overlay");
			Run("back");
			Tap("WinDoublePackPopup/window/Close", "RatingPopup/background/overlay");
			Run("back");
			Engine.Run(3);
			Assert.NotNull(Get<UI.Hub>());
		}

		[Fact]
		public void J42_LastChanceForHardGivesFiveLivesOnce()
		{
			Play(1, 2);
			Get<Wallet>().Add(Store.Resource.hard, 150, new Wallet.UpdateReason("test"));
			Lose();
			Tap(Commands.Find(CHANCE + "Buy").transform);
			Run("tap " + CHANCE + "Buy");
			Engine.Run(1);
			// Five lives for 100 of the 150 hard currency, leaving 50; the chance is marked used,
			// so the next loss goes straight to Defeat without the popup.
			Assert.Equal(5, g.life);
			Assert.Equal(50, Get<Wallet>().hard);
			Assert.True(g.data.result.lastChanceUsed);
			g.life = 0;
			Engine.Run(6);
			Assert.Null(Get<UI.WinChancePopup>());
			Assert.Contains("Header \"Defeat\"", Run("show " + WIN + "Header"));
		}

		[Fact]
		public void J42_RefusingTheLastChanceShowsTheFailScreen()
		{
			Play(1, 1);
			Lose();
			// Without the 150 hard currency the other test adds, Buy replies that it is not
			// interactable.
			Assert.StartsWith("not interactable", Run("tap " + CHANCE + "Buy"));
			Run("tap " + CHANCE + "Cancel");
			Engine.Run(6);
			Assert.Contains("Header \"Defeat\"", Run("show " + WIN + "Header"));
			Assert.Null(g.data.result.pack);
		}

		[Fact]
		public void J39_PauseStopsTimeResumeRestoresTheSpeed()
		{
			Play(20, 1);
			Run("tap Gameplay/Hud/speed/button");
			// The speed button toggles 1 and 2; pause sets the scale to 0 and resume brings back
			// 2.
			Assert.Equal(2, Time.timeScale);
			Run("tap Gameplay/Hud/Pause");
			Assert.Equal(Gameplay.GameplayState.PAUSE, g.state);
			Assert.Equal(0, Time.timeScale);
			Run("tap Pause/window/Resume");
			Assert.Equal(Gameplay.GameplayState.PLAY, g.state);
			Assert.Equal(2, Time.timeScale);
			Run("tap Gameplay/Hud/speed/button");
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void J39_RestartReplaysTheLevelAndSurrenderDropsTheMission()
		{
			Play(20, 1);
			Run("tap Gameplay/Hud/Pause");
			Run("tap Pause/window/Restart");
			Run("tap ConfirmPopup/window/Yes");
			Engine.Run(3);
			Assert.NotSame(g, Get<Gameplay>());
			g = Get<Gameplay>();
			// A mission started in the replayed level must be dropped by surrender, and time must
			// run at normal speed in the hub.
			Get<MissionManager>().StartMission(SceneList.missions[0]);
			Run("tap Gameplay/Hud/Pause");
			Run("tap Pause/window/Surrender");
			Run("tap ConfirmPopup/window/Yes");
			Engine.Run(3);
			Assert.NotNull(Get<UI.Hub>());
			Assert.Null(Get<MissionManager>().CurrentMission);
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void J43_MissionSetsLivesAndPaysItsRewardWithoutStars()
		{
			var level = Start(20, 0);
			var mission = SceneList.missions[0];
			mission.Properties.Parameters.UseMissionResources = true;
			mission.Properties.Parameters.MissionResources = 42;
			mission.Properties.Parameters.UseWaveAddStream = false;
			Get<MissionManager>().StartMission(mission);
			Get<Scenes>().Change("Gameplay");
			Engine.Run(1);
			g = Get<Gameplay>();
			// The mission sets one life and its 42 resources, and pays a 20x reward instead of
			// stars: 70 hard after the win, and no stars on the level's second difficulty.
			Assert.Equal(1, g.life);
			Assert.Equal(42, g.resources);
			Engine.Run(8);
			Assert.Contains("Header \"Mission complete!\"", Run("show " + WIN + "Header"));
			Assert.Contains("Value \"20x\"", Run("show " + WIN + "Reward"));
			Assert.Equal(70, Get<Wallet>().hard);
			Assert.Equal(0, level.difficulties[1].stars);
		}

		// level_1 Normal from the map, then as mission_1 plays it: lives, resources, waves, the first enemy's health
		string[] Hud(bool mission)
		{
			ChooseLevel(d => { });
			Get<GameData>().difficulty = Level.Difficulty.normal;
			if (mission)
				Get<MissionManager>().StartMission(SceneList.missions[0]);
			g = Ui.Play();
			var hud = new[] { Text("Gameplay/Hud/Lives"), Text("Gameplay/Hud/Resources/Counter"), Text("Gameplay/Hud/Waves") };
			Tap("Gameplay/Hud/WaveIndicators/Lane1", "Gameplay/Hud/WaveIndicators/Lane1");
			return new[] { hud[0], hud[1], hud[2], g.waveSpawner.GetComponentInChildren<Health>().maximum.ToString() };
		}

		[Fact]
		public void J43_MissionChangesResourcesWavesAndEnemiesOfTheLevel()
		{
			// Normal from the map gives 15 lives, 250 resources, 7 waves and a first enemy with 20
			// health; played as the mission it gives 1, 600, 9 and 24.
			Assert.Equal(new[] { "15", "250", "Waves <color=#8cf239>1</color>/7", "20" }, Hud(false));
			Engine.Reset();
			Assert.Equal(new[] { "1", "600", "Waves <color=#8cf239>1</color>/9", "24" }, Hud(true));
		}

		[Fact]
		public void WonPackWithAllSlotsTakenIsOpenedAtOnce()
		{
			Start(20, 0);
			var packs = Get<PackManager>();
			// Filling every pack slot leaves no room for the won pack, so the reward offers to
			// open it at once; opening it leaves the slot count unchanged.
			packs.Give(SceneList.packs[1], SceneList.PACK_SLOTS);
			Get<Scenes>().Change("Gameplay");
			Engine.Run(10);
			var shown = Run("show " + WIN + "Reward");
			Assert.Contains("SlotsFull", shown);
			Assert.Contains("OpenNow", shown);
			Run("tap " + WIN + "OpenPack");
			Assert.NotNull(Get<UI.PackPopup>());
			Assert.Equal(SceneList.PACK_SLOTS, packs.state.items.Count);
		}
	}
}
