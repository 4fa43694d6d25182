/*
 * Once the wallet has loaded, lists the store items that give this list's output resource, and
 * buys them on action. Items paid in hard or soft currency go through a confirmation popup; others
 * are bought at once. buyingItem blocks new actions and keeps its item locked until the store's
 * transaction callback, which plays an error animation on failure.
 */
using System.Collections.Generic;
using UnityEngine;

using LorvaTor;
using LorvaTor.Injection;
using App;

namespace UI {
	public class ShopList : BaseList {

		[Header("Shop list")]
		public Store.Resource output;

		#region Injection
		[Inject(false)]
		private Store store;

		[Inject(false)]
		private Wallet wallet;
		#endregion

		private ShopListItem buyingItem;

		protected override void Start() {
			base.Start();

			wallet.WhenLoaded(Load);
		}

		// List the store items giving this list's resource
		private void Load() {
			wallet.onLoad.RemoveListener(Load);

			List<BaseListItem.Data> items = new List<BaseListItem.Data>();
			foreach (StoreItem item in store.GetItems(output))
				items.Add(new BaseListItem.Data(item.id, item.GetLocale(), item.icon, item));

			// The prefab is active only while its copies are made, so the copies start active; it
			// is then destroyed and cleared, which leaves no prefab for a second Load.
			itemPrefab.gameObject.SetActive(true);
			AddItems(items);
			Destroy(itemPrefab.gameObject);
			itemPrefab = null;
		}

		// Items are named after their store item
		protected override BaseListItem AddItem(BaseListItem prefab, BaseListItem.Data data) {
			BaseListItem item = base.AddItem(prefab, data);
			item.name = data.id;
			return item;
		}

		protected override void OnItemAction(BaseListItem listItem) {
			if (buyingItem != null)
				return;

			Store.Currency input = (listItem as ShopListItem).item.input;
			if (input == Store.Currency.hard || input == Store.Currency.soft)
				scenes.Push(ShopPopup.SCENE, (result) => (result.controller as ShopPopup).SetItem(listItem, Buy));
			else
				Buy(listItem);
		}

		protected void Buy(BaseListItem listItem) {
			buyingItem = listItem as ShopListItem;
			buyingItem.Lock();
			store.Buy(buyingItem.item, OnTransaction);
		}

		protected void OnTransaction(StoreTransaction transaction) {
			buyingItem.Unlock();

			if (!transaction.success)
				Animations.feedback.Error(buyingItem.counter.transform);

			buyingItem = null;
		}
	}
}
