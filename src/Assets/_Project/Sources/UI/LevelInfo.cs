/*
 * Fills the level details panel. SetLevel sets the localized title from the level id, and
 * UpdateInfos writes the preview and four labelled stats from a difficulty's parameters or a
 * mission's.
 */
using UnityEngine;
using LorvaTor.Injection;
using UnityEngine.UI;
using App;
using I2.Loc;

namespace UI
{
	public class LevelInfo : MonoBehaviour
	{
		public Localize title;
		public Image preview;
		public LevelStat lives;
		public LevelStat resource;
		public LevelStat waves;
		public LevelStat maxLevel;

		[Inject(false)]
		private Localization localization;
		[Inject(false)]
		private GameData gameData;

		private void Start ()
		{
			Injector.Inject (this);
		}

		public void SetLevel (Level level)
		{
			title.SetTerm (level.id);
		}

		public void UpdateInfos (DifficultyParameters parameters)
		{
			// Injects on demand when UpdateInfos runs before Start has injected.
			if (localization == null)
				Injector.Inject (this);
			
			preview.sprite = parameters.previewImg;
			lives.Set (Localization.Localize ("loadout_lives"), parameters.life);
			resource.Set (Localization.Localize ("loadout_resources"), parameters.resources);
			waves.Set (Localization.Localize ("loadout_waves"), parameters.WavesCount ());
			// Shows maxTowerLevel plus one, so a stored 2 reads as 3.
			maxLevel.Set (Localization.Localize ("loadout_max"), parameters.maxTowerLevel + 1);
		}

		public void UpdateInfos (MissionAsset mission)
		{
			UpdateInfos (mission.GetDifficultyParams ());
		}
	}
}
