/*
 * A single tooltip panel that animates itself in and out: a pop on its transform, a slide and fade
 * on the background, a fade on the content or text, and an optional directional pointer. It places
 * itself either at a given world position or next to another RectTransform, shifting away from
 * screen edges. The isVisible and isHiding flags keep Show and Hide from starting twice. When
 * hidden it either destroys itself or only deactivates, as destroyOnHide says.
 */
using LorvaTor;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace UI
{
	public class Tooltip : MonoBehaviour 
	{
		[Header("Components")]
		public Image background;
		public Localize description;
		public Localize title;
		public Text text;
		public CanvasGroup content;

		[Header("Events")]
		public UnityEvent onHideComplete = new UnityEvent();

		/// <summary>
		/// Indexed by Direction minus one, so right maps to 0 and up to 3.
		/// </summary>
		[Tooltip("0-Right, 1-Down, 2-Left, 3-Up")]
		public Image[] pointers;
        public enum Direction { none, right, down, left, up}

		[NonSerialized]
		public bool destroyOnHide = true;

		RectTransform rectTansform;
        Image currentPointer;
        Direction currentDirection;
		bool isHiding;
		bool isVisible;
		float backgroundAlpha;

		void Awake () 
		{
			rectTansform = GetComponent<RectTransform>();
			// The background's starting alpha becomes the fade-in target in Show, because Show
			// sets the background alpha to zero.
			backgroundAlpha = background.color.a;
			
			// Starts inactive; Show activates it.
			gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			background.rectTransform.ClearAnchor();
		}

		public void SetPosition (Vector3 position, Vector2 anchorOffset)
		{
			transform.position = position;

			// The anchor offset is added after the world position is set, so it shifts relative to
			// that point.
			if (anchorOffset.magnitude != 0) rectTansform.anchoredPosition += anchorOffset;
		}

		/// <summary>
		/// Places the tooltip on the target, then pushes it inward when the target is near an edge.
		/// </summary>
		public void SetPositionFrom (RectTransform from, Vector2 maxAnchorOffset, bool offsetFromSize = true)
		{
			transform.position = from.position;

			Vector2 anchorOffset = Vector2.zero;
			Vector2 normalizedViewportPos = from.ViewportPosition();
			float offsetX = offsetFromSize ? rectTansform.rect.width * 0.5f : 0,
				  offsetY = offsetFromSize ? rectTansform.rect.height * 0.5f : 0;

			// Viewport thresholds of 0.7 and 0.2 pick the push direction per axis. For example, a
			// target at x 0.8 with a 200-wide tooltip, maxAnchorOffset.x 30 and offsetFromSize on
			// moves it left by 30 + 100 = 130.
			if (normalizedViewportPos.y > 0.7) anchorOffset -= new Vector2(0, maxAnchorOffset.y + offsetY);
			if (normalizedViewportPos.y < 0.2) anchorOffset += new Vector2(0, maxAnchorOffset.y + offsetY);
			if (normalizedViewportPos.x > 0.7) anchorOffset -= new Vector2(maxAnchorOffset.x + offsetX, 0);
			if (normalizedViewportPos.x < 0.2) anchorOffset += new Vector2(maxAnchorOffset.x + offsetX, 0);

			rectTansform.anchoredPosition += anchorOffset;
		}
		
		
		public void Show ()
		{
			Show(0.8f);
		}

		public void Show (Tooltip.Direction pointerDirection, float time = 0.8f)
		{
			SetPointer(pointerDirection);
			Show(time);
		}

		public void Show (float time)
		{
			// Repeat calls while visible are ignored; a Show during a Hide clears isHiding, and
			// the Hide's pop-out completion still runs HideComplete.
			if (isVisible) return;
			isVisible = true;
			isHiding = false;

			gameObject.SetActive(true);
			
			// Sub-timings scale with the total: with 0.8 seconds, the content fades over 0.36 and
			// the pointer and pop over 0.24.
			float contentTime = time * 0.45f;
			float pointerTime = time * 0.3f;

			Animations.pop.PopIn(transform, pointerTime, 1f, 0.9f);

			background.rectTransform.ResetAnchor();
			background.SetAlpha(0);

			// Slide offset defaults to 10 units down for none and down; the switch default only
			// catches left, since the other values are excluded above.
			Vector2 offset = Vector2.down * 10;
            if (currentDirection != Direction.none && currentDirection != Direction.down)
            {
                switch (currentDirection)
                {
                    default: offset = Vector2.left * 10; break;
                    case Direction.up: offset = Vector2.up * 10; break;
                    case Direction.right: offset = Vector2.right * 10; break;
                }
            }
			Animations.slide.SlideIn(background.rectTransform, offset, time, Ease.OutQuint, 0, backgroundAlpha);
		    
			if (content != null)
			{
				content.alpha = 0;
				content.DOKill();
				// SetUpdate(true) runs the fade on DOTween's independent update, ignoring
				// Time.timeScale.
				content.DOFade(1, contentTime).SetEase(Ease.InOutSine).SetUpdate(true);
			}
			else
			{
				// Without a CanvasGroup, only the Text is faded.
				text.SetAlpha(0);
				text.DOKill();
				text.DOFade(1, contentTime).SetEase(Ease.InOutSine).SetUpdate(true);
			}

            if (currentPointer != null)
            {
                currentPointer.DOKill();
                currentPointer.SetAlpha(0);
                currentPointer.DOFade(1, pointerTime).SetUpdate(true);
            }
		}

		/// <summary>
		/// Skips the animations and runs the end-of-hide steps at once, without checking the
		/// visibility flags.
		/// </summary>
		public  void FastHide()
		{
			HideComplete();
		}

		public void Hide (UnityAction onCompleteCallback = null, float time = 0.4f)
		{
			// Hide does nothing unless the tooltip is visible and not already hiding.
			if (!isVisible || isHiding) return;
			isVisible = false;
			isHiding = true;
			
			// With the default 0.4 seconds, content fades over 0.12 and the background and pointer
			// over 0.16.
			var contentTime = time * 0.3f;
			var pointerTime = time * 0.4f;
			
			var transformAnimator = Animations.pop.PopOut(transform, pointerTime, time, true).SetEase(Ease.InQuint);
			// Completion of the pop-out is what finally deactivates or destroys the object and
			// calls the callback.
			transformAnimator.OnComplete(delegate {  HideComplete(onCompleteCallback); });

			if (content != null)
			{
				content.DOKill();
				content.DOFade(0, contentTime).SetUpdate(true);
			}
			else
			{
				text.DOKill();
				text.DOFade(0, contentTime).SetUpdate(true);
			}
			
			background.DOKill();
			background.DOFade(0, pointerTime).SetEase(Ease.InSine);
			
			if (currentPointer != null)
            {
                currentPointer.DOKill();
                currentPointer.DOFade(0, pointerTime).SetUpdate(true);
            }
		}

		private void HideComplete(UnityAction onCompleteCallback = null)
		{
			isVisible = false;
			isHiding = false;

			// The event and the callback both fire before the object may be destroyed.
			onHideComplete.Invoke();
			if (onCompleteCallback != null) onCompleteCallback.Invoke();
			
			// Stray scale tweens are killed and the scale is reset, so a reused tooltip pops in
			// from a normal scale.
			transform.DOKill();
			transform.localScale = Vector3.one;

			if (destroyOnHide) Destroy(gameObject);
			else gameObject.SetActive(false);
		}

		public void SetDescription (string term)
		{
			if (description != null) description.SetTerm(term);
		}

		public void SetTitle (string term)
		{
			if (title != null) title.SetTerm(term);
		}

		void SetPointer (Tooltip.Direction pointerDirection)
		{
			// None keeps the previous pointer and direction unchanged.
			if (pointerDirection == Direction.none) return;

            currentDirection = pointerDirection;
			for (int i = 0; i < pointers.Length; i++)
			{
				// Enables only the pointer whose index matches the direction minus one; it stays
				// null if no element matches.
				if (i == (int)pointerDirection - 1)
				{
					currentPointer = pointers[i];
                    currentPointer.gameObject.SetActive(true);
				}
				else
				{
                    pointers[i].gameObject.SetActive(false);
				}
			}
		}

	}
}
