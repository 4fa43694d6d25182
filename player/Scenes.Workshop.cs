/*
 * Builds the workshop section scene and its popup, and gives the main object a Workshop component
 * with the tower and hero lists, bonus costs and starting units. The section is a scroll whose
 * vertically laid-out content holds a heroes list and a towers list, each with an inactive item
 * template. The popup window holds the unit image, stats box, progress, upgrade button and hidden
 * locked/maxed labels. An upgrade overlay reuses the popup's stats container, image and stars
 * text.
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
		/// <summary>
		/// Four tiers, each pairing an item count with a soft amount, rising from 2/50 to 20/1000.
		/// </summary>
		public static List<BonusCost> bonusCosts = new List<BonusCost>
		{
			new BonusCost { items = 2, soft = 50 },
			new BonusCost { items = 4, soft = 150 },
			new BonusCost { items = 10, soft = 400 },
			new BonusCost { items = 20, soft = 1000 },
		};

		static partial void RegisterWorkshop()
		{
			Add(WorkshopScene.SCENE, BuildWorkshop);
			Add(WorkshopPopup.SCENE, BuildWorkshopPopup);
		}

		static partial void AddWorkshop(GameObject main)
		{
			var workshop = main.AddComponent<Workshop>();
			workshop.towers = towers;
			workshop.heroes = heroes;
			workshop.bonusCosts = bonusCosts;
			// The first hero appears twice, so the hero and tower lists each need at least one
			// entry.
			workshop.startUnits = new List<UnitType> { heroes.list[0], heroes.list[0], towers.list[0] };
		}

		static void BuildWorkshop()
		{
			Engine.AddRoot<SceneController>(WorkshopScene.SCENE, root =>
			{
				var scene = Child(root, "Section").AddComponent<WorkshopScene>();
				scene.gameObject.AddComponent<RectTransform>();
				var scroll = Child(scene, "Scroll");
				scroll.AddComponent<RectTransform>();
				scene.verticalScroll = scroll.AddComponent<ScrollRect>();
				scene.scrollAnim = scroll.AddComponent<ScrollAnimator>();
				scene.container = Child(scroll.transform, "Content").AddComponent<RectTransform>();
				scene.container.gameObject.AddComponent<VerticalLayoutGroup>();
				// The ScrollRect scrolls the layout container built just above.
				scene.verticalScroll.content = scene.container;
				scene.heroes = UnitList(scene.container, "Heroes", WorkshopList.ListType.heroes);
				scene.towers = UnitList(scene.container, "Towers", WorkshopList.ListType.towers);
				Engine.Fill(scene);
			});
		}

		static WorkshopList UnitList(Component parent, string name, WorkshopList.ListType type)
		{
			var go = Child(parent, name);
			go.AddComponent<RectTransform>();
			var list = go.AddComponent<WorkshopList>();
			list.type = type;
			list.title = Label(Child(list, "Title"), null);
			list.container = Child(list, "Items").AddComponent<RectTransform>();
			list.itemPrefab = UnitItem(list);
			return list;
		}

		static WorkshopListItem UnitItem(Component parent)
		{
			var go = Child(parent, "Item");
			// The template starts inactive so it is not shown itself.
			go.SetActive(false);
			go.AddComponent<RectTransform>();
			var item = go.AddComponent<WorkshopListItem>();
			go.AddComponent<NamedItem>();
			item.button = go.AddComponent<Button>();
			item.image = Child(item, "Image").AddComponent<Image>();
			item.colors = item.image.gameObject.AddComponent<ColorTweaks>();
			item.title = Label(Child(item, "Name"), null);
			item.level = Child(item, "Level").AddComponent<Text>();
			item.star = Child(item, "Star");
			item.star.AddComponent<Image>().sprite = new Sprite { name = "star" };
			item.maxStarSprite = new Sprite { name = "star_max" };
			item.arrow = Child(item, "Arrow").AddComponent<RectTransform>();
			item.arrow.gameObject.AddComponent<SineFloater>();
			item.arrow.gameObject.SetActive(false);
			item.shine = Child(item, "Shine");
			item.shineImg = item.shine.AddComponent<Image>();
			item.shine.SetActive(false);
			item.rays = Child(item, "Rays");
			item.rays.SetActive(false);
			item.lockIcon = Child(item, "Lock");
			item.CheckIcon = Child(item, "Check");
			item.CheckIcon.SetActive(false);
			item.label = Label(Child(item, "Label"), null);
			item.progress = Progress(item, "Progress");
			item.footer = Child(item, "Footer").transform;
			// One footer per item state. Only ready carries a label, keyed "workshop_ready".
			item.footers = new BaseListItem.Footers
			{
				normal = Child(item.footer, "Normal").AddComponent<RectTransform>(),
				buy = Child(item.footer, "Buy").AddComponent<RectTransform>(),
				waiting = Child(item.footer, "Waiting").AddComponent<RectTransform>(),
				ready = Label(Child(item.footer, "Ready"), "workshop_ready").gameObject.AddComponent<RectTransform>(),
			};
			return Engine.Fill(item);
		}

		static ProgressCounter Progress(Component parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<CanvasGroup>();
			var progress = go.AddComponent<ProgressCounter>();
			progress.counter = go.AddComponent<Text>();
			// Shows current over total, e.g. "3/10".
			progress.counterFormat = "{0}/{1}";
			progress.slider = Child(progress, "Slider").AddComponent<Slider>();
			return progress;
		}

		static void BuildWorkshopPopup()
		{
			Popup<WorkshopPopup>(WorkshopPopup.SCENE, (popup, window) =>
			{
				// The close button is wired to popup.Close before the window is filled.
				popup.window.closeButton = Button(window, "Close", "popup_close", popup.Close);
				Engine.Fill(popup.window);
				popup.image = Child(window, "Image").AddComponent<Image>();
				popup.image.gameObject.AddComponent<ColorTweaks>().enabled = false;
				popup.title = Label(Child(window, "Title"), null);
				popup.description = Label(Child(window, "Description"), null);
				popup.stars = Child(window, "Stars").AddComponent<Text>();
				popup.unitHelpArea = Child(window, "Help").AddComponent<HelpArea>();
				popup.stats = StatsBox(window);
				popup.progress = Progress(window, "Progress");
				popup.nextUpgradeValue = Child(popup.progress, "Next").AddComponent<Text>();
				var upgrade = Child(window, "Upgrade");
				popup.upgrade = upgrade.AddComponent<CanvasGroup>();
				popup.upgradeButton = Button(upgrade.transform, "Button", "workshop_upgrade", popup.Upgrade).gameObject;
				popup.upgradeValue = Child(popup.upgradeButton.transform, "Cost").AddComponent<Text>();
				// The locked and maxed labels start hidden.
				popup.lockHolder = Label(Child(window, "Locked"), "requirement_pack").gameObject;
				popup.lockHolder.AddComponent<CanvasGroup>();
				popup.lockHolder.SetActive(false);
				popup.maxedHolder = Label(Child(window, "Maxed"), "workshop_maxed").gameObject;
				popup.maxedHolder.AddComponent<CanvasGroup>();
				popup.maxedHolder.SetActive(false);
				popup.bgShader = popup.background.overlay.gameObject.AddComponent<ColorTweaks>();

				var overlay = Child(popup, "UpgradeOverlay");
				popup.upgradeOverlay = overlay.AddComponent<UpgradeOverlay>();
				// The overlay shares the popup's stats container, image and stars text, so it
				// works on the same objects the popup shows.
				popup.upgradeOverlay.statBoxContainer = popup.stats.container;
				popup.upgradeOverlay.unitImage = popup.image;
				popup.upgradeOverlay.star = Child(overlay.transform, "Star").AddComponent<Image>();
				popup.upgradeOverlay.levelNum = popup.stars;
				popup.upgradeOverlay.actionQueue = overlay.AddComponent<ActionQueue>();
			});
		}

		static StatsBox StatsBox(Component parent)
		{
			var go = Child(parent, "Stats");
			var box = go.AddComponent<StatsBox>();
			box.container = Child(box, "Items").AddComponent<RectTransform>();
			// Stat rows appear in this order: damage, range, fire rate, health, armor.
			box.order = new List<StatType> { damage, range, fireRate, health, armor };
			var item = Child(box, "Item").AddComponent<StatsBoxItem>();
			item.title = Label(Child(item, "Name"), null);
			item.icon = Child(item, "Icon").AddComponent<Image>();
			item.text = Child(item, "Value").AddComponent<Text>();
			item.previewText = Child(item, "Next").AddComponent<Text>();
			box.itemPrefab = item;
			return box;
		}

		/// <summary>
		/// On Start, renames its object to the unit id from the WorkshopListItem on the same
		/// object, so name paths show the unit rather than "Item".
		/// </summary>
		class NamedItem : MonoBehaviour
		{
			void Start()
			{
				name = GetComponent<WorkshopListItem>().data.id;
			}
		}
	}
}
