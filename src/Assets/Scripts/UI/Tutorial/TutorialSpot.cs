/*
 * Shows a tutorial highlight that fades in over a target and follows it every frame. The target is
 * either a UI transform used as-is or a world object projected to screen space through the main
 * camera. Show and Hide keep the visible and hiding flags, and these decide whether a later Show
 * glides from the current spot with a move tween or pops in from double size. All tweens run on
 * unscaled time, so they keep playing while the game is paused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

	/// <summary>
	/// The CanvasGroup fades the whole spot; Awake sets it to alpha 0 and deactivates the object,
	/// so nothing shows until Show.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class TutorialSpot : MonoBehaviour
	{
		public Image darkCenter;

		private CanvasGroup group;

		private Transform target;
		/// <summary>
		/// When true, GetPosition converts the target's world position to screen space with the
		/// main camera.
		/// </summary>
		private bool worldTarget;
		private bool isVisible;
		private bool isHiding;

		/// <summary>
		/// Non-null while a move is running or is being finished by the lerp in
		/// UpdatePositionTween; positionTweenTarget is the point the tween was aimed at.
		/// </summary>
		private Tweener positionTween;
		private Vector3 positionTweenTarget;

		private float endAlpha = 0.5f;
		private float baseScale = 2.4f;
		private Ease ease = Ease.InOutQuad;
		private float spotEaseTime = 0.8f;

		void Awake()
		{
			group = GetComponent<CanvasGroup>();
			group.alpha = 0;
			gameObject.SetActive(false);
		}

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (target != null && isVisible)
			{
				UpdatePosition();
			}
		}

		void UpdatePosition()
		{
			if (positionTween != null)
			{
				UpdatePositionTween();
			}
			else
			{
				transform.position = GetPosition();
			}
		}

		Vector3 GetPosition()
		{
			if (worldTarget)
			{
				return Camera.main.WorldToScreenPoint(target.position);
			}
			else
			{
				return target.transform.position;
			}
		}

		#region API

		public Tweener ScaleTo(float scale, float time = 0.5f)
		{
			return transform.DOScale(baseScale * scale, time)
				.SetEase(Ease.OutBack)
				.SetUpdate(true);
		}

		public Tweener Show(Transform target, float scale = 1f, float moveTime = 0.8f, bool worldTarget = false)
		{
			group.DOKill();
			this.target = target;
			this.worldTarget = worldTarget;

			Tweener fadeTween = group.DOFade(endAlpha, spotEaseTime)
				.SetEase(ease)
				.SetUpdate(true);

			// If the spot is already shown or still fading out, it moves from where it is, and the
			// returned tween is the move instead of the fade. Otherwise it snaps onto the target
			// at double base scale (4.8), and ScaleTo shrinks it to baseScale * scale, e.g. 2.4
			// for scale 1.
			if (isVisible || isHiding)
			{
				fadeTween = TweenPosition(GetPosition(), moveTime);
			}
			else
			{
				ClearPositionTween();
				float bigScale = baseScale * 2f;
				transform.localScale = new Vector3(bigScale, bigScale, bigScale);
				UpdatePosition();
			}

			ScaleTo(scale);

			gameObject.SetActive(true);
			isVisible = true;
			isHiding = false;

			return fadeTween;
		}

		public Tweener Hide()
		{
			isVisible = false;

			// A second Hide during the fade-out returns null, and the running fade keeps its
			// OnHideComplete.
			if (isHiding)
			{
				return null;
			}

			isHiding = true;
			ClearPositionTween();
			group.DOKill();
			return group.DOFade(0, 0.6f)
				.SetEase(Ease.InQuint)
				.OnComplete(OnHideComplete)
				.SetUpdate(true);
		}

		void OnHideComplete()
		{
			isHiding = false;
			gameObject.SetActive(false);
		}

		public Tweener TweenPosition(Vector3 to, float time)
		{
			ClearPositionTween();
			this.positionTweenTarget = to;
			this.positionTween = transform.DOMove(positionTweenTarget, time)
				.SetEase(Ease.InOutBack)
				.OnComplete(() =>
				{
					this.positionTween = null;
				})
				.SetUpdate(true);
			return positionTween;
		}

		/// <summary>
		/// While the move tween plays, any drift of the target pauses it. After that the spot eases
		/// toward the live target at a factor of unscaledDeltaTime * 15 (about 0.25 of the gap per
		/// frame at 60 fps), and the tween is dropped once within 3 units.
		/// </summary>
		void UpdatePositionTween()
		{
			Vector3 targetPosition = GetPosition();

			if (positionTween.IsPlaying())
			{
				if (targetPosition != positionTweenTarget)
				{
					positionTween.Pause();
				}
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, targetPosition, Time.unscaledDeltaTime * 15f);
				float distance = Vector3.Distance(transform.position, targetPosition);
				if (distance < 3)
				{
					ClearPositionTween();
				}
			}
		}

		void ClearPositionTween()
		{
			// DOKill on the transform also stops any scale tween started by ScaleTo.
			transform.DOKill();
			positionTween = null;
		}

		public void DarkenCenter(bool instant = false)
		{
			if (darkCenter == null)
			{
				return;
			}

			darkCenter.DOKill();
			if (instant)
			{
				// A zero-duration fade is used so the DOKill above still governs the image's
				// tweens.
				darkCenter.DOFade(1, 0f).SetUpdate(true);
			}
			else
			{
				darkCenter.DOFade(1, spotEaseTime).SetUpdate(true);
			}
		}

		public void ClearCenter()
		{
			if (darkCenter == null)
			{
				return;
			}

			darkCenter.DOKill();
			darkCenter.DOFade(0, spotEaseTime).SetUpdate(true);
		}

		#endregion
	}

}
