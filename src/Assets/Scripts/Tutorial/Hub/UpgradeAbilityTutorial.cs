/*
 * The upgrade step advances after 1.3 seconds. The final step does nothing on its own.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class UpgradeAbilityTutorial : BaseWorkshopTutorial {

		public UpgradeAbilityTutorial () {

		}

		void Step_upgrade () {
			Delay.DelayCallTo(Next, 1.3f, scene.transform);
		}

		void Step_upgrade_end () {
		}

	}
}
