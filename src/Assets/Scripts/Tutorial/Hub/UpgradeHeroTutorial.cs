/*
 * Takes the workshop's first upgradeable item as a HeroType, which is null for any other kind, and
 * passes it to RequestUpgrade.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class UpgradeHeroTutorial : BaseWorkshopTutorial {
		HeroType heroType;

		public UpgradeHeroTutorial () {

		}

		void Step_upgrade_hero_1() {
			heroType = workshop.GetFirstUpgradeable() as HeroType;
			RequestUpgrade(heroType);
		}

		void Step_upgrade_tower_2() {
		}

	}
}
