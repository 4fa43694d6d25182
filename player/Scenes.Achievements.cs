/*
 * Declares the achievements and tutorials and builds the scenes that show them.
 * RegisterAchievements turns candy, gummy, towers, heroes, levels and packs into step or single
 * achievements, and parses the tutorialSteps text into TutorialType assets. It also registers the
 * tutorial and achievement scenes, plus gameplay and hub builders wrapped to attach tutorial
 * components. It relies on earlier Register calls having filled those lists, and Register calls it
 * last. AddAchievementManagers takes the Main object and puts the managers next to the GameRewards
 * object that AddRewards creates.
 */
using System.Collections.Generic;
using App;
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public const string ACHIEVEMENTS = "Achievements";
		public static AchievementGroup achievementGroup;
		/// <summary>
		/// Kept in fields so the gameplay and hub components built later receive the same
		/// instances.
		/// </summary>
		public static AchievementSteps winGames, callAllEarlyWaves, collectResources, winDailyMissions, openPacks, dailyRewardsTaken;
		/// <summary>
		/// The training tutorial comes first, followed by one tutorial per remaining tutorialSteps
		/// row, in row order.
		/// </summary>
		public static List<TutorialType> tutorials;

		// Tutorial steps: id, then a for a step that waits for an action or d for one that waits for a click, then its message count (0: no dialog)
		static readonly string[][] tutorialSteps =
		{
			new[] { "TrainingTutorial", "welcome:d3 foundations:a tower_1:a tower_2:a start_waves_1:d start_waves_2:a start_waves_3:a resources_pickup:a0 second_tower:d" },
			new[] { "HeroTutorial", "hero_intro:d2 hero_move_1:a hero_move_2:a" },
			new[] { "LevelUpTutorial", "tower_level_up_0:a0 tower_level_up_1:d tower_level_up_2:a tower_level_up_3:a tower_level_up_4:d tower_level_up_5:d tower_level_up_6:a" },
			new[] { "AuraTutorial", "hero_aura_1:d hero_aura_2:d hero_aura_3:d hero_aura_4:d" },
			new[] { "PackTutorial", "package_0:a0 package_1:a package_2:a package_speedup_1:d package_speedup_2:d package_speedup_3:a package_speedup_4:a package_speedup_5:a package_workshop:a" },
			new[] { "WorkshopTutorial", "workshop_hero_1:d workshop_hero_2:d workshop_hero_3:d workshop_hero_4:a" },
			new[] { "LevelSelectTutorial", "level_select_1:d level_select_2:d level_select_3:a loadout_1:d loadout_2:d" },
			new[] { "DailyRewardTutorial", "dailyReward_0:a0 dailyReward_1:a dailyReward_2:d dailyReward_3:d" },
			new[] { "MissionTutorial", "mission_0:a0 mission_1:a mission_2:d mission_3:a" },
			new[] { "AchievementTutorial", "achievements_1:d achievements_2:d" },
			new[] { "UpgradeTowerTutorial", "upgrade_tower_1:a upgrade_tower_2:d upgrade_end:d" },
			new[] { "UpgradeHeroTutorial", "upgrade_hero_1:a upgrade_hero_2:d upgrade_end:d" },
			new[] { "UpgradeAbilityTutorial", "upgrade:a upgrade_end:d" },
		};

		static void RegisterAchievements()
		{
			var list = new List<Achievement>();
			// Each Steps call sets three thresholds, and the order of additions is the order of
			// the group.
			list.Add(candy.achievements.killTotal = Steps("kill_candies", null, 5, 25, 100));
			list.Add(gummy.achievements.killTotal = Steps("kill_gummies", null, 5, 25, 100));
			// Two achievements per tower, named by tower id, e.g. kills_archer and build_archer.
			foreach (var tower in towers.list)
			{
				list.Add(tower.achievements.kills = Steps("kills_" + tower.id, null, 10, 50, 200));
				list.Add(tower.achievements.buildTotal = Steps("build_" + tower.id, null, 5, 20, 50));
			}
			// Only the first hero and the first level get achievements here; winning level_1
			// grants one pack of packs[0].
			list.Add(heroes.list[0].achievements.kills = Steps("kills_" + heroes.list[0].id, null, 10, 50, 200));
			list.Add(levels[0].achievements.winLevel = Single("win_" + levels[0].id, Reward(GameReward.Categories.pack, 1, packs[0])));
			// Entries with a second argument carry it as their googlePlayId; the rest leave it
			// null.
			list.Add(winGames = Steps("win_games", "CgkIwin_games", 1, 5, 20));
			list.Add(callAllEarlyWaves = Steps("call_early_waves", null, 5, 20, 50));
			list.Add(collectResources = Steps("collect_resources", null, 500, 2000, 10000));
			list.Add(winDailyMissions = Steps("win_missions", "CgkIwin_missions", 1, 5, 10));
			list.Add(openPacks = Steps("open_packs", "CgkIopen_packs", 1, 5, 20));
			list.Add(dailyRewardsTaken = Steps("daily_rewards", "CgkIdaily_rewards", 1, 3, 7));
			list.Add(watchAdsAchievement = Steps("watch_ads", null, 1, 5, 10));
			achievementGroup = Engine.LoadAsset(new AchievementGroup { name = ACHIEVEMENTS, id = "achievements", online = new Achievement.OnlineData(), achievements = list });

			// Row 0 fills the existing training tutorial's steps and its name is not used, so the
			// loop starts at 1.
			trainingTutorial.steps = TutorialSteps(tutorialSteps[0][1]);
			tutorials = new List<TutorialType> { trainingTutorial };
			for (int i = 1; i < tutorialSteps.Length; i++)
				tutorials.Add(Engine.LoadAsset(new TutorialType { name = tutorialSteps[i][0], id = tutorialSteps[i][0], steps = TutorialSteps(tutorialSteps[i][1]) }));

			// GAMEPLAY and Hub.SCENE are registered again here with builders that run the plain
			// builder first and then add tutorial components.
			Add(TutorialLauncher.SCENE, BuildTutorial);
			Add(ACHIEVEMENTS, BuildAchievements);
			Add(GAMEPLAY, () => AddTutorials(BuildGameplay, (Gameplay gameplay) =>
			{
				var achievements = gameplay.gameObject.AddComponent<GameplayAchievements>();
				achievements.winGames = winGames;
				achievements.callAllEarlyWaves = callAllEarlyWaves;
				achievements.collectResources = collectResources;
				achievements.winDailyMissions = winDailyMissions;
				gameplay.gameObject.AddComponent<GameplayTutorials>().trainingLevel = trainingLevel;
			}));
			// Built once at registration and shared by every hub build through the closure.
			var packCallout = PackCalloutPrefab();
			Add(Hub.SCENE, () => AddTutorials(BuildHub, (Hub hub) =>
			{
				hub.gameObject.AddComponent<HubTutorials>();
				hub.packCalloutPrefab = packCallout;
			}));
		}

		// Adds to a scene's root its tutorials and the sun light their spotlights dim
		static void AddTutorials<T>(System.Action build, System.Action<T> add) where T : Component
		{
			build();
			// Runs after build, so it finds the T roots the builder just made; roots that also
			// carry a TutorialLauncher are skipped, and each other root gets the components plus a
			// SunLight child with an intensity 1 Light.
			foreach (var root in Object.FindObjectsOfType<T>())
				if (root.GetComponent<TutorialLauncher>() == null)
				{
					add(root);
					Child(root, "SunLight").AddComponent<Light>().intensity = 1;
				}
		}

		// The pack an achievement list reward flies to the packs' menu button
		static PackCallout PackCalloutPrefab()
		{
			return Engine.AddPrefab<PackCallout>("PackCallout", callout =>
			{
				callout.gameObject.AddComponent<RectTransform>();
				// Both callout labels get no localisation term, and each gets its own CanvasGroup.
				callout.p1 = Label(Child(callout, "p1"), null);
				callout.p1.gameObject.AddComponent<CanvasGroup>();
				callout.p2 = Label(Child(callout, "p2"), null);
				callout.p2.gameObject.AddComponent<CanvasGroup>();
				callout.gradient = Child(callout, "gradient").AddComponent<Image>();
				callout.packImage = Child(callout, "packImage").AddComponent<Image>();
				callout.exitLeft = Child(callout, "exitLeft").AddComponent<RectTransform>();
				callout.exitRight = Child(callout, "exitRight").AddComponent<RectTransform>();
				callout.blackFade = Child(callout, "blackFade").AddComponent<Image>();
			});
		}

		static AchievementSteps Steps(string id, string platformId, params float[] at)
		{
			var steps = new List<AchievementSteps.Step>();
			// The reward depends on the step index: 0 gives soft 50, 1 gives soft 100, and any
			// later index gives hard 10. For kill_candies, reaching 5 pays 50 soft, 25 pays 100
			// soft and 100 pays 10 hard.
			for (int i = 0; i < at.Length; i++)
				steps.Add(new AchievementSteps.Step { at = at[i], reward = Reward(i < 2 ? GameReward.Categories.soft : GameReward.Categories.hard, i < 2 ? 50 * (i + 1) : 10) });
			// Name, id and title are all the id.
			return Engine.LoadAsset(new AchievementSteps { name = id, id = id, title = id, online = new Achievement.OnlineData { googlePlayId = platformId }, steps = steps });
		}

		static Achievement Single(string id, GameReward reward)
		{
			return Engine.LoadAsset(new Achievement { name = id, id = id, title = id, online = new Achievement.OnlineData(), reward = reward, descriptionFillingType = Achievement.DescriptionFilling.None });
		}

		static GameReward Reward(GameReward.Categories category, float value, Pack pack = null)
		{
			// The asset is named from category and value, e.g. soft_50, and each call loads a new
			// asset even when the name was used before.
			return Engine.LoadAsset(new GameReward { name = category + "_" + value, category = category, value = value, pack = pack });
		}

		static List<TutorialStep> TutorialSteps(string spec)
		{
			var steps = new List<TutorialStep>();
			// Words are split on single spaces, then on ':'; a word without ':' throws on
			// parts[1].
			foreach (var word in spec.Split(' '))
			{
				var parts = word.Split(':');
				// Digits after the type letter give the message count, and no digits means 1.
				// Example: welcome:d3 is a dialog step with 3 messages, while resources_pickup:a0
				// is stored with messages 1 and showDialog false.
				int messages = parts[1].Length > 1 ? int.Parse(parts[1].Substring(1)) : 1;
				steps.Add(new TutorialStep
				{
					id = parts[0],
					type = parts[1][0] == 'd' ? TutorialStep.StepType.dialog : TutorialStep.StepType.auto,
					messages = messages == 0 ? 1 : messages,
					showDialog = messages > 0,
				});
			}
			return steps;
		}

		// The AchievementManager goes beside GameRewards, which saves through it
		static void AddAchievementManagers(GameObject main)
		{
			// Takes the last direct child of main that carries GameRewards (AddRewards puts it on
			// the Achievements child); if none does, achievements stays null and the AddComponent
			// below throws.
			GameObject achievements = null;
			foreach (Transform child in main.transform)
				if (child.GetComponent<GameRewards>() != null)
					achievements = child.gameObject;
			achievements.AddComponent<AchievementManager>().achievements = achievementGroup;
			// AchievementsSocial goes on main itself, not on the rewards child.
			main.AddComponent<AchievementsSocial>();
			var hub = achievements.AddComponent<HubAchievements>();
			hub.openXPacks = openPacks;
			hub.getXDailyRewards = dailyRewardsTaken;
			// The tutorial manager gets its own child of main and the full tutorials list.
			var manager = new GameObject("Tutorials");
			manager.transform.SetParent(main.transform);
			manager.AddComponent<TutorialManager>().types = tutorials;
		}

		static void BuildTutorial()
		{
			Engine.AddRoot<TutorialScene>(TutorialLauncher.SCENE, scene =>
			{
				scene.gameObject.AddComponent<RectTransform>();
				scene.overlayButton = Child(scene, "overlayButton").AddComponent<PointerListener>();
				scene.overlayButton.gameObject.AddComponent<Image>();
				// The overlay button, the three triggers and the level-select demo all start
				// inactive.
				scene.overlayButton.gameObject.SetActive(false);
				scene.trigger_box = Trigger(scene, "trigger_box");
				scene.trigger_wide = Trigger(scene, "trigger_wide");
				scene.trigger_big = Trigger(scene, "trigger_big");
				scene.spot = Child(scene, "spot").AddComponent<TutorialSpot>();
				scene.spot.darkCenter = Child(scene.spot, "darkCenter").AddComponent<Image>();
				scene.levelSelectDemo = Child(scene, "levelSelectDemo").AddComponent<CanvasGroup>();
				scene.levelSelectDemo.gameObject.SetActive(false);
				scene.arrow = Child(scene, "arrow").AddComponent<TutorialArrow>();
				scene.waveInputAnchor = Child(scene, "waveInputAnchor").transform;
				// The wave input anchor sits at world position (-8, 0, 8).
				scene.waveInputAnchor.position = new Vector3(-8, 0, 8);
				var lights = Child(scene, "lights").AddComponent<TutorialLights>();
				lights.objectLightContainer = Child(lights, "objectLightContainer").transform;
				// objectLight is nested under objectLightContainer, while the wave and tower
				// lights are direct children of lights.
				lights.objectLight = Child(lights.objectLightContainer, "objectLight").AddComponent<Light>();
				lights.waveLight = Child(lights, "waveLight").AddComponent<Light>();
				lights.towerLight = Child(lights, "towerLight").AddComponent<Light>();
				scene.lights = lights;

				// The dialog bubble takes clicks through its PointerListener and holds an
				// unlocalised text label and an ok button localised by popup_ok.
				var dialog = Child(scene, "dialog").AddComponent<DialogBox>();
				dialog.character = Child(dialog, "character").AddComponent<RectTransform>();
				dialog.bubble = Child(dialog, "bubble").AddComponent<RectTransform>();
				dialog.bubble.gameObject.AddComponent<Image>();
				dialog.bubble.gameObject.AddComponent<PointerListener>();
				dialog.text = Label(Child(dialog.bubble, "text"), null);
				dialog.button = Button(dialog.bubble, "ok", "popup_ok", null);
				dialog.button.gameObject.AddComponent<RectTransform>();
				dialog.button.gameObject.AddComponent<Image>();
				dialog.button.gameObject.AddComponent<ButtonEffects>();
				scene.dialog = dialog;
			});
		}

		static Button Trigger(Component parent, string name)
		{
			// Trigger buttons get no term and no handler and start inactive.
			var button = Button(parent, name, null, null);
			button.gameObject.AddComponent<RectTransform>();
			button.gameObject.SetActive(false);
			return button;
		}

		static void BuildAchievements()
		{
			Engine.AddRoot<SceneController>(ACHIEVEMENTS, scene =>
			{
				// The section, its ScrollRect and the AchievementList share one object; the List
				// child is the scroll content and stacks items with its VerticalLayoutGroup.
				var section = Child(scene, "Section").AddComponent<HubSection>();
				section.container = section.gameObject.AddComponent<RectTransform>();
				section.verticalScroll = section.gameObject.AddComponent<ScrollRect>();
				var list = section.gameObject.AddComponent<AchievementList>();
				list.achievementData = achievementGroup;
				list.scroller = section.verticalScroll;
				list.container = Child(section, "List").AddComponent<RectTransform>();
				list.container.gameObject.AddComponent<VerticalLayoutGroup>();
				list.scroller.content = list.container;
				// The item prefab is built under the list container itself.
				list.itemPrefab = AchievementItem(list.container);
				list.calloutContainer = Child(section, "Callouts").AddComponent<RectTransform>();
				list.vfxRenderer = AchievementVfx(Child(section, "Vfx"));
				// The currency vfx is the same Vfx object the renderer draws.
				list.currencyVfx = list.vfxRenderer.vfx;
				// List notifications are forwarded to the hub section.
				list.onNotificationAdd.AddListener(section.NotificationAdd);
			});
		}

		static VfxRenderer AchievementVfx(GameObject go)
		{
			// Draws the coins prefab from a separate RenderScene object into a RawImage;
			// Engine.Fill returns the renderer.
			var layer = go.AddComponent<VfxRenderer>();
			layer.image = go.AddComponent<RawImage>();
			layer.vfx = new Vfx { prefab = Engine.AddPrefab<Image>("coins").gameObject };
			layer.source = new GameObject("coinsScene").AddComponent<RenderScene>();
			layer.source.gameObject.AddComponent<VfxSpawner>();
			return Engine.Fill(layer);
		}

		static AchievementListItem AchievementItem(Transform parent)
		{
			var go = Child(parent, "Item");
			go.AddComponent<RectTransform>();
			// minHeight 120 sets each row's height floor in the vertical layout.
			go.AddComponent<LayoutElement>().minHeight = 120;
			var item = go.AddComponent<AchievementListItem>();
			item.titleHolder = Label(Child(go.transform, "Title"), null);
			item.descriptionHolder = Label(Child(go.transform, "Description"), null);
			item.levelHolder = Child(go.transform, "Stars").AddComponent<RectTransform>();
			// Three star images, star1 to star3, under Stars.
			for (int i = 0; i < 3; i++)
				Child(item.levelHolder, "star" + (i + 1)).AddComponent<Image>();
			item.iconHolder = Child(go.transform, "Icon").AddComponent<Image>();
			item.iconOverlayHolder = Child(go.transform, "IconOverlay").AddComponent<Image>();
			item.level = new AchievementListItem.Level { icon_StarOn = new Sprite { name = "starOn" }, icon_StarOff = new Sprite { name = "starOff" } };
			var footers = item.progressFooters = new AchievementListItem.Footers();
			// Each item build loads its own ResourceIcons asset with soft and hard sprites.
			footers.resourceIcons = Engine.LoadAsset(new ResourceIcons { soft = new Sprite { name = "soft" }, hard = new Sprite { name = "hard" } });
			footers.collect = Footer(go.transform, "Collect");
			footers.collectAmount = Child(footers.collect, "Amount").AddComponent<Text>();
			footers.collectIcon = Child(footers.collect, "Icon").AddComponent<Image>();
			item.collectButton = Button(footers.collect, "Button", "achievement_collect", null);
			footers.inProgress = Footer(go.transform, "InProgress");
			footers.inProgressAmount = Child(footers.inProgress, "Amount").AddComponent<Text>();
			footers.inProgressIcon = Child(footers.inProgress, "Icon").AddComponent<Image>();
			var counter = footers.inProgressCounter = Child(footers.inProgress, "Progress").AddComponent<ProgressCounter>();
			counter.counter = counter.gameObject.AddComponent<Text>();
			// Shows progress such as 3/5 for three of five.
			counter.counterFormat = "{0}/{1}";
			counter.slider = Child(counter, "Bar").AddComponent<Slider>();
			footers.completed = Footer(go.transform, "Completed");
			// The Completed footer carries the achievement_completed label itself.
			Label(footers.completed.gameObject, "achievement_completed");
			return Engine.Fill(item);
		}

		static RectTransform Footer(Transform parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<CanvasGroup>();
			return go.AddComponent<RectTransform>();
		}
	}
}
