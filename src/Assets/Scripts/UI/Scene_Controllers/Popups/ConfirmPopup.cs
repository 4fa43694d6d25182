/*
 * Yes/no confirmation popup pushed as a modal scene. ShowConfirmPopup pushes the scene and, in the
 * push callback, adds the caller's handler to onConfirm and optionally lets the caller configure
 * the popup. Confirm and Cancel record the answer, call onConfirm with that answer and the popup,
 * and then hide. Escape counts as Cancel. Enable toggles both buttons, optionally after a delay.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using Loc = I2.Loc;
    using App;

    using System;

    using LorvaTor;
    using LorvaTor.UI;


    public class ConfirmPopup : BasePopupScene
    {

        public new const string SCENE = "ConfirmPopup";

        public System.Action<bool, ConfirmPopup> onConfirm = null;

        [UnityEngine.Header("Confirm popup")]
        [HideInInspector]
        public bool confirmed = false;
        public Loc.Localize title;
        public Loc.Localize description;
        public Loc.Localize redLocalize;
        public Loc.Localize greenLocalize;
        public Text titleText;
        public Text descriptionText;
        public Text redText;
        public Text greenText;
        public Button redButton;
        public Button greenButton;
        public Image redImage;
        public Image greenImage;

        // Utilities

        public static void ShowConfirmPopup(Scenes scenes, System.Action<bool, ConfirmPopup> OnConfirm, System.Action<ConfirmPopup> OnPopup = null)
        {
            // Save state
            float _currentTimeScale = Time.timeScale;

            // Time.timeScale is set to 1 while the scene is pushed and restored to the saved value
            // inside the push callback.
            Time.timeScale = 1;
            scenes.Push(ConfirmPopup.SCENE, delegate(SceneResult result) {
                ConfirmPopup popup = result.controller as ConfirmPopup;
                // += adds to any handler already on the popup, and that handler still runs.
                popup.onConfirm += OnConfirm;
                Time.timeScale = _currentTimeScale;
                if(OnPopup != null) OnPopup(popup);
            }, modal:true);
        }

        // Core

        protected override void Start()
        {
            base.Start ();
        }

        // Layout

        public void Confirm()
        {
            confirmed = true;
            // The handler runs before Hide starts, with confirmed already set.
            if(onConfirm != null) onConfirm(confirmed, this);
            visibility.Hide();
        }

        public void Cancel()
        {
            confirmed = false;
            if(onConfirm != null) onConfirm(confirmed, this);
            visibility.Hide();
        }

        public void Enable(bool value = true, float delay = 0f)
        {
            // With a delay, the buttons take the opposite state at once and switch to value when
            // the delay ends. For example, Enable(true, 1f) disables both buttons now and enables
            // them one second later. The delayed call is tied to this transform.
            if(delay != 0f)
            {
                Enable(!value, 0f);
                Animations.DelayCallTo(() => {
                    Enable(value);
                }, delay, transform);
                return;
            }

            redButton.interactable = value;
            greenButton.interactable = value;
        }

        public override void Escape()
        {
            Cancel();
        }

    }

}
