/*
 * Scale-based show and hide tweens on unscaled time; the pop-fade variants pair a scale tween with
 * a fade from Animations.fade, and PopSwap pops one transform out over the first half of time and
 * the other in over the second half.
 */
using DG.Tweening;
using UnityEngine;
namespace UI 
{
	public class PopAnimations 
	{
		public Tweener PopIn( Transform target, float time=0.3f, float scale=1, float from=0 ){
			target.localScale = Vector3.one * from;
			return target.DOScale(scale, time).SetEase(Ease.OutBack).SetUpdate(true);
		}
		public Tweener PopOut( Transform target, float time=0.3f, float scale=0, bool kill=false ){
			if(kill) target.DOKill();
			return target.DOScale(scale, time).SetEase(Ease.InBack).SetUpdate(true);
		}
		public Tweener PopDown( RectTransform target, float percent=10, float time=0.3f ){
			var scale = target.localScale.x;
			// Shrinks by percent of the current x scale, then springs back: scale 1 with percent
			// 10 starts at 0.9.
			target.localScale = Vector3.one * scale * (1 - percent / 100f);
			return target.DOScale(scale, time).SetEase(Ease.OutBack).SetUpdate(true);
		}
		public Tweener PopFadeIn( Transform target, float time=0.3f, float scale=0.9f, float to=1, Ease ease = Ease.OutBack, float alpha=1 ){
			// A negative to keeps the current x scale as the end size. Here scale is the start
			// size: PopIn gets to as its end and scale as its from.
			if(to < 0) to = target.localScale.x;
			Animations.fade.FadeIn(target, time, Ease.OutQuint, alpha, 0);
			return PopIn(target, time, to, scale).SetEase(ease);
		}
		public Tweener PopFadeOut( Transform target, float time=0.3f, float scale=0.9f, Ease ease = Ease.InQuint, float alpha=0 ){
			Animations.fade.FadeOut(target, time, ease, alpha);
			return PopOut(target, time, scale, true).SetEase(ease);
		}
		public Tweener PopSwap( Transform show, Transform hide, float time=0.3f, float scale=1, Ease ease = Ease.OutQuint ){
			PopOut(hide, time * 0.5f, 0, true).OnComplete(()=> hide.gameObject.SetActive(false));
			show.DOKill();
			show.gameObject.SetActive(true);
			return PopIn(show, time * 0.5f, scale, 0).SetEase(ease).SetDelay(time * 0.5f);
		}
	}
}
