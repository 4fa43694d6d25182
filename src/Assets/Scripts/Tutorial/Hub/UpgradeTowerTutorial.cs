/*
 * Takes the workshop's first upgradeable item as a TowerType, which is null for any other kind,
 * and passes it to RequestUpgrade.
 */
using UnityEngine;
using LorvaTor;
using DG.Tweening;

namespace App {
	public class UpgradeTowerTutorial : BaseWorkshopTutorial {

		TowerType towerType;

		public UpgradeTowerTutorial () {

		}

		void Step_upgrade_tower_1() {
			towerType = workshop.GetFirstUpgradeable() as TowerType;
			RequestUpgrade(towerType);
		}

		void Step_upgrade_tower_2() {
		}

	}
}
