/*
 * Base states for tutorials in the hub and the workshop. BaseHubTutorial locks the tutorial scene,
 * mirrors scene lock changes onto the hub and can steer the player to a hub section.
 * RequestSection spotlights the menu button, switches section when the trigger is hit and runs the
 * callback once the hub reports the change complete. BaseWorkshopTutorial adds item requests: it
 * scrolls to and spotlights a list item and clicks it on trigger. It then waits for the next scene
 * load, keeps that controller as the popup and runs the callback. Only one section request can be
 * pending at a time.
 */
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;
using DG.Tweening;
using UI;

namespace App{
	public class BaseHubTutorial : TutorialState {
		
		[Inject(false)] protected Scenes scenes;

		protected Hub hub;
		private HubSection requestedSection;
		private UnityAction requestedSectionCallback;
		
		public BaseHubTutorial(){}

		public override void Enter(){
			hub = Hub.main;

			exitDelay = 0.7f;

			// OnSceneLocked copies every scene lock change onto the hub until ExitComplete removes
			// the listener.
			scene.onLock.AddListener(OnSceneLocked);
			scene.spot.ClearCenter();
			scene.Lock(true);

			base.Enter();
		}

		protected override void ExitTransition(){
			if(scene != null){
				scene.HideAll();
			}
			base.ExitTransition();
		}

		protected override void ExitComplete(){
			// HACK: Set user to interactable. A screen may set it to false to manage it's own lock
			if(scene != null){
				scene.Lock(false);
				scene.onLock.RemoveListener(OnSceneLocked);
			}
			if(Hub.main != null){
				Hub.main.Lock(false);
			}
			base.ExitComplete();
		}

		private void OnSceneLocked(bool locked){
			hub.Lock(locked);
		}

		/// <summary>
		/// If the hub is already in that section, the callback runs at once and the button is
		/// returned. If another request is pending, an error is logged, null is returned and this
		/// callback is never run. Otherwise the section and callback are stored until
		/// OnSectionChangeComplete.
		/// </summary>
		protected HubMenuButton RequestSection(int index, UnityAction callback){
			
			HubMenuButton menuButton = hub.menu.GetByIndex(index);
			HubSection section = hub.GetSectionByIndex(index);

			if(hub.currentSection == section){
				Debug.LogWarning("Already in section " + index + " ("+section+")");
				callback();
				return menuButton;
			}

			if(requestedSection != null){
				Debug.LogError("Already requesting a section: "+requestedSection);
				return null;
			}

			this.requestedSection = section;
			this.requestedSectionCallback = callback;

			hub.onSectionChangeComplete.AddListener(OnSectionChangeComplete);
			scene.SetTrigger(scene.trigger_box, OnSectionButtonClick, menuButton.icon.transform);

			scene.spot.ClearCenter();
			scene.Spotlight2D( menuButton.icon.transform, 0.7f, 0.8f );

			Delay.DelayCallTo( ()=>{
				Animations.feedback.Bloop( menuButton.transform );
			}, 0.5f, scene.transform );

			return menuButton;
		}
		
		private void OnSectionButtonClick(){
			// The hub is unlocked only around SetCurrentSection and then locked again, so the
			// player stays locked out during the transition.
			hub.Lock(false);
			hub.SetCurrentSection(this.requestedSection);
			hub.Lock(true);
		}

		private void OnSectionChangeComplete(HubSection section){

			hub.onSectionChangeComplete.RemoveListener(OnSectionChangeComplete);
			// The request is cleared before the callback runs, so the callback can start a new
			// RequestSection.
			this.requestedSection = null;
			
			this.requestedSectionCallback();
			this.requestedSectionCallback = null;
		}

	}

	public class BaseWorkshopTutorial : BaseHubTutorial {

		protected WorkshopScene workshopScene;
		protected WorkshopPopup popup;
		protected WorkshopListItem requestedItem;
		protected UnityAction requestedItemCallback;

		[Inject(false)] protected Workshop workshop;

		public BaseWorkshopTutorial(){}

		public override void Enter(){
			// Requires the current hub section to be a WorkshopScene; otherwise the cast gives
			// null and the next line throws.
			workshopScene = Hub.main.currentSection as WorkshopScene;
			workshopScene.cycleUpgradablesOnDoubleTap = false;
			base.Enter();
		}

		public override void Exit(){
			workshopScene.cycleUpgradablesOnDoubleTap = true;
			base.Exit();
		}

		protected void RequestItem(WorkshopListItem item, UnityAction onRequestedItemComplete){
			this.requestedItemCallback = onRequestedItemComplete;
			this.requestedItem = item;

			workshopScene.ScrollTo(item, 0.6f, Ease.InOutQuint);
			scene.Spotlight2D( item.transform );
			scene.SetTrigger(scene.trigger_big, OnUnitClick, item.transform);
		}

		private void OnUnitClick(){
			// The listener is added before the click, so a load event raised during the click
			// itself is still caught.
			scenes.onSceneLoaded.AddListener(OnWorkshopPopupLoaded);
			this.requestedItem.button.onClick.Invoke();
		}

		private void OnWorkshopPopupLoaded(SceneResult result){
			scenes.onSceneLoaded.RemoveListener(OnWorkshopPopupLoaded);
			// The first scene loaded after the click is taken as the popup. The as-cast leaves
			// popup null if its controller is not a WorkshopPopup.
			popup = result.controller as WorkshopPopup;
			this.requestedItemCallback();
		}

		protected void RequestUpgrade(UnitType unitType){
			WorkshopListItem item = workshopScene.GetItem(unitType);
			// Once the popup is open, its upgrade button is spotlit and the tutorial advances.
			this.RequestItem(item, ()=>{
				scene.Spotlight2D(this.popup.upgradeButton.transform);
				this.Next();
			});
		}

		protected void Step_upgrade_end(){
			scene.Spotlight2D(popup.stats.container.transform);
			scene.spot.DarkenCenter(false);
		}

	}
}
