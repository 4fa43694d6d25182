/*
 * Tweens a ScrollRect's vertical normalized position so that a target item ends up centred, and
 * stops the tween as soon as the user starts dragging. isActive is true only while a tween started
 * by ScrollTo runs; Stop kills the tween and clears the flag.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    // Animated vertical scroll of a ScrollRect to one of its items
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollAnimator : MonoBehaviour, IBeginDragHandler
    {
        [NonSerialized]
        public UnityEvent onUserScroll = new UnityEvent();

        [NonSerialized]
        public bool isActive;

        protected ScrollRect scrollRect;
        Tweener tween;

        protected virtual void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Stop();
            onUserScroll.Invoke();
        }

        /// <summary>
        /// The end position is computed once, when the tween starts, and does not follow later
        /// layout changes.
        /// </summary>
        public Tweener ScrollTo(RectTransform target, float time = 0.6f, Ease ease = Ease.InOutQuint)
        {
            Stop();
            isActive = true;
            tween = DOTween.To(() => scrollRect.verticalNormalizedPosition, x => scrollRect.verticalNormalizedPosition = x, GetPosition(target), time)
                .SetEase(ease)
                .OnComplete(() => isActive = false);
            return tween;
        }

        protected void Stop()
        {
            if (tween != null)
            {
                tween.Kill();
            }
            tween = null;
            isActive = false;
        }

        // Normalized position that brings the target to the centre of the view (1 = top)
        protected float GetPosition(RectTransform target)
        {
            var view = GetComponent<RectTransform>();
            float scrollable = scrollRect.content.rect.height - view.rect.height;
            if (scrollable <= 0)
            {
                return 1;
            }
            float offset = -view.InverseTransformPoint(target.position).y;
            // Example: content 1000 high and a view 400 high leave 600 scrollable; a target 150
            // below the view's pivot gives an offset of 150, so from position 1 the result is 1 -
            // 150/600 = 0.75.
            return Mathf.Clamp(scrollRect.verticalNormalizedPosition - offset / scrollable, 0, 1);
        }
    }
}
