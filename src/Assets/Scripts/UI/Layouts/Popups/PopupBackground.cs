/*
 * Animates a popup's backdrop: a dimming overlay, an optional blurred freeze-frame image and the
 * window frame. Awake records the overlay's authored alpha and the window's authored size, then
 * hides the overlay, so AnimateIn and AnimateOut can tween back to and away from those values.
 * AnimateIn fades the overlay up, blurs and fades in the freeze frame, and grows the window from a
 * shrunken size. AnimateOut stops the blur tween kept in blurTween, then shrinks and fades
 * everything. The tweens created directly here use SetUpdate(true), so they run on unscaled time
 * and keep playing while the game is paused.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    using DG.Tweening;


    using LorvaTor;


    public class PopupBackground : MonoBehaviour
    {

        /// <summary>
        /// Default durations in seconds; PopupWindow uses BASE_TIMING and BASE_FAST_TIMING as its
        /// Show and Hide defaults.
        /// </summary>
        public const float BASE_TIMING = 0.22f;
        public const Ease BASE_EASING = Ease.OutQuint;
        public const float BASE_FAST_TIMING = 0.17f;
        public const float OVERLAY_FADE_IN = 1.2f;

        public enum BGColor
        {
            blue,
            green,
            purple,
            /// <summary>
            /// autoDetect has no color of its own: PopupWindow.SetColor resolves it before lookup,
            /// and GetColorSprite's default branch treats it as blue.
            /// </summary>
            autoDetect,
        }

        [System.Serializable]
        public class Colors
        {
            public Color blue = new Color(0, 187/255f, 1, 1);
            public Color green = new Color(0, 204/255f, 140/255f, 1);
            public Color purple = new Color(178/255f, 59/255f, 230/255f, 1);
        }

        [UnityEngine.Tooltip("Popup window frame")]
        public RectTransform window;
        public Image overlay;
        public RawImage freezeFrame;

        /// <summary>
        /// Authored window size captured in Awake. AnimateIn starts 150 smaller on each axis and
        /// tweens back to it, while AnimateOut tweens toward 20 smaller; e.g. a 600x400 window
        /// enters from 450x250 and leaves toward 580x380.
        /// </summary>
        private Vector2 size;
        private Vector2 sizeAnimIn = new Vector2(150, 150);
        private Vector2 sizeAnimOut = new Vector2(20, 20);


        /// <summary>
        /// Held so AnimateOut can stop the three-second blur if it is still running before the
        /// freeze frame fades out.
        /// </summary>
        private Tweener blurTween = null;

        // Core 

        private float overlayAlpha;

        void Awake()
        {
            // Must run before the first AnimateIn, since size otherwise stays zero and the window
            // would tween toward zero size.
            if(window != null) size = window.GetComponent<RectTransform>().sizeDelta;
            if(overlay != null)
            {
                // The authored alpha becomes the target of AnimateIn's fade, and the overlay
                // starts fully transparent.
                overlayAlpha = overlay.color.a;
                Animations.fade.SetAlpha(overlay, 0);
            }
        }

        // Layout

        public void SetColor(BGColor color)
        {
            // Requires a PopupWindow component on the window object, which does the color
            // resolution and tinting.
            window.GetComponent<PopupWindow>().SetColor(color);
        }

        public static Color GetColorSprite(BGColor color, Colors colors)
        {
            switch(color)
            {
                // The default branch covers both blue and autoDetect.
                default: return colors.blue;
                case BGColor.green: return colors.green;
                case BGColor.purple: return colors.purple;
            }
        }

        public void SetFreezeFrame(Texture2D texture, TweenCallback onComplete)
        {
            freezeFrame.texture = texture;
            freezeFrame.color = new Color(255, 255, 255, 0);
            // Fades in over BASE_FAST_TIMING on unscaled time and calls onComplete when done; the
            // alpha is set to zero first, so the fade always starts from transparent.
            freezeFrame.DOFade(1, BASE_FAST_TIMING).SetEase(Ease.OutQuint).SetUpdate(true).OnComplete(onComplete);
            freezeFrame.enabled = true;
        }

        // Animations

        public Tweener AnimateIn(Transform container, float time = BASE_TIMING, float overlayTime = OVERLAY_FADE_IN)
        {
            if(container != null)
            {
                Animations.pop.PopFadeIn(container, time, 0.85f, 1f, BASE_EASING, 1f);
            }

            Tweener retVal = null;
            if(overlay != null)
            {
                retVal = Animations.fade.FadeFromTo(overlay, 0, overlayAlpha, overlayTime, BASE_EASING);
            }

            // Only an active freeze frame with an enabled TextureBlurEffect is animated: blurSize
            // is reset to 0 and tweened to 5 over 3 seconds while the image fades in over the same
            // span.
            if(freezeFrame != null && freezeFrame.gameObject.activeSelf)
            {
                TextureBlurEffect blur = freezeFrame.GetComponent<TextureBlurEffect>();
                if(blur != null && blur.enabled)
                {
                    blur.blurSize = 0;
                    blurTween = DOTween.To(delegate(){ return blur.blurSize;}, delegate(float x){ blur.blurSize = x;}, 5, 3).SetEase(BASE_EASING).SetUpdate(true);
                    freezeFrame.DOFade(1, 3).ChangeStartValue(0).SetEase(BASE_EASING).SetUpdate(true);
                }
            }

            // With no window, the overlay tween is returned, which is null if there is no overlay;
            // otherwise the caller gets the window's size tween.
            if(window == null) return retVal;
            Animations.fade.FadeIn(window, time, BASE_EASING, 1f, 0f);
            window.GetComponent<RectTransform>().sizeDelta = size - sizeAnimIn;
            return window.GetComponent<RectTransform>().DOSizeDelta(size, time).SetEase(BASE_EASING).SetUpdate(true);
        }

        public Tweener AnimateOut(Transform container, float time = BASE_FAST_TIMING)
        {
            if(container != null)
            {
                Animations.pop.PopFadeOut(container, time, 0.95f, Ease.InQuart, 0f);
            }

            Tweener retVal = null;
            if(overlay != null)
            {
                // Stops any overlay fade-in that is still running so it does not compete with the
                // fade-out.
                overlay.DOKill();
                retVal = Animations.fade.FadeTo(overlay, 0, time, Ease.InQuart);
            }

            if(freezeFrame != null && freezeFrame.gameObject.activeSelf)
            {
                if(blurTween != null) blurTween.Kill();
                blurTween = null;
                freezeFrame.DOFade(0, time).SetEase(Ease.OutCubic).SetUpdate(true);
            }

            // Returns the window's fade tween when a window exists, otherwise the overlay tween.
            if(window == null) return retVal;
            window.GetComponent<RectTransform>().DOSizeDelta(size - sizeAnimOut, time).SetEase(Ease.InQuart).SetUpdate(true);
            return Animations.fade.FadeOut(window, time, Ease.InQuart, 0f);
        }

    }

}
