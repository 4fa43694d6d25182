/*
 * Tweens a UI element's uniform scale with DOTween, ignoring Time.timeScale; the Image overload
 * forwards to the RectTransform on the same object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace UI 
{
	public class ScaleAnimations 
	{
		public ScaleAnimations() { }
		
		public Tweener ScaleTo( Image target, float to, float time=0.3f, Ease ease = Ease.OutQuint ){
			return ScaleTo(target.GetComponent<RectTransform>(), to, time, ease);
		}
		public Tweener ScaleTo( RectTransform target, float to, float time=0.3f, Ease ease = Ease.OutQuint ){
			
			var tween = target.DOScale(to, time).SetEase(ease);
			return tween.SetUpdate(true);
		}
		
	}
}
