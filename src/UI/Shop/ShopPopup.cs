/*
 * Confirmation popup for buying a shop or pack list item. SetItem reads the item's name and price
 * and fills either the soft-currency layout or the pack layout with spawned stat rows. It then
 * checks the price against the wallet's hard currency and shows the popup. The buy button only
 * records the click and closes the popup. Once the hide animation finishes, OnHideComplete opens
 * the GoToShopPopup for hard currency when the item is unaffordable, or otherwise hands the item
 * to the confirm callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using I2.Loc;

using LorvaTor;
using LorvaTor.Injection;
using App;

namespace UI {
	public class ShopPopup : BasePopupScene {

		public const string SCENE = "ShopPopup";

		[Header("General Layout")]
		public RectTransform storeItemLayout;
		public Localize title;
		public Button buyButton;
		public ResourceCounter resourceCounter;
		public Color unaffordableColor;
		public Localize messageText;

		[Header("Currency Layout")]
		public CanvasGroup currencyLayout;
		public Image currencyIcon;
		public Localize currencyDescription;
		public Color amountColor;

		[Header("Pack Shop Layout")]
		public CanvasGroup packLayout;
		public RectTransform packStatContainer;
		public PackStatItem packStatePrefab;
		public Image packIcon;

		[Header("Pack Accelerate Layout")]
		public CanvasGroup packAccLayout;
		public Image packAccIcon;

		#region Injection 
		[Inject(false)]
		private Wallet wallet;

		[Inject(false)]
		private PackManager packs;
		#endregion

		protected BaseListItem baseListItem;
		/// <summary>
		/// Set by SetPrice and read after hiding to choose between the confirm callback and the
		/// go-to-shop popup.
		/// </summary>
		private bool affordable = true;
		protected float price;

		#region UnityMethods

		protected override void Awake() {
			base.Awake();

			// Kept hidden until SetItem calls visibility.Show.
			visibility.showOnStart = false;

			if (packLayout != null)
				packLayout.gameObject.SetActive(false);

			if (currencyLayout != null)
				currencyLayout.gameObject.SetActive(false);

			if (packStatePrefab != null)
				packStatePrefab.gameObject.SetActive(false);

			if (packAccLayout != null)
				packAccLayout.gameObject.SetActive(false);

			if (messageText != null)
				messageText.gameObject.SetActive(false);
		}
			
		protected override void Start() {
			base.Start();

			if (buyButton != null)
				buyButton.onClick.AddListener(OnBuyButton);
		}

		#endregion

		#region Public

		/// <summary>
		/// Passing null to SetItem keeps the callback from the previous call.
		/// </summary>
		protected UnityAction<BaseListItem> confirmCallback;

		// Update with new info
		public void SetItem(BaseListItem baseListItem, UnityAction<BaseListItem> confirmCallback = null) {
						
			// Destroy all current Stat items
			CleanUpPackStatItem();

			this.baseListItem = baseListItem;

			string itemName = string.Empty;

			// Overwrite current action
			if (confirmCallback != null)
				this.confirmCallback = confirmCallback;

			if (baseListItem is ShopListItem) {
				StoreItem item = (baseListItem as ShopListItem).item;

				itemName = item.GetLocale();
				price = item.GetPrice();

				// Based on the Shop Item output resource (soft, pack)
				switch (item.output) {
					// Outputs other than soft and pack get no extra layout, only a title and a
					// price.
					case Store.Resource.soft:
						SetupCurrencyLayout(item);
						break;

					case Store.Resource.pack:
						Pack currentPack = item.packRef;
						// The pack's filler is chosen by the best tier in the pack manager's
						// state.
						SetupPackLayout(currentPack, (int)packs.state.bestTier);
						break;
				}
			}
			// ! Pack list
			else if (baseListItem is PackListItem) {
				PackItem item = (baseListItem as PackListItem).packItem;

				itemName = Localization.GetPack(item.packRef, true);
				price = item.packRef.storeItem.GetPrice();

				SetupPackLayout(item.packRef, (int)item.tier);
			}
			// ! Otherwise remove the popup
			else {
				// Any other item type removes the popup scene.
				scenes.Remove(SCENE);
			}


			SetPrice(price);

			
			if (title != null && !string.IsNullOrEmpty(itemName))
				title.SetTerm(itemName);

			visibility.Show();
		}

		public void SetPrice(float price) {
			if (resourceCounter != null) {

				resourceCounter.SetValue(price);

				// Only the hard balance is compared, and with no wallet the item counts as
				// affordable; a price of 50 against 30 hard marks it unaffordable and tints the
				// counter.
				if (wallet != null && wallet.hard < price) {
					affordable = false;
					resourceCounter.counter.color = unaffordableColor;
				}
				else {
					affordable = true;
					resourceCounter.counter.color = Color.white;
				}
			}
		}

		/// <summary>
		/// Shows the message that Awake hid; messageText must be assigned.
		/// </summary>
		public void SetMessage(string term, Color color) {
			messageText.SetTerm(term);
			messageText.GetComponent<Text>().color = color;
			messageText.gameObject.SetActive(true);
		}

		#endregion

		#region Private

		// Setup layout to display soft coins term
		private void SetupCurrencyLayout(StoreItem item) {

			if (currencyDescription != null) {
				currencyDescription.SetTerm("shop_soft_description");

				Text text = currencyDescription.GetComponent<Text>();

				// If it has a format item string on it
				if (text.text.Contains("{0}")) {
					// Two formatting passes: the first swaps {0} for a coloured placeholder and
					// the second fills it in, turning "Get {0}" into "Get
					// <color=#RRGGBB>500</color>" for a value of 500.
					text.text = string.Format(text.text, "<color=#{1}>{0}</color>");
					text.text = string.Format(text.text, item.GetValue(), ColorUtility.ToHtmlStringRGB(amountColor));
				}
			}

			// If a currency icon is attached
			if (currencyIcon != null) {
				currencyIcon.sprite = item.icon;
				currencyIcon.transform.localScale = Vector3.one * item.iconScale;
			}
				
			if (currencyLayout != null)
				currencyLayout.gameObject.SetActive(true);
		}

		// Setup layout to display pack items
		private void SetupPackLayout(Pack pack, int fillerIndex) {
			// fillerIndex indexes the pack's fillers directly, so it must be within their range.
			PackFiller filler = pack.fillers[fillerIndex];

			if (packIcon != null)
				packIcon.sprite = pack.icon;

			// Setup towers/heroes
			if (filler.maxItems > 0) {
				// Minimums round down and maximums round up; with towerPercentage 0.25, minItems 4
				// and maxItems 6, the 1 - 0.25 share gives 3 to 5 and the 0.25 share gives 1 to 2.
				int minTowers = Mathf.FloorToInt((1.0f - filler.towerPercentage) * filler.minItems);
				int minHeroes = Mathf.FloorToInt(filler.towerPercentage * filler.minItems);

				int maxTowers = Mathf.CeilToInt((1.0f - filler.towerPercentage) * filler.maxItems);
				int maxHeroes = Mathf.CeilToInt(filler.towerPercentage * filler.maxItems);

				// The 1 - towerPercentage range goes to the Heroes row and the towerPercentage
				// range goes to the Towers row.
				SpawnPackStatItem().Init(PackStatItem.Type.Heroes, minTowers, maxTowers);
				SpawnPackStatItem().Init(PackStatItem.Type.Towers, minHeroes, maxHeroes);
			}
				
			// Hard
			if (filler.maxHard > 0)
				SpawnPackStatItem().Init(PackStatItem.Type.Hard, filler.minHard, filler.maxHard);

			// Soft
			if (filler.maxSoft > 0)
				SpawnPackStatItem().Init(PackStatItem.Type.Soft, filler.minSoft, filler.maxSoft);

			if (packLayout != null)
				packLayout.gameObject.SetActive(true);
		}

		// Spawn new stat item
		private PackStatItem SpawnPackStatItem() {
			// The prefab was deactivated in Awake, so clones start inactive until
			// PackStatItem.Init activates them; SetParent with false keeps the prefab's local
			// layout.
			PackStatItem clone = GameObject.Instantiate(packStatePrefab.gameObject).GetComponent<PackStatItem>();

			if (packStatContainer != null)
				clone.transform.SetParent(packStatContainer, false);

			return clone;
		}

		// Destroy all spawn items
		private void CleanUpPackStatItem() {
			if (packStatContainer == null)
				return;

			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// stable during the loop.
			for (int i = 0; i < packStatContainer.childCount; i++)
				Destroy(packStatContainer.GetChild(i).gameObject);
		}
		#endregion

		/// <summary>
		/// Set by the buy button so the hide handler can tell a purchase from a plain close.
		/// </summary>
		private bool buyClicked = false;
		public void OnBuyButton() {
			buyClicked = true;
			Close();
		}




		// Called when hide animation is completed 
		protected override void OnHideComplete() {
			// Check if buy button was clicked
			if (buyClicked) {
				// Not enought money
				if (!affordable) {
					// When the item is unaffordable, the hard-currency go-to-shop popup opens
					// instead of the callback.
					scenes.Push(
						"GoToShopPopup",
						(SceneResult result) => {
							GoToShopPopup popup = result.controller as GoToShopPopup;
							popup.SetCurrency(Store.Currency.hard);
						});
				}
					// Callback
				else if (confirmCallback != null) {
					confirmCallback(baseListItem);
				}
			}


			base.OnHideComplete();
		}
	}
}
