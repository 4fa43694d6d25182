/*
 * Settings popup: vibration toggle, version label, achievements button, save deletion, intro
 * replay, privacy text and credits. Start defers setup until game data is loaded. Init then wires
 * the achievement button, subscribes to social sign-in and sign-out, matches the achievements
 * group to the current sign-in state and loads the vibration switch from saved data. OnDestroy
 * removes the social listeners. Deleting the save goes through a ConfirmPopup and changes to the
 * title scene.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using App;


    using LorvaTor;
    using DG.Tweening;


    public class Settings : BasePopupScene
    {

        public new const string SCENE = "Settings";

        // Refs

        public Button achievementButton;
        public CanvasGroup achievementButtonGroup;

        public Text versionText;

        public ToggleSlider toggleVibration;

        [LorvaTor.Injection.Inject(required = false)]
        GameSocial social = null;

        [LorvaTor.Injection.Inject(required = false)]
        SaveManager saveManager = null;

        // Core

        protected override void Start()
        {
            base.Start ();
            // Init reads gameData.vibrationEnabled, so it has to wait for the load.
            gameData.WhenLoaded(Init);
        }

        private void Init()
        {
            if(achievementButton != null) achievementButton.onClick.AddListener(OnAchievementClick);
            if(social != null)
            {
                social.onSignInResult.AddListener(OnSocialSignIn);
                social.onSignOut.AddListener(OnSocialSignOut);
            }
            // Applies the current state once at setup; with no social service, the group is dimmed
            // and made non-interactive.
            OnSocialSignIn(social != null && social.isAuthenticated);

            // The slider uses 1 for on and 0 for off, and is set before the change listener is
            // added.
            toggleVibration.slider.value = (gameData.vibrationEnabled?1:0);
            toggleVibration.onValueChanged.AddListener(OnVibrationChanged);

            if(versionText != null)
            {
                versionText.text = "v"+Application.version;
            }
        }

        protected override void OnDestroy()
        {
            if(social != null)
            {
                social.onSignInResult.RemoveListener(OnSocialSignIn);
                social.onSignOut.RemoveListener(OnSocialSignOut);
            }
            base.OnDestroy();
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
        }

        // Layout

        public void Close()
        {
            visibility.Hide();
        }

        public void DeleteGame()
        {
            ConfirmPopup.ShowConfirmPopup(scenes, OnConfirmDelete);
        }

        public void OnVibrationChanged(float value)
        {
            // Any value above 0 counts as enabled.
            bool v = value>0?true:false;
            gameData.vibrationEnabled = v;
        }

        protected void OnConfirmDelete(bool confirmed, ConfirmPopup popup)
        {
            if(!confirmed) return;
            // Clears the save through SaveManager, then changes to the title scene.
            saveManager.Clear();
            scenes.Change(Title.SCENE);
        }

        public void OnSocialSignIn(bool success)
        {
            // A failed sign-in is handled like a sign-out: the group drops to half alpha and stops
            // being interactive.
            if(success)
            {
                if(achievementButtonGroup != null)
                {
                    achievementButtonGroup.alpha = 1;
                    achievementButtonGroup.interactable = true;
                }
            }
            else
            {
                OnSocialSignOut();
            }
        }

        public void OnSocialSignOut()
        {
            if(achievementButtonGroup != null)
            {
                achievementButtonGroup.alpha = 0.5f;
                achievementButtonGroup.interactable = false;
            }
        }

        public void OnAchievementClick()
        {
            // Requires an AchievementsSocial component on the same object as the social service.
            social.GetComponent<AchievementsSocial>().OpenAchievementUI();
        }

        public void OnIntroClick()
        {
            StoryPlayer.Show(scenes, StoryType.INTRO);
        }

        public void OnPrivacyClick()
        {
            // With no handler, OK only hides the popup, given that hideOnOk keeps its default of
            // true.
            ScrollableTextPopup.Show(scenes, null);
        }

        public void LaunchCredits()
        {
            scenes.Push("Credits");
        }

    }

}
