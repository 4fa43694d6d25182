using App;
using LorvaTor;
using UI;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class TowerTests : EngineTest
	{
		const string MENU = "Gameplay/Hud/TowerMenu/CircleMenu", SPOT1 = "level_1/TowerFoundation1";
		Gameplay g;

		static string Run(string command) { return Commands.Run(command); }

		void Play(int resources = 300)
		{
			ChooseLevel(d => d.resources = resources);
			var loadout = Get<Loadout>();
			for (int i = 0; i < 3; i++)
				loadout.towers.Set(i, SceneList.towers.list[i]);
			loadout.heroes.Set(0, SceneList.heroes.list[0]);
			g = Ui.Play();
		}

		/// <summary>
		/// The first tap on the lane indicator previews the wave and the second calls it.
		/// </summary>
		void CallWave()
		{
			Run("tap Gameplay/Hud/WaveIndicators/Lane1");
			Run("tap Gameplay/Hud/WaveIndicators/Lane1");
		}

		/// <summary>
		/// The first archer tap shows a preview and the second builds.
		/// </summary>
		Tower Build(string spot = SPOT1)
		{
			Run("tap " + spot);
			Run("tap " + MENU + "/archer");
			Run("tap " + MENU + "/archer");
			return Get<Tower>();
		}

		/// <summary>
		/// The preview costs nothing; confirming takes 70, so 300 becomes 230.
		/// </summary>
		[Fact]
		public void BuildTowerFromCircleMenuPaidFromResources()
		{
			Play();
			Assert.Equal("tapped " + SPOT1, Run("tap " + SPOT1));
			Assert.Contains("cannon (button, disabled)", Run("show " + MENU));
			Run("tap " + MENU + "/archer");
			var preview = g.foundations[0];
			Assert.True(preview.isPreview);
			Assert.Equal(300, g.resources);
			Assert.Contains("Value \"5\"", Run("show Gameplay/Hud/UnitInfo"));
			Run("tap " + MENU + "/archer");
			Assert.False(preview.isPreview);
			Assert.Equal(230, g.resources);
			Assert.True(preview.tower.targetManager.enabled);
		}

		/// <summary>
		/// 50 can't pay for the archer; 100 can. Touching the ground drops the preview and keeps
		/// the money.
		/// </summary>
		[Fact]
		public void UnaffordableTowerIsRefusedAndGroundTouchCancelsPreview()
		{
			Play(50);
			Run("tap " + SPOT1);
			Run("tap " + MENU + "/archer");
			Assert.Contains("Not enough resources!", Run("show Gameplay/Hud/Callout"));
			Assert.Null(g.foundations[0].tower);
			g.resources = 100;
			Run("tap " + MENU + "/archer");
			Assert.True(g.foundations[0].isPreview);
			Run("tap level_1/Ground/Spot1");
			Engine.Run(1);
			Assert.Null(g.foundations[0].tower);
			Assert.Equal(100, g.resources);
		}

		[Fact]
		public void TowerShootsEnemiesAndKillsDropResources()
		{
			Play();
			Build();
			CallWave();
			// Waits up to 300 steps for the first hit's effect to exist.
			for (int i = 0; i < 300 && Get<HealthChangerOverTime>() == null; i++)
				Engine.Step();
			Assert.Equal(-6, Get<HealthChangerOverTime>().amount);
			Engine.Run(8);
			Assert.True(g.data.result.killCount > 0);
			Assert.True(g.data.result.unitKills[SceneList.towers.list[0]] > 0);
			var before = g.resources;
			Run("tap Pickup(Clone)");
			Assert.True(g.resources > before);
		}

		/// <summary>
		/// With candies from both lanes equally near the end, the tower must hold its target until
		/// that target is gone.
		/// </summary>
		[Fact]
		public void TowerKeepsItsTargetWhenACandyOfTheOtherLaneIsAsNearTheEnd()
		{
			ChooseLevel(d => d.resources = 300);
			Get<GameData>().level = SceneList.levels[1];
			Get<Loadout>().towers.Set(0, SceneList.towers.list[0]);
			Get<Loadout>().heroes.Set(0, null);
			g = Ui.Play();
			var manager = Build("level_2/TowerFoundation5").targetManager;
			CallWave();
			Target target = null;
			for (int i = 0; i < 300 && target == null; i++)
			{
				Engine.Step();
				target = manager.GetTarget();
			}
			for (int i = 0; i < 300 && target != null; i++)
			{
				Assert.Same(target, manager.GetTarget());
				Engine.Step();
			}
			Assert.True(target == null);
		}

		/// <summary>
		/// The error count catches exceptions thrown by tapping a pickup in the frame it is
		/// spawned.
		/// </summary>
		[Fact]
		public void PickupTappedTheFrameItDropsIsCollected()
		{
			Play();
			CallWave();
			var errors = Engine.errors;
			var before = g.resources;
			Get<ResourceDropper>().GetComponent<Health>().Die();
			Run("tap Pickup(Clone)");
			Assert.True(g.resources > before);
			Assert.Equal(errors, Engine.errors);
		}

		/// <summary>
		/// An upgrade tap previews +2 and raises the info panel; a sell tap switches the preview
		/// and lowers it by 30. Two upgrade taps cost 60 (230 to 170) and damage goes from 5 to 7.
		/// Selling refunds 78, which is 60% of the 130 paid.
		/// </summary>
		[Fact]
		public void UpgradeThenSellRefundsPartOfWhatWasPaid()
		{
			Play();
			var tower = Build();
			Run("tap " + SPOT1);
			Run("tap " + MENU + "/upgrade");
			Assert.Contains("Preview \"+2\"", Run("show Gameplay/Hud/UnitInfo"));
			var info = (RectTransform)g.hud.unitInfo.transform;
			var raised = info.anchoredPosition.y;
			Run("tap " + MENU + "/sell");
			Assert.Equal(raised - 30, info.anchoredPosition.y, 3);
			Run("tap " + MENU + "/upgrade");
			Run("tap " + MENU + "/upgrade");
			Assert.Equal(1, tower.level);
			Assert.Equal(7, ((ArcherCannonAbility)tower.attack).damage.value);
			Assert.Equal(170, g.resources);
			Assert.Contains("[rank_2]", Run("show Gameplay/Hud/Interactivity"));
			Run("tap " + SPOT1);
			// At this level the menu no longer offers an upgrade.
			Assert.DoesNotContain("upgrade", Run("show " + MENU));
			Run("tap " + MENU + "/sell");
			Run("tap " + MENU + "/sell");
			Assert.Null(g.foundations[0].tower);
			Assert.Equal(170 + 78, g.resources);
		}

		/// <summary>
		/// The hero starts at its spawn. A ground tap makes the post the teleport target and counts
		/// one teleport. While stunned, an enemy stops following its lane.
		/// </summary>
		[Fact]
		public void HeroTeleportsThenStunsAndBurnsEnemies()
		{
			Play();
			var hero = g.heroes[0];
			Assert.Equal(new Vector3(8, 0, -8), hero.transform.position);
			Run("tap level_1/knight(Clone)/Model");
			Assert.Contains("Tap the ground", Run("show Gameplay/Hud/HeroMenu"));
			Run("tap level_1/Ground/Spot2");
			Assert.Equal(new Vector3(-8, 0, 0), hero.post);
			Assert.Equal(1, g.data.result.teleport);
			CallWave();
			bool stunned = false;
			for (int i = 0; i < 300 && !stunned; i++)
			{
				Engine.Step();
				var stun = Get<StunEffect>();
				stunned = stun != null && !stun.GetComponent<LaneFollower>().enabled;
			}
			Assert.True(stunned);
			Engine.Run(6);
			Assert.True(g.data.result.unitKills[SceneList.heroes.list[0]] > 0);
			// After fighting, the hero is back within its guard radius of the post, with 1 unit of
			// slack.
			Assert.True(Vector3.Distance(hero.transform.position, hero.post) <= hero.guardRadius + 1);
		}

		/// <summary>
		/// Moved to Spot1, the hero meets enemies as they spawn; no errors may be logged.
		/// </summary>
		[Fact]
		public void HeroAtTheLaneEntryTargetsEnemiesSpawnedInItsRange()
		{
			Play();
			Run("tap level_1/knight(Clone)/Model");
			Run("tap level_1/Ground/Spot1");
			var errors = Engine.errors;
			CallWave();
			Engine.Run(10);
			Assert.Equal(errors, Engine.errors);
			Assert.True(g.data.result.unitKills[SceneList.heroes.list[0]] > 0);
		}

		[Fact]
		public void BeamTowerBurnsEachCandyOfTheFirstLine()
		{
			ChooseLevel(d => d.resources = 300);
			// The beam has to be in the workshop before it can be built.
			Get<Workshop>().AddItem(SceneList.towers.list[2], 1);
			Get<Loadout>().towers.Set(0, SceneList.towers.list[2]);
			Get<Loadout>().heroes.Set(0, null);
			g = Ui.Play();
			Run("tap " + SPOT1);
			Run("tap " + MENU + "/beam");
			Run("tap " + MENU + "/beam");
			CallWave();
			Engine.Run(8);
			var candies = g.waveSpawner.gameObject.GetComponentsInChildren<Health>();
			// Two candies are still alive, each burned below 15 health.
			Assert.Equal(2, candies.Length);
			Assert.All(candies, candy => Assert.True(candy.health.value < 15));
		}

		[Fact]
		public void PinchZoomsAndDragPansWithinTheLevel()
		{
			Play();
			var zoom = g.gameCamera.GetComponent<CameraZoom>();
			var move = g.gameCamera.GetComponent<CameraMovement>();
			var start = zoom.zoom;
			// A pinch of 1.5 adds 0.5 to the zoom; a pinch of 9 clamps to the maximum.
			Run("pinch 1.5");
			Assert.Equal(start + 0.5f, zoom.zoom, 3);
			Run("pinch 9");
			Assert.Equal(zoom.maximum, zoom.zoom);
			var x = move.position.x;
			Run("drag 200 0");
			Assert.True(move.position.x > x);
			// A second drag past the edge must not move the camera any further.
			Run("drag 99999 0");
			var edge = move.position.x;
			Run("drag 99999 0");
			Assert.Equal(edge, move.position.x, 3);
			Assert.InRange(edge, -12, 12);
			var far = g.foundations[0].transform;
			Assert.True(g.gameCamera.cam.IsNearEdges(far.position, new Vector2(.15f, .17f)));
			// Tapping a foundation near the screen edge pans the camera back toward it.
			Run("tap " + SPOT1);
			Assert.True(move.position.x < edge);
		}
	}
}
