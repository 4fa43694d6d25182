/*
 * Shows the current and total wave count with a localized title, refreshing whenever the injected
 * gameplay's wave spawner reports a wave start.
 */
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class WaveCounter : MonoBehaviour
	{
		public Text text;
		public string locale = "hud_waves";
		[Tooltip("Will use counter text value when empty, refer to 'system.string.format' on MSDN. IE: '{0}<color=#8cf239>/{1}</color>'")]
		string counterFormat = "{2} <color=#8cf239>{0}</color>/{1}";

		[Inject(false)]
		Gameplay gameplay;

		string title;
		int totalWaves;

		void Start()
		{
			Injector.Inject(this);

			title = Localization.Localize(locale);
			gameplay.waveSpawner.onWaveStart.AddListener(OnWaveStart);
			totalWaves = gameplay.waveSpawner.stream.waves.Length;

			SetCounter(0, totalWaves);
		}

		void OnWaveStart(Wave wave)
		{
			SetCounter(gameplay.waveSpawner.waveIndex, totalWaves);
		}

		void SetCounter(int current, int total)
		{
			// The arguments fill {0} with current, {1} with total and {2} with title; current is
			// raised to at least 1, so 0 before the first wave shows as 1/total.
			text.text = string.Format(counterFormat, Mathf.Max(current, 1), total, title);
		}
	}
}
