/*
 * Animates a pack reward callout. The pack icon pops in at a source transform and flies to its
 * layout position while two localized lines slide in. It then flies off to a side exit or to the
 * hub's packs button and destroys itself. Spawn instantiates the prefab under a container, which
 * defaults to the source's parent, stores the direction and calls Init. Init sets the texts and
 * starting alphas and saves the icon's layout position before moving the icon to the source.
 * Animate places timed callbacks on one DOTween sequence; when the final move completes, Complete
 * fires onComplete and destroys the object.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LorvaTor;

namespace UI {
	public class PackCallout : MonoBehaviour {

		[Header("Text")]
		public Localize 	p1;
		public Localize 	p2;
		public Image 		gradient;
		[Header("Pack")]
		public Image		packImage;
		public RectTransform exitLeft;
		public RectTransform exitRight;
		[Header("Other")]
		public Image		blackFade;
		
		private Sequence	sequence;
		private Vector3		packPosition;
		/// <summary>
		/// Its sign picks the exit: a negative value uses exitLeft, and any other value uses
		/// exitRight. It also sets the tilt direction in RotateForMovement.
		/// </summary>
		private int			direction = 1;
		private HubMenuButton hubButton = null;

		public UnityEvent onComplete = new UnityEvent();


		public static PackCallout Spawn (App.Pack pack, int amount, int direction, Transform from, PackCallout prefab, Transform container = null) {
			if (container == null) {
				container = from.parent;
			}
			var callout = GameObject.Instantiate(prefab.gameObject).GetComponent<PackCallout>();
			callout.transform.SetParent(container, false);
			callout.transform.position = container.position;
			callout.direction = direction;

			callout.Init(pack, amount, from);
			return callout;
		}

		public void Init (App.Pack pack, int amount, Transform from) {

			this.p1.SetTerm("achievement_get");
			// The Text is read after SetTerm and formatted with amount, so the term's text is
			// expected to contain a {0} placeholder.
			this.p1.GetComponent<Text>().text = string.Format(this.p1.GetComponent<Text>().text, amount);
			this.p1.GetComponent<CanvasGroup>().alpha = 0;

			this.p2.SetTerm("pack_" + pack.id + "_pack");
			this.p2.GetComponent<CanvasGroup>().alpha = 0;
			
			this.packImage.sprite = pack.icon;
			// The icon's prefab layout position is saved here before the icon is moved to from;
			// the intro flight returns it to this position.
			this.packPosition = packImage.transform.position;
			this.packImage.transform.position = from.position;
			Animations.fade.SetAlpha(this.packImage, 0);
			Animations.fade.SetAlpha(this.gradient, 0);

			this.Animate();
		}

		private void Animate () {
			// The timeline in seconds is: pop-in at 0, flight and dimming at 0.5, texts at 1.0,
			// exit at 2.7. The exit move lasts 1 s, so the callout ends at about 3.7 s.
			var introTime = 0.5f;
			var firstAnim = 1.2f;
			var secondAnim = 1f;
			var waitTime = 2.7f;
			this.sequence = DOTween.Sequence();

			sequence.InsertCallback(0, () => {
				Animations.pop.PopFadeIn(this.packImage.transform, introTime, 0, 0.4f, Ease.OutBack);
			});

			sequence.InsertCallback(introTime, () => {
				this.blackFade.DOFade(0.5f, introTime);
				// The X move takes 1.5 s against 1.2 s for Y, which curves the path. When Y
				// finishes, the icon bobs 10 units down and back every 2 s with no end.
				this.packImage.rectTransform.DOMoveX(this.packPosition.x, firstAnim + 0.3f).SetEase(Ease.InOutBack);
				this.packImage.rectTransform.DOMoveY(this.packPosition.y, firstAnim).SetEase(Ease.InOutBack).OnComplete(
					() => {
						this.packImage.rectTransform.DOAnchorPosY(this.packImage.rectTransform.anchoredPosition.y - 10, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
					}
				);
				this.packImage.rectTransform.DOScale(Vector3.one, firstAnim + 0.35f).SetEase(Ease.InOutBack);
				this.RotateForMovement(firstAnim * 0.8f, 1);
			});

			sequence.InsertCallback(introTime + 0.5f, () => {
				Animations.slide.SlideIn(this.p1.GetComponent<RectTransform>(), new Vector2(0, 20), firstAnim, Ease.OutQuint);
				Animations.slide.SlideIn(this.p2.GetComponent<RectTransform>(), new Vector2(0, -20), firstAnim, Ease.OutQuint);
				Animations.fade.FadeIn(this.gradient, firstAnim * 2, Ease.InOutQuint, 0.6f);
			});

			sequence.InsertCallback(waitTime, () => {
				Animations.slide.SlideOut(this.p1.GetComponent<RectTransform>(), new Vector2(0, 20), secondAnim * 0.75f, Ease.InQuint, 0, 0).SetEase(Ease.InBack);
				Animations.slide.SlideOut(this.p2.GetComponent<RectTransform>(), new Vector2(0, -20), secondAnim * 0.75f, Ease.InQuint, 0, 0).SetEase(Ease.InBack);
				Animations.fade.FadeOut(this.gradient, secondAnim * 0.75f, Ease.InOutQuint, 0);

				Transform direction = this.direction < 0 ? this.exitLeft : this.exitRight;

				if (Hub.main != null) {
					// When a hub exists, its packs menu button replaces the side exit as the
					// target, and Complete later bloops that button's icon.
					this.hubButton = Hub.main.menu.GetByIndex(Packs.SECTION_INDEX);
					direction = this.hubButton.icon.transform;
				}

				this.packImage.rectTransform.DOScale(0.25f, secondAnim).SetEase(Ease.InOutSine);
				this.packImage.rectTransform.DOMove(direction.position, secondAnim).SetEase(Ease.InBack).OnComplete(Complete);
				this.blackFade.DOFade(0, secondAnim);
				this.RotateForMovement(secondAnim, this.direction);
			});
		}

		private void Complete () {
			if (this.hubButton != null) {
				Animations.feedback.Bloop(this.hubButton.icon.transform, 0.25f, 1.1f, 1, true);
			}
			this.onComplete.Invoke();
			Destroy(this.gameObject);
		}

		/// <summary>
		/// The icon tilts to -20 degrees times direction in half the time, then rotates back to
		/// zero in the other half. For example, the intro passes 0.96 s with direction 1, so the
		/// icon reaches -20 degrees at 0.48 s and returns by 0.96 s.
		/// </summary>
		private Tweener RotateForMovement (float time, int direction) {
			return this.packImage.transform.DOLocalRotate(new Vector3(0, 0, 20 * -direction), time * 0.5f, RotateMode.Fast).SetEase(Ease.InOutQuint).OnComplete(() => {
				this.packImage.transform.DOLocalRotate(Vector3.zero, time * 0.5f, RotateMode.Fast).SetEase(Ease.InOutQuint);
			});
		}

	}
}
