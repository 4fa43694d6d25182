/*
 * Drives levels the way a player does. Hub boots the hub scene, and Play taps a level and then the
 * loadout's Play. The tests then tap the first lane's wave indicator to call waves, and run the
 * engine clock to watch enemies walk, lives drop and bonuses pay. Enemies finds the live walkers
 * as LaneFollower children of the wave spawner. The last test builds a tower and a unit by hand,
 * outside any scene, to check armour, healing and targeting.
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
	public class GameplayTests : EngineTest
	{
		const string WAVE = "Gameplay/Hud/WaveIndicators/Lane1";

		static void Hub()
		{
			Player.Game.Start(UI.Hub.SCENE);
			WaitForTime();
			Engine.Run(1);
		}

		// as the player does: a level from the Hub's map, then the Loadout's Play
		static Gameplay Play(string from = "Hub/Pages/Sections/levels/Section/Levels/Level1")
		{
			// Both taps go through one call, and two seconds of play let the gameplay scene load
			// before its controller is fetched.
			Tap(from, "Loadout/window/Play");
			Engine.Run(2);
			return Get<Gameplay>();
		}

		static LaneFollower[] Enemies(Gameplay gameplay)
		{
			return gameplay.waveSpawner.gameObject.GetComponentsInChildren<LaneFollower>();
		}

		[Fact]
		public void J33_WavesWalkTheLaneInFormationAndEnemiesAtItsEndCostLives()
		{
			Hub();
			// The error count so far is kept so the end can check that the level ran without
			// logging any more.
			var errors = Engine.errors;
			var gameplay = Play();
			Assert.Equal("Waves <color=#8cf239>1</color>/5", Text("Gameplay/Hud/Waves"));
			Assert.Equal("enemy_candy", Commands.Find(WAVE + "/Enemies").transform.GetComponentInChildren<Image>().sprite.name);
			Engine.Run(5);
			Assert.Empty(Enemies(gameplay));
			// Tapping the indicator twice calls the first wave; the five seconds of play before it
			// spawned nobody.
			Tap(WAVE, WAVE);
			var enemies = Enemies(gameplay);
			Assert.Equal(2, enemies.Length);
			// The two enemies walk one unit apart, about 30 units from the lane's end.
			Assert.Equal(1f, Vector3.Distance(enemies[0].transform.position, enemies[1].transform.position), 3);
			Assert.InRange(enemies[0].distanceToEnd, 29.5f, 30.5f);

			// Nineteen more seconds let an enemy reach the end, which costs a life and leaves 19,
			// and the wave counter moves on to 2.
			Engine.Run(19);
			Assert.Equal(19, gameplay.life);
			Assert.Equal("19", Text("Gameplay/Hud/Lives"));
			Assert.Equal("Waves <color=#8cf239>2</color>/5", Text("Gameplay/Hud/Waves"));
			Assert.Equal(1, gameplay.data.result.killCount);
			Assert.Equal(errors, Engine.errors);
		}

		[Fact]
		public void J34_CallingTheNextWaveEarlyPaysWhatIsLeftOfItsBonus()
		{
			Hub();
			var gameplay = Play();
			var resources = gameplay.resources;
			// Calling the first wave pays no bonus.
			Tap(WAVE, WAVE);
			Assert.Equal(resources, gameplay.resources);
			Engine.Run(2);
			Tap(WAVE);
			// The bonus is read between the two taps, so the resources and their counter must grow
			// by exactly that value.
			var bonus = gameplay.waveSpawner.GetCurrentBonus();
			Tap(WAVE);
			Assert.InRange(bonus, 1, 19);
			Assert.Equal(resources + bonus, gameplay.resources);
			Assert.Equal((resources + bonus).ToString(), Text("Gameplay/Hud/Resources/Counter"));
			Assert.Equal(1, gameplay.data.result.wavesCalledEarly);
			Assert.Equal(2, gameplay.waveSpawner.waveIndex);
		}

		[Fact]
		public void AMissionsLivesWavesAndEnemyModifiersHoldInItsLevel()
		{
			Hub();
			// The mission's parameters are changed in memory before its popup is tapped, so the
			// level starts with them.
			var parameters = SceneList.missions[0].Properties.Parameters;
			parameters.UseHpModifier = true;
			parameters.Enemy_HpModifier = new StatModifier(10);
			parameters.UseWaveAddStream = true;
			parameters.WaveAdd_StreamToAdd = SceneList.levels[0].difficulties[0].waves;
			Tap("Hub/DailyMission");
			var gameplay = Play("MissionPopup/window/Start");
			Assert.Equal(1, gameplay.life);
			// The wave total adds the stream's waves to the mission's own.
			Assert.Equal(7 + 5, gameplay.data.result.wavesTotal);

			Tap(WAVE, WAVE);
			// The hp modifier of 10 shows as a maximum of 30 on the first enemy.
			Assert.Equal(30, Enemies(gameplay)[0].GetComponent<Health>().maximum);
			// With a single life, twenty seconds of play let an enemy through and leave 0.
			Engine.Run(20);
			Assert.Equal(0, gameplay.life);
		}

		[Fact]
		public void ArmourOnlyLessensDamageHealingStopsAtTheMaximumAndUntargetableUnitsAreNotTargeted()
		{
			var tower = new GameObject("tower").AddComponent<TargetManager>();
			tower.gameObject.AddComponent<SphereCollider>();
			var unit = new GameObject("unit").AddComponent<Health>();
			unit.armor = new App.Stat(5);
			unit.gameObject.AddComponent<SphereCollider>();
			var target = unit.gameObject.AddComponent<Target>();
			target.targetable = false;
			// A short run lets the components start before the damage and targeting calls.
			Engine.Run(0.1f);

			// Armour 5 absorbs all of a 3-point hit, so Damage returns false; an 8-point hit loses
			// 5 to armour and drops Value by 3 to 17.
			Assert.False(unit.Damage(3, null));
			Assert.True(unit.Damage(8, null));
			Assert.Equal(17, unit.Value);
			// Healing 10 from 17 stops at the maximum, so Progress is exactly 1.
			Assert.True(unit.Heal(10, null));
			Assert.Equal(1, unit.Progress);
			// An untargetable unit is skipped, and turning the flag back on makes it the tower's
			// target at once.
			Assert.Null(tower.GetTarget());
			target.targetable = true;
			Assert.Same(target, tower.GetTarget());
		}
	}
}
