/*
 * Shows the first workshop hero, then leads back to level select. The first step scrolls the list
 * to that hero over 0.6 s and spotlights it with the centre darkened. A later step puts a trigger
 * on the level-select menu icon, and exit switches the hub to that section.
 */
using UnityEngine;
using LorvaTor;
using UI;

namespace App {
	public class WorkshopTutorial : BaseWorkshopTutorial {
		
		public WorkshopTutorial () {

		}

		void Step_workshop_hero_1() {
			var list = workshopScene.heroes.GetItem(workshop.heroes.list[0]);
			workshopScene.ScrollTo(list, 0.6f, DG.Tweening.Ease.InOutQuint);
			scene.Spotlight2D(list.transform, 1f, 0.8f);
			scene.spot.DarkenCenter(false);
		}

		void Step_workshop_hero_2() {
		}

		void Step_workshop_hero_3() {
			scene.spot.ClearCenter();
		}

		void Step_workshop_hero_4() {
			var button = hub.menu.GetByIndex((int)Section.LevelSelect);
			scene.SetTrigger(scene.trigger_box, OnLevelSelect, button.icon.transform);
			scene.Spotlight2D(button.icon.transform, 0.7f, 0.8f);
		}

		void OnLevelSelect() {
			scene.HideSpotlight();
			Next();
		}

		protected override void ExitComplete() {
			base.ExitComplete();
			hub.SetCurrentSection((int)Section.LevelSelect);
		}

	}
}
