/*
 * Plays the opening animation of a pack popup: a copy of the tapped pack image flies to the
 * centre, is cut by a filling slash image, then splits into two masked halves before splats and
 * background effects appear. Animate builds one DOTween sequence on unscaled time. Its callbacks
 * fire the fly-in, the background reveal, Slice and Complete at fixed offsets, and Slice chains
 * into Split through a delayed call. The parent PackPopup is found in Awake and used by every
 * step, and its hide event restores the original pack. The isDestroyed flag stops late delayed
 * steps from touching destroyed objects.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;

namespace UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	public class PackPopupIntro : MonoBehaviour
	{
		public Image                    slice;
		public RawImage                 vfxImage;
		public GameObject               bgVfxInstance;
		public RectTransform            center;
		public RectTransform            maskLeft;
		public RectTransform            maskRight;
		public Rays                     rays;
		[Header("Events")]
		public UnityEvent               onComplete  = new UnityEvent();

		private Sequence                sequence;
		private App.Pack                pack;
		private Image                   packRef;
		private float                   packRefScale;
		private Image                   packClone;
		private Image                   packLeft;
		private Image                   packRight;
		private PackPopup               popup;
		private bool					isDestroyed   = false;

		/// <summary>
		/// Expects a PackPopup among the parents. Splats start at zero scale and the slash and VFX
		/// images start fully transparent, so Complete and Slice can reveal them later.
		/// </summary>
		private void Awake()
		{
			this.popup			= base.GetComponentInParent<PackPopup>();
			this.popup.visibility.onHide += this.OnPopupHide;

			// These get animated after the intro
			this.popup.splats.transform.localScale	= Vector3.zero;

			Animations.fade.SetAlpha(this.slice, 0f);
			Animations.fade.SetAlpha(this.vfxImage, 0f);

			this.bgVfxInstance.SetActive(false);
		}

		/// <summary>
		/// While the intro runs, neither the close button nor an overlay click can dismiss the
		/// popup, and nothing in this class turns them back on.
		/// </summary>
		private void Start()
		{
			// Hack: hide close button during intro 
			this.popup.window.closeButton.gameObject.SetActive(false);
			this.popup.overlayClickHides 	= false;
		}

		/// <summary>
		/// Sets the flag read by Slice and Split, whose delayed calls can still arrive, then kills
		/// the intro sequence without completing it, so its remaining callbacks do not run.
		/// </summary>
		private void OnDestroy()
		{
			isDestroyed = true;
			sequence.Kill(false);
		}

		/// <summary>
		/// Fades the pack in the list back to full opacity and clears the reference, so a second
		/// hide event does nothing.
		/// </summary>
		private void OnPopupHide()
		{
			// Fade the original pack back in
			if(packRef != null)
			{
				packRef.DOFade(1f, 2f).SetEase(Ease.OutQuint);
			}
			packRef = null;
		}

		/// <summary>
		/// Clones packImage into the centre container at the same world position. When fadePack is
		/// set, the clone starts at a fifth of the original scale and the original is dimmed;
		/// otherwise the original is deactivated.
		/// </summary>
		public void Animate(App.Pack pack, Image packImage, bool fadePack)
		{
			this.pack = pack;

			packRef 						= packImage;
			packRefScale					= packImage.transform.localScale.x;
			packClone						= GameObject.Instantiate(packImage.gameObject).GetComponent<Image>();
			packClone.transform.SetParent(center, true);
			packClone.transform.position 	= packRef.transform.position;
			packClone.transform.localScale 	= fadePack ? packRef.transform.localScale * 0.2f : packRef.transform.localScale;
			packClone.gameObject.AddComponent<ColorTweaks>();
			packClone.sprite				= this.pack.icon;

			// Moves the slash image to the end of its parent's children so it renders after its
			// siblings.
			slice.transform.SetAsLastSibling();

			float moveTime = 0.9f;

			sequence = DOTween.Sequence();
			// Runs on unscaled time, so the intro plays even while Time.timeScale is zero.
			sequence.SetUpdate(true);
			// Timeline with moveTime 0.9: fly-in at 0 s, background reveal at 0.45 s, slice at 1.1
			// s and Complete at 2.0 s.
			sequence.InsertCallback(0f, delegate()
			{
				// MoveAndRotateTo brings the clone to the centre's world position. When it starts,
				// a parallel anchoredPosition tween lasting 0.2 s longer pins the clone to the
				// container's anchor, and its completion snaps the position exactly to zero.
				Animations.move.MoveAndRotateTo(packClone.transform, center.transform.position, moveTime, Ease.InOutBack).OnStart(delegate()
				{
					// Position pack clone correctly
					packClone.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, moveTime + 0.2f).SetEase(Ease.InOutBack).OnComplete(delegate()
					{
						packClone.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
					});
				});

				// First scale the pack a bit up and then back down for a little pop.
				float scale = this.popup.fromShop ? packRefScale * 3f : packRefScale * 2f;
				// Example: with packRefScale 1 and the popup opened from the shop, scale is 3, so
				// the clone grows to 1.5 over 0.27 s and then to 3 over 0.63 s, together filling
				// moveTime.
				packClone.transform.DOScale(scale * 0.5f, moveTime * 0.3f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(delegate()
				{
					packClone.transform.DOScale(scale, moveTime * 0.7f).SetEase(Ease.InOutQuint).SetUpdate(true);
				});

				// Fade the pack clone in
				packClone.SetAlpha(0f);
				packClone.DOFade(1f, 0.4f).SetEase(Ease.OutQuint);
			});
			// Slice the pack clone
			sequence.InsertCallback(moveTime + 0.2f, delegate()
			{
				Slice();
			});
			// ShowComplete tells the popup's visibility that it is fully shown once AnimateIn
			// finishes. The centre container then bobs 10 units down and back every 2 s without
			// end; that tween is not part of the sequence.
			sequence.InsertCallback(moveTime * 0.5f, delegate()
			{
				// Animate in the popup container BG and close button
				this.popup.background.AnimateIn(this.popup.container, 0.3f, 2f).OnComplete(delegate()
				{
					// Popup is now visible
					this.popup.visibility.ShowComplete();
				});

				// Bouncing container
				this.center.DOAnchorPosY(this.center.anchoredPosition.y - 10f, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			});
			sequence.InsertCallback(moveTime + 1.1f, delegate()
			{
				Complete();
			});

			// Fade the original pack in the ScrollView or hide it if we're coming from the Shop
			if(fadePack)
			{
				// Half opacity over 1.5 s; OnPopupHide later fades it back to 1.
				packRef.DOFade(0.5f, 1.5f).SetEase(Ease.OutQuint);
			}
			else
			{
				packRef.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The slash fills from 0 to 1 over 0.5 s while the window and clone flash after a 0.3 s
		/// delay. The fill origin then flips so it empties from the other end as the image fades,
		/// and Split runs 0.4 s later.
		/// </summary>
		private void Slice()
		{
			// Destroyed by someone who still stormed through and clicked the close button
			if(isDestroyed == true)
			{
				return;
			}

			float sliceFlashTime	= 0.55f;
			float sliceFlashDelay	= 0.3f;
			this.popup.window.Flash(sliceFlashTime).SetDelay(sliceFlashDelay);
			ColorAnimations.DoFlash(this.packClone.GetComponent<ColorTweaks>(), sliceFlashTime * 1.8f).SetDelay(sliceFlashDelay);
			Animations.fade.FadeIn(this.slice, 0.3f, Ease.OutQuint, 1f, 0f);

			float sliceTime		= 0.5f;
			this.slice.fillAmount	= 0f;
			this.slice.DOFillAmount(1f, sliceTime).SetEase(Ease.InQuint).OnComplete(delegate()
			{
				this.slice.fillOrigin = 1;
				this.slice.DOFillAmount(0f, sliceTime).SetEase(Ease.OutQuint);
				this.slice.DOFade(0f, 1f).SetEase(Ease.InOutQuint);

				// Trigger split
				Animations.DelayCallTo(this.Split, 0.4f, this.transform);
			});
		}

		/// <summary>
		/// Two copies of the clone go into the left and right masks, so each shows one half. Over
		/// 0.7 s the masks drift 200 units apart, move 30 units vertically in opposite directions
		/// and rotate 30 degrees each way. The copies fade out over 0.525 s after a 0.175 s delay.
		/// The clone itself is destroyed at the end, so packClone no longer refers to a live
		/// object.
		/// </summary>
		private void Split()
		{
			// Destroyed by someone who stormed through and clicked the close button
			if(isDestroyed == true)
			{
				return;
			}
			Image tImage					= this.packClone;

			this.packLeft 					= GameObject.Instantiate(tImage.gameObject).GetComponent<Image>();
			this.packLeft.transform.SetParent(this.maskLeft, true);
			this.packLeft.transform.position = tImage.transform.position;
			this.packLeft.transform.localScale = tImage.transform.localScale;
			this.packLeft.GetComponent<ColorTweaks>().enabled    = false;

			this.packRight 				= GameObject.Instantiate(tImage.gameObject).GetComponent<Image>();
			this.packRight.GetComponent<ColorTweaks>().enabled    = false;
			this.packRight.transform.SetParent(this.maskRight, true);
			this.packRight.transform.position = tImage.transform.position;
			this.packRight.transform.localScale = tImage.transform.localScale;
			this.packRight.GetComponent<ColorTweaks>().enabled    = false;

			float time	= 0.7f;
			this.maskLeft.DOAnchorPosX(this.maskLeft.anchoredPosition.x - 200f, time).SetEase(Ease.InOutSine);
			this.maskLeft.DOAnchorPosY(this.maskLeft.anchoredPosition.y + 30f, time).SetEase(Ease.OutQuint);
			this.maskLeft.DOLocalRotate(this.maskLeft.localRotation.eulerAngles + new Vector3(0f, 0f, 30f), time).SetEase(Ease.InQuint);

			this.maskRight.DOAnchorPosX(this.maskRight.anchoredPosition.x + 200f, time).SetEase(Ease.InOutSine);
			this.maskRight.DOAnchorPosY(this.maskRight.anchoredPosition.y - 30f, time).SetEase(Ease.OutQuint);
			this.maskRight.DOLocalRotate(this.maskRight.localRotation.eulerAngles + new Vector3(0f, 0f, -30f), time).SetEase(Ease.InQuint);

			this.packLeft.DOFade(0f, time * 0.75f).SetEase(Ease.InOutQuint).SetDelay(time * 0.25f);
			this.packRight.DOFade(0f, time * 0.75f).SetEase(Ease.InOutQuint).SetDelay(time * 0.25f);

			this.rays.Show(2f, 2f);

			Destroy(tImage.gameObject);
		}

		/// <summary>
		/// Reveals the splats and background VFX, notifies onComplete listeners and deactivates the
		/// intro object 2.2 s later. It also kills the tweens driven by DOTweenAnimation components
		/// under the rays.
		/// </summary>
		private void Complete()
		{
			Animations.pop.PopFadeIn(this.popup.splats.transform, 0.28f, 0.8f, 1f, Ease.OutBack, 1f);

			this.bgVfxInstance.SetActive(true);
			this.vfxImage.DOFade(1f, 1f).SetEase(Ease.OutQuint);

			this.onComplete.Invoke();

			// Hide after intro
			Animations.DelayCallTo(() => { this.gameObject.SetActive(false); }, 2.2f, this.transform);

			DOTweenAnimation[] anims    = this.rays.gameObject.GetComponentsInChildren<DOTweenAnimation>();
			foreach(DOTweenAnimation anim in anims)
			{
				anim.DOKill();
			}
		}
	}
}
