/*
 * Loads the shared currency icons and the list of store items, registers the shop scene and its
 * go-to popup, and supplies the Counter and ShopList builders that the pack scenes also use.
 * AddShopManagers puts localization, a wallet with starting balances and a Store holding
 * storeItems onto the main object. resourceIcons and storeItems stay null until RegisterShop runs,
 * so it must come before anything that reads them.
 */
using System.Collections.Generic;
using App;
using I2.Loc;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public const string SHOP = "Shop";
		public static ResourceIcons resourceIcons;
		public static List<StoreItem> storeItems;

		static void RegisterShop()
		{
			// Soft currency uses the sprite named coin, and hard currency the one named gem.
			resourceIcons = Engine.LoadAsset(new ResourceIcons { name = "ResourceIcons", soft = new Sprite { name = "coin" }, hard = new Sprite { name = "gem" } });
			// Each entry reads as a price in the input currency for some units of the output. For
			// example, 0.99 money buys 100 hard, 10 hard buys 500 soft, 100 hard buys 6000 soft
			// and 30 hard buys one wood pack.
			storeItems = new List<StoreItem>
			{
				Item("hard_small", Store.Currency.money, 0.99f, Store.Resource.hard, 100),
				Item("hard_video", Store.Currency.video, 1, Store.Resource.hard, 5),
				Item("hard_offers", Store.Currency.offers, 1, Store.Resource.hard, 20),
				Item("soft_small", Store.Currency.hard, 10, Store.Resource.soft, 500),
				Item("soft_big", Store.Currency.hard, 100, Store.Resource.soft, 6000),
				Item("pack_wood", Store.Currency.hard, 30, Store.Resource.pack, 1),
			};
			// Chosen by index, so the pack_wood entry has to stay sixth. RegisterPacks later
			// replaces this bare Pack with the fully configured wood pack.
			storeItems[5].packRef = Engine.LoadAsset(new Pack { name = "wood", id = "wood" });
			Add(SHOP, BuildShop);
			Add(GoToShopPopup.SCENE, BuildGoToShopPopup);
		}

		/// <summary>
		/// Every item gets a sprite named after its id and is loaded as an asset.
		/// </summary>
		static StoreItem Item(string id, Store.Currency input, float price, Store.Resource output, int value)
		{
			return Engine.LoadAsset(new StoreItem { name = id, id = id, input = input, price = price, output = output, value = value, icon = new Sprite { name = id } });
		}

		static void AddShopManagers(GameObject main)
		{
			main.AddComponent<Localization>();
			var wallet = main.AddComponent<Wallet>();
			// New wallets start with 200 soft and 50 hard.
			wallet.startSoft = 200;
			wallet.startHard = 50;
			main.AddComponent<Store>().items = storeItems;
		}

		static void BuildShop()
		{
			Engine.AddRoot<SceneController>(SHOP, shop =>
			{
				var resources = Child(shop, "Resources");
				var main = resources.AddComponent<MainResources>();
				main.soft = Counter(resources.transform, "Soft", Store.Resource.soft);
				main.hard = Counter(resources.transform, "Hard", Store.Resource.hard);
				main.effectPrefab = Engine.AddPrefab<ResourceEffect>("ResourceEffect", effect =>
				{
					effect.icons = resourceIcons;
					effect.itemPrefab = Child(effect, "item").AddComponent<Image>();
				});
				var section = Child(shop, "Section").AddComponent<Shop>();
				section.container = section.gameObject.AddComponent<RectTransform>();
				section.verticalScroll = section.gameObject.AddComponent<ScrollRect>();
				// Builds three lists, each set to a single output resource.
				section.packs = ShopList(section.transform, "Packs", Store.Resource.pack);
				section.hard = ShopList(section.transform, "Hard", Store.Resource.hard);
				section.soft = ShopList(section.transform, "Soft", Store.Resource.soft);
				Engine.Fill(section);
			});
		}

		static void BuildGoToShopPopup()
		{
			Popup<GoToShopPopup>(GoToShopPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), null);
				popup.description = Label(Child(window, "Description"), null);
				Button(window, "Go", "shop_goto", popup.GoToShop);
				Button(window, "Later", "popup_close", popup.Close);
			});
		}

		/// <summary>
		/// The Text is added before ResourceCounter, and GetComponent then returns that same Text.
		/// The icon set comes from resourceIcons, so RegisterShop must have run first.
		/// </summary>
		static ResourceCounter Counter(Transform parent, string name, Store.Resource type)
		{
			var go = Child(parent, name);
			go.AddComponent<Text>();
			var icon = Child(go.transform, "icon").AddComponent<Image>();
			var counter = go.AddComponent<ResourceCounter>();
			counter.counter = go.GetComponent<Text>();
			counter.icon = icon;
			counter.icons = resourceIcons;
			counter.type = type;
			return counter;
		}

		/// <summary>
		/// Builds a list with one item template under its container, with the pack and video icons
		/// hidden at first. Only the buy footer gets a label term; the others get a Localize with
		/// no term, and none gets a click listener.
		/// </summary>
		static ShopList ShopList(Transform parent, string name, Store.Resource output)
		{
			var go = Child(parent, name);
			var list = go.AddComponent<ShopList>();
			list.output = output;
			list.container = Child(go.transform, "container").AddComponent<RectTransform>();
			var item = Child(list.container, "item").AddComponent<ShopListItem>();
			item.data = new BaseListItem.Data(null, null, null, null);
			item.unaffordableColor = Color.red;
			item.valueColor = Color.yellow;
			item.title = Label(Child(item, "Title"), null);
			item.valueText = Child(item, "Value").AddComponent<Text>();
			item.currencyImage = Child(item, "Icon").AddComponent<Image>();
			item.packImage = Child(item, "PackIcon").AddComponent<Image>();
			item.packImage.gameObject.SetActive(false);
			item.videoImage = Child(item, "VideoIcon").AddComponent<Image>();
			item.videoImage.gameObject.SetActive(false);
			item.counter = Counter(item.transform, "Price", Store.Resource.hard);
			item.footer = Child(item, "footer").transform;
			item.footers = new BaseListItem.Footers
			{
				normal = Button(item.footer, "normal", null, null).GetComponent<RectTransform>(),
				buy = Button(item.footer, "buy", "shop_buy", null).GetComponent<RectTransform>(),
				waiting = Button(item.footer, "waiting", null, null).GetComponent<RectTransform>(),
				ready = Button(item.footer, "ready", null, null).GetComponent<RectTransform>(),
			};
			list.itemPrefab = item;
			return list;
		}
	}
}
