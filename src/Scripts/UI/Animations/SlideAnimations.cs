/*
 * Slides a RectTransform in from an offset or out to an offset, relative to its current anchored
 * position, using the shared move helper and optionally fading through the shared fade helper. All
 * returned tweens ignore Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
namespace UI 
{
	public class SlideAnimations 
	{
		public SlideAnimations() { }
		
		public Tweener SlideInBack( RectTransform target, Vector2 startOffset, float delay=0, float toAlpha = 1 ){
			return SlideIn(target, startOffset, 0.5f, Ease.OutBack, delay, toAlpha).SetUpdate(true);
		}
		public Tweener SlideInSmooth( RectTransform target, Vector2 startOffset, float delay=0, float toAlpha = 1 ){
			return SlideIn(target, startOffset, 1f, Ease.OutQuint, delay, toAlpha).SetUpdate(true);
		}
		public Tweener SlideIn( RectTransform target, Vector2 startOffset, float time = 0.7f, Ease ease = Ease.OutQuint, float delay=0, float toAlpha = 1 ){

			// Earlier tweens on the RectTransform are killed so a repeated slide does not fight a
			// running one.
			DOTween.Kill(target);

			if(toAlpha > 0){
				Animations.fade.FadeIn(target, time, Ease.OutQuint, toAlpha, 0 ).SetDelay(delay);
			}
			
			// Moves from current position plus offset back to the current position; for example,
			// offset (0,-100) rises 100 units into place.
			var tween = Animations.move.MoveFromTo(target, target.anchoredPosition+startOffset, target.anchoredPosition, time, ease).SetDelay(delay);
			return tween.SetUpdate(true);
		}
		
		public Tweener SlideOut( RectTransform target, Vector2 endOffset, float time = 0.7f, Ease ease = Ease.InQuint, float delay=0, float toAlpha = 0 ) {
			
			DOTween.Kill(target);
			// A toAlpha of 0 still fades out; only a negative value skips the fade. InBack is
			// swapped for InQuint on the fade, so alpha gets no back-ease overshoot.
			if(toAlpha >= 0){
				Animations
					.fade.FadeOut(target, time, ease==Ease.InBack ? Ease.InQuint : ease, toAlpha);
			}
			
			// The move lasts half the time and, when fading, starts a third of the time later:
			// with time 0.7 it runs from 0.231 s to about 0.581 s after delay.
			var tween = Animations
				.move.MoveFromTo(target, target.anchoredPosition, target.anchoredPosition+endOffset, time*0.5f, ease)
				.SetDelay(delay + (toAlpha>=0 ? time*0.33f : 0) );
			
			return tween.SetUpdate(true);
		}
		
	}
}
