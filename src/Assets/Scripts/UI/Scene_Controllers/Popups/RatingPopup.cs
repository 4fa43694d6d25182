/*
 * Rate-the-app prompt with now, later and never choices. Show pushes the scene and assigns the
 * three callbacks, replacing any set earlier. Unlike the other popups here, the push is not
 * flagged modal. Each button method calls its callback if one is present and then hides the popup.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using App;

    using System;

    using LorvaTor;
    using LorvaTor.UI;

    using Loc = I2.Loc.Localize;


    public class RatingPopup : BasePopupScene
    {

        public new const string SCENE = "RatingPopup";

        public Loc title;
        public Loc description;
        public Loc now;
        public Loc later;
        public Loc no;

        public System.Action<RatingPopup> onNow = null;
        public System.Action<RatingPopup> onLater = null;
        public System.Action<RatingPopup> onNever = null;

        // Utilities

        public static void Show(Scenes scenes, System.Action<RatingPopup> onNow, System.Action<RatingPopup> onLater, System.Action<RatingPopup> onNever)
        {
            scenes.Push(RatingPopup.SCENE, delegate(SceneResult result) {
                RatingPopup popup = result.controller as RatingPopup;
                // Plain assignment replaces any earlier handler, including with null.
                popup.onNow = onNow;
                popup.onLater = onLater;
                popup.onNever = onNever;
            });
        }

        // Core

        protected override void Start()
        {
            base.Start ();
        }

        // Layout

        public void Now()
        {
            if(onNow != null) onNow(this);
            visibility.Hide();
        }

        public void Later()
        {
            if(onLater != null) onLater(this);
            visibility.Hide();
        }

        public void Never()
        {
            if(onNever != null) onNever(this);
            visibility.Hide();
        }

        /// <summary>
        /// Escape resolves as Later, so dismissing the popup never records a Now or Never choice.
        /// </summary>
        public override void Escape()
        {
            Later();
        }

    }

}
