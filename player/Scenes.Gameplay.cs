/*
 * Registers the builders for the gameplay scene and the two level scenes, creates the enemy types
 * and prefabs, and fills each level difficulty's wave stream with generated waves. Enemies must
 * run first, because the waves reuse its prefabs and its line formation. BuildLevel lays out lanes
 * named "Lane1", "Lane2"… as chains of nodes, plus tower foundations; spawns refer to lanes by
 * those names. BuildGameplay builds the wave spawner, camera, HUD and end screen under one
 * Gameplay root.
 */
using System.Collections.Generic;
using App;
using I2.Loc;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public const string GAMEPLAY = "Gameplay";

		/// <summary>
		/// Each inner array is one lane's nodes in walking order. Level 2's two lanes mirror each
		/// other on x and meet at (0,0,-10).
		/// </summary>
		static readonly Vector3[][] level1Lanes =
		{
			new[] { new Vector3(-8, 0, 8), new Vector3(-8, 0, 0), new Vector3(8, 0, 0), new Vector3(8, 0, -8) },
		};
		static readonly Vector3[][] level2Lanes =
		{
			new[] { new Vector3(-10, 0, 8), new Vector3(-4, 0, 8), new Vector3(-4, 0, -6), new Vector3(0, 0, -10) },
			new[] { new Vector3(10, 0, 8), new Vector3(4, 0, 8), new Vector3(4, 0, -6), new Vector3(0, 0, -10) },
		};
		/// <summary>
		/// One TowerFoundation is placed at each position.
		/// </summary>
		static readonly Vector3[] level1Foundations = { new Vector3(-5, 0, 3), new Vector3(0, 0, 3), new Vector3(0, 0, -3), new Vector3(5, 0, -3) };
		static readonly Vector3[] level2Foundations = { new Vector3(-7, 0, 4), new Vector3(-1, 0, 4), new Vector3(1, 0, -2), new Vector3(7, 0, 4), new Vector3(-2, 0, -8), new Vector3(2, 0, -8) };

		public static EnemyType candy, gummy;
		static LaneFollower candyPrefab, gummyPrefab;
		static ResourcePickup pickupPrefab;
		/// <summary>
		/// The single Line formation shared by every spawn.
		/// </summary>
		static WaveFormation line;

		// The levels' scenes, and waves in the slots their streams leave (the training level plays the first level's scene)
		static void RegisterGameplay()
		{
			// Runs before FillWaves, because Spawn reads candyPrefab, gummyPrefab and line.
			Enemies();
			Add(GAMEPLAY, BuildGameplay);
			Add(levels[0].scene, () => BuildLevel(levels[0].scene, level1Lanes, level1Foundations));
			Add(levels[1].scene, () => BuildLevel(levels[1].scene, level2Lanes, level2Foundations));
			// Set before the loop so the training level takes the first level's lane count.
			trainingLevel.scene = levels[0].scene;
			foreach (var level in new[] { trainingLevel, levels[0], levels[1] })
			{
				for (int d = 0; d < level.difficulties.Count; d++)
				{
					var parameters = level.difficulties[d];
					// A missing stream gets 4 + d empty slots: difficulty 2 gives 6 waves, named
					// "<id>_waves_2".
					if (parameters.waves == null)
					{
						parameters.waves = Engine.LoadAsset(new WaveStream { name = level.id + "_waves_" + d, waves = new Wave[4 + d] });
					}
					// Only the second level's scene uses two lanes; every other scene uses one.
					FillWaves(parameters.waves, level.scene == levels[1].scene ? level2Lanes.Length : level1Lanes.Length, d);
				}
			}
			// Mission 0's added stream is filled for one lane at difficulty 2.
			FillWaves(missions[0].Properties.Parameters.WaveAdd_StreamToAdd, level1Lanes.Length, 2);
		}

		static void Enemies()
		{
			pickupPrefab = Engine.AddPrefab<ResourcePickup>("Pickup");
			candy = EnemyAsset("enemy_candy");
			gummy = EnemyAsset("enemy_gummy");
			candyPrefab = EnemyPrefab(candy, 2f, 20, 10);
			gummyPrefab = EnemyPrefab(gummy, 1.2f, 60, 25);
			line = Engine.LoadAsset(new WaveFormation { type = WaveFormation.WaveFormationType.Line, distance = 1f, name = "Line" });
		}

		// Wave i: candies in line on each lane, then gummies 3 s later from the second wave on
		static void FillWaves(WaveStream stream, int lanes, int difficulty)
		{
			// Only null slots are generated, so waves already set are kept. For example,
			// difficulty 1, wave 2 gives each lane 5 candies at time 0 and 2 gummies at 3 s.
			for (int i = 0; i < stream.waves.Length; i++)
			{
				if (stream.waves[i] != null)
				{
					continue;
				}
				var spawns = new List<WaveSpawn>();
				for (int lane = 0; lane < lanes; lane++)
				{
					// Candy count is 2 + i + difficulty, so wave 0 at difficulty 0 has 2 candies.
					spawns.Add(Spawn(0, lane, candyPrefab, 2 + i + difficulty));
					if (i > 0)
					{
						spawns.Add(Spawn(3, lane, gummyPrefab, i));
					}
				}
				stream.waves[i] = new Wave { spawns = spawns.ToArray() };
			}
		}

		/// <summary>
		/// Repeats the same prefab count times. Lane index 0 becomes "Lane1", matching the lane
		/// names BuildLevel creates.
		/// </summary>
		static WaveSpawn Spawn(float time, int lane, LaneFollower unit, int count)
		{
			var units = new LaneFollower[count];
			for (int i = 0; i < count; i++)
			{
				units[i] = unit;
			}
			return new WaveSpawn { time = time, lane = "Lane" + (lane + 1), formation = line, units = units };
		}

		static EnemyType EnemyAsset(string id)
		{
			// The id doubles as the asset name and the icon sprite's name.
			return Engine.LoadAsset(new EnemyType { id = id, name = id, icon = new Sprite { name = id } });
		}

		/// <summary>
		/// Candies are fast and weak (speed 2, health 20, drop 10); gummies are slow and tough
		/// (1.2, 60, 25). type.prefab is pointed back at the new prefab.
		/// </summary>
		static LaneFollower EnemyPrefab(EnemyType type, float speed, float health, int drop)
		{
			var prefab = Engine.AddPrefab<LaneFollower>(type.id, f =>
			{
				f.movementSpeed = new Stat(speed);
				f.gameObject.AddComponent<Enemy>().type = type;
				f.gameObject.AddComponent<Health>().health = new Stat(health);
				f.gameObject.AddComponent<Target>();
				f.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
				var dropper = f.gameObject.AddComponent<ResourceDropper>();
				dropper.amount = new Stat(drop);
				dropper.pickupPrefab = pickupPrefab;
			});
			type.prefab = prefab.transform;
			return prefab;
		}

		static T Child<T>(string name, Transform parent) where T : Component
		{
			var go = new GameObject(name);
			// false keeps the new object's local transform relative to the parent instead of
			// preserving world position.
			go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		static void BuildLevel(string name, Vector3[][] lanes, Vector3[] foundations)
		{
			Engine.AddRoot<SceneController>(name, level =>
			{
				for (int l = 0; l < lanes.Length; l++)
				{
					// The first node becomes the lane's input, and each later node is linked from
					// the previous one's next; the last node's next stays unset.
					var lane = Child<Lane>("Lane" + (l + 1), level.transform);
					LaneNode previous = null;
					for (int n = 0; n < lanes[l].Length; n++)
					{
						var node = Child<LaneNode>("Node" + (n + 1), lane.transform);
						node.transform.position = lanes[l][n];
						if (previous == null)
						{
							lane.input = node;
						}
						else
						{
							previous.next = node;
						}
						previous = node;
					}
				}
				for (int f = 0; f < foundations.Length; f++)
				{
					var foundation = Child<TowerFoundation>("TowerFoundation" + (f + 1), level.transform);
					foundation.transform.position = foundations[f];
				}
				BuildLevelWorld(level.transform, lanes);
				AddScreenshot(level.transform);
			});
		}

		static void BuildGameplay()
		{
			Engine.AddRoot<Gameplay>(GAMEPLAY, g =>
			{
				g.gameObject.AddComponent<GameplaySpeed>();
				g.waveSpawner = Child<WaveSpawner>("WaveSpawner", g.transform);
				var camera = Child<Camera>("Camera", g.transform);
				// The camera sits 20 up and 16 back, pitched 50° down toward the origin.
				camera.transform.position = new Vector3(0, 20, -16);
				camera.transform.rotation = Quaternion.Euler(50, 0, 0);
				g.hud = BuildHud(g.transform);
				BuildEnd(g);
			});
		}

		static Hud BuildHud(Transform parent)
		{
			var hud = Child<Canvas>("Hud", parent).gameObject.AddComponent<Hud>();
			// The HUD starts inactive.
			hud.gameObject.SetActive(false);
			hud.resources = Child<HudResources>("Resources", hud.transform);
			hud.resources.resources = Counter("Counter", hud.resources.transform);
			hud.lives = Counter("Lives", hud.transform);
			var waves = Child<Text>("Waves", hud.transform);
			waves.gameObject.AddComponent<WaveCounter>().text = waves;
			hud.waveIndicators = Child<WaveIndicators>("WaveIndicators", hud.transform);
			hud.waveIndicators.template = WaveIndicatorPrefab();
			hud.callout = Child<CanvasGroup>("Callout", hud.transform).gameObject.AddComponent<TextCallout>();
			hud.callout.gameObject.AddComponent<RectTransform>();
			hud.callout.gameObject.AddComponent<Outline>();
			hud.callout.text = Child<Text>("Text", hud.callout.transform).gameObject.AddComponent<Localize>();
			hud.vignette = Child<Image>("Vignette", hud.transform);
			BuildTowerHud(hud);
			Engine.Fill(hud.resources);
			return Engine.Fill(hud);
		}

		/// <summary>
		/// A Text object with a BaseCounter pointing at that same Text.
		/// </summary>
		static BaseCounter Counter(string name, Transform parent)
		{
			var text = Child<Text>(name, parent);
			var counter = text.gameObject.AddComponent<BaseCounter>();
			counter.counter = text;
			return counter;
		}

		static WaveIndicator WaveIndicatorPrefab()
		{
			return Engine.AddPrefab<WaveIndicator>("WaveIndicator", i =>
			{
				i.icon = i.gameObject.AddComponent<Image>();
				i.gameObject.AddComponent<Button>();
				i.follow = i.GetComponent<FollowObject>();
				i.follow.offsetPadding = new RectOffset(0, 0, 0, 0);
				i.gauge = Child<CircularGauge>("Gauge", i.transform);
				i.gauge.bar = Child<Image>("Bar", i.gauge.transform);
				var enemies = Child<WaveEnemies>("Enemies", i.transform);
				enemies.template = Child<RectTransform>("Enemy", enemies.transform);
				Child<Image>("Icon", enemies.template);
			});
		}
	}
}
