/*
 * Shows the player's pack slots as a list, with one PackListItem per slot and an empty placeholder
 * that takes the slot's place when it holds no pack. The list refreshes from the pack manager's
 * amount-change and open events. A tapped item is routed by its status: it can start an unlock,
 * open a shop popup to accelerate, or open the pack. Opening pushes the PackPopup scene, locks the
 * hub resources and pauses refreshes until the popup arrives; hiding the popup undoes this. One
 * shared VFX scene is on while any item has VFX on and no popup is open, and a coroutine resyncs
 * item timers.
 */
using System.Collections;
using System.Collections.Generic;
using Scene = UnityEngine.SceneManagement.SceneManager;
using UnityEngine;
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI
{
	public class PackList : BaseList
	{
		[Inject(false)]
		private App.PackManager packs;
		[Inject(false)]
		private App.Localization localization;

		/// <summary>
		/// Set while a PackPopup is open; OnVfxChange keeps the shared VFX off while this is
		/// non-null.
		/// </summary>
		private PackPopup popup;
		/// <summary>
		/// The item being opened; while it is non-null, OnItemAction ignores all taps.
		/// </summary>
		private PackListItem openingItem;
		private Hub hub;
		/// <summary>
		/// When true, UpdateItems does nothing, so slots are not rebuilt between packs.Open and the
		/// popup being set up.
		/// </summary>
		private bool dontUpdate;

		/// <summary>
		/// Indexed by slot number in UpdateItems, so it needs at least packs.packSlots entries.
		/// </summary>
		public List<PackListItem> items;
		private Dictionary<PackListItem, Transform> emptyItems = new Dictionary<PackListItem, Transform>();
		public ConnectionCallout connectionCalloutPrefab;
		public GameObject emptyItemPrefab;
		/// <summary>
		/// Seconds between timer resyncs; a value of zero or less means the Sync coroutine is never
		/// started.
		/// </summary>
		public float resyncInterval = 5f;

		public GameObject vfxInstance;
		public CameraRenderer vfxScene;


        protected override void Start()
        {
            base.Start();
            hub = FindObjectOfType<Hub>();
            vfxInstance.SetActive(false);
            vfxScene.enabled = false;

            AddStaticItems();
            var i = 0;
			foreach (var item in items) {
				item.onVfxChange.AddListener(OnVfxChange);
				var emptyItem = Instantiate(emptyItemPrefab).transform;
				emptyItem.SetParent(container, false);
				// The placeholder sits right after its item in the container, so it fills the same
				// layout spot when the item is hidden.
				emptyItem.SetSiblingIndex(item.transform.GetSiblingIndex() + 1);
				emptyItems[item] = emptyItem;
				i ++;
			}
			
			// Fills the slots once before subscribing, so the list is correct even if no event
			// fires.
			UpdateItems();
			packs.onAmountChange.AddListener(UpdateItems);
			packs.onOpenPackItem.AddListener(UpdateItems);

			if (resyncInterval > 0f) {
				StartCoroutine(Sync());
			}
		}


		/// <summary>
		/// VFX is on if any item reports isVfxOn and no popup is open; for example, one READY item
		/// with no popup turns the scene on.
		/// </summary>
		private void OnVfxChange()
		{
			var isOn = false;
			foreach(var item in items)
			{
				if (item.isVfxOn)
				{
					isOn = true;
				}
			}
			if (popup != null)
			{
				isOn = false;
			}
			vfxInstance.SetActive(isOn);
			vfxScene.enabled = isOn;
		}


		private void OnDestroy()
		{
			packs.onAmountChange.RemoveListener(UpdateItems);
			packs.onOpenPackItem.RemoveListener(UpdateItems);
		}


		public PackListItem GetItem (App.PackItem pack)
		{
			foreach (var item in items) {
				if (item.packItem == pack)
				{
					return item;
				}
			}
			return null;
		}


		/// <summary>
		/// Taps are dropped while a pack is opening, and a no-connection callout appears when the
		/// pack manager is not in a valid state.
		/// </summary>
		protected override void OnItemAction (BaseListItem listItem)
		{
			if (openingItem != null) {
				return;
			}

			if (!packs.IsInValidState(false))
			{
				ConnectionCallout.SpawnNoConnection(connectionCalloutPrefab, hub.transform, true, string.Empty);
				return;
			}

			var item = listItem as PackListItem;
			switch (item.status) {
			// A NORMAL pack unlocks at once unless another pack is already unlocking; in that case
			// the shop popup offers to accelerate it for its price.
			case BaseListItem.Status.NORMAL:
				// What happens if we try to open the pack?
				if (packs.IsUnlocking()) {
					// Press Accelerate to unlock another one
					scenes.Push("ShopPopup", (result) => {
						var controller = result.controller as ShopPopup;
						controller.SetItem(listItem as PackListItem, Open);
						controller.SetPrice(item.packItem.GetAcceleratePrice());
						controller.SetMessage("pack_onlyOne", Color.red);
					});
				} else {
					// Unlock first in queue
					packs.Unlock(item.packItem, true);
				}
				break;
			case BaseListItem.Status.READY:
				// Pack is ready to be opened
				// Open the pack without waiting for the pack to start it's unlocking
				Open(listItem as PackListItem);
				break;
			case BaseListItem.Status.WAITING:
				// Pack is unlocking. Let's try the fastforward method
				scenes.Push("ShopPopup", (result) => {
					var controller = result.controller as ShopPopup;
					controller.SetItem(listItem as PackListItem, Open);
					controller.SetPrice(item.packItem.GetAcceleratePrice());
				});
				break;
			}
		}


		/// <summary>
		/// Unlocks the pack if needed and accelerates it if it is not READY, then generates the
		/// contents. A non-null result pushes the popup. A null result re-enables refreshes and
		/// unwinds through OnPackPopupHide.
		/// </summary>
		protected void Open(BaseListItem listItem)
		{
			var listItemPack = listItem as PackListItem;
			openingItem = listItemPack;

			// Start unlock in case pack is not unlocking yet
			if (listItemPack.status == BaseListItem.Status.NORMAL) {
				packs.Unlock(listItemPack.packItem, false);
			}

			// If not yet unlocked - Accelerate to done state
			if (listItemPack.status != BaseListItem.Status.READY) {
				packs.Accelerate(listItemPack.packItem, OnPackAccelerated);
			}
			
			// Open
			openingItem = listItemPack;
			if (hub != null){
				hub.resources.LockAll(true);
			}
			
			// Stop ticker from updating the Packs
			dontUpdate = true;
			// Generate the pack
			var result = packs.Open(openingItem.packItem);
			if (result != null) {
				openingItem = listItemPack;
				scenes.Push("PackPopup", OnPackPopup);
				listItemPack.StopShake();
			} else {
				dontUpdate = false;
				UpdateItems();
				OnPackPopupHide();
			}
		}


		/// <summary>
		/// Success plays the timer-fill animation and failure shakes the price counter; either way
		/// openingItem is cleared.
		/// </summary>
		protected void OnPackAccelerated(App.PackItem result, bool success, App.StoreTransaction transaction)
		{
			if (success)
			{
				openingItem.AnimateAccelerate();
			}
			else
			{
				Animations.feedback.Error(openingItem.counter.transform);
			}
			openingItem = null;
		}


		/// <summary>
		/// The popup gets the opened pack and its icon, refreshes are resumed, and the popup's hide
		/// and show-complete events are wired back to this list.
		/// </summary>
		protected void OnPackPopup(SceneResult result)
		{
			popup = result.controller as PackPopup;
			popup.SetPack(openingItem.packItem, openingItem.image, true, PopupBackground.BGColor.green);
			dontUpdate = false;
			
			// Refresh packItems
			UpdateItems();

			popup.visibility.onHide += OnPackPopupHide;
			popup.visibility.onShowComplete += OnPackPopupShow;
		}


		protected void OnPackPopupShow()
		{
			OnVfxChange();
		}


		/// <summary>
		/// Unlocks the hub resources, refreshes the opened item and clears the opening state; with
		/// popup now null, the shared VFX can come back on.
		/// </summary>
		protected void OnPackPopupHide()
		{
			if (hub != null) {
				hub.resources.LockAll(false);
			}
			openingItem.UpdateStatus();
			openingItem = null;
			popup = null;
			OnVfxChange();
		}


		/// <summary>
		/// The unused parameter lets this method serve as a listener for pack events. A pack marked
		/// isOpening counts as an empty slot; for example, while slot 1's pack is being opened, its
		/// item is hidden and its placeholder is shown.
		/// </summary>
		protected void UpdateItems(App.PackItem dummy = null)
		{
			if (dontUpdate) {
				return;
			}

			for (int i = 0; i < packs.packSlots; i++) {
				var packItem = packs.GetPackItemBySlot(i);
				if (packItem != null && packItem.isOpening)
				{
					packItem = null;
				}
				var item = items[i];
				var empty = emptyItems[item];

				item.gameObject.SetActive(packItem != null);
				// Init ignores null, so a hidden item keeps its previous pack.
				item.Init(packItem);

				empty.gameObject.SetActive(packItem == null);
			}
		}


		/// <summary>
		/// Loops for as long as the coroutine runs, and each resyncInterval seconds calls Sync on
		/// every item's timer view.
		/// </summary>
		private IEnumerator Sync ()
		{
			while (true) {
				yield return new WaitForSeconds(resyncInterval);
				foreach (var item in items) {
					item.timerView.Sync();
				}
			}
		}
	}
}
