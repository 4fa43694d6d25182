/*
 * Builds the end-of-level screens: pause, the extra-chance offer, the win screen and the
 * double-pack offer. It also puts the level reward packs under Main and adds the gameplay HUD's
 * end buttons. Each popup goes through Popup, which hands the builder the popup and its window;
 * Faded, FadedCounter and WinResources are shared parts. The win screen reads levels, so it
 * depends on RegisterHub having filled them.
 */
using App;
using I2.Loc;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		static void RegisterEnd()
		{
			Add(Pause.SCENE, BuildPause);
			Add(WinChancePopup.SCENE, BuildWinChance);
			Add(WinLevel.SCENE, BuildWinLevel);
			Add(WinDoublePackPopup.SCENE, BuildWinDoublePack);
		}

		// Level packs by difficulty; a pack won with all slots taken is opened at once
		static void AddRewards(GameObject main)
		{
			// GameRewards goes on Main's Achievements child, which AddAchievementManagers searches
			// for.
			var rewards = Child(main.GetComponent<Main>(), "Achievements").AddComponent<GameRewards>();
			// The entries follow the Easy, Normal, Hard order used by Difficulties, so Easy and
			// Normal share packs[0] and Hard gets packs[1].
			rewards.levelPacks = new[] { packs[0], packs[0], packs[1] };
			rewards.allSlotsFullPack = packs[0];
		}

		// The level's end, its pause and speed buttons, and the camera's screenshot for the end screen
		static void BuildEnd(Gameplay gameplay)
		{
			// hud.speed must already exist; this only labels its button and fast object and adds a
			// Pause button that calls gameplay.ShowPause.
			gameplay.gameObject.AddComponent<GameplayEnd>();
			var hud = gameplay.hud;
			Label(hud.speed.button.gameObject, "hud_speed");
			Label(hud.speed.fast, "hud_speed_fast");
			Button(hud, "Pause", "hud_pause", gameplay.ShowPause);
		}

		static void AddScreenshot(Transform level)
		{
			// Only direct children are checked, so a GameCamera nested deeper gets no Screenshot.
			foreach (Transform child in level)
				if (child.GetComponent<GameCamera>() != null)
					child.gameObject.AddComponent<Screenshot>();
		}

		static void BuildPause()
		{
			Popup<Pause>(Pause.SCENE, (popup, window) =>
			{
				Label(Child(window, "Title"), "pause_title");
				Button(window, "Resume", "pause_resume", popup.Resume);
				Button(window, "Restart", "pause_restart", popup.Restart);
				Button(window, "Surrender", "pause_surrender", popup.Surrender);
				Button(window, "Quit", "pause_quit", popup.Quit);
			});
		}

		static void BuildWinChance()
		{
			Popup<WinChancePopup>(WinChancePopup.SCENE, (popup, window) =>
			{
				// The resource counters hang off the popup root rather than the window.
				popup.resources = WinResources(popup.transform);
				popup.title = Label(Child(window, "Title"), "chance_title");
				popup.sidekick = Faded(window, "Sidekick");
				Label(popup.sidekick.gameObject, "chance_description");
				popup.livesCounter = FadedCounter(popup.sidekick, "Lives");
				// action1 offers a video and action2 a purchase priced in hard currency; action2's
				// Button sits on the faded rect itself rather than on a child.
				popup.action1 = Faded(window, "Video");
				Button(popup.action1, "Watch", "chance_video", popup.StartExtendPlayPlacement);
				popup.action2 = Faded(window, "Buy");
				popup.action2.gameObject.AddComponent<Button>().onClick.AddListener(popup.Buy);
				Label(popup.action2.gameObject, "chance_buy");
				popup.priceCounter = Counter(popup.action2, "Price", Store.Resource.hard);
				popup.priceCounter.gameObject.AddComponent<SineFloater>();
				Button(window, "Cancel", "chance_cancel", popup.Cancel);
				// popFrom is the lives counter's transform.
				popup.popFrom = popup.livesCounter.transform;
			});
		}

		static void BuildWinLevel()
		{
			Popup<WinLevel>(WinLevel.SCENE, (popup, window) =>
			{
				popup.overlayClickHides = false;
				// The freezeFrame RawImage sits under the popup background.
				popup.background.freezeFrame = Child(popup.background, "freezeFrame").AddComponent<RawImage>();
				popup.header = Child(window, "Header").AddComponent<RectTransform>();
				popup.title = Label(popup.header.gameObject, null);
				popup.crownImage = Child(popup.header, "Crown").AddComponent<Image>();
				popup.mainResources = WinResources(popup.transform);
				// Lives and kills use FadedCounter, so they are soft counters with the icon
				// hidden.
				popup.lives = FadedCounter(window, "Lives");
				popup.resources = FadedCounter(window, "Kills");
				popup.starsHolder = Child(window, "Stars");
				popup.stars = popup.starsHolder.AddComponent<WinStars>();
				popup.stars.stars = new Image[3];
				for (int i = 0; i < 3; i++)
				{
					popup.stars.stars[i] = Child(popup.stars, "Star" + (i + 1)).AddComponent<Image>();
				}
				popup.winReward = WinRewardBox(window);
				popup.rays = Child(window, "Rays").AddComponent<CanvasGroup>();
				// Continue and OpenPack store the CanvasGroup added to each button, not the
				// Button.
				popup.continueButton = Button(window, "Continue", "win_continue", popup.Continue).gameObject.AddComponent<CanvasGroup>();
				popup.openPackButton = Button(window, "OpenPack", "win_open_pack", popup.OpenPack).gameObject.AddComponent<CanvasGroup>();
				// With the two registered levels, finalLevel is level_2 and firstLevel is level_1.
				popup.finalLevel = levels[levels.Count - 1];
				popup.firstLevel = levels[0];
				popup.trainingLevel = trainingLevel;
			});
		}

		static WinReward WinRewardBox(Transform window)
		{
			var reward = Child(window, "Reward").AddComponent<WinReward>();
			reward.content = reward.gameObject.AddComponent<CanvasGroup>();
			Label(Child(reward, "Title"), "win_reward");
			reward.packImage = Child(reward, "Pack").AddComponent<Image>();
			// The currency reward has soft, hard and pack images and a value text, the same parts
			// the mission popup's reward uses.
			reward.currency = Child(reward, "Currency").AddComponent<WinMissionReward>();
			reward.currency.softImage = Child(reward.currency, "Soft").AddComponent<Image>();
			reward.currency.hardImage = Child(reward.currency, "Hard").AddComponent<Image>();
			reward.currency.packImage = Child(reward.currency, "Pack").AddComponent<Image>();
			reward.currency.value = Child(reward.currency, "Value").AddComponent<Text>();
			// slotsFull and instantOpen are plain labelled children.
			reward.slotsFull = Child(reward, "SlotsFull");
			Label(reward.slotsFull, "win_slots_full");
			reward.instantOpen = Child(reward, "OpenNow");
			Label(reward.instantOpen, "win_open_now");
			return reward;
		}

		static void BuildWinDoublePack()
		{
			Popup<WinDoublePackPopup>(WinDoublePackPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "double_pack_title");
				popup.description = Label(Child(window, "Description"), "double_pack_description");
				popup.packIcon = Child(window, "Pack").AddComponent<Image>();
				Button(window, "Watch", "double_pack_watch", popup.WatchVideo);
				Button(window, "Close", "popup_close", popup.Close);
			});
		}

		static RectTransform Faded(Component parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<CanvasGroup>();
			return go.AddComponent<RectTransform>();
		}

		static ResourceCounter FadedCounter(Transform parent, string name)
		{
			// Always built as a soft counter; its icon is then hidden so only the number shows.
			var counter = Counter(parent, name, Store.Resource.soft);
			counter.gameObject.AddComponent<CanvasGroup>();
			counter.gameObject.AddComponent<RectTransform>();
			counter.icon.gameObject.SetActive(false);
			return counter;
		}

		static MainResources WinResources(Transform parent)
		{
			var go = Child(parent, "Resources");
			go.AddComponent<CanvasGroup>();
			var resources = go.AddComponent<MainResources>();
			resources.soft = Counter(go.transform, "Soft", Store.Resource.soft);
			resources.hard = Counter(go.transform, "Hard", Store.Resource.hard);
			// A new ResourceEffect prefab is made on each call.
			resources.effectPrefab = Engine.AddPrefab<ResourceEffect>("ResourceEffect", effect =>
			{
				effect.icons = resourceIcons;
				effect.itemPrefab = Child(effect, "item").AddComponent<Image>();
			});
			return resources;
		}
	}
}
