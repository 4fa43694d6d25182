using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

using LorvaTor;
using LorvaTor.Injection;
using App;

using UnityEngine.Analytics;

namespace UI {
	[ExecuteInEditMode]
	public class ShopListItem : BaseListItem {

		[Header("Shop data")]
		public StoreItem item;

		[Header("Value")]
		public Color valueColor;

		[Header("Price")]
		public Color unaffordableColor;

		[Header("Item layout")]
		public Image packImage;
		public Image currencyImage;
		public Image videoImage;
		public Text valueText;
		public ResourceGroupIcons iconGroups;
		[ReadOnly]
		public Image targetImage;

		#region Injection 
		[Inject(false)]
		public Localization localization;

		[Inject(false)]
		public Wallet wallet;
		#endregion

		protected string valueTextFormat = "x <color=#{1}>{0}</color>";

		protected override void Awake() {
			defaultStatus = Status.BUY;

			base.Awake();
		}

		#region UnityMethods

		protected override void Start() {
			base.Start();

			// Injection runs after base.Start, so wallet and localization are null before this
			// point.
			Injector.Inject(this);
			// Update Value
			UpdatePriceTag();
			UpdatePriceColor();

			wallet.onChange.AddListener(UpdatePriceColor);
		}

		/// <summary>
		/// Guarded because the item can be destroyed before Start injected the wallet.
		/// </summary>
		protected void OnDestroy() {
			if (wallet != null)
				wallet.onChange.RemoveListener(UpdatePriceColor);
		}

		protected override void OnButtonClick() {
			onAction.Invoke(this);
		}

		#endregion

		#region Override

		// Called after instantiate the prefab and before add it to the list
		public override void Init() {
			base.Init();

			// ShopList passes the StoreItem as the data payload, and Init expects one there.
			item = data.data as StoreItem;

			// Packs show their art in packImage, everything else in currencyImage.
			targetImage = currencyImage;

			// If item is Pack Output
			if (item.output == Store.Resource.pack){
				targetImage = packImage;
			}

			// Only x and y take the item's iconScale; z stays 1.
			targetImage.transform.localScale = new Vector3(item.iconScale, item.iconScale, 1);
			targetImage.gameObject.SetActive(true);

			// Real-money prices show exact, unrounded values.
			if (item.input == Store.Currency.money) {
				counter.type = Store.Resource.money;
				counter.round = false;
			}
			// If item is video Input
			else if (item.input == Store.Currency.video) {
				// Video items have no numeric price, so the counter and its icon are hidden and
				// the video image takes their place.
				counter.enabled = false;
				counter.icon.gameObject.SetActive(false);
				// Enable Video counter
				videoImage.gameObject.SetActive(true);
			}
		}

		#endregion

		// Lock the button
		public void Lock()
		{
			footers.buy.GetComponent<Button>().interactable = false;
		}

		// Unlock the button
		public void Unlock()	
		{
			footers.buy.GetComponent<Button>().interactable = true;
		}

		/// <summary>
		/// Priced items refresh value, price and counter; free items fade the counter out, and
		/// OnResourceHidden deactivates it when the pop ends.
		/// </summary>
		public override void UpdateStatus() {
			// Status
			status = defaultStatus;

			// If no item is attached
			if (item == null)
				return;

			// If a Valid instance
			if (item.GetPrice() > 0) {

				// Si es video or offerwall mien tras carga no hay txt de Price
				if(item.input != Store.Currency.video && item.input != Store.Currency.offers){
					// Video and offers items keep their label text in the counter instead of a
					// number.
					counter.SetValue(item.GetPrice());
				}

				// Update the Value
				UpdateValueTag();
				// Update Price
				UpdatePriceTag();

				// Item is not enabled
				if (!counter.gameObject.activeSelf)
					counter.gameObject.SetActive(true);
			}
			// If no Price soft item type, probably a pack type of item
			else if (counter.gameObject.activeSelf)
				Animations.pop.PopFadeOut(counter.transform, 0.3f, 0.9f, Ease.InBack, 0).OnComplete(OnResourceHidden);
				

			// Set status settings
			SetFooter(status);
		}			

		// Update the Value Tag
		protected void UpdateValueTag() {
			// With value 500 and a white valueColor the tag reads "x <color=#FFFFFF>500</color>".
			if (valueText == null)
				return;

			// If an Output type Pack
			if (item.output == Store.Resource.pack) {
				valueText.gameObject.SetActive(false);
			}
			else
				valueText.text = string.Format(valueTextFormat, item.GetValue(), ColorUtility.ToHtmlStringRGB(valueColor));
		}

		// Called when current showing resource popups out
		protected void OnResourceHidden() {
			counter.gameObject.SetActive(false);
		}

		// Update the Price Color
		protected void UpdatePriceColor() {
			// If no pack consumes a Resource
			if (item == null || item.input == Store.Currency.money || item.input == Store.Currency.video || wallet == null)
				return;
			
			// Money and video items never reach here because they use no wallet balance. A price
			// equal to the balance counts as affordable, and offers items always stay white.
			Color color = Color.white;

			if (item.input == Store.Currency.hard && item.GetPrice() > wallet.hard)
				color = unaffordableColor;
			else if (item.input == Store.Currency.soft && item.GetPrice() > wallet.soft)
				color = unaffordableColor;
			
			counter.counter.color = color;
		}

		// Update the Price Tag
		protected void UpdatePriceTag() {
			// If no data is setup
			if (localization == null || item == null)
				return;

			// If an IAP input type
			if (item.input == Store.Currency.money) {
				// Money prices hide the currency icon, so the localized price text stands alone.
				counter.icon.gameObject.SetActive(false);
				counter.SetText(localization.LocalizePrice(item.GetPrice(), "$") + "  ");
			}
			// If an Video input type
			else if (item.input == Store.Currency.video) {
				counter.counter.text = "Video";
			}
			// If an Offers input type
			else if (item.input == Store.Currency.offers) {
				counter.counter.text = "Offers";
			}

		}

		// Called by init to setup attached data
		public override void UpdateContent() {
			if (targetImage != null && data.image != null) {
				if (iconGroups != null)
					iconGroups.UpdateImage(data.image);
				
				if (targetImage != null)
					targetImage.sprite = data.image;
			}

			// With no locale in the data, the term set before is kept.
			if (!string.IsNullOrEmpty(data.locale))
				locale = data.locale;

			// SetTerm is called only when the term changes.
			if (!string.IsNullOrEmpty(locale) && title.Term != locale)
				title.SetTerm(locale, null);
		}
	}
		
}
