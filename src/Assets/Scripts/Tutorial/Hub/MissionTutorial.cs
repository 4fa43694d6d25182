/*
 * Leads the player into a daily mission and starts it. Step 0 waits for the hub sections and the
 * map setup, then advances after 0.01 s. Step 1's trigger presses the mission widget button and
 * watches scene loads until a mission popup appears. That popup is stored for the later steps,
 * which spotlight it and its button. The button's trigger starts the mission and calls
 * Complete(true).
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class MissionTutorial : BaseHubTutorial {
		private UI.LevelSelect levelSelect;
		private UI.DailyMission dailyMission;
		private UI.MissionPopup missionPopup;

		public MissionTutorial () {

		}

		void  Step_mission_0() {
			this.dailyMission = hub.dailyMission;
			hub.WhenAllSectionLoaded(OnAllSectionLoaded);
		}

		void OnAllSectionLoaded() {
			levelSelect = hub.GetSectionByIndex((int)Section.LevelSelect) as UI.LevelSelect;
			var map = levelSelect.GetCurrentMap();
			if (map.setupDone) {
				OnSetupComplete();
			}
			else {
				map.onSetupComplete.AddListener(OnSetupComplete);
			}
		}

		void OnSetupComplete() {
			levelSelect.GetCurrentMap().onSetupComplete.RemoveListener(OnSetupComplete);
			Delay.DelayCallTo(Next, 0.01f, scene.transform);
		}

		void Step_mission_1() {
			scene.Spotlight2D(dailyMission.transform, 1f, 0.8f);
			scene.SetTrigger(scene.trigger_wide, OnMissionOpen, dailyMission.transform);
		}

		void OnMissionOpen() {
			dailyMission.button.onClick.Invoke();
			scenes.onSceneLoaded.AddListener(OnSceneLoaded);
		}

		void OnSceneLoaded(SceneResult result) {
			// Scenes of other kinds are skipped. The listener stays attached until a mission popup
			// loads.
			if (!(result.controller is UI.MissionPopup)) return;
			scenes.onSceneLoaded.RemoveListener(OnSceneLoaded);
			missionPopup = result.controller as UI.MissionPopup;
			Next();
		}

		void Step_mission_2() {
			scene.spot.DarkenCenter(false);
			scene.Spotlight2D(missionPopup.transform, 0.6f, 0.8f);
		}

		void Step_mission_3() {
			scene.spot.ClearCenter();
			scene.Spotlight2D(missionPopup.button.transform, 0.6f, 0.8f);
			Delay.DelayCallTo(() => {
				scene.HideSpotlight();
			}, 1f, scene.transform);
			scene.SetTrigger(scene.trigger_wide, OnMissionStart, missionPopup.button.transform);
		}

		void OnMissionStart() {
			missionPopup.StartMission();
			Complete(true);
		}

	}
}
