/*
 * Short shake and scale tweens for UI feedback, all on unscaled time so they still play while the
 * game is paused.
 */
using DG.Tweening;
using UnityEngine;
namespace UI 
{
	public class FeedbackAnimations 
	{
		public Tweener Error( Transform target ){
			// Running tweens are completed first so the shake starts from their end position; four
			// 0.08 s yoyo loops then go 10 units right and back twice, 0.32 s in all.
			target.DOKill(true);
			return target.DOLocalMoveX(target.localPosition.x + 10, 0.08f).SetEase(Ease.InOutSine).SetLoops(4, LoopType.Yoyo).SetUpdate(true);
		}
		public Tweener Bloop( Transform target, float time=0.25f, float scale=1.1f, float to=1, bool kill=false ){
			if(kill) target.DOKill();
			target.localScale = Vector3.one * to;
			return target.DOScale(scale, time * 0.5f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
		}
		public Tweener PopScale( Transform target, float time, float scale, TweenCallback onComplete=null, float to=1, bool kill=false ){
			if(kill) target.DOKill();
			target.localScale = Vector3.one * scale;
			var tween = target.DOScale(to, time).SetEase(Ease.OutBack).SetUpdate(true);
			if(onComplete != null) tween.OnComplete(onComplete);
			return tween;
		}
	}
}
