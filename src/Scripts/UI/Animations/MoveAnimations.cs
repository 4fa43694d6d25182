/*
 * Position tweens on unscaled time; MoveFromTo snaps to the start before tweening, and
 * MoveAndRotateTo runs a world-space move and a rotation to zero side by side, returning only the
 * move.
 */
using DG.Tweening;
using UnityEngine;
namespace UI 
{
	public class MoveAnimations 
	{
		public Tweener MoveTo( RectTransform target, Vector2 to, float time=0.3f, Ease ease = Ease.OutQuint ){
			return target.DOAnchorPos(to, time).SetEase(ease).SetUpdate(true);
		}
		public Tweener MoveFromTo( RectTransform target, Vector2 from, Vector2 to, float time=0.3f, Ease ease = Ease.OutQuint ){
			target.anchoredPosition = from;
			return MoveTo(target, to, time, ease);
		}
		public Tweener MoveAndRotateTo( Transform target, Vector3 to, float time=0.3f, Ease ease = Ease.OutQuint ){
			target.DORotate(Vector3.zero, time).SetEase(ease).SetUpdate(true);
			return target.DOMove(to, time).SetEase(ease).SetUpdate(true);
		}
	}
}
