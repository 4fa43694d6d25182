/*
 * Pause menu scene. Start pauses gameplay and listens for its end; if the game has already ended,
 * the menu closes at once. Once the hide completes, gameplay is resumed unless it has ended, and
 * the listener is removed. Restart and Surrender go through a ConfirmPopup. On confirmation they
 * resume gameplay, log analytics and change scene through Loading.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using App;


    using LorvaTor;
    using LorvaTor.UI;


    public class Pause : BasePopupScene
    {

        public new const string SCENE = "Pause";

        // Refs

        [LorvaTor.Injection.Inject(required = false)]
        protected Gameplay gameplay = null;

        [LorvaTor.Injection.Inject(required = false)]
        protected GameAnalytics analytics = null;

        [LorvaTor.Injection.Inject(required = false)]
        protected MissionManager missionManager = null;

        // function calls

        protected override void Start()
        {
            base.Start();
            gameplay.Pause();
            // The end listener is added only while the game is still running; a game that has
            // already ended closes the menu immediately through OnGameplayEnd.
            if(gameplay.state != Gameplay.GameplayState.END)
            {
                gameplay.onEnd.AddListener(OnGameplayEnd);
            }
            else
            {
                OnGameplayEnd(gameplay);
            }
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            // A game that has ended is not resumed. The listener is removed in either case.
            if(gameplay.state != Gameplay.GameplayState.END) gameplay.Resume();
            gameplay.onEnd.RemoveListener(OnGameplayEnd);
        }

        protected void OnGameplayEnd(Gameplay gameplay)
        {
            Resume();
        }

        // Delegates

        public void Resume()
        {
            visibility.Hide();
        }

        public void Restart()
        {
            // Opens a modal confirmation over the pause menu, which stays open until the answer
            // arrives.
            ConfirmPopup.ShowConfirmPopup(scenes, OnConfirmRestart);
        }

        protected void OnConfirmRestart(bool confirmed, ConfirmPopup popup)
        {
            if(!confirmed) return;
            // Gameplay is unpaused before the scene change.
            gameplay.Resume();

            analytics.LevelRestart(gameplay.data);
            scenes.Change("Gameplay", first:"Loading");
        }

        public void Surrender()
        {
            ConfirmPopup.ShowConfirmPopup(scenes, OnConfirmSurrender);
        }

        protected void OnConfirmSurrender(bool confirmed, ConfirmPopup popup)
        {
            if(!confirmed) return;
            // Surrender also clears the current mission before going to the hub; Restart does not.
            missionManager.ClearMission();
            gameplay.Resume();
            analytics.LevelSurrender(gameplay.data);
            scenes.Change("Hub", first:"Loading");
        }

        /// <summary>
        /// Close goes through Resume, so it uses the same hide path.
        /// </summary>
        public override void Close()
        {
            Resume();
        }

        public void Quit()
        {
            Application.Quit();
        }

    }

}
