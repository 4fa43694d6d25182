/*
 * Fades and scales a rays graphic in and out through its CanvasGroup, returning the fade tween so
 * callers can chain it. Awake records the visible alpha and x scale as targets, since the object
 * may start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Rays : MonoBehaviour 
    {
        public bool startsHidden = true;

        float alpha;
        float scale;
		CanvasGroup group;

        private void Awake()
        {
            group = GetComponent<CanvasGroup>();

            alpha = group.alpha;
            // Scale is restored uniformly from x only.
            scale = transform.localScale.x;
			if(startsHidden)
			{
				group.alpha = 0;
				gameObject.SetActive(false);
			}
        }

        public Tweener Show(float time = 2f, float scaleTime = 2f)
        {
            gameObject.SetActive(true);
            // A scaleTime of zero or less keeps the current scale and only fades.
            if (scaleTime > 0) transform.localScale = Vector3.zero;

			// The fade waits 0.2 seconds; the scale tween starts in OnStart, after that delay.
			return group.DOFade(alpha, time).SetEase(Ease.OutQuint).SetDelay(0.2f).OnStart(delegate
            {
                if (scaleTime > 0) transform.DOScale(scale, scaleTime).SetEase(Ease.OutQuint);
            });
        }

        public Tweener Hide(float time = 2f, float scaleTime = 2f)
        {
            return group.DOFade(0, time).SetEase(Ease.InQuint).SetDelay(0.2f).OnStart(delegate
            {
				if (scaleTime > 0) transform.DOScale(0, scaleTime).SetEase(Ease.InQuint);
            }).OnComplete(delegate
			{
				// Deactivated only after the fade ends, so Show has to reactivate it.
				gameObject.SetActive(false);
			});
        }
        
    }
}
