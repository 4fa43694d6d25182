/*
 * Sets up the training tutorial and level, builds the main object with its managers, and builds
 * the title, loading, story, settings, credits and generic popup scenes. It also holds the helpers
 * the other scene files rely on. Popup gives each popup the same background, overlay and window
 * layout before calling a per-popup build callback. Child, Label, Button and Toggle create and
 * attach UI objects. Button always goes through Label, so every button object carries a Text and a
 * Localize that later code fetches with GetComponent.
 */
using System;
using System.Reflection;
using App;
using I2.Loc;
using LorvaTor;
using Sound;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		public static TutorialType trainingTutorial;
		public static Level trainingLevel;

		static void RegisterStart()
		{
			// The training assets are kept in static fields so BuildTitle can hand them to the
			// Title scene.
			trainingTutorial = Engine.LoadAsset(new TutorialType { name = "TrainingTutorial", id = "training" });
			trainingLevel = Engine.LoadAsset(new Level { name = "Training", id = "level_training" });
			// Adds three identical difficulties: 20 life, 100 resources and towers capped at level
			// 2.
			for (int i = 0; i < 3; i++)
				trainingLevel.difficulties.Add(new DifficultyParameters { life = 20, resources = 100, maxTowerLevel = 2 });

			Add(Title.SCENE, BuildTitle);
			Add(UI.Loading.SCENE, BuildLoading);
			Add(StoryPlayer.SCENE, BuildStory);
			Add(Settings.SCENE, BuildSettings);
			Add(Credits.SCENE, BuildCredits);
			Add(CloudConflictPopup.SCENE, BuildCloudConflict);
			Add(RatingPopup.SCENE, BuildRating);
			Add(ConfirmPopup.SCENE, BuildConfirm);
			Add(InformationPopup.SCENE, BuildInformation);
			Add(ScrollableTextPopup.SCENE, BuildScrollableText);
		}

		/// <summary>
		/// Adds components to the same main object in a fixed order, with AddShopManagers before
		/// AddPackManager and AddHubManagers. The two save providers and the EventSystem go on
		/// separate child objects.
		/// </summary>
		static void BuildMain()
		{
			Engine.AddRoot<App.Main>(App.Main.SCENE, main =>
			{
				var go = main.gameObject;
				go.AddComponent<Scenes>();
				go.AddComponent<SaveManager>();
				go.AddComponent<SaveController>();
				go.AddComponent<GameData>();
				LoadUnitPrefabs();
				AddWorkshop(go);
				go.AddComponent<DeviceControls>();
				go.AddComponent<GameSocial>();
				Engine.Fill(go.AddComponent<GameSound>());
				go.AddComponent<OnlineConfigManager>();
				go.AddComponent<RegionChecker>();
				go.AddComponent<TimeManager>().allowOfflineTime = true;
				AddShopManagers(go);
				AddPackManager(go);
				AddHubManagers(go);
				AddRewards(go);
				AddAchievementManagers(go);
				Child(main, "SaveProviderFile").AddComponent<SaveProviderFile>().description = "This device";
				Child(main, "SaveProviderEditorCloud").AddComponent<SaveProviderEditorCloud>().description = "Cloud";
				var events = Child(main, "EventSystem");
				events.AddComponent<EventSystem>();
				events.AddComponent<DragThresholdScaler>();
				AddAdsManagers(go);
			});
		}

		static void BuildTitle()
		{
			Engine.AddRoot<Title>(Title.SCENE, title =>
			{
				title.gameObject.AddComponent<CanvasScaler>();
				title.gameObject.AddComponent<DeviceScaleAdjuster>();
				title.trainingTutorial = trainingTutorial;
				title.trainingTutorialLevel = trainingLevel;
				title.playButton = Button(title, "Play", "title_play", null);
				title.playButtonLocalize = title.playButton.GetComponent<Localize>();
				// Call finds ShowSettings by reflection, so the method may be non-public. If it is
				// renamed, this fails only when the button is clicked.
				Button(title, "Settings", "title_settings", () => Call(title, "ShowSettings"));
				Button(title, "Logo", "title_logo", title.RegionBypass);
				// The play and VR buttons get no listener here, unlike Settings and Logo.
				title.vrGameButton = Button(title, "ZombieInvasion", "title_vr", null);
			});
		}

		static void BuildLoading()
		{
			Engine.AddRoot<UI.Loading>(UI.Loading.SCENE, loading =>
			{
				loading.gameObject.AddComponent<RectTransform>();
				loading.counter = Child(loading, "counter").AddComponent<LoadingCounter>();
				loading.counter.counter = loading.counter.gameObject.AddComponent<Text>();
				loading.counter.fill = Child(loading.counter, "fill").AddComponent<Image>();
				loading.counter.yTo = 100;
				loading.counter.xTo = 20;
				loading.counter.slideSpeed = 1;
			});
		}

		static void BuildStory()
		{
			Engine.AddRoot<StoryPlayer>(StoryPlayer.SCENE, story =>
			{
				story.gameObject.AddComponent<RectTransform>();
				story.background = Child(story, "background").AddComponent<Image>();
				story.intro = Movie(story, "intro");
				story.outro = Movie(story, "outro");
				// testMovie refers to the intro player itself, not a third movie.
				story.testMovie = story.intro;
			});
		}

		/// <summary>
		/// Each movie object carries an Animator and an AudioSource next to the player, plus a
		/// foreground image and a PointerListener overlay child.
		/// </summary>
		static MoviePlayer Movie(Component parent, string name)
		{
			var go = Child(parent, name);
			var movie = go.AddComponent<MoviePlayer>();
			movie.animator = go.AddComponent<Animator>();
			movie.source = go.AddComponent<AudioSource>();
			movie.foreground = Child(movie, "foreground").AddComponent<Image>();
			movie.overlayButton = Child(movie, "overlayButton").AddComponent<PointerListener>();
			return Engine.Fill(movie);
		}

		static void BuildSettings()
		{
			Popup<Settings>(Settings.SCENE, (settings, window) =>
			{
				settings.versionText = Child(window, "Version").AddComponent<Text>();
				settings.toggleVibration = Toggle(window, "Vibration", "settings_vibration");
				settings.achievementButton = Button(window, "Achievements", "settings_achievements", null);
				settings.achievementButtonGroup = settings.achievementButton.gameObject.AddComponent<CanvasGroup>();
				var social = Child(window, "Social").AddComponent<GameSocialControls>();
				// A null term makes Toggle skip its label. Label on the social object then
				// supplies the visible text.
				social.toggle = Toggle(social, "Toggle", null);
				social.text = Label(social.gameObject, null);
				social.icon = Child(social, "Icon").AddComponent<Image>();
				Engine.Fill(social);
				Button(window, "Intro", "settings_intro", settings.OnIntroClick);
				Button(window, "Privacy", "settings_privacy", settings.OnPrivacyClick);
				Button(window, "Credits", "settings_credits", settings.LaunchCredits);
				Button(window, "DeleteGame", "settings_delete", settings.DeleteGame);
				Button(window, "Close", "popup_close", settings.Close);
			});
		}

		static void BuildCredits()
		{
			Popup<Credits>(Credits.SCENE, (credits, window) =>
			{
				credits.gameObject.AddComponent<RectTransform>();
				credits.scrollRect = Child(window, "scrollRect").AddComponent<ScrollRect>();
				var list = Child(credits.scrollRect, "list");
				credits.scrollContainer = list.AddComponent<RectTransform>();
				list.AddComponent<VerticalLayoutGroup>();
				// Entry and title rows carry a Text. The other three rows are layout elements with
				// no text.
				credits.entryPrefab = Row("entry", true);
				credits.titlePrefab = Row("title", true);
				credits.lorvaTorPrefab = Row("lorvaTor", false);
				credits.lorlelioPrefab = Row("lorlelio", false);
				credits.separatorPrefab = Row("separator", false);
			});
		}

		/// <summary>
		/// Every row prefab has a minimum height of 40.
		/// </summary>
		static LayoutElement Row(string name, bool text)
		{
			return Engine.AddPrefab<LayoutElement>(name, row =>
			{
				row.minHeight = 40;
				if (text)
					row.gameObject.AddComponent<Text>();
			});
		}

		static void BuildCloudConflict()
		{
			Popup<CloudConflictPopup>(CloudConflictPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "cloud_conflict_title");
				popup.leftItem = ConflictItem(window, "Left");
				popup.rightItem = ConflictItem(window, "Right");
			});
		}

		/// <summary>
		/// Each side has its own CanvasGroup, six text fields and a Choose button. Confirm and
		/// Cancel sit under a separate Confirmation child.
		/// </summary>
		static CloudConflictPopupItem ConflictItem(Component parent, string name)
		{
			var go = Child(parent, name);
			var item = go.AddComponent<CloudConflictPopupItem>();
			item.group = go.AddComponent<CanvasGroup>();
			item.descriptionText = Child(item, "Description").AddComponent<Text>();
			item.modelNameText = Child(item, "Model").AddComponent<Text>();
			item.dateText = Child(item, "Date").AddComponent<Text>();
			item.softText = Child(item, "Soft").AddComponent<Text>();
			item.hardText = Child(item, "Hard").AddComponent<Text>();
			item.starsText = Child(item, "Stars").AddComponent<Text>();
			item.chooseButton = Button(item, "Choose", "cloud_conflict_choose", null);
			item.confirmation = Child(item, "Confirmation");
			item.confirmButton = Button(item.confirmation.transform, "Confirm", "cloud_conflict_confirm", null);
			item.cancelButton = Button(item.confirmation.transform, "Cancel", "cloud_conflict_cancel", null);
			return item;
		}

		static void BuildRating()
		{
			Popup<RatingPopup>(RatingPopup.SCENE, (popup, window) =>
			{
				// Turns overlayClickHides off for this popup.
				popup.overlayClickHides = false;
				popup.title = Label(Child(window, "Title"), "rating_title");
				popup.description = Label(Child(window, "Description"), "rating_description");
				// Stores each button's Localize rather than the Button itself.
				popup.now = Button(window, "Now", "rating_now", popup.Now).GetComponent<Localize>();
				popup.later = Button(window, "Later", "rating_later", popup.Later).GetComponent<Localize>();
				popup.no = Button(window, "Never", "rating_never", popup.Never).GetComponent<Localize>();
			});
		}

		static void BuildConfirm()
		{
			Popup<ConfirmPopup>(ConfirmPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "confirm_title");
				// GetComponent finds the Text because Label added one to the same object.
				popup.titleText = popup.title.GetComponent<Text>();
				popup.description = Label(Child(window, "Description"), "confirm_description");
				popup.descriptionText = popup.description.GetComponent<Text>();
				popup.greenButton = Button(window, "Yes", "confirm_yes", popup.Confirm);
				popup.greenLocalize = popup.greenButton.GetComponent<Localize>();
				popup.greenText = popup.greenButton.GetComponent<Text>();
				popup.greenImage = popup.greenButton.gameObject.AddComponent<Image>();
				popup.redButton = Button(window, "No", "confirm_no", popup.Cancel);
				popup.redLocalize = popup.redButton.GetComponent<Localize>();
				popup.redText = popup.redButton.GetComponent<Text>();
				popup.redImage = popup.redButton.gameObject.AddComponent<Image>();
			});
		}

		static void BuildInformation()
		{
			Popup<InformationPopup>(InformationPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "information_title");
				popup.titleText = popup.title.GetComponent<Text>();
				popup.description = Label(Child(window, "Description"), "information_description");
				popup.descriptionText = popup.description.GetComponent<Text>();
				var ok = Button(window, "Ok", "popup_ok", popup.Ok);
				popup.ok = ok.GetComponent<Localize>();
				popup.okText = ok.GetComponent<Text>();
			});
		}

		static void BuildScrollableText()
		{
			Popup<ScrollableTextPopup>(ScrollableTextPopup.SCENE, (popup, window) =>
			{
				popup.title = Label(Child(window, "Title"), "privacy_title");
				popup.titleText = popup.title.GetComponent<Text>();
				var description = Child(window, "Description");
				// The description gets a RectTransform before Label adds its Text.
				description.AddComponent<RectTransform>();
				popup.description = Label(description, "privacy_text");
				popup.descriptionText = popup.description.GetComponent<Text>();
				var ok = Button(window, "Ok", "popup_ok", popup.Ok);
				popup.ok = ok.GetComponent<Localize>();
				popup.okText = ok.GetComponent<Text>();
			});
		}

		/// <summary>
		/// Builds a popup root with two children. The background child holds PopupBackground with
		/// an overlay Image and Button. The window child holds a RectTransform, a CanvasGroup and
		/// PopupWindow, and also becomes popup.container. build runs last, after popup.background
		/// and popup.window are set, so callbacks may use them.
		/// </summary>
		static void Popup<T>(string name, Action<T, Transform> build) where T : BasePopupScene
		{
			Engine.AddRoot<T>(name, popup =>
			{
				var bg = Child(popup, "background");
				popup.background = bg.AddComponent<PopupBackground>();
				var overlay = Child(bg.transform, "overlay");
				popup.background.overlay = overlay.AddComponent<Image>();
				// The overlay Button gets no listener here.
				overlay.AddComponent<Button>();
				var window = Child(popup, "window");
				popup.background.window = window.AddComponent<RectTransform>();
				window.AddComponent<CanvasGroup>();
				popup.window = window.AddComponent<PopupWindow>();
				popup.container = window.transform;
				build(popup, window.transform);
			});
		}

		/// <summary>
		/// SetParent without a second argument keeps the new object's world position.
		/// </summary>
		static GameObject Child(Component parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform);
			return go;
		}

		/// <summary>
		/// A null term leaves the Localize without a term.
		/// </summary>
		static Localize Label(GameObject go, string term)
		{
			go.AddComponent<Text>();
			var localize = go.AddComponent<Localize>();
			if (term != null)
				localize.SetTerm(term);
			return localize;
		}

		/// <summary>
		/// Label runs even with a null term, so each button gets both a Text and a Localize.
		/// onClick is added only when one is given.
		/// </summary>
		static Button Button(Component parent, string name, string term, UnityAction onClick)
		{
			var go = Child(parent, name);
			var button = go.AddComponent<Button>();
			Label(go, term);
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>
		/// Unlike Button, this adds the label only when a term is given.
		/// </summary>
		static ToggleSlider Toggle(Component parent, string name, string term)
		{
			var go = Child(parent, name);
			if (term != null)
				Label(go, term);
			var toggle = go.AddComponent<ToggleSlider>();
			toggle.button = go.AddComponent<Button>();
			toggle.slider = Child(toggle, "slider").AddComponent<Slider>();
			// A new SliderEvent is assigned, so onValueChanged is non-null before Engine.Fill
			// runs.
			toggle.onValueChanged = new Slider.SliderEvent();
			return Engine.Fill(toggle);
		}

		/// <summary>
		/// Invokes a parameterless instance method by name, public or not. GetMethod returns null
		/// when no such method exists, and the chained Invoke then throws a NullReferenceException.
		/// An overloaded name makes GetMethod throw AmbiguousMatchException.
		/// </summary>
		static void Call(object target, string method)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
		}
	}
}
