/*
 * Waits until the player can afford the cheapest first upgrade among built towers, then walks them
 * through buying it. Step 0 subscribes to build, sell and resource events. Build and sell
 * recompute the cheapest cost and its foundation, and resource updates compare against that cost.
 * Later steps slow the game, focus that foundation, lock the circle menu on its first item and
 * spotlight HUD parts. They then grant resources equal to the cost and press the upgrade button
 * through a trigger. Exit removes the listeners and restores the speed.
 */
using UI;
using UnityEngine;
using LorvaTor;

namespace App{
	public class LevelUpTutorial : BaseGameTutorial {

		private TowerFoundation cheapestFoundation;
		/// <summary>
		/// Stays at PositiveInfinity until a tower is built, so no resource amount can pass
		/// CheckCondition before then.
		/// </summary>
		private float cheapestLevelUp = float.PositiveInfinity;
		private bool setupDone;
		private bool resourcesGiven = false;

		public LevelUpTutorial(){}

		private void Step_tower_level_up_0(){
			gameplay.onBuildTower.AddListener(OnTowerBuild);
			gameplay.onSellTower.AddListener(OnTowerRemove);
			gameplay.onResourcesUpdate.AddListener(OnResourcesUpdate);
		}

		private void OnTowerBuild(TowerType type){
			this.cheapestLevelUp = this.GetCheapestLevelUp();
		}

		private void OnTowerRemove(TowerType type){
			this.cheapestLevelUp = this.GetCheapestLevelUp();
		}

		private void OnResourcesUpdate(float resources, float before, float amount, Transform from){
			this.CheckCondition(resources);
		}

		/// <summary>
		/// Only foundations with a tower count, using levelUpgraders[0].cost. The strict &lt; keeps
		/// the first foundation on ties: costs 40, 25, 25 give 25 and the second foundation. With
		/// no towers the method returns infinity, but cheapestFoundation keeps its previous value.
		/// </summary>
		private float GetCheapestLevelUp(){
			float cheapest = float.PositiveInfinity;
			foreach( TowerFoundation foundation in gameplay.foundations ){
				if(foundation.tower != null && ( foundation.tower.type.levelUpgraders[0].cost < cheapest )){
					this.cheapestFoundation = foundation;
					cheapest = foundation.tower.type.levelUpgraders[0].cost;
				}
			}
			return cheapest;
		}

		private void CheckCondition(float resources){
			// setupDone makes sure Next runs only once, even if more resource updates arrive.
			if(this.setupDone) return;
				if(resources >= this.cheapestLevelUp){
				this.setupDone = true;
				Next();
			}
		}

		private void Step_tower_level_up_1(){

			gameplay.onBuildTower.RemoveListener(OnTowerBuild);
			gameplay.onResourcesUpdate.RemoveListener(OnResourcesUpdate);
			gameplay.onSellTower.RemoveListener(OnTowerRemove);

			hud.speed.SetEnabled(false);
			gameplay.speed.Set(0.1f, 2.0f);
		}

		private void Step_tower_level_up_2(){
			this.SetWorldFocus( this.cheapestFoundation.transform, null, 0.6f);
			this.EnableFoundations(false);
			this.cheapestFoundation.enabled = true;
			
			hud.interactivity.Enable(true);
			hud.circleMenu.onShow.AddListener(OnCircleMenu);
		}

		private void OnCircleMenu(){
			hud.circleMenu.onShow.RemoveListener(OnCircleMenu);
			Next();
		}

		private void Step_tower_level_up_3(){
			hud.interactivity.Enable(false);
			CircleItem item = hud.circleMenu.items[0];
			SineFloater sineFloater = item.gameObject.AddComponent<SineFloater>();
			sineFloater.position = false;

			hud.circleMenu.Lock(item);

			item.onSelect.AddListener(OnLevelUpSelected);

			scene.Spotlight2D(item.transform, 1.0f, 0.8f);
		}

		private void OnLevelUpSelected(CircleItem item){
			item.onSelect.RemoveListener(OnLevelUpSelected);
			Next();
		}

		private void Step_tower_level_up_4(){
			scene.Spotlight2D( hud.unitInfo.transform, 1.5f, 0.8f );
		}

		private void Step_tower_level_up_5(){
			scene.Spotlight2D( hud.resources.resources.transform, 1.0f, 0.8f );
			// The grant is delayed 1.75 s. The resourcesGiven flag means that if step 6 calls
			// GiveResources first, the grant still happens only once.
			Delay.DelayCallTo( GiveResources, 1.75f, hud.transform );
		}

		void GiveResources(){
			if(this.resourcesGiven){
				return;
			}
			// The cast truncates the cost, so 37.9 grants 37.
			gameplay.UpdateResources((int)this.cheapestLevelUp, scene.dialog.character.transform);
			this.resourcesGiven = true;
		}

		private void Step_tower_level_up_6(){
			this.GiveResources();
			
			CircleItem item = hud.circleMenu.items[0];
			scene.Spotlight2D(item.transform, 1.0f, 0.8f);

			hud.circleMenu.UnLock();
			hud.speed.SetEnabled(true);
			hud.interactivity.Enable(true);
			this.EnableFoundations(true);

			// The trigger on the first circle item leads to OnLevelUpConfirm, which clicks that
			// item's button and completes the tutorial.
			scene.SetTrigger(scene.trigger_box, OnLevelUpConfirm, item.transform);
		}

		private void OnLevelUpConfirm(){
			UnityEngine.UI.Button button = hud.circleMenu.items[0].button;
			button.onClick.Invoke();
			this.Complete(true);
		}

		
		public override void Exit(){

			// Removed here again because Exit can run before step 1 has unsubscribed. UnityEvent
			// ignores removal of a listener it does not hold.
			gameplay.onBuildTower.RemoveListener(OnTowerBuild);
			gameplay.onSellTower.RemoveListener(OnTowerRemove);
			gameplay.onResourcesUpdate.RemoveListener(OnResourcesUpdate);

			if(scene != null){
				scene.HideSpotlight();
			}

			if(gameplay != null){
				gameplay.speed.Set(1, 0.5f);
			}

			base.Exit();
		}
	}
}
