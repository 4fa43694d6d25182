/*
 * Guides the player from the first level button on the current map into the loadout scene. The
 * steps spotlight that button and fade a demo overlay in and out. They then scroll to the button
 * and set a trigger that presses it and waits for the next scene load. That scene's controller is
 * kept as the loadout, so the last step can spotlight its play button for one second.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class LevelSelectTutorial : BaseHubTutorial {
		private LevelSelectButton button;
		private UI.LevelSelect levelSelect;
		private UI.LoadoutScene loadout;

		public LevelSelectTutorial () {

		}

		void Step_level_select_1() {
			levelSelect = hub.GetSectionByIndex((int)Section.LevelSelect) as UI.LevelSelect;
			button = levelSelect.GetCurrentMap().levels[0].levelButton;
			scene.Spotlight2D(button.transform, 1f, 0.8f);
			scene.spot.DarkenCenter(true);
		}

		void Step_level_select_2() {
			scene.levelSelectDemo.alpha = 0;
			scene.levelSelectDemo.gameObject.SetActive(true);
			scene.levelSelectDemo.DOFade(1f, 1f);
		}

		void Step_level_select_3() {
			scene.levelSelectDemo.DOFade(0f, 0.5f).OnComplete(() => {
				scene.levelSelectDemo.gameObject.SetActive(false);
			});
			scene.spot.ClearCenter();
			scene.SetTrigger(scene.trigger_box, OnSelectLevel, button.transform);
			levelSelect.GetCurrentMap().mapScroll.ScrollTo(button.GetComponent<RectTransform>());
		}

		void OnSelectLevel() {
			button.button.onClick.Invoke();
			scene.trigger_box.gameObject.SetActive(false);
			// The listener is added only after the click. It removes itself on the first scene
			// load and advances, so it uses up exactly one load.
			scenes.onSceneLoaded.AddListener(OnSceneLoaded);
			scene.spot.DarkenCenter(false);
		}

		void OnSceneLoaded(SceneResult result) {
			scenes.onSceneLoaded.RemoveListener(OnSceneLoaded);
			loadout = result.controller as UI.LoadoutScene;
			Next();
		}

		void Step_loadout_1() {
		}

		void Step_loadout_2() {
			scene.spot.ClearCenter();
			scene.Spotlight2D(loadout.playButton.transform, 1f, 0.8f);
			Delay.DelayCallTo(() => {
				scene.HideSpotlight();
			}, 1f, scene.transform);
		}

	}
}
