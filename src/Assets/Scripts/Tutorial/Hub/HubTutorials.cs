using LorvaTor.Achievements;
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App {
	// The Hub's tutorials: pack, workshop and level select one after another on the first visit, then each once when the Hub offers what it shows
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

		Hub hub;

		protected override void Start () {
			base.Start();
			hub = GetComponent<Hub>();
			hub.onSectionChange.AddListener(OnSectionChange);
			hub.WhenAllSectionLoaded(OnAllSectionsLoaded);
		}

		void OnAllSectionsLoaded () {
			check = true;
		}

		void OnSectionChange (HubSection section) {
			check = true;
		}

		protected override void Next () {
			if (Begin<PackTutorial>()) {
				return;
			}
			if (hub.currentSection is WorkshopScene) {
				NextInWorkshop();
				return;
			}
			if (IsPending<WorkshopTutorial>()) {
				return;
			}
			if (hub.currentSection.index == (int)Section.LevelSelect && Begin<LevelSelectTutorial>()) {
				return;
			}
			if (IsPending<LevelSelectTutorial>()) {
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
			if (unit != null && !IsPending<UpgradeTowerTutorial>() && !IsPending<UpgradeHeroTutorial>()) {
				Begin<UpgradeAbilityTutorial>();
			}
		}

		bool HasReward () {
			foreach (Achievement achievement in achievements.GetAll()) {
				var steps = achievement as AchievementSteps;
				if (steps != null ? steps.GetRewardStep() != null : achievement.IsComplete() && !achievement.state.collected) {
					return true;
				}
			}
			return false;
		}
	}
}
