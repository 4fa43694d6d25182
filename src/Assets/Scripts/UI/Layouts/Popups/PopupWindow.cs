/*
 * Drives a popup's framed window: tints its image from a BGColor, flashes it, and shows or hides
 * it with a combined size and fade animation. The full size is read from the RectTransform on the
 * first Show or Hide and cached in size, which later calls animate from and back to. Start hands
 * the component to the LorvaTor injector.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    using DG.Tweening;


    using LorvaTor;
    using LorvaTor.UI;


    public class PopupWindow : MonoBehaviour
    {

        public Image image;
        public PopupBackground.Colors colors;
        public Button closeButton;

        private Vector2 size = Vector2.zero;
        private Vector2 sizeAnimIn = new Vector2(150, 150);
        private Vector2 sizeAnimOut = new Vector2(20, 20);

        private ColorTweaks colorTweaks;

        // Core

        void Start()
        {
            LorvaTor.Injection.Injector.Inject(this);
        }

        // Layout

        public void SetColor(PopupBackground.BGColor color)
        {
            // autoDetect takes the current hub section's color; if that is also autoDetect, or
            // there is no hub, blue is used.
            if(color == PopupBackground.BGColor.autoDetect)
            {
                if(Hub.main != null)
                {
                    color = Hub.main.currentSection.bgColor;
                    if(color == PopupBackground.BGColor.autoDetect) color = PopupBackground.BGColor.blue;
                }
                else color = PopupBackground.BGColor.blue;
            }
            image.color = PopupBackground.GetColorSprite(color, colors);
        }

        // Animations

        public Tweener Flash(float time = 0.55f)
        {
            // The ColorTweaks helper is fetched once and reused. It is enabled only while the
            // flash runs and disabled again in the flash's completion callback.
            if(colorTweaks == null) colorTweaks = ColorTweaks.CheckIn(image);
            colorTweaks.enabled = true;
            return ColorAnimations.DoFlash(colorTweaks, time, delegate()
            {
                colorTweaks.enabled = false;
            }, 0.5f);
        }

        public Tweener Show(float time = PopupBackground.BASE_TIMING)
        {
            gameObject.SetActive(true);
            // A zero magnitude means size has not been captured yet, so it is read now, before any
            // size tween changes sizeDelta.
            if(size.magnitude == 0) size = GetComponent<RectTransform>().sizeDelta;
            // Kills size tweens that are still running, so a Show right after a Hide starts from
            // the shrunken size without interference.
            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().sizeDelta = size - sizeAnimIn;
            GetComponent<RectTransform>().DOSizeDelta(size, time).SetEase(Ease.OutQuint).SetUpdate(true);
            return Animations.fade.FadeIn(transform, time, Ease.OutQuint, 1f, 0f);
        }

        public Tweener Hide(float time = PopupBackground.BASE_FAST_TIMING)
        {
            if(size.magnitude == 0) size = GetComponent<RectTransform>().sizeDelta;
            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().DOSizeDelta(size - sizeAnimOut, time).SetEase(Ease.InQuart).SetUpdate(true);
            return Animations.fade.FadeOut(transform, time, Ease.InQuart, 0f);
        }

    }

}
