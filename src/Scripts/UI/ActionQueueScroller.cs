/*
 * From Awake it listens to its queue's onItemStart and scrolls to each target that is a
 * RectTransform; other targets, and null, are ignored.
 */
using UnityEngine;

namespace UI
{
    // Scrolls to the item of each action its queue starts
    public class ActionQueueScroller : ScrollAnimator
    {
        public ActionQueue queue;

        protected override void Awake()
        {
            base.Awake();
            if (queue != null)
            {
                queue.onItemStart.AddListener(OnItemStart);
            }
        }

        void OnItemStart(Transform target)
        {
            var rectTransform = target as RectTransform;
            if (rectTransform != null)
            {
                ScrollTo(rectTransform);
            }
        }

        /// <summary>
        /// Jumps instead of animating: Stop is called first, then verticalNormalizedPosition is set
        /// directly.
        /// </summary>
        public void FastScrollTo(RectTransform target)
        {
            Stop();
            scrollRect.verticalNormalizedPosition = GetPosition(target);
        }
    }
}
