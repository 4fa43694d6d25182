/*
 * Opens a pack and then speeds it up with gifted hard currency. It waits for the hub and the map,
 * switches to the packs section and spotlights the best pack item, adding a Tier1 pack when none
 * exists. Overlay triggers pass clicks on to the item's own actions. packManager.bypassValidTest
 * stays set until the workshop step. The hard resource display is locked from the gift until the
 * speed-up click or ExitComplete, which also moves the hub to the workshop.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Injection;
using DG.Tweening;

namespace App {
	public class PackTutorial : BaseHubTutorial {

		[Inject(false)]
		Wallet wallet;
		[Inject(false)]
		PackManager packManager;

		UI.PackListItem packItem;
		UI.ShopPopup confirmPopup;
		/// <summary>
		/// GiveResources runs both from the delayed call in Step_package_speedup_3 and directly in
		/// Step_package_speedup_4. This flag makes the wallet pay only once.
		/// </summary>
		bool resourcesGiven;
		/// <summary>
		/// Pending delay that moves the spotlight onto the open button. It is set to null when it
		/// fires and cancelled in OnOpenClick if the player clicks first.
		/// </summary>
		Delay openPackDelay;

		public PackTutorial () {

		}

		void Step_package_0() {
			hub.WhenAllSectionLoaded(() => {
				var map = (hub.GetSectionByIndex((int)Section.LevelSelect) as UI.LevelSelect).GetCurrentMap();
				if (map.setupDone) {
					OnSetupComplete();
				}
				else {
					map.onSetupComplete.AddListener(OnSetupComplete);
				}
			});
		}

		void OnSetupComplete() {
			Delay.DelayCallTo(Next, 0.5f, scene.transform);
		}

		void Step_package_1() {
			RequestSection((int)Section.Packs, OnPackSection);
		}

		void OnPackSection() {
			Next();
		}

		void Step_package_2() {
			packManager.bypassValidTest = true;
			var packs = hub.GetSectionByIndex((int)Section.Packs) as UI.Packs;
			packItem = packs.GetBestPackItem();
			if (packItem == null) {
				Debug.LogWarning("No packs present!");
				// Adds the first known pack at Tier1 so the steps below have an item to point at.
				packManager.Add(packManager.packs[0], PackTier.Tier1);
				packItem = packs.GetBestPackItem();
			}
			scene.Spotlight2D(packItem.image.transform, 1.35f, 0.8f);
			Delay.DelayCallTo(() => {
				var openButton = packItem.footer.GetChild(2);
				// The trigger is set 0.5 s after the step starts. The spotlight reaches the open
				// button 1.3 s after that, 1.8 s in all.
				scene.SetTrigger(scene.trigger_wide, OnOpenClick, openButton);
				openPackDelay = Delay.DelayCallTo(()=>{
					openPackDelay = null;
					scene.Spotlight2D(openButton.transform, 1.0f, 0.8f);
				}, 1.3f, scene.transform);
			}, 0.5f, scene.transform);
		}

		void OnOpenClick() {
			if (openPackDelay != null) {
				openPackDelay.Cancel(false);
			}
			if (packItem.currentFooter != null) {
				packItem.currentFooter.GetComponent<UI.ButtonEffects>().Ok();
			}
			// Only a NORMAL item gets its action invoked, but the tutorial advances either way.
			if (packItem.status == UI.BaseListItem.Status.NORMAL) {
				packItem.onAction.Invoke(packItem);
			}
			Next();
		}

		void Step_package_speedup_1() {
			var timerview = packItem.timerView.transform;
			scene.Spotlight2D(timerview, 0.75f, 0.8f);
		}

		void Step_package_speedup_2() {
			scene.Spotlight2D(hub.resources.hard.transform, 0.9f, 0.8f);
		}

		void Step_package_speedup_3() {
			scene.HideSpotlight();
			Delay.DelayCallTo(GiveResources, 1f, scene.transform);
		}

		void GiveResources() {
			if (resourcesGiven) return;
			// If the item is not WAITING, nothing is paid and resourcesGiven stays false, so the
			// direct call in the next step can still pay.
			if (packItem.status == UI.BaseListItem.Status.WAITING) {
				int resourceCost = packItem.packItem.GetAcceleratePrice();
				// The display is locked before the wallet changes. It is then animated using the
				// cost and the new balance.
				hub.resources.Lock(Store.Resource.hard);
				float after = wallet.Add(Store.Resource.hard, resourceCost, new Wallet.UpdateReason("tutorial_gift", type.id), true);
				resourcesGiven = true;
				hub.resources.Animate(Store.Resource.hard, resourceCost, (int)after, scene.dialog.transform, scene.transform);
				// After this advance, Step_package_speedup_4 calls GiveResources again, and the
				// call returns at once.
				Delay.DelayCallTo(Next, 1.5f, scene.transform);
			}
		}

		void Step_package_speedup_4() {
			GiveResources();
			scene.Spotlight2D(packItem.footers.waiting.transform, 1f, 1.3f);
			var footer = packItem.footers.waiting;
			scene.SetTrigger(scene.trigger_wide, OnSpeedUpClick, footer);
		}

		void OnSpeedUpClick() {
			scenes.onSceneLoaded.AddListener(OnPopupLoaded);
			hub.resources.Lock(Store.Resource.hard, false);
			if (packItem.currentFooter != null) {
				packItem.currentFooter.GetComponent<UI.ButtonEffects>().Ok();
			}
			if (packItem.status == UI.BaseListItem.Status.READY) {
				packItem.onAction.Invoke(packItem);
			}
			packItem.onAction.Invoke(packItem);
		}

		void OnPopupLoaded(SceneResult result) {
			// Runs on every scene load until Step_package_speedup_5 removes it. Only a ShopPopup
			// is stored and advances the tutorial.
			scene.Lock(false);
			if (result.controller is UI.ShopPopup) {
				confirmPopup = result.controller as UI.ShopPopup;
				Next();
			}
		}

		void Step_package_speedup_5() {
			scenes.onSceneLoaded.RemoveListener(OnPopupLoaded);
			scene.SetTrigger(scene.trigger_wide, OnConfirmOpenClick, confirmPopup.buyButton.transform);
			scene.Spotlight2D(confirmPopup.buyButton.transform, 1f, 0.8f);
		}

		void OnConfirmOpenClick() {
			scene.dialog.Hide();
			scene.HideSpotlight();
			if (confirmPopup != null) {
				confirmPopup.buyButton.GetComponent<UI.ButtonEffects>().Ok();
				confirmPopup.OnBuyButton();
			}
			packItem.packItem.onOpenComplete.AddListener((pack) => {
				Next();
			});
		}

		void Step_package_workshop() {
			packManager.bypassValidTest = false;
			// Auto steps add a trigger that switches to the workshop. Other step types only
			// spotlight the icon.
			if (currentStep.type == TutorialStep.StepType.auto) {
				var button = hub.menu.GetByIndex((int)Section.Workshop);
				scene.SetTrigger(scene.trigger_box, OnWorkshop, button.icon.transform);
				scene.Spotlight2D(button.icon.transform, 0.7f, 0.8f);
			}
			else {
				var button = hub.menu.GetByIndex((int)Section.Workshop);
				scene.Spotlight2D(button.icon.transform, 1f, 0.8f);
			}
		}

		void OnWorkshop() {
			scene.HideSpotlight();
			hub.SetCurrentSection((int)Section.Workshop);
			Next();
		}

		protected override void ExitComplete() {
			base.ExitComplete();
			hub.SetCurrentSection((int)Section.Workshop);
			hub.resources.Lock(Store.Resource.hard, false);
		}

	}
}
