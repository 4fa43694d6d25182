/*
 * Fades UI alpha with DOTween on a CanvasGroup, Graphic or Image, and every returned tween ignores
 * Time.timeScale. The Transform overloads pick which component to fade, or log and return null
 * when none is found, so callers chaining on the result need one of those components. FadeIn can
 * first snap alpha to a start value and kill earlier tweens on that target, while FadeOut always
 * kills earlier tweens and fades from the current alpha.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace UI 
{
    public class FadeAnimations 
    {
		public FadeAnimations() { }

		public void SetAlpha( Graphic target, float alpha = 0 ){
			target.color = Animations.ColorAlpha(target.color, alpha);
		}

       	// Show
        public Tweener FadeIn( Transform target, float time=0.3f, Ease ease = Ease.OutQuint, float to=1, float from=0 ){

			// CanvasGroup is checked first here, while FadeOut checks Image first, so an object
			// with both fades its group in but its image out.
			if(target.GetComponent<CanvasGroup>()!=null) {
				return FadeIn(target.GetComponent<CanvasGroup>(), time, ease, to, from);
			}else if(target.GetComponent<Graphic>()!=null) {
				return FadeIn(target.GetComponent<Graphic>(), time, ease, to, from);
			}else{
				Debug.Log("Nothing to fade on '"+target.gameObject.name+"', please add a CanvasGroup or Image.");
				return null;
			}
        }
        public Tweener FadeIn( Graphic target, float time=0.3f, Ease ease = Ease.OutQuint, float to=1, float from=0 ){
			
			// A negative from skips both the reset and the kill, so the fade continues from the
			// current alpha; a value of 0 snaps to fully transparent first.
			if(from>=0) {
				SetAlpha(target, from);
				DOTween.Kill(target);
			}

			// Only this Graphic overload activates the object; the CanvasGroup overload leaves its
			// active state as it is.
			target.gameObject.SetActive(true);

			var tween = target.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
        }
		public Tweener FadeIn( CanvasGroup target, float time=0.3f, Ease ease = Ease.OutQuint, float to=1, float from=0 ){

			if(from>=0) {
				target.alpha = from;
				DOTween.Kill(target);
			}

			var tween = target.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}
		// Show with image
		public Tweener FadeTo( Image target, float to=1, float time=0.3f, Ease ease = Ease.OutQuint ){
			var tween = target.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}
		public Tweener FadeFromTo( Image target, float from=0, float to=1, float time=0.3f, Ease ease = Ease.OutQuint ){
			
			DOTween.Kill(target);
			// RGB is kept and only alpha is replaced, so from 0 makes the image fully transparent
			// before fading to the target alpha.
			var fadeFrom = new Color(target.color.r, target.color.g, target.color.b, from);
			target.color = fadeFrom;

			var tween = target.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}

		// Hide
		public Tweener FadeOut( Transform target, float time=0.3f, Ease ease = Ease.InQuint, float to=0 ){
			if(target.GetComponent<Image>()!=null) {
				return FadeOut(target.GetComponent<Image>(), time, ease, to);
			}else if(target.GetComponent<CanvasGroup>()!=null) {
				return FadeOut(target.GetComponent<CanvasGroup>(), time, ease, to);
			}else{
				Debug.Log("Nothing to fade on '"+target.gameObject.name+"', please add a CanvasGroup or Image.");
				return null;
			}
		}
		public Tweener FadeOut( Image image, float time=0.3f, Ease ease = Ease.InQuint, float to=0 ){
			DOTween.Kill(image);
			var tween = image.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}
		public Tweener FadeOut( CanvasGroup group, float time=0.3f, Ease ease = Ease.InQuint, float to=0 ){
			DOTween.Kill(group);
			var tween = group.DOFade(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}

    }
}
