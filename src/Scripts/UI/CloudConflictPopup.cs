/*
 * Popup with a left and a right item, each showing a description, model name, date, soft and hard
 * amounts and stars, that closes once an item is confirmed. Callers open it with ShowConfirmPopup
 * and fill each side with SetItem. Choosing an item focuses it and hides the other, and cancelling
 * returns both to normal. Escape is overridden to do nothing.
 */
using System;
using LorvaTor;
using UI;
using UnityEngine.Events;
using I2.Loc;

namespace UI
{
    public class CloudConflictPopup : BasePopupScene
    {
        public const string SCENE = "CloudConflictPopup";

        public Localize title;
        public CloudConflictPopupItem leftItem;
        public CloudConflictPopupItem rightItem;
        public UnityAction leftCallback;
        public UnityAction rightCallback;
        
        public static void ShowConfirmPopup( Scenes scenes, Action<CloudConflictPopup> OnPopup = null ){
            // The current time scale is saved and set to 1 for the push, then restored in the push
            // callback before the caller receives the popup.
            float ts = UnityEngine.Time.timeScale;
            UnityEngine.Time.timeScale = 1f;

            scenes.Push( SCENE, result => {
                CloudConflictPopup popup = result.controller as CloudConflictPopup;
                UnityEngine.Time.timeScale = ts;
                if(OnPopup!=null) OnPopup(popup);
            }, null, null, true);
        }

        public void SetItem( CloudConflictPopupItem.ProviderSide side, string description, string modelName, string date
                           , int soft, int hard, int stars, UnityAction callback){

            var item = GetItemBySide(side);
            item.stars = stars; item.hard = hard; item.soft = soft;
            item.description = description; item.modelName = modelName; item.side = side;
            // Listeners are added on every call, so calling SetItem twice for one side registers
            // OnChoose, OnConfirm and OnCancel twice.
            item.onChoose.AddListener( OnChoose );
            item.callback = callback;

            item.onConfirm.AddListener(OnConfirm);
            item.onCancel.AddListener(OnCancel);
            
            item.date = date;

            // Any side other than Left is treated as right, here and in GetItemBySide.
            if(side==CloudConflictPopupItem.ProviderSide.Left) leftCallback = callback;
            else rightCallback = callback;

            item.UpdateLayout();
        }

        public void OnChoose( CloudConflictPopupItem item ){
            item.SetFocus();
            // Reference comparison picks the other item, so only the chosen one stays focused
            // while the other is hidden.
            if(leftItem!=item) leftItem.SetHide();
            if(rightItem!=item) rightItem.SetHide();
        }
        public void OnConfirm( CloudConflictPopupItem item ){
            Close();
        }
        public void OnCancel( CloudConflictPopupItem item ){
            leftItem.SetNormal();
            rightItem.SetNormal();
        }

        private CloudConflictPopupItem GetItemBySide(CloudConflictPopupItem.ProviderSide side) {
            if(side==CloudConflictPopupItem.ProviderSide.Left) return leftItem;
            else return rightItem;
        }

        public override void Escape(){ }
    }
}
