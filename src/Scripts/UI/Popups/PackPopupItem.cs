/*
 * Shows one reward inside a pack popup: either a unit with progress toward its next group or a
 * resource amount. A Set overload fills the title, counter and icon, then Animate pops the item in
 * and slides the title, the counter and, for units, the progress bar in on a staggered DOTween
 * sequence. When the bar starts at or crosses a full group, ProgressBarNoticeAnim flashes it,
 * shows a single floating text and plays a sound throttled by Audio. Hide fades the item out once,
 * raising onHide at the start and onComplete at the end. GameSound and Workshop are filled in
 * Start by the injector.
 */
using Sound;
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	public class PackPopupItem : MonoBehaviour
	{
		[Header("Layout")]
		public Image					image;
		public I2.Loc.Localize			title;
		public RectTransform			counterHolder;
		public Text						counter;
		public ProgressCounter			progress;
		public RectTransform			container;
		public Image					box;
		public ResourceGroupIcons		resourceIcons;

		[Header("Runtime")]
		public int						amount;
		public int						total;
		public int						current;
		public bool						isResource;
		public App.Store.Resource		resource;

		[Header("ProgressBarVfx")]
		public I2.Loc.Localize			newUpgradeText;
		public I2.Loc.Localize			newUnitText;
		public float					textFinalLocalY;
		public ColorTweaks 				progressBarColorTweak;
		public ColorTweaks 				progressBarBGColorTweak;
        public Image 					shine;
		public float					shineStartLocalX;
		public float					shineFinalLocalX;
        public Sprite 					specialProgressBar;

		[Header("Audio")]
		public AudioClip				clipNewUnit;
		public float					clipNewUnitDelay;
		public AudioClip				clipNewBonus;
		public float					clipNewBonusDelay;
		public float					clipNewBonusVolume		= 0.7f;

		[Header("Events")]
		public UnityEvent				onComplete				= new UnityEvent();
		public UnityEvent				onHide					= new UnityEvent();

		/// <summary>
		/// Limits each item to a single floating text callout, even when both the new-unit and
		/// new-upgrade notices fire.
		/// </summary>
		private bool					hasDisplayedAText		= false;
		/// <summary>
		/// Rich-text template; amount 5 shows as X5 with the number wrapped in a colour tag.
		/// </summary>
		private string					counterFormat			= "X<color=#8cf239>{0}</color>";
		private bool					isHiding;
		private App.UnitType			unit;
		/// <summary>
		/// DSP time and clip of the last sound actually played; Audio uses them to hold back
		/// overlapping callouts.
		/// </summary>
		private double					lastClipTime;
		private AudioClip			 	lastClip;
		private Sequence				sequence;
		private Sequence				upgradeSequence;

		[Inject(false)]
		private Sound.GameSound			gameSound;
        [Inject(false)]
		private App.Workshop			workshop;

		private void Awake()
		{
			// Callout prefabs stay hidden; TextCallout activates its own copies.
			if(this.newUpgradeText != null )
			{
				this.newUpgradeText.gameObject.SetActive(false);
			}
			if(this.newUnitText != null )
			{
				this.newUnitText.gameObject.SetActive(false);
			}
		}

		private void Start()
		{
			Injector.Inject(this);
		}

		/// <summary>
		/// Kills both sequences without completing them, so their callbacks do not run against a
		/// destroyed item.
		/// </summary>
		private void OnDestroy()
		{
			if(this.sequence != null)
			{
				this.sequence.Kill(false);
			}
			if(this.upgradeSequence != null)
			{
				this.upgradeSequence.Kill(false);
			}
			this.sequence	= null;
			this.upgradeSequence	= null;
		}

		/// <summary>
		/// The bar starts at the count before this pack, and Animate later moves it to current.
		/// Example: current 12, amount 5 and total 10 show 7/10 before the bar animates to 12.
		/// </summary>
		public void Set(App.UnitType unit, int amount, int current, int total)
		{
			this.unit						= unit;
			this.isResource					= false;
			this.SetTitle(App.Localization.GetUnit(unit));
			this.SetAmount(amount);

			this.total						= total;
			this.current					= current;
			this.progress.Set(current - amount, total);

			this.image.sprite				= unit.iconLarge;
			this.resourceIcons.gameObject.SetActive(false);
			this.Animate();
		}

		/// <summary>
		/// Resource rewards hide the unit image and the progress bar, so Animate skips every
		/// progress step.
		/// </summary>
		public void Set(App.Store.Resource resource, int amount)
		{
			this.isResource					= true;
			this.resource					= resource;
			this.SetTitle(App.Localization.GetRessourceLocale(resource, amount));
			this.SetAmount(amount);

			this.image.gameObject.SetActive(false);
			this.progress.gameObject.SetActive(false);

			this.resourceIcons.Set(resource, amount);
			this.Animate();
		}

		private void SetTitle(string locale)
		{
			this.title.SetTerm(locale);
		}

		private void SetAmount(int amount)
		{
			this.amount						= amount;
			this.counter.text				= string.Format(counterFormat, amount.ToString());
		}

		/// <summary>
		/// wasUnderTotal compares the pre-pack count with total. With current 12, amount 5 and
		/// total 10 it is true, since 7 &lt; 10. With current 15 and amount 5 it is false, since 10
		/// is not below 10, so the new-group notice plays at 0.5 s as the bar appears.
		/// </summary>
		private void Animate()
		{
			// was under total coins before this pack
			bool wasUnderTotal				= false;
			if(this.current - this.amount < this.total)
			{
				wasUnderTotal				= true;
			}

			Animations.pop.PopFadeIn(this.transform, 0.28f, 0.8f, 1f, Ease.OutBack, 1f);
			this.title.GetComponent<CanvasGroup>().alpha	= 0f;
			this.counterHolder.GetComponent<CanvasGroup>().alpha		= 0f;

			// Offsets: pop-in immediately, title at 0.3 s, counter at 0.4 s, progress bar at 0.5 s
			// and its fill at 1 s.
			this.sequence					= DOTween.Sequence();
			this.sequence.InsertCallback(0.3f, delegate()
			{
				Animations.slide.SlideIn(this.title.GetComponent<RectTransform>(), new Vector2(0f, 20f), 2f, Ease.OutQuint, 0f, 1f);
			});
			this.sequence.InsertCallback(0.4f, delegate()
			{
				Animations.slide.SlideIn(this.counterHolder, new Vector2(0f, 20f), 2f, Ease.OutQuint, 0f, 1f);
			});
			if(this.progress.gameObject.activeSelf)
			{
				this.progress.GetComponent<CanvasGroup>().alpha	= 0f;
				this.sequence.InsertCallback(0.5f, delegate()
				{
					// Celebrate starting new group
					if(wasUnderTotal == false)
					{
					    this.ProgressBarNoticeAnim(false);
					}
					Animations.slide.SlideIn(this.progress.GetComponent<RectTransform>(), new Vector2(0f, -20f), 2f, Ease.OutQuint, 0f, 1f);
				});
				this.sequence.InsertCallback(1f, delegate()
				{
					this.progress.AnimateTo(this.current, 1f, Ease.InOutQuint);

					// Celebrate new unit
					if(this.current - this.amount <= 0 && workshop.GetBonus(this.unit) < 1)
					{
					    this.ProgressBarNoticeAnim(true);
					}

					// If the popup animation ended before the slider it's time to fork off a new animation based on the new value of the slider
					// The new animation will start "celebrate starting new group" when we go over the threshold for the next group
					if(wasUnderTotal == true)
					{
						// When the bar began below a full group, the notice is deferred to
						// OnSliderUpdate, which watches the fill tween until the slider reaches 1.
						this.progress.sliderTween.OnUpdate(OnSliderUpdate);
					}
				});
			}
			this.sequence.Play();
		}

		/// <summary>
		/// Runs on each update of the slider tween. The first time the value reaches 1, it plays
		/// the notice and removes itself, so the notice fires once per fill.
		/// </summary>
		private void OnSliderUpdate()
		{
			if(this.progress.slider.value >= 1f)
			{
				this.ProgressBarNoticeAnim(false);
				this.progress.sliderTween.OnUpdate(null);
			}
		}

		//-----------------------------------------------
		// ProgressBarNoticeAnim
		//-----------------------------------------------
		public void ProgressBarNoticeAnim(bool newUnit = false)
		{
			// Scales the bar to 1.1 and brightens its colour tweaks over 0.1 s. At 0.1 s it shows
			// the callout, plays the sound, shrinks the bar back over 0.1 s, restores the colours
			// over 0.75 s and sweeps the shine across in 1 s. Each call assigns a new
			// upgradeSequence.
			upgradeSequence = DOTween.Sequence();

			if(this.progress != null)
			{
				float time		= 0.1f;
				float shrink    = 0.1f;
				float unShine   = 0.75f;
				float shineMove = 1f;

				// Pop bar up
				this.progress.transform.DOScale(1.1f, time).SetEase(Ease.InOutSine);
				if(progressBarColorTweak != null)
				{
                    ColorAnimations.DoAdd(progressBarColorTweak, 1f, time);
                }
				if(progressBarBGColorTweak != null)
				{
                    ColorAnimations.DoAdd(progressBarBGColorTweak, 1f, time);
                }

				// New unit/Bonus unlocked
				this.upgradeSequence.InsertCallback(time, delegate()
				{
					if (!newUnit)
					{
						this.TextCallout("packs_open_newUpgrade", this.newUpgradeText, this.transform,
						             progress.transform.localPosition, textFinalLocalY);

						this.Audio(clipNewBonus, clipNewBonusVolume, clipNewBonusDelay);
					}
					else
					{
						if (unit is App.TowerType)
						{
							this.TextCallout("packs_open_newTower", this.newUnitText, this.transform,
										 progress.transform.localPosition, textFinalLocalY);
						}
						else
						{
							this.TextCallout("packs_open_newHero", this.newUnitText, this.transform,
										 progress.transform.localPosition, textFinalLocalY);
						}

						this.Audio(clipNewUnit, 1f, clipNewUnitDelay);
					}

					// change bar progress odd colors
					if(specialProgressBar != null && progressBarColorTweak != null && !newUnit)
					{
						this.progressBarColorTweak.GetComponent<Image>().sprite = specialProgressBar;
					}

					// Restore bar size
					this.progress.transform.DOScale(1f, shrink).SetEase(Ease.InOutSine);

					// Restore bar color
					if(progressBarColorTweak != null)
					{
						ColorAnimations.DoAdd(progressBarColorTweak, 0f, unShine);
					}
					if(progressBarBGColorTweak != null)
					{
						ColorAnimations.DoAdd(progressBarBGColorTweak, 0f, unShine);
					}

					// Turn on Shine
					if(shine != null)
					{
						float shineFadeInTime = 0.1f;
						// DOKill stops a sweep still running from an earlier notice before the
						// shine resets to its start X.
						shine.transform.DOKill();
						shine.transform.localPosition = new Vector3(shineStartLocalX, shine.transform.localPosition.y, shine.transform.localPosition.z);
						shine.gameObject.SetActive(true);
						shine.color = new Color(255, 255, 255, 0);
						shine.DOFade(1f, shineFadeInTime);
						shine.DOFade(0f, shineMove - shineFadeInTime).SetDelay(shineFadeInTime);

						// Moving shine bar
						shine.transform.DOLocalMoveX(shineFinalLocalX, shineMove).OnComplete(delegate()
						{
							shine.gameObject.SetActive(false);
						});
					}
				});
			}
		}

		//-----------------------------------------------
		// Hide
		//-----------------------------------------------
		public void Hide()
		{
			// Repeated Hide calls are ignored, so onHide and onComplete each fire at most once per
			// item.
			if(this.isHiding == true)
			{
				return;
			}

			this.isHiding					= true;
			this.onHide.Invoke();

			Animations.pop.PopFadeOut(this.transform, 0.3f, 0.9f, Ease.InBack, 0f).OnComplete(OnHideComplete);
		}

		protected void OnHideComplete()
		{
			this.onComplete.Invoke();
		}


		/// <summary>
		/// Returns early when the prefab or parent is missing or a callout has already appeared.
		/// Otherwise a copy starts at offset and rises to localYDest over 4.1 s. It fades in over
		/// 0.6 s, starts fading out at 1.85 s, and is destroyed when that 1 s fade ends at 2.85 s.
		/// </summary>
		private void TextCallout(string term, I2.Loc.Localize prefab, Transform parent, Vector3 offset, float localYDest)
		{
			if(prefab == null || parent == null || this.hasDisplayedAText == true)
			{
				return;
			}

			float fadeIn		= 0.6f;
			float moveTime		= 2.5f;
			float fadeOutTime	= 1f;

			I2.Loc.Localize l							= GameObject.Instantiate(prefab.gameObject).GetComponent<I2.Loc.Localize>();
			Text t										= l.GetComponent<Text>();
			Transform trans								= l.transform;
			l.SetTerm(term);
			t.color										= new Color(255f, 255f, 255f, 0f);

			trans.SetParent(parent, false);
			trans.localPosition							= offset;

			l.gameObject.SetActive(true);

			trans.DOLocalMoveY(localYDest, moveTime + fadeIn + fadeOutTime).SetEase(Ease.OutQuart);

			t.DOFade(1f, fadeIn);
			t.DOFade(0f, fadeOutTime)
				.SetDelay(fadeIn + moveTime * 0.5f)
				.OnComplete(delegate()
				{
					GameObject.Destroy(l.gameObject);
				});

			hasDisplayedAText = true;
		}

		private void Audio(AudioClip clip, float volume = 1f, float delay = 0f)
		{
			if(this.gameSound == null || clip == null)
			{
				return;
			}

			// Wait for previous clip to start fading out
			if(lastClip != null && lastClipTime + lastClip.length * 0.35f > AudioSettings.dspTime)
			{
				return;
			}

			// With a delay, lastClip and lastClipTime update only when the clip actually plays, so
			// the throttle measures from real playback.
			if(delay > 0f)
			{
				LorvaTor.Delay.DelayCallTo(()=>
				{
					this.gameSound.PlayUI(clip, volume);
					lastClip		= clip;
					lastClipTime	= AudioSettings.dspTime;
				}, delay, this.transform);
			}
			else
			{
				this.gameSound.PlayUI(clip, volume);
				lastClip		= clip;
				lastClipTime	= AudioSettings.dspTime;
			}
		}
	}
}
