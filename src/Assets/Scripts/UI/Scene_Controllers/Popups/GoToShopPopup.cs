/*
 * Popup telling the player they lack a currency and offering to open the shop. Awake hides the
 * title and description until SetCurrency picks the soft or hard localization terms and shows
 * them. GoToShop sets a flag and closes. After the hide animation completes, OnHideComplete
 * switches the hub to the shop section and scrolls to the block for that currency.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using Loc = I2.Loc;
    using App;


    using LorvaTor;


    public class GoToShopPopup : BasePopupScene
    {

        public new const string SCENE = "GoToShopPopup";

        [UnityEngine.Header("Layout")]
        public Loc.Localize title;
        public Loc.Localize description;

        /// <summary>
        /// Read in OnHideComplete, so the shop opens only after the popup has finished hiding, and
        /// only when the player chose GoToShop.
        /// </summary>
        private bool goToShop = false;
        /// <summary>
        /// Stays soft unless SetCurrency is called.
        /// </summary>
        private Store.Currency currency = Store.Currency.soft;

        [UnityEngine.Header("Locale")]
        public string notEnoughHardTitle = "Shop/not_enough_hard";
        public string notEnoughHardDesc = "Shop/not_enough_hard_desc";
        public string notEnoughSoftTitle = "Shop/not_enough_soft";
        public string notEnoughSoftDesc = "Shop/not_enough_soft_desc";

        protected override void Awake()
        {
            base.Awake();
            if(title != null) title.gameObject.SetActive(false);
            if(description != null) description.gameObject.SetActive(false);
        }

        // Layout

        public void SetCurrency(Store.Currency currency)
        {
            this.currency = currency;
            UpdateLayout();
        }

        private void UpdateLayout()
        {
            if(title != null) title.gameObject.SetActive(true);
            if(description != null) description.gameObject.SetActive(true);

            // Only soft and hard set terms; any other value shows the objects with whatever terms
            // they already had.
            switch(currency)
            {
                case Store.Currency.soft:
                    title.SetTerm(notEnoughSoftTitle);
                    description.SetTerm(notEnoughSoftDesc);
                    break;
                case Store.Currency.hard:
                    title.SetTerm(notEnoughHardTitle);
                    description.SetTerm(notEnoughHardDesc);
                    break;
            }
        }

        public void GoToShop()
        {
            goToShop = true;
            Close();
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            if(goToShop && Hub.main != null)
            {
                // The section at Shop.SECTION_INDEX is made current, then scrolled to the matching
                // block; any currency other than soft scrolls to the hard block.
                Shop shop = Hub.main.GetSectionByIndex(Shop.SECTION_INDEX) as Shop;
                Hub.main.SetCurrentSection(shop);
                switch(currency)
                {
                    case Store.Currency.hard:
                    default:
                        shop.ScrollTo(shop.hard);
                        break;
                    case Store.Currency.soft:
                        shop.ScrollTo(shop.soft);
                        break;
                }
            }
        }

    }

}
