/*
 * Variant of SineFloater whose scale and position loops follow inspector curves and restart from
 * the start value each cycle instead of playing back and forth.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
	public class CustomFloater : SineFloater{

		[Header("Curves")]
		public AnimationCurve scaleCurve;
		public AnimationCurve positionCurve;

		public override void Animate() {
			var scale = transform.localScale.x;
			var target = GetComponent<RectTransform>();

			if(this.scale) {
				tweens.Add( target.DOScale( scale*scaleFrom, scaleTime ).SetEase( scaleCurve ).SetLoops(-1, LoopType.Restart).SetUpdate(true).SetDelay(delay) );
			}
			if(position) {
				// Position loops get up to half a second of extra random delay on top of delay.
				tweens.Add( target.DOAnchorPos( target.anchoredPosition + positionOffset, time ).SetEase( positionCurve ).SetLoops(-1, LoopType.Restart).SetUpdate(true).SetDelay( delay + Random.value * 0.5f ) );
			}
		}

	
	}
}
