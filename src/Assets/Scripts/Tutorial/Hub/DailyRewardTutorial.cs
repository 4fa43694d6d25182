/*
 * Walks the player to the daily reward widget once the hub is ready. Step 0 waits for every hub
 * section and for setup of the current level-select map, then advances after one second. Step 1
 * spotlights the widget, and its trigger calls Complete(false), presses the widget's own button
 * and hides the spotlight and dialog. The last step runs when the reward raises onComplete and
 * spotlights the widget again.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class DailyRewardTutorial : BaseHubTutorial {
		private UI.LevelSelect levelSelect;
		private UI.DailyReward dailyReward;

		public DailyRewardTutorial () {

		}

		void Step_dailyReward_0() {
			this.dailyReward = hub.dailyRewards;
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
			// Removing the listener stops a later map setup from advancing the tutorial twice.
			// When setup had already finished, nothing was added and the removal does nothing.
			levelSelect.GetCurrentMap().onSetupComplete.RemoveListener(OnSetupComplete);
			Delay.DelayCallTo(Next, 1f, scene.transform);
		}

		void Step_dailyReward_1() {
			scene.Spotlight2D(dailyReward.transform, 1f, 0.8f);
			scene.SetTrigger(scene.trigger_box, OnDailyRewardClick, dailyReward.transform);
		}

		void OnDailyRewardClick () {
			Complete(false);
			scene.overlayButton.gameObject.SetActive(false);
			dailyReward.button.onClick.Invoke();
			scene.HideSpotlight();
			dialog.Hide();
			dailyReward.onComplete.AddListener(Next);
		}

		void Step_dailyReward_3() {
			dailyReward.onComplete.RemoveListener(Next);
			scene.Spotlight2D(dailyReward.transform, 1f, 0.8f);
		}

	}
}
