/*
 * Guides the first level: opening a foundation, building the first loadout tower, starting a wave,
 * earning resources from a kill and building a second tower. InitGameplay is a static setup that
 * runs on gameplay data before the tutorial. It sets easy difficulty, saves a non-temporary
 * loadout, then marks it temporary, clears heroes, raises resources and turns off camera zoom.
 * Enter locks the input and finds the two foundations by name. Each step registers a listener on a
 * menu, build, wave, enemy-death or resource event, and the handler removes itself and calls Next.
 * When the steps finish, time is almost frozen and the camera focuses the second foundation.
 */
using UI;
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace App{
	public class TrainingTutorial : BaseGameTutorial {

		private WaveIndicator indicator;
		private LaneNode firstInput;
		private TowerType tower;
		private TowerFoundation foundation, foundation2;

		public TrainingTutorial(){}

		public static void InitGameplay(Gameplay gameplay){

			gameplay.data.difficulty = Level.Difficulty.easy;

			// Update locked states
			gameplay.workshop.UpdateStates();

			// If loadout is different from current temporary loadout, save it
			gameplay.loadout.towers.Fill( null );
			if( !gameplay.loadout.IsTemporary() ){
				gameplay.loadout.Save();
			}

			// Set tutorial gameplay
			int resources = (gameplay.loadout.towers[0].price * 2) - 1;
			// Some free resources, but not enough to start the second tower
			if( gameplay.resources < resources ){
				// Resources are only ever raised here, never lowered. For a first tower priced 50
				// this gives 99: enough for one build, leaving 49, which is 1 short of a second
				// tower.
				gameplay.resources = resources;
			}
			gameplay.loadout.SetTemporary();
			gameplay.loadout.heroes.Set( null );
			gameplay.gameCamera.GetComponent<CameraGestures>().zoomEnabled = false;
		}

		public override void Enter(){
			exitDelay = 3;

			hud.interactivity.Enable(false);

			this.indicator = hud.waveIndicators.indicators[0];
			this.indicator.enabled = false;
			
			// Lane input of the first wave indicator; Step_start_waves_2 focuses the camera on it.
			this.firstInput = hud.waveIndicators.indicators[0].input.lane.input;
			this.tower = loadout.towers[0];

			hud.speed.SetEnabled(false);

			foreach(TowerFoundation foundation in gameplay.foundations){
				foundation.enabled = false;
				// The two foundations are found by GameObject name, so the level needs objects
				// named TowerFoundation1 and TowerFoundation2.
				if(foundation.gameObject.name == "TowerFoundation1"){
					this.foundation = foundation;
				}
				if(foundation.gameObject.name == "TowerFoundation2"){
					this.foundation2 = foundation;
				}
			}

			base.Enter();

			this.EnterComplete();
		}


		private void Step_welcome(){
			this.EnableFoundations(false);
		}

		private void Step_welcome_1(){
			this.SetWorldFocus( this.scene.waveInputAnchor, this.scene.lights.waveLight );
		}

		private void Step_welcome_2(){
			this.scene.HideSpotlight();
		}

		private void Step_foundations(){
			this.SetWorldFocus( foundation.transform, this.scene.lights.towerLight );

			hud.interactivity.Enable(true);
			hud.circleMenu.onShow.AddListener(OnCircleMenu);
			foundation.enabled = true;
			scene.arrow.Show(foundation.transform, new Vector3( 333.03f, 8.75f, 11.0f ), Vector3.zero );
		}

		private void OnCircleMenu(){
			scene.arrow.Hide();
			scene.HideSpotlight();
			hud.circleMenu.onShow.RemoveListener(OnCircleMenu);
			Next();
		}

		private void Step_tower_1(){

			CircleItem item = hud.circleMenu.items[0];
			SineFloater sineFloater = item.gameObject.AddComponent<SineFloater>();
			sineFloater.position = false;

			hud.circleMenu.Lock(item);

			item.onSelect.AddListener(OnTowerSelected);

			scene.Spotlight2D(item.transform, 1.0f, 0.8f);
		}

		private void OnTowerSelected(CircleItem item){
			item.onSelect.RemoveListener(OnTowerSelected);
			this.Next();
		}

		private void Step_tower_2(){
			gameplay.onBuildTower.AddListener(OnBuildTower);
		}
		
		private void OnBuildTower(TowerType towerType){
			// Clears the lock set by Lock(item) in Step_tower_1 before the menu is hidden.
			hud.circleMenu.isLocked = false;
			hud.circleMenu.Hide();
			gameplay.onBuildTower.RemoveListener(OnBuildTower);
			this.Next();
			this.scene.HideSpotlight();
		}

		private void Step_start_waves_1(){
			this.SetWorldFocus(null, null, 1.0f);
			this.scene.HideSpotlight();
		}

		private void Step_start_waves_2(){
			this.SetWorldFocus(this.firstInput.transform, this.scene.lights.waveLight, 1.0f);
			this.indicator.enabled = true;
			this.indicator.onSelect.AddListener(OnWaveIndicatorSelected);
		}

		private void OnWaveIndicatorSelected(WaveIndicator indicator){
			// The indicator stays locked until the wave actually starts; OnWaveStart unlocks it.
			indicator.isLocked = true;
			indicator.onSelect.RemoveListener(OnWaveIndicatorSelected);
			this.Next();
		}

		private void Step_start_waves_3(){
			gameplay.waveSpawner.onWaveStart.AddListener(OnWaveStart);
		}

		private void OnWaveStart(Wave wave){
			gameplay.waveSpawner.onWaveStart.RemoveListener(OnWaveStart);
			this.SetWorldFocus(null, null, 1.0f);
			this.scene.HideSpotlight();
			Complete(false);
			this.indicator.isLocked = false;
			this.Next();
			hud.speed.SetEnabled(true);
		}

		private void Step_resources_pickup(){
			hud.speed.SetEnabled(false);
			gameplay.onEnemyDeath.AddListener(OnEnemyDeath);
		}

		/// <summary>
		/// The step's dialog is shown at the first enemy death, and the camera focuses where that
		/// enemy died. This handler then swaps itself for the resource listener.
		/// </summary>
		private void OnEnemyDeath(Health health, Transform from){

			hud.speed.SetEnabled(false);
			this.ShowStepDialog(currentStep);
			base.SetWorldFocus( health.transform.position );

			gameplay.onEnemyDeath.RemoveListener(OnEnemyDeath);
			gameplay.onResourcesUpdate.AddListener(OnResources);
		}

		private void OnResources(float value, float before, float change, Transform from = null){

			// Waits for enough resources for the first tower. With price 50 and 49 left after the
			// first build, any gain of at least 1 advances.
			if( gameplay.resources < tower.price ) return;

			this.SetWorldFocus(null, null, 1.0f);
			this.Next();

			gameplay.onResourcesUpdate.RemoveListener(OnResources);
		}

		private void Step_second_tower(){
			EnableFoundations(true);
			hud.speed.SetEnabled(true);

			scene.Spotlight2D(this.hud.resources.transform, 1.0f, 0.8f).SetEase(Ease.InOutQuint);

			gameplay.speed.Set(0, 2.0f);
		}

		protected override void OnStepsComplete(){

			// Time.timeScale 0.01 runs everything at 1% speed while the camera moves to the second
			// foundation. The spotlight is hidden 1.5 s later through a delay tied to the scene
			// transform.
			Time.timeScale = 0.01f;
			gameplay.speed.Set(1, 0.5f);

			SetWorldFocus( this.foundation2.transform, null, 1.0f ).SetEase(Ease.InOutQuint);
			Delay.DelayCallTo( ()=>{ this.scene.HideSpotlight(); }, 1.5f, this.scene.transform );
			base.OnStepsComplete();
		}
	}
}
