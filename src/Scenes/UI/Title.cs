/*
 * Drives the title screen's play button through a chain of asynchronous checks before the game
 * starts. Start disables the button, then waits on the save controller and, after it, the online
 * config manager, changing the button's localized term at each stage. A click runs the version,
 * age and region checks in a fixed order, each started only from the previous one's success
 * callback. Any failure hands the button back with its normal label so the player can retry. On
 * full success Launch picks the intro story, the training level or the hub.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

namespace UI
{
    public class Title : SceneController
    {
        /// <summary>
        /// Scene name constant; the scene changes in this class use other names as literals.
        /// </summary>
        public const string SCENE = "Title";

        [Header("Audio")]
        public AudioClip music;

        [Header("Level tutorial")]
        public App.TutorialType trainingTutorial;
        public App.Level trainingTutorialLevel;

        public Button playButton;
		public Localize playButtonLocalize;

        public Button vrGameButton;

        /// <summary>
        /// Injected fields; Start and the handlers call them directly, except gameSound, which is
        /// checked for null before use.
        /// </summary>
        [Inject(false)]
        private Sound.GameSound gameSound;

        [Inject(false)]
        private App.GameData gameData;

        [Inject(false)]
        private App.SaveController saveController;

        [Inject(false)]
        private App.OnlineConfigManager onlineConfigManager;

        [Inject(false)]
        private App.RegionChecker regionChecker;

        private bool initialized;
        /// <summary>
        /// Counts RegionBypass calls; more than three (four or more) forces the region check's
        /// second argument to true.
        /// </summary>
        private int regionBypass;

        
        protected override void Start()
        {
            base.Start();
            if (gameSound != null && music != null) gameSound.PlayMusic(music, gameSound.musicClipsVolume, true);
            vrGameButton.onClick.AddListener(ShowZombieInvasion);
			playButton.onClick.AddListener(OnButtonPlayClicked);
            DisablePlayButton("save_synchronizing");
            // Later setup runs only after the save controller reports it is initialized, so the
            // config wait never starts first.
            saveController.WhenInitialized(OnSaveControllerInitialized);
        }

        private void OnSaveControllerInitialized()
        {
            DisablePlayButton("config_loading");
            // Nested wait: the button is enabled only after both the save controller and the
            // online config are ready.
            onlineConfigManager.WhenInitialized(OnOnlineConfigManagerInitialized);
        }

        private void OnOnlineConfigManagerInitialized()
        {
            EnablePlayButton();
        }

        public void OnButtonPlayClicked()
        {
            // Disabling first keeps repeat clicks from starting a second check chain while one is
            // running.
            DisablePlayButton("version_check_process");
            onlineConfigManager.CheckVersion(scenes, OnVersionChecked);
        }

        private void OnVersionChecked(bool success)
        {
            // A failed check re-enables the button and stops the chain; the same pattern repeats
            // in the later checks.
            if (!success)
            {
                EnablePlayButton();
                return;
            }
            DisablePlayButton("age_check_process");
            onlineConfigManager.CheckAge(scenes, OnAgeChecked);
        }

        private void OnAgeChecked(bool success)
        {
            if (!success)
            {
                EnablePlayButton();
                return;
            }
            DisablePlayButton("location_check_process");
            // The second argument is true when the intro was already watched, when running in the
            // editor, or after RegionBypass has been called at least four times.
            regionChecker.Check(OnRegionChecked, gameData.introWatched || Application.isEditor || regionBypass > 3);
        }

        private void OnRegionChecked(bool success)
        {
            if (!success)
            {
                EnablePlayButton();
                return;
            }
            // The button stays disabled from here on, because Launch changes scene instead of
            // returning control to the title.
            DisablePlayButton("launching");
            Launch();
        }

        private void Launch()
        {
            // The intro is shown once: the callback sets introWatched and calls Launch again,
            // which then goes past this branch.
            if (!gameData.introWatched)
            {
                StoryPlayer.Show(scenes, StoryType.INTRO, () =>
                {
                    gameData.introWatched = true;
                    Launch();
                });
                return;
            }

            // Until the training tutorial is complete, its level is stored in gameData and
            // Gameplay is loaded in place of the Hub.
            if (!trainingTutorial.isComplete)
            {
                gameData.level = trainingTutorialLevel;
                scenes.Change("Gameplay", null, "Loading", null);
                return;
            }

            scenes.Change("Hub", null, "Loading", null);
        }

        /// <summary>
        /// Each waiting stage shows its own localization term on the button while it cannot be
        /// clicked.
        /// </summary>
        private void DisablePlayButton(string textTerm)
        {
            playButtonLocalize.SetTerm(textTerm);
            playButton.interactable = false;
        }

        private void EnablePlayButton()
        {
            // Restores the normal play label; every failure path and the end of startup end here.
            playButtonLocalize.SetTerm("title_play");
            playButton.interactable = true;
        }

        public void RegionBypass()
        {
            regionBypass++;
        }

        void ShowSettings ()
        {
            scenes.Push("Settings", null, null, null, false);
        }

        public void ShowZombieInvasion()
        {
            Application.OpenURL("https://www.oculus.com/experiences/gear-vr/APP_ID/");
        }   

        /// <summary>
        /// Escape on the title screen quits the application.
        /// </summary>
        public override void Escape()
        {
            Application.Quit();
        }
    }
}
