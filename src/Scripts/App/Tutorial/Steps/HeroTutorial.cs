/*
 * Teaches the player to open the first hero's menu and teleport the hero. Enter takes
 * gameplay.heroes[0] and turns off interaction, the speed control, the first wave indicator and
 * every foundation. The steps advance on events: opening the hero menu moves from move_1 to
 * move_2, and a teleport completes the tutorial. Each handler removes itself before calling Next,
 * so it acts only once.
 */
using UI;
using UnityEngine;

namespace App{
	public class HeroTutorial : BaseGameTutorial {

		private WaveIndicator indicator;
		private Hero hero;

		public HeroTutorial(){}

		public override void Enter(){
			this.hero = gameplay.heroes[0];

			hud.interactivity.Enable(false);
			hud.speed.SetEnabled(false);

			this.indicator = hud.waveIndicators.indicators[0];
			this.indicator.enabled = false;

			foreach(TowerFoundation foundation in gameplay.foundations){
				foundation.enabled = false;
			}

			base.Enter();
			
			this.EnterComplete();
		}

		

		private void Step_hero_intro_1(){
			this.SetWorldFocus( this.hero.transform, null, 1.0f);
			this.scene.SpotlightOn( this.hero.transform, 1.0f, null, 0.8f);
		}

		private void Step_hero_move_1(){

			gameplay.gameCamera.CenterOn( this.hero.transform, 0.7f);
			this.scene.arrow.Show( this.hero.transform, new Vector3( 333.03f, 8.75f, 11.0f ), new Vector3( 0, 1, -2 ) );
			hud.interactivity.Enable(true);
			hud.heroMenu.onShow.AddListener(OnShowHero);
		}

		private void OnShowHero(){
			hud.heroMenu.onShow.RemoveListener(OnShowHero);
			Next();
		}

		private void Step_hero_move_2(){
			this.SetWorldFocus(null, null, 1.0f);
			hud.heroMenu.onTeleport.AddListener(OnTeleportHero);
			gameplay.gameCamera.ZoomTo(0, 1, LorvaTor.Easing.Ease.SineInOut );

			// The training level uses heroMoveLevel1 as the arrow target; any other level uses
			// heroMoveLevel2.
			Transform hero_2_position = gameplay.currentLevel == context.trainingLevel ? this.scene.heroMoveLevel1 : this.scene.heroMoveLevel2;
			this.scene.arrow.Show( hero_2_position, new Vector3( 333.03f, 8.75f, 11.0f ), new Vector3( 0, 1, -2 ) );
		}

		private void OnTeleportHero(){
			hud.speed.SetEnabled(true);
			this.Complete(false);
			this.scene.arrow.Hide();
			hud.heroMenu.onTeleport.RemoveListener(OnTeleportHero);
			Next();
		}

		public override void Exit(){
			base.Exit();

			// Exit guards against a null indicator or gameplay, so it does not throw in either
			// case.
			if(this.indicator != null){
				this.indicator.enabled = true;
			}

			if(gameplay != null){
				foreach(TowerFoundation foundation in gameplay.foundations){
					foundation.enabled = true;
				}
			}

			this.completeExitIn = 2.0f;
		}
	}
}
