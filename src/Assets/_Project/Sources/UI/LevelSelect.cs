/*
 * Wires the level map's events. Selecting a locked level plays an error feedback on its button,
 * while an open level is stored in gameData and the loadout scene is pushed. Added stars and setup
 * completion raise onStarSet with the map's displayed star count. The map is set up only when
 * Hub.main exists, and only after every Hub section has loaded.
 */
using UnityEngine;
using UnityEngine.Events;
using App;
using LorvaTor;

namespace UI
{
	// The Hub section with the level map
	public class LevelSelect : HubSection
	{
		public class StarEvent : UnityEvent<int>
		{
		}

		[Header ("Level Select")]
		public LevelSelectMap map;

		[ReadOnly]
		public bool starSet;

		public StarEvent onStarSet = new StarEvent ();

		protected override void Start ()
		{
			base.Start ();

			map.onLevelSelect.AddListener (OnLevelSelect);
			map.onAddStar.AddListener (OnStarsChange);
			map.onSetupComplete.AddListener (OnStarsChange);

			if (Hub.main != null)
				Hub.main.WhenAllSectionLoaded (map.Setup);
		}

		public LevelSelectMap GetCurrentMap ()
		{
			return map;
		}

		public int GetTotalStars ()
		{
			return map.GetTotalStars ();
		}

		public int GetCurrentStars ()
		{
			return map.totalDisplayedStars;
		}

		private void OnStarsChange ()
		{
			starSet = true;
			onStarSet.Invoke (GetCurrentStars ());
		}

		private void OnLevelSelect (Level level)
		{
			// Finds the map entry of the selected level so its button's lock state decides what
			// happens.
			var button = System.Array.Find (map.levels, item => item.level == level).levelButton;
			if (button.currentLock) {
				Animations.feedback.Error (button.transform);
				return;
			}
			gameData.level = level;
			scenes.Push (LoadoutScene.SCENE);
		}
	}
}
