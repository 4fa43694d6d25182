/*
 * A tutorial state that points the player at a hero whose workshop bonus plus one reaches
 * TRIGGERLEVEL. Enter turns off HUD interaction, the speed control and the first wave indicator.
 * The first step finds that hero, or exits at once if there is none, and the last step completes.
 * Exit restores the HUD and enables every tower foundation.
 */
using UI;
using UnityEngine;

namespace App{
	public class AuraTutorial : BaseGameTutorial {

		public static int TRIGGERLEVEL = 3;
		private WaveIndicator indicator;
		private Hero hero;

		public AuraTutorial(){}

		/// <summary>
		/// Returns the first match in gameplay.heroes order. For example, with TRIGGERLEVEL 3, a
		/// bonus of 2 gives 2+1=3 and qualifies, while a bonus of 1 does not. Returns null when no
		/// hero qualifies.
		/// </summary>
		public Hero GetHero(){
			foreach( Hero hero in gameplay.heroes ){
				if( workshop.GetBonus(hero.type) + 1 >= TRIGGERLEVEL){
					return hero;
				}
			}
			return null;
		}

		public override void Enter(){
			hud.interactivity.Enable(false);
			hud.speed.SetEnabled(false);

			this.indicator = hud.waveIndicators.indicators[0];
			this.indicator.enabled = false;
			this.indicator.gameObject.SetActive(false);

			base.Enter();
			
			this.EnterComplete();
		}

		private void Step_hero_aura_1(){

			this.hero = this.GetHero();
			if(this.hero == null){
				this.Exit();
				return;
			}

			// Touches the hero's first child transform, not the hero root.
			hud.interactivity.TouchHero( this.hero.transform.GetChild(0) );
			this.SetWorldFocus( this.hero.transform, null, 1.0f);
			this.scene.SpotlightOn( this.hero.transform, 1.0f, null, 0.8f);
		}

		private void Step_hero_aura_2(){}
		private void Step_hero_aura_3(){}

		private void Step_hero_aura_4(){
			this.Complete(false);
		}

		public override void Exit(){
			this.SetWorldFocus(null, null, 1.0f);
			this.scene.HideSpotlight();
			base.Exit();

			this.indicator.enabled = true;
			this.indicator.gameObject.SetActive(true);

			hud.interactivity.Enable(true);
			hud.speed.SetEnabled(true);

			foreach(TowerFoundation foundation in gameplay.foundations){
				foundation.enabled = true;
			}
			this.completeExitIn = 2.0f;
		}
	}

}
