/*
 * Single-button information popup pushed as a modal scene. Show pushes the scene, adds the
 * caller's handler to onOk and optionally lets the caller configure the popup. ShowSimpleLocalized
 * uses that hook to set the title, the description and an optional button term. Ok calls onOk,
 * then hides the popup when hideOnOk is set.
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


    public class InformationPopup : BasePopupScene
    {

        public new const string SCENE = "InformationPopup";

        public System.Action<InformationPopup> onOk = null;

        public Loc.Localize title;
        public Loc.Localize description;
        public Loc.Localize ok;
        public Text titleText;
        public Text descriptionText;
        public Text okText;

        /// <summary>
        /// When false, Ok only calls onOk and the popup stays open.
        /// </summary>
        public bool hideOnOk = true;

        // Utilities

        public static void Show(Scenes scenes, System.Action<InformationPopup> OnOk, System.Action<InformationPopup> OnPopup = null)
        {
            scenes.Push(InformationPopup.SCENE, delegate(SceneResult result) {
                InformationPopup popup = result.controller as InformationPopup;
                // += keeps any handler already on onOk; a null OnOk adds nothing.
                popup.onOk += OnOk;
                if(OnPopup != null) OnPopup(popup);
            }, modal:true);
        }

        public static void ShowSimpleLocalized(Scenes scenes, string titleTerm, string descriptionTerm, string buttonTerm = null, System.Action<InformationPopup> onOk = null)
        {
            Show(scenes, onOk, delegate(InformationPopup popup)
                {
                    popup.title.SetTerm(titleTerm);
                    popup.description.SetTerm(descriptionTerm);
                    // A null buttonTerm leaves the button's existing term in place.
                    if(buttonTerm != null) popup.ok.SetTerm(buttonTerm);
                    popup.hideOnOk = true;
                    popup.overlayClickHides = false;
                });
        }

        // Core

        protected override void Start()
        {
            base.Start();
        }

        public void Ok()
        {
            if(onOk != null) onOk(this);
            if(hideOnOk) visibility.Hide();
        }

    }

}
