/*
 * Defines the levels, the daily mission and the daily rewards, and builds the hub and its pages.
 * RegisterHub creates those assets and registers the hub, level select, loadout, mission and
 * daily-reward scenes; AddHubManagers hands the lists to managers on Main. BuildHub lays out one
 * scrolling page per hubSections entry, each with a matching menu button, along with resource
 * counters, daily reward and mission buttons, and help. NewMission reads towers, so RegisterUnits
 * must run first.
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
		public const string LEVEL_SELECT = "LevelSelect";
		public static List<Level> levels;
		public static List<MissionAsset> missions;
		public static List<DailyRewardManager.Reward> dailyRewards;

		// Hub pages in Section order; a scene name when its section scene holds a HubSection, else a placeholder section
		static readonly string[] hubSections = { SHOP, PACKS, LEVEL_SELECT, WorkshopScene.SCENE, ACHIEVEMENTS };
		/// <summary>
		/// Matched to hubSections by index, so both arrays must keep the same length and order.
		/// </summary>
		static readonly string[] hubSectionIds = { "shop", "packs", "levels", "workshop", "achievements" };

		static void RegisterHub()
		{
			// level_2 needs 3 stars; level_1 has 5 base waves and level_2 has 7.
			levels = new List<Level> { NewLevel("level_1", 0, 5), NewLevel("level_2", 3, 7) };
			missions = new List<MissionAsset> { NewMission("mission_1", levels[0]) };
			// Daily rewards in order: 100 soft, 250 soft, 5 hard.
			dailyRewards = new List<DailyRewardManager.Reward>
			{
				new DailyRewardManager.Reward { resource = Store.Resource.soft, amount = 100 },
				new DailyRewardManager.Reward { resource = Store.Resource.soft, amount = 250 },
				new DailyRewardManager.Reward { resource = Store.Resource.hard, amount = 5 },
			};
			Add(Hub.SCENE, BuildHub);
			Add(LEVEL_SELECT, BuildLevelSelect);
			Add(LoadoutScene.SCENE, BuildLoadout);
			Add(MissionPopup.SCENE, BuildMissionPopup);
			Add(DailyRewardVideoPopup.SCENE, BuildDailyRewardPopup);
		}

		static Level NewLevel(string id, int starsRequired, int waves)
		{
			var level = Engine.LoadAsset(new Level { name = id, id = id, scene = id, starsRequired = starsRequired });
			// Three difficulty entries, index 0 to 2. They give life 20, 15, 10; resources 300,
			// 250, 200; max tower level 1, 2, 3; and waves + 2i wave slots, so level_1 gets 5, 7
			// and 9.
			for (int i = 0; i < 3; i++)
			{
				// Each stream is its own asset named like level_1_waves_2, and its array holds
				// default entries only.
				var stream = Engine.LoadAsset(new WaveStream { name = id + "_waves_" + i, waves = new Wave[waves + 2 * i] });
				level.difficulties.Add(new DifficultyParameters { life = 20 - 5 * i, resources = 300 - 50 * i, maxTowerLevel = i + 1, waves = stream, previewImg = new Sprite { name = id } });
			}
			return level;
		}

		static MissionAsset NewMission(string id, Level level)
		{
			var mission = Engine.LoadAsset(new MissionAsset { name = id });
			// The mission runs level_1 on normal with one life, 600 resources, a two-slot extra
			// wave stream, an enemy HP modifier of 0.2 in Percent mode, and imposed towers cannon
			// then archer (towers.list indices 1 and 0).
			var p = mission.Properties;
			p.MissionId = 1;
			p.MissionTitle = id;
			p.MissionLevel = level;
			p.MissionDifficuty = Level.Difficulty.normal;
			p.MissionIcon = new Sprite { name = id };
			p.Parameters = new MissionParameter();
			p.Parameters.UseMissionLives = true;
			p.Parameters.MissionLives = 1;
			p.Parameters.UseMissionResources = true;
			p.Parameters.MissionResources = 600;
			p.Parameters.UseWaveAddStream = true;
			p.Parameters.WaveAdd_StreamToAdd = Engine.LoadAsset(new WaveStream { name = id + "_waves", waves = new Wave[2] });
			p.Parameters.UseHpModifier = true;
			p.Parameters.Enemy_HpModifier = new StatModifier(0.2f, StatModifierMode.Percent);
			p.Parameters.UseImposedTowers = true;
			p.Parameters.ImposedTowers = new List<TowerType> { towers.list[1], towers.list[0] };
			// Completing the mission pays 20 hard.
			p.Reward = Engine.LoadAsset(new GameReward { name = id + "_reward", category = GameReward.Categories.hard, value = 20 });
			return mission;
		}

		static void AddHubManagers(GameObject main)
		{
			// Every hub manager goes on main itself.
			main.AddComponent<LevelManager>().levels = levels;
			main.AddComponent<Loadout>();
			main.AddComponent<MissionManager>().missions = missions;
			main.AddComponent<DailyRewardManager>().rewards = dailyRewards;
		}

		static void BuildHub()
		{
			Engine.AddRoot<Hub>(Hub.SCENE, hub =>
			{
				var go = hub.gameObject;
				hub.hasOperations = true;
				go.AddComponent<RectTransform>();
				go.AddComponent<HubLoader>();
				hub.help = go.AddComponent<HubHelp>();
				// OffCanvas starts inactive and is the object HubCulling uses.
				var offCanvas = Child(hub, "OffCanvas");
				offCanvas.SetActive(false);
				go.AddComponent<HubCulling>().offCanvas = offCanvas.transform;

				var pages = Child(hub, "Pages");
				var scroll = pages.AddComponent<ScrollRect>();
				scroll.content = Child(pages.transform, "Sections").AddComponent<RectTransform>();
				hub.container = scroll.content;
				hub.scrollSnap = pages.AddComponent<ScrollRectSnap>();
				// The hub opens on the level-select page; the index is Section.LevelSelect cast to
				// int, so hubSections must follow Section's order.
				hub.scrollSnap.currentIndex = (int)Section.LevelSelect;
				hub.scrollController = pages.AddComponent<ScrollController>();
				hub.gestures = pages.AddComponent<HubGestures>();
				hub.gestures.snap = hub.scrollSnap;
				hub.gestures.scrollRect = scroll;
				// The gestures share the snap, the scroll rect and the controller above.
				hub.gestures.scrollControl = hub.scrollController;

				var menu = Child(hub, "Menu").AddComponent<HubMenu>();
				menu.hub = hub;
				menu.container = Child(menu, "Buttons").transform;
				menu.selectVfx = VfxLayer(Child(menu, "SelectVfx"), "select");
				hub.menu = menu;
				// Page i is a child of the sections container named hubSectionIds[i]. When
				// hubSections[i] is set, it gets a HubSectionContainer naming that scene; when it
				// is null, it gets a non-culled placeholder HubSection. Either way a menu button
				// with the same id is added.
				for (int i = 0; i < hubSections.Length; i++)
				{
					var id = hubSectionIds[i];
					var page = Child(hub.container, id);
					if (hubSections[i] != null)
					{
						var container = page.AddComponent<HubSectionContainer>();
						container.scene = hubSections[i];
						container.id = id;
					}
					else
					{
						var placeholder = page.AddComponent<HubSection>();
						placeholder.id = id;
						placeholder.doNotCull = true;
					}
					MenuButton(menu.container, id);
				}

				// Built like WinResources, but inline under the hub and with its own
				// ResourceEffect prefab.
				var resources = Child(hub, "Resources");
				resources.AddComponent<CanvasGroup>();
				hub.resources = resources.AddComponent<MainResources>();
				hub.resources.soft = Counter(resources.transform, "Soft", Store.Resource.soft);
				hub.resources.hard = Counter(resources.transform, "Hard", Store.Resource.hard);
				hub.resources.effectPrefab = Engine.AddPrefab<ResourceEffect>("ResourceEffect", effect =>
				{
					effect.icons = resourceIcons;
					effect.itemPrefab = Child(effect, "item").AddComponent<Image>();
				});

				var daily = Child(hub, "DailyReward");
				// The daily reward and daily mission buttons sit on the same objects as their
				// components.
				hub.dailyRewards = daily.AddComponent<DailyReward>();
				hub.dailyRewards.button = daily.AddComponent<Button>();
				Label(daily, "hub_daily_reward");
				hub.dailyRewards.amount = Child(daily.transform, "Amount").AddComponent<Text>();

				var mission = Child(hub, "DailyMission");
				hub.dailyMission = mission.AddComponent<DailyMission>();
				hub.dailyMission.button = mission.AddComponent<Button>();
				hub.dailyMission.title = Label(Child(mission.transform, "Title"), null);

				var stars = Child(hub, "Stars").AddComponent<HubStars>();
				stars.text = stars.gameObject.AddComponent<Text>();
				stars.group = stars.gameObject.AddComponent<CanvasGroup>();
				stars.displayTotal = true;

				// The stars tooltip is bound to no section.
				HelpTooltip(stars, "hub_help_stars", null);
				Button(hub, "Settings", "title_settings", hub.ShowSettings);
				Button(hub, "Help", "hub_help", hub.help.Toggle);
				hub.interactivityLock = Child(hub, "InteractivityLock").AddComponent<Image>();
				hub.calloutContainer = Child(hub, "Callouts").AddComponent<RectTransform>();
			});
		}

		static void HelpTooltip(Component parent, string term, HubSection section)
		{
			// Uses showTime 3, does not replace other tooltips, and its Tooltip child has no
			// pointer images.
			var help = Child(parent, "Help").AddComponent<HubTooltip>();
			help.description = term;
			help.hubSection = section;
			help.replace = false;
			help.showTime = 3;
			var tooltip = Child(help, "Tooltip").AddComponent<Tooltip>();
			tooltip.gameObject.AddComponent<RectTransform>();
			tooltip.background = tooltip.gameObject.AddComponent<Image>();
			tooltip.content = tooltip.gameObject.AddComponent<CanvasGroup>();
			tooltip.description = Label(Child(tooltip, "Text"), null);
			tooltip.pointers = new Image[0];
			// help.tooltip and help.prefab both point at the same filled Tooltip child.
			help.tooltip = help.prefab = Engine.Fill(tooltip);
		}

		static void MenuButton(Transform parent, string id)
		{
			var go = Child(parent, id);
			var button = go.AddComponent<HubMenuButton>();
			button.icon = Child(go.transform, "icon").AddComponent<Image>();
			// The sprite is named by id, and the title term is hub_ plus id, e.g. hub_shop.
			button.iconSprite = new Sprite { name = id };
			var title = Child(go.transform, "title");
			button.titleTransform = title.AddComponent<RectTransform>();
			title.AddComponent<CanvasGroup>();
			button.title = Label(title, null);
			button.locale = "hub_" + id;
			// The notify child carries a Text for the notification count.
			button.notifyGameObject = Child(go.transform, "notify");
			button.notifyText = button.notifyGameObject.AddComponent<Text>();
		}

		static void BuildLevelSelect()
		{
			Engine.AddRoot<SceneController>(LEVEL_SELECT, scene =>
			{
				// LevelSelect, LevelSelectMap and the ScrollRect share the Section object; the
				// Levels child is both the map's button parent and the scroll content.
				var section = Child(scene, "Section").AddComponent<LevelSelect>();
				section.container = section.gameObject.AddComponent<RectTransform>();
				var map = section.gameObject.AddComponent<LevelSelectMap>();
				section.map = map;
				map.buttons = Child(section, "Levels").transform;
				section.verticalScroll = section.gameObject.AddComponent<ScrollRect>();
				section.verticalScroll.content = map.buttons.gameObject.AddComponent<RectTransform>();
				// The map's animation queue is the same ActionQueue the scroller follows.
				map.animQueue = section.gameObject.AddComponent<ActionQueue>();
				map.mapScroll = section.gameObject.AddComponent<ActionQueueScroller>();
				map.mapScroll.queue = map.animQueue;
				map.pathContainer = Child(section, "Path").AddComponent<RectTransform>();
				map.itemPrefab = Engine.AddPrefab<LevelPathItem>("PathDot", dot => dot.gameObject.AddComponent<Image>());
				map.unitsPerPathNode = 40;
				// Sprite and clip banks start empty.
				map.spriteBank = new Sprite[0];
				map.clipBank = new AudioClip[0];
				// One LevelItem per level. Button i sits at (100 + 200i, 100i), so level 1 is at
				// (100, 0) and level 2 at (300, 100), each with empty x and y curves.
				map.levels = new LevelSelectMap.LevelItem[levels.Count];
				for (int i = 0; i < levels.Count; i++)
				{
					map.levels[i] = new LevelSelectMap.LevelItem
					{
						levelButton = LevelButton(map.buttons, "Level" + (i + 1), new Vector3(100 + 200 * i, 100 * i, 0)),
						xCurve = new AnimationCurve(),
						yCurve = new AnimationCurve(),
					};
				}
				// The map is filled before the section, then a help tooltip bound to the section
				// is added to the buttons.
				Engine.Fill(map);
				Engine.Fill(section);
				HelpTooltip(map.buttons, "hub_help_levels", section);
			});
		}

		static LevelSelectButton LevelButton(Transform parent, string name, Vector3 position)
		{
			var go = Child(parent, name);
			go.AddComponent<RectTransform>();
			// Sets the world position, not an anchored position.
			go.transform.position = position;
			var button = go.AddComponent<LevelSelectButton>();
			button.button = go.AddComponent<Button>();
			button.image = Child(go.transform, "Flag").AddComponent<Image>();
			button.starImages = new Image[3];
			for (int i = 0; i < 3; i++)
				button.starImages[i] = Child(Child(go.transform, "Star" + (i + 1)).transform, "star").AddComponent<Image>();
			button.lockGroup = Child(go.transform, "Lock");
			button.lockGroup.AddComponent<RectTransform>();
			button.lockImage = Child(button.lockGroup.transform, "lock").AddComponent<Image>();
			button.lockShadow = Child(button.lockGroup.transform, "shadow").AddComponent<Image>();
			var counter = Child(go.transform, "StarCounter");
			button.starCounterHolder = counter.AddComponent<CanvasGroup>();
			button.starCounter = counter.AddComponent<Text>();
			// Only the vfx renderer's RawImage is kept on the button.
			button.vfxRendererImage = VfxLayer(Child(go.transform, "Rays"), "rays").image;
			button.vfxRays = Child(go.transform, "RaysGlow").AddComponent<CanvasGroup>();
			// Three star clips and three eat clips, chosen by name.
			button.newStarClips = new[] { new AudioClip { name = "star1" }, new AudioClip { name = "star2" }, new AudioClip { name = "star3" } };
			button.newDifficultyEatClip = new[] { new AudioClip { name = "eat1" }, new AudioClip { name = "eat2" }, new AudioClip { name = "eat3" } };
			return Engine.Fill(button);
		}

		static VfxRenderer VfxLayer(GameObject go, string fx)
		{
			var layer = go.AddComponent<VfxRenderer>();
			layer.image = go.AddComponent<RawImage>();
			layer.vfx = new Vfx { prefab = Engine.AddPrefab<Image>(fx).gameObject };
			layer.source = new GameObject(fx + "Scene").AddComponent<RenderScene>();
			layer.source.gameObject.AddComponent<VfxSpawner>();
			// DontDestroyOnLoad keeps the render scene object alive across scene loads.
			Object.DontDestroyOnLoad(layer.source.gameObject);
			return Engine.Fill(layer);
		}

		static void BuildLoadout()
		{
			Popup<LoadoutScene>(LoadoutScene.SCENE, (loadout, window) =>
			{
				loadout.title = Label(Child(window, "Title"), "loadout_title");
				loadout.description = Label(Child(window, "Description"), "loadout_description");
				var info = Child(window, "Info").AddComponent<LevelInfo>();
				info.title = Label(Child(info, "Title"), null);
				info.preview = Child(info, "Preview").AddComponent<Image>();
				// This Stat is the Component, string overload that makes a LevelStat, not the
				// StatType factory used by RegisterUnits.
				info.lives = Stat(info, "Lives");
				info.resource = Stat(info, "Resources");
				info.waves = Stat(info, "Waves");
				info.maxLevel = Stat(info, "MaxLevel");
				loadout.info = info;
				loadout.difficulty = Difficulties(window);
				loadout.towerButtons = Child(window, "Towers").transform;
				loadout.heroButtons = Child(window, "Heroes").transform;
				// Four tower slots and two hero slots.
				for (int i = 0; i < 4; i++)
					Slot(loadout.towerButtons, "Tower" + (i + 1));
				for (int i = 0; i < 2; i++)
					Slot(loadout.heroButtons, "Hero" + (i + 1));
				loadout.playButton = Button(window, "Play", "loadout_play", loadout.StartLevel);
				Button(window, "Close", "popup_close", loadout.Close);
				// The MissionInfo button gets no click handler; MissionInfoButton is given the
				// button itself.
				var missionInfo = Button(window, "MissionInfo", "loadout_mission", null);
				missionInfo.gameObject.AddComponent<MissionInfoButton>().button = missionInfo;
				// The selector hangs off the loadout root, not the window.
				loadout.selector = Selector(loadout.transform);
				// The loadout is handed the full tower and hero lists.
				loadout.towersData = towers;
				loadout.heroesData = heroes;
			});
		}

		static LevelStat Stat(Component parent, string name)
		{
			var stat = Child(parent, name).AddComponent<LevelStat>();
			stat.title = stat.gameObject.AddComponent<Text>();
			return stat;
		}

		static DifficultySelector Difficulties(Transform parent)
		{
			var go = Child(parent, "Difficulty");
			go.AddComponent<ToggleGroup>();
			go.AddComponent<CanvasGroup>();
			var selector = go.AddComponent<DifficultySelector>();
			// Names map to Level.Difficulty by index (0 Easy, 1 Normal, 2 Hard), and the label
			// terms become difficulty_easy, difficulty_normal and difficulty_hard.
			var names = new[] { "Easy", "Normal", "Hard" };
			for (int i = 0; i < 3; i++)
			{
				var toggle = Child(go.transform, names[i]);
				var button = toggle.AddComponent<DifficultyButton>();
				button.toggle = toggle.GetComponent<Toggle>();
				button.difficulty = (Level.Difficulty)i;
				button.icon = Child(toggle.transform, "icon").transform;
				button.label = Child(toggle.transform, "label");
				button.label.AddComponent<CanvasRenderer>();
				Label(button.label, "difficulty_" + names[i].ToLower());
				// Each difficulty's lock starts hidden.
				button.lockIcon = Child(toggle.transform, "lock");
				button.lockIcon.SetActive(false);
				button.stars = Child(toggle.transform, "stars").transform;
				for (int s = 0; s < 3; s++)
					Child(button.stars, "star" + (s + 1)).AddComponent<Image>();
				button.starOn = new Sprite { name = "starOn" };
				// Filled buttons are appended in Easy, Normal, Hard order.
				selector.buttons.Add(Engine.Fill(button));
			}
			return selector;
		}

		static void Slot(Transform parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<RectTransform>();
			go.AddComponent<Button>();
			var slot = go.AddComponent<LoadoutButton>();
			slot.box = Child(go.transform, "box").AddComponent<Image>();
			slot.icon = Child(go.transform, "icon").AddComponent<Image>();
			slot.icon.gameObject.AddComponent<ColorTweaks>();
			slot.pointerListener = slot.icon.gameObject.AddComponent<PointerListener>();
			slot.lockIcon = Child(go.transform, "lock").AddComponent<Image>();
			slot.tooltip = go.AddComponent<TooltipArea>();
			// The slot tooltip area starts disabled.
			slot.tooltip.enabled = false;
			Engine.Fill(slot);
		}

		static Selector Selector(Transform parent)
		{
			var go = Child(parent, "Selector");
			var selector = go.AddComponent<Selector>();
			selector.bg = Child(go.transform, "bg").AddComponent<Image>();
			// The selector background takes pointer events through its own listener.
			selector.bg.gameObject.AddComponent<PointerListener>();
			selector.grid = Child(go.transform, "Grid").AddComponent<GridLayoutGroup>();
			selector.title = Label(Child(go.transform, "Title"), null);
			selector.levelText = Child(go.transform, "Level").AddComponent<Text>();
			selector.resourceIcon = Child(go.transform, "ResourceIcon").AddComponent<Image>();
			selector.resourceValue = Child(go.transform, "Price").AddComponent<Text>();
			selector.stats = StatsBox(selector);
			return Engine.Fill(selector);
		}

		static void BuildMissionPopup()
		{
			Popup<MissionPopup>(MissionPopup.SCENE, (popup, window) =>
			{
				// The popup window gets fresh colors and an Image on the window object.
				popup.window.colors = new PopupBackground.Colors();
				popup.window.image = window.gameObject.AddComponent<Image>();
				popup.missionTitle = Label(Child(window, "Title"), null);
				popup.missionDescription = Label(Child(window, "Description"), null);
				popup.missionIcon = Child(window, "Icon").AddComponent<Image>();
				// The reward has the same soft, hard and pack images and value text as the win
				// screen's currency reward.
				var reward = Child(window, "Reward").AddComponent<WinMissionReward>();
				reward.softImage = Child(reward, "Soft").AddComponent<Image>();
				reward.hardImage = Child(reward, "Hard").AddComponent<Image>();
				reward.packImage = Child(reward, "Pack").AddComponent<Image>();
				reward.value = Child(reward, "Value").AddComponent<Text>();
				popup.missionReward = reward;
				// Only the Start button is stored on the popup.
				popup.button = Button(window, "Start", "mission_start", popup.StartMission);
				Button(window, "Close", "popup_close", popup.Close);
			});
		}

		static void BuildDailyRewardPopup()
		{
			Popup<DailyRewardVideoPopup>(DailyRewardVideoPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "daily_reward_title");
				popup.description = Label(Child(window, "Description"), "daily_reward_video");
				Button(window, "Watch", "daily_reward_watch", popup.WatchVideo);
				Button(window, "Close", "popup_close", popup.Close);
			});
		}
	}
}
