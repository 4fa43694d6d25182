/*
 * Modal popup with a long text and one OK button; Settings opens it for the privacy text. Show
 * works like InformationPopup.Show: it pushes the scene, adds onOk and lets the caller configure
 * the popup. Start waits until the end of the frame, then repositions the description from its
 * measured height. Ok calls onOk and hides the popup when hideOnOk is set.
 */
namespace UI
{

    using UnityEngine;
    using UnityEngine.UI;
    using UnitySelectable = UnityEngine.UI.Selectable;

    using Loc = I2.Loc;
    using App;

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using LorvaTor;
    using LorvaTor.UI;


    public class ScrollableTextPopup : BasePopupScene
    {

        public new const string SCENE = "ScrollableTextPopup";

        public System.Action<ScrollableTextPopup> onOk = null;

        public Loc.Localize title;
        public Loc.Localize description;
        public Loc.Localize ok;
        public Text titleText;
        public Text descriptionText;
        public Text okText;

        public bool hideOnOk = true;

        // Utilities

        public static void Show(Scenes scenes, System.Action<ScrollableTextPopup> OnOk, System.Action<ScrollableTextPopup> OnPopup = null)
        {
            scenes.Push(ScrollableTextPopup.SCENE, delegate(SceneResult result) {
                ScrollableTextPopup popup = result.controller as ScrollableTextPopup;
                popup.onOk += OnOk;
                if(OnPopup != null) OnPopup(popup);
            }, modal:true);
        }

        // Core

        protected override void Start()
        {
            base.Start();
            StartCoroutine(InitScrollText());
        }

        IEnumerator InitScrollText()
        {
            // Waits until the end of the frame so rect.height is read after that frame's layout.
            yield return new WaitForEndOfFrame();
            RectTransform t = description.GetComponent<RectTransform>();
            Vector2 p = t.anchoredPosition;
            // Sets the anchored y to minus half the text's height; e.g. a 1200-unit-tall text
            // moves to y = -600.
            p.y = -t.rect.height/2;
            t.anchoredPosition = p;
        }

        public void Ok()
        {
            if(onOk != null) onOk(this);
            if(hideOnOk) visibility.Hide();
        }

    }

}
