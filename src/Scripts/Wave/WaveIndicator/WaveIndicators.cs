/*
 * Injects itself on Start and subscribes to the wave spawner: onWaveReady builds one indicator per
 * lane found in the wave, and onWaveStart hides and forgets them all. Each indicator's button
 * calls its Click, and its onConfirm calls the wave early, passing that indicator's transform to
 * the spawner.
 */
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	// Shows a WaveIndicator at each lane entry of the coming wave; confirming one calls the wave
	public class WaveIndicators : MonoBehaviour
	{
		public WaveIndicator template;

		[ReadOnly]
		public List<WaveIndicator> indicators = new List<WaveIndicator>();

		[Inject(false)]
		Gameplay gameplay;

		void Start()
		{
			Injector.Inject(this);
			gameplay.waveSpawner.onWaveReady.AddListener(OnWaveReady);
			gameplay.waveSpawner.onWaveStart.AddListener(OnWaveStart);
		}

		void OnWaveReady(Wave wave)
		{
			foreach (WaveInput input in GetInputs(wave))
			{
				WaveIndicator indicator = Instantiate(template);
				indicator.name = input.lane.name;
				indicator.transform.SetParent(transform, false);
				indicator.waveIndex = gameplay.waveSpawner.waveIndex;
				indicator.wave = wave;
				indicator.Init(input);
				indicator.GetComponent<Button>().onClick.AddListener(indicator.Click);
				indicator.onConfirm.AddListener(OnConfirm);

				WaveEnemies enemies = indicator.GetComponentInChildren<WaveEnemies>();
				if (enemies != null)
				{
					enemies.Init(input);
				}
				indicators.Add(indicator);
			}
		}

		void OnConfirm(WaveIndicator indicator)
		{
			gameplay.waveSpawner.CallEarly(indicator.transform);
		}

		void OnWaveStart(Wave wave)
		{
			foreach (WaveIndicator indicator in indicators)
			{
				indicator.Hide();
			}
			indicators.Clear();
		}

		/// <summary>
		/// Groups the wave's spawns by lane: spawns whose lane is not found are skipped, spawns on
		/// the same lane share one WaveInput, and units without an Enemy are not counted. Types
		/// keep first-seen order. Two spawns on lane A with units [X, X] and [X, Y] give one input
		/// with X=3 and Y=1.
		/// </summary>
		List<WaveInput> GetInputs(Wave wave)
		{
			List<WaveInput> inputs = new List<WaveInput>();
			foreach (WaveSpawn spawn in wave.spawns)
			{
				Lane lane = Lane.GetLane(spawn.lane);
				if (lane == null)
				{
					continue;
				}

				WaveInput input = inputs.Find(i => i.lane == lane);
				if (input == null)
				{
					input = new WaveInput();
					input.wave = wave;
					input.lane = lane;
					inputs.Add(input);
				}
				input.spawns.Add(spawn);

				foreach (LaneFollower unit in spawn.units)
				{
					Enemy enemy = unit.GetComponent<Enemy>();
					if (enemy == null)
					{
						continue;
					}
					if (!input.enemyTypes.Contains(enemy.type))
					{
						input.enemyTypes.Add(enemy.type);
						input.enemyCounts[enemy.type] = 0;
					}
					input.enemyCounts[enemy.type]++;
				}
			}
			return inputs;
		}
	}
}
