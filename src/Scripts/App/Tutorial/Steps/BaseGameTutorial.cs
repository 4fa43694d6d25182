/*
 * Base for gameplay tutorial steps: it gets gameplay, HUD, workshop, loadout and tutorial context
 * by injection, lets Next pass only while the step is not cancelled, and helps steps spotlight a
 * world target or switch tower foundations on and off.
 */
using DG.Tweening;
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App{
	public class BaseGameTutorial : TutorialState {

		[Inject(false)] protected Gameplay gameplay;
		[Inject(false)] protected Hud hud;
		[Inject(false)] protected Workshop workshop;
		[Inject(false)] protected Loadout loadout;
		[Inject(false)] protected GameplayTutorials context;

		public BaseGameTutorial(){}

		public override void Next(){
			if(!cancelled){
				base.Next();
			}
		}

		/// <summary>
		/// Dims the level and lights a world target (null restores the level)
		/// </summary>
		protected Tweener SetWorldFocus(Transform target, Light light = null, float scale = 1f){
			// A cancelled step gets null instead of a tween, so callers that chain on the result
			// must check for it.
			if(cancelled){
				return null;
			}
			if(target == null){
				return scene.HideSpotlight();
			}
			scene.lights.Show(target, light);
			return scene.spot.Show(target, scale, 0.8f, true);
		}

		protected Tweener SetWorldFocus(Vector3 position){
			return SetWorldFocus(scene.GetSpotTarget(position));
		}

		protected void EnableFoundations(bool enabled){
			foreach(TowerFoundation foundation in gameplay.foundations){
				foundation.enabled = enabled;
			}
		}
	}
}
