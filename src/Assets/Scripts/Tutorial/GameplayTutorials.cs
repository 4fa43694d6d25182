/*
 * Registers itself for injection while alive. Once the first wave is ready, it sets check, and the
 * base class then calls Next. Each call starts at most one tutorial, and a paused game asks for
 * another check.
 */
using LorvaTor.Injection;

namespace App {
	// The level's tutorials, once its first wave is ready: training in the training level, else hero, aura, then level up; cancelled when the level ends
	public class GameplayTutorials : TutorialLauncher {

		public Level trainingLevel;

		[Inject(false)]
		Gameplay gameplay;
		[Inject(false)]
		Workshop workshop;

		void Awake () {
			Injector.Bind<GameplayTutorials>(this);
		}

		protected override void Start () {
			base.Start();
			gameplay.waveSpawner.onWaveReady.AddListener(OnWaveReady);
			gameplay.onEnd.AddListener(OnEnd);
		}

		void OnDestroy () {
			Injector.Unbind<GameplayTutorials>();
		}

		void OnWaveReady (Wave wave) {
			// Only the first ready wave matters, so the listener removes itself.
			gameplay.waveSpawner.onWaveReady.RemoveListener(OnWaveReady);
			// Training setup runs only while the training tutorial is still pending.
			if (gameplay.currentLevel == trainingLevel && IsPending<TrainingTutorial>()) {
				TrainingTutorial.InitGameplay(gameplay);
			}
			check = true;
		}

		void OnEnd (Gameplay gameplay) {
			if (IsRunning()) {
				tutorials.Current.Cancel();
			}
			// The Tutorial scene is removed even when no tutorial is running.
			scenes.Remove(SCENE);
		}

		protected override void Next () {
			if (gameplay.state != Gameplay.GameplayState.PLAY) {
				// While the game is paused, check stays set, so a later frame tries again. Any
				// other state that isn't play drops the check.
				check = gameplay.state == Gameplay.GameplayState.PAUSE;
				return;
			}
			if (gameplay.currentLevel == trainingLevel) {
				Begin<TrainingTutorial>();
				return;
			}
			if (gameplay.heroes.Length > 0 && Begin<HeroTutorial>()) {
				return;
			}
			if (HasAuraHero() && Begin<AuraTutorial>()) {
				return;
			}
			Begin<LevelUpTutorial>();
		}

		bool HasAuraHero () {
			foreach (Hero hero in gameplay.heroes) {
				// A hero counts when its workshop bonus plus one reaches the trigger level; for
				// example, with bonus 2 and trigger 3, 2 + 1 ≥ 3 counts.
				if (workshop.GetBonus(hero.type) + 1 >= AuraTutorial.TRIGGERLEVEL) {
					return true;
				}
			}
			return false;
		}
	}
}
