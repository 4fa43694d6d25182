/*
 * Defines the two purchasable packs and builds the pack scene and its popups as GameObject
 * hierarchies. RegisterPacks adds a gold pack item to the shared storeItems list, wraps both pack
 * store items in Pack assets with their fillers, and registers four scene builders. It needs
 * storeItems already filled by RegisterShop, which also supplies the pack_wood item it looks up.
 * AddPackManager later hands the static packs list to a PackManager on the main object. The Build
 * methods create children and wire them into component fields through the Child, Button, Label and
 * Counter helpers.
 */
using System.Collections.Generic;
using App;
using I2.Loc;
using LorvaTor;
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public const string PACKS = "Packs";
		/// <summary>
		/// Sets both how many slots BuildPacks creates (Slot1 to Slot4) and the packSlots value
		/// given to the PackManager, so the two always agree.
		/// </summary>
		public const int PACK_SLOTS = 4;
		public static List<Pack> packs;

		static void RegisterPacks()
		{
			// Costs 80 hard for one pack. storeItems must already be non-null here, or Add throws,
			// so RegisterShop has to run before this method.
			var gold = Item("pack_gold", Store.Currency.hard, 80, Store.Resource.pack, 1);
			storeItems.Add(gold);
			// Each pack gets three fillers. The first wood filler, for example, asks for 3 to 5
			// items, a tower percentage of 0.7, 20 to 50 soft and 0 to 2 hard. The wood item comes
			// from List.Find, which yields null when no pack_wood entry exists, and NewPack would
			// then throw when it sets packRef.
			packs = new List<Pack>
			{
				NewPack("wood", storeItems.Find(item => item.id == "pack_wood"), 20, 10,
					Filler(3, 5, 0.7f, 20, 50, 0, 2), Filler(5, 8, 0.6f, 50, 100, 1, 3), Filler(8, 12, 0.5f, 100, 200, 2, 5)),
				NewPack("gold", gold, 600, 40,
					Filler(8, 10, 0.5f, 100, 200, 5, 10), Filler(12, 15, 0.5f, 200, 400, 10, 15), Filler(16, 20, 0.4f, 400, 800, 15, 25)),
			};
			// The builders are passed as delegates, so no scene objects are created in this
			// method.
			Add(PACKS, BuildPacks);
			Add(PackPopup.SCENE, BuildPackPopup);
			Add(GoToPackPopup.SCENE, BuildGoToPackPopup);
			Add(ShopPopup.SCENE, BuildShopPopup);
		}

		/// <summary>
		/// Loads a Pack asset from the given values and links it both ways with its store item. The
		/// item's packRef points to the pack, and its icon is swapped for the pack's sprite, named
		/// "pack_" plus the id, so "gold" gives "pack_gold". For the wood item this overwrites the
		/// bare Pack that RegisterShop assigned.
		/// </summary>
		static Pack NewPack(string id, StoreItem storeItem, float unlockTime, int acceleratePrice, params PackFiller[] fillers)
		{
			var pack = Engine.LoadAsset(new Pack { name = id, id = id, icon = new Sprite { name = "pack_" + id }, storeItem = storeItem, unlockTime = unlockTime, acceleratePrice = acceleratePrice, fillers = fillers });
			storeItem.packRef = pack;
			storeItem.icon = pack.icon;
			return pack;
		}

		/// <summary>
		/// Stores the values as given, with no check that a minimum does not exceed its maximum.
		/// </summary>
		static PackFiller Filler(int minItems, int maxItems, float towerPercentage, int minSoft, int maxSoft, int minHard, int maxHard)
		{
			return new PackFiller { minItems = minItems, maxItems = maxItems, towerPercentage = towerPercentage, minSoft = minSoft, maxSoft = maxSoft, minHard = minHard, maxHard = maxHard };
		}

		/// <summary>
		/// Assigns the same packs list object, so RegisterPacks must have run first or the manager
		/// receives null.
		/// </summary>
		static void AddPackManager(GameObject main)
		{
			var manager = main.AddComponent<PackManager>();
			manager.packs = packs;
			manager.packSlots = PACK_SLOTS;
		}

		static void BuildPacks()
		{
			// The scene root carries a Packs section holding a PackList, and the list's Slots
			// container receives the fixed set of slot items.
			Engine.AddRoot<SceneController>(PACKS, scene =>
			{
				var section = Child(scene, "Section").AddComponent<Packs>();
				section.container = section.gameObject.AddComponent<RectTransform>();
				var list = Child(section, "List").AddComponent<PackList>();
				section.list = list;
				list.container = Child(list, "Slots").AddComponent<RectTransform>();
				list.items = new List<PackListItem>();
				// Names start at one, so i = 0 gives Slot1.
				for (int i = 0; i < PACK_SLOTS; i++)
					list.items.Add(PackSlot(list.container, "Slot" + (i + 1)));
				// The empty-slot text comes from the packs_empty localization term, not a literal
				// string.
				list.emptyItemPrefab = Engine.AddPrefab<Text>("EmptySlot", empty => empty.gameObject.AddComponent<Localize>().SetTerm("packs_empty")).gameObject;
				list.connectionCalloutPrefab = Engine.AddPrefab<ConnectionCallout>("ConnectionCallout", callout =>
				{
					callout.group = callout.gameObject.AddComponent<CanvasGroup>();
					callout.textField = callout.gameObject.AddComponent<Text>();
					callout.gameObject.AddComponent<Localize>().SetTerm("connection_none");
				});
				list.vfxInstance = Child(list, "Vfx");
				list.vfxScene = Child(list, "VfxScene").AddComponent<CameraRenderer>();
			});
		}

		/// <summary>
		/// Builds one pack slot with an image, a title, a price counter in hard currency, a timer
		/// with text and slider, and a glow image. Its footer has one button per state: normal,
		/// buy, waiting and ready. None of the buttons gets a click listener here, and the normal
		/// and buy states share the packs_unlock label.
		/// </summary>
		static PackListItem PackSlot(Transform parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<RectTransform>();
			var item = go.AddComponent<PackListItem>();
			// The slot name becomes the first Data argument, and the other three stay null.
			item.data = new BaseListItem.Data(name, null, null, null);
			item.image = Child(item, "Pack").AddComponent<Image>();
			item.text = Child(item, "Title").AddComponent<Text>();
			item.amountColor = Color.yellow;
			item.unaffordableColor = Color.red;
			item.counter = Counter(item.transform, "Price", Store.Resource.hard);
			item.counter.gameObject.AddComponent<CanvasGroup>();
			var timer = Child(item, "Timer");
			item.timerView = timer.AddComponent<TimerView>();
			item.timerView.text = timer.AddComponent<Text>();
			item.timerView.slider = Child(item.timerView, "Slider").AddComponent<Slider>();
			Engine.Fill(item.timerView);
			item.vfxImage = Child(item, "Glow").AddComponent<RawImage>();
			item.footer = Child(item, "footer").transform;
			item.footers = new BaseListItem.Footers
			{
				normal = Button(item.footer, "unlock", "packs_unlock", null).GetComponent<RectTransform>(),
				buy = Button(item.footer, "buy", "packs_unlock", null).GetComponent<RectTransform>(),
				waiting = Button(item.footer, "speedup", "packs_speedup", null).GetComponent<RectTransform>(),
				ready = Button(item.footer, "open", "packs_open", null).GetComponent<RectTransform>(),
			};
			// Runs after the four footer buttons exist. Each button is a direct child of the
			// footer, so each gets ButtonEffects.
			foreach (Transform footer in item.footer)
				footer.gameObject.AddComponent<ButtonEffects>();
			return item;
		}

		/// <summary>
		/// Goes through the shared Popup helper, which sets popup.window before this callback runs.
		/// That is why window.image can be assigned here.
		/// </summary>
		static void BuildPackPopup()
		{
			Popup<PackPopup>(PackPopup.SCENE, (popup, window) =>
			{
				popup.window.image = window.gameObject.AddComponent<Image>();
				popup.window.colors = new PopupBackground.Colors();
				popup.window.closeButton = Button(window, "Close", "popup_close", popup.Close);
				// Next is wired to OnTriggerClick and Close to popup.Close.
				Button(window, "Next", "packs_next", popup.OnTriggerClick);
				popup.overlay = Child(popup, "Overlay").AddComponent<RectTransform>();
				popup.splats = Child(window, "Splats").AddComponent<Image>();
				popup.itemContainer = Child(window, "Items").AddComponent<RectTransform>();
				popup.itemPrefab = PackPopupItemPrefab();
				// One item is instantiated up front. It is parented with worldPositionStays false,
				// so it keeps its local position and scale inside itemContainer.
				popup.currentItem = Object.Instantiate(popup.itemPrefab);
				popup.currentItem.transform.SetParent(popup.itemContainer, false);
				popup.vfxRenderer = Vfx(popup.transform);
				popup.intro = PackIntro(window);
			});
		}

		/// <summary>
		/// Builds the intro layer: a slice image, a glow, a background vfx holder, center and
		/// left/right mask rects, and a Rays component on an object that also carries a
		/// CanvasGroup.
		/// </summary>
		static PackPopupIntro PackIntro(Transform parent)
		{
			var go = Child(parent, "Intro");
			var intro = go.AddComponent<PackPopupIntro>();
			intro.slice = Child(intro, "Slice").AddComponent<Image>();
			intro.vfxImage = Child(intro, "Glow").AddComponent<RawImage>();
			intro.bgVfxInstance = Child(intro, "BgVfx");
			intro.center = Child(intro, "Center").AddComponent<RectTransform>();
			intro.maskLeft = Child(intro, "MaskLeft").AddComponent<RectTransform>();
			intro.maskRight = Child(intro, "MaskRight").AddComponent<RectTransform>();
			var rays = Child(intro, "Rays");
			rays.AddComponent<CanvasGroup>();
			intro.rays = rays.AddComponent<Rays>();
			return intro;
		}

		/// <summary>
		/// The RawImage is added before VfxRenderer on the same object. The renderer's source is a
		/// separate root scene named PackPopupVfx that carries a VfxSpawner, and its vfx prefab is
		/// the Splash prefab.
		/// </summary>
		static VfxRenderer Vfx(Transform parent)
		{
			var go = Child(parent, "Vfx");
			go.AddComponent<RawImage>();
			var renderer = go.AddComponent<VfxRenderer>();
			renderer.source = Engine.AddRoot<RenderScene>("PackPopupVfx", scene => scene.gameObject.AddComponent<VfxSpawner>());
			renderer.vfx = new UI.Vfx { prefab = Engine.AddPrefab<Transform>("Splash").gameObject };
			return Engine.Fill(renderer);
		}

		static PackPopupItem PackPopupItemPrefab()
		{
			return Engine.AddPrefab<PackPopupItem>("PackItem", item =>
			{
				item.gameObject.AddComponent<CanvasGroup>();
				item.image = Child(item, "Image").AddComponent<Image>();
				item.title = Label(Child(item, "Title"), null);
				item.title.gameObject.AddComponent<CanvasGroup>();
				item.title.gameObject.AddComponent<RectTransform>();
				var holder = Child(item, "Count");
				item.counterHolder = holder.AddComponent<RectTransform>();
				holder.AddComponent<CanvasGroup>();
				item.counter = holder.AddComponent<Text>();
				var progress = Child(item, "Progress");
				progress.AddComponent<RectTransform>();
				progress.AddComponent<CanvasGroup>();
				item.progress = progress.AddComponent<ProgressCounter>();
				item.progress.counter = progress.AddComponent<Text>();
				item.progress.slider = Child(progress.transform, "Slider").AddComponent<Slider>();
				// With the values 3 and 10 this format gives "3/10".
				item.progress.counterFormat = "{0}/{1}";
				// One ColorTweaks sits on the slider's Fill image. The other sits on an Image
				// added to the slider object itself for the background.
				item.progressBarColorTweak = Child(item.progress.slider, "Fill").AddComponent<Image>().gameObject.AddComponent<ColorTweaks>();
				item.progressBarBGColorTweak = item.progress.slider.gameObject.AddComponent<Image>().gameObject.AddComponent<ColorTweaks>();
				item.shine = Child(item.progress.slider, "Shine").AddComponent<Image>();
				// The shine starts hidden.
				item.shine.gameObject.SetActive(false);
				var icons = Child(item, "Resources");
				item.resourceIcons = icons.AddComponent<ResourceGroupIcons>();
				// Shares the icon set loaded in RegisterShop, which is still null if that has not
				// run.
				item.resourceIcons.icons = resourceIcons;
				item.newUnitText = Label(Child(item, "NewUnit"), null);
				item.newUpgradeText = Label(Child(item, "NewUpgrade"), null);
				Engine.Fill(item);
			});
		}

		/// <summary>
		/// Both messages use the packs_full_title term. The achievement message lists both the Go
		/// and Later buttons, and the level-select message lists only Go.
		/// </summary>
		static void BuildGoToPackPopup()
		{
			Popup<GoToPackPopup>(GoToPackPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), null);
				popup.description = Label(Child(window, "Description"), null);
				var go = Button(window, "Go", "packs_goto", popup.Positive).gameObject;
				var later = Button(window, "Later", "packs_later", popup.Negative).gameObject;
				popup.achievement = new GoToPackPopup.Message { titleTerm = "packs_full_title", descriptionTerm = "packs_full_achievement", objList = new[] { go, later } };
				popup.levelSelect = new GoToPackPopup.Message { titleTerm = "packs_full_title", descriptionTerm = "packs_full_level", objList = new[] { go } };
			});
		}

		/// <summary>
		/// Groups the shop popup into three CanvasGroup sections: currency, pack with odds, and
		/// accelerate. The buy button gets no listener here.
		/// </summary>
		static void BuildShopPopup()
		{
			Popup<ShopPopup>(ShopPopup.SCENE, (popup, window) =>
			{
				popup.storeItemLayout = Child(window, "Item").AddComponent<RectTransform>();
				popup.title = Label(Child(window, "Title"), null);
				popup.messageText = Label(Child(window, "Message"), null);
				popup.resourceCounter = Counter(window, "Price", Store.Resource.hard);
				popup.unaffordableColor = Color.red;
				popup.amountColor = Color.yellow;
				popup.buyButton = Button(window, "Buy", "shop_buy", null);
				popup.buyButton.gameObject.AddComponent<ButtonEffects>();
				Button(window, "Close", "popup_close", popup.Close);
				var currency = Child(window, "Currency");
				popup.currencyLayout = currency.AddComponent<CanvasGroup>();
				popup.currencyIcon = Child(currency.transform, "Icon").AddComponent<Image>();
				popup.currencyDescription = Label(Child(currency.transform, "Description"), null);
				var pack = Child(window, "Pack");
				popup.packLayout = pack.AddComponent<CanvasGroup>();
				popup.packIcon = Child(pack.transform, "Icon").AddComponent<Image>();
				popup.packStatContainer = Child(pack.transform, "Odds").AddComponent<RectTransform>();
				// The odd template is a live child under Pack, not an Engine prefab. Its Image and
				// its localized title sit on the same object.
				popup.packStatePrefab = Child(pack.transform, "Odd").AddComponent<PackStatItem>();
				popup.packStatePrefab.icon = popup.packStatePrefab.gameObject.AddComponent<Image>();
				popup.packStatePrefab.title = Label(popup.packStatePrefab.gameObject, null);
				var accelerate = Child(window, "Accelerate");
				popup.packAccLayout = accelerate.AddComponent<CanvasGroup>();
				popup.packAccIcon = Child(accelerate.transform, "Icon").AddComponent<Image>();
			});
		}
	}
}
