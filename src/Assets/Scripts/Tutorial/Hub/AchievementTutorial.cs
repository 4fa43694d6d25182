/*
 * Two steps: the first spotlights the tutorial dialog with the centre darkened. The second clears
 * the centre and moves the spotlight onto the achievements menu icon.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class AchievementTutorial : BaseHubTutorial {

		public AchievementTutorial () {

		}

		void Step_achievements_1() {
			scene.Spotlight2D(scene.dialog.transform, 1f, 0.8f);
			scene.spot.DarkenCenter(false);
		}

		void Step_achievements_2() {
			var button = hub.menu.GetByIndex((int)Section.Achievements);
			scene.spot.ClearCenter();
			scene.Spotlight2D(button.icon.transform, 1f, 0.8f);
		}

	}
}
