/*
 * Check is set on section changes, scene removals, time updates and once all sections have loaded,
 * and the base class then calls Next on a frame when no tutorial is running. Next starts at most
 * one tutorial, trying each in a fixed order. Begin returns false for completed tutorials, so the
 * next one in line is tried. In the workshop section, NextInWorkshop does the same for the
 * workshop and upgrade tutorials.
 */
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App {
	// The Hub's tutorials, each once: pack, workshop and level select one after another, then daily reward, mission and achievements when the Hub offers them, upgrades in the workshop
	[RequireComponent(typeof(Hub))]
	public class HubTutorials : TutorialLauncher {

		[Inject(false)]
		Workshop workshop;
		[Inject(false)]
		DailyRewardManager dailyRewards;
		[Inject(false)]
		MissionManager missions;
		[Inject(false)]
		AchievementManager achievements;
		[Inject(false)]
		TimeManager timeManager;

		Hub hub;

		protected override void Start () {
			base.Start();
			hub = GetComponent<Hub>();
			hub.onSectionChange.AddListener(OnSectionChange);
			hub.WhenAllSectionLoaded(Check);
			scenes.onSceneRemoved.AddListener(OnSceneRemoved);
			timeManager.onUpdate.AddListener(Check);
		}

		void OnDestroy () {
			scenes.onSceneRemoved.RemoveListener(OnSceneRemoved);
			timeManager.onUpdate.RemoveListener(Check);
		}

		void OnSceneRemoved (string scene) {
			check = true;
		}

		void OnSectionChange (HubSection section) {
			check = true;
		}

		// Also when the trusted time comes, which the daily reward and mission need
		void Check () {
			check = true;
		}

		protected override void Next () {
			// While any ScenePromise sits under the scenes object, the check is kept, so Next runs
			// again on a later frame.
			if (scenes.GetComponentInChildren<ScenePromise>() != null) {
				check = true;
				return;
			}
			var top = scenes.GetLastLoaded();
			// With another scene above the Hub, nothing starts and check is not set again; a later
			// event has to set it.
			if (hub.currentSection == null || top == null || top.sceneName != Hub.SCENE) {
				return;
			}
			// The pack tutorial is tried whatever section is shown, as long as the Packs slot
			// holds a Packs section.
			if (hub.GetSectionByIndex((int)Section.Packs) is Packs && Begin<PackTutorial>()) {
				return;
			}
			if (hub.currentSection is WorkshopScene) {
				NextInWorkshop();
				return;
			}
			if (hub.currentSection.index == (int)Section.LevelSelect && Begin<LevelSelectTutorial>()) {
				return;
			}
			if (dailyRewards.IsAvailable() && Begin<DailyRewardTutorial>()) {
				return;
			}
			if (missions.GetDailyMission() != null && Begin<MissionTutorial>()) {
				return;
			}
			if (HasReward()) {
				Begin<AchievementTutorial>();
			}
		}

		void NextInWorkshop () {
			if (Begin<WorkshopTutorial>()) {
				return;
			}
			var unit = workshop.GetFirstUpgradeable();
			if (unit is TowerType && Begin<UpgradeTowerTutorial>()) {
				return;
			}
			if (unit is HeroType && Begin<UpgradeHeroTutorial>()) {
				return;
			}
			// The ability tutorial comes only when some unit can be upgraded and both the tower
			// and hero upgrade tutorials are done.
			if (unit != null && !IsPending<UpgradeTowerTutorial>() && !IsPending<UpgradeHeroTutorial>()) {
				Begin<UpgradeAbilityTutorial>();
			}
		}

		bool HasReward () {
			foreach (Achievement achievement in achievements.GetAll()) {
				var steps = achievement as AchievementSteps;
				// Step achievements count when they have a reward step. Other achievements count
				// when complete and not yet collected.
				if (steps != null ? steps.GetRewardStep() != null : achievement.IsComplete() && !achievement.state.collected) {
					return true;
				}
			}
			return false;
		}
	}
}
