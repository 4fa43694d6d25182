/*
 * Shows a last-chance popup that offers the player extra lives, either by watching a rewarded
 * placement or by paying a price in hard currency, or lets them cancel. Start preloads the
 * placement, fills the price and lives counters and runs an unscaled-time sequence that slides in
 * the sidekick and then both action buttons, disabling the buy button when the wallet cannot cover
 * the price. Buy, OnAdComplete and Cancel (through Complete) share the complete flag, so only the
 * first choice that reaches it takes effect. Each path records its outcome in positive and then
 * hides the popup. OnHideComplete then hands the popup to onComplete so the caller can read
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;

using I2.Loc;
using DG.Tweening;

using Sound;
using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {

	public class WinChancePopup : BasePopupScene {

		// Constants
		public const string SCENE = "WinChancePopup";
		/// <summary>
		/// Each value is sent to analytics to report which option the player picked.
		/// </summary>
		public enum LastChanceChoice {
			Ad,
			Buy,
			Cancel
		};

		// Exposed variables
		[Header("Win Chance Popup")]
		public int bonusLives = 5;
		/// <summary>
		/// This currency is used both for the affordability check in Start and for the debit in
		/// Buy.
		/// </summary>
		App.Store.Currency currency = App.Store.Currency.hard;
		public int price = 150;

		// Components
		[Header("Components")]
		public MainResources resources;
		public Localize title;
		public RectTransform sidekick;
		public RectTransform action1;
		public RectTransform action2;
		public ResourceCounter priceCounter;
		public BaseCounter livesCounter;

		[Header("Other")]
		public ConnectionCallout connectionCalloutPrefab;
		public Action<WinChancePopup> onComplete;
		public Transform popFrom;

		/// <summary>
		/// Ends up true when the debit succeeds or the video was watched, and false on cancel or an
		/// unwatched video.
		/// </summary>
		[HideInInspector] public bool positive = false;		// Result

		// Inject
		[Inject(false)] Sound.GameSound gameSound;
		[Inject(false)] GameAnalytics analytics;
		[Inject(false)] Wallet wallet;
		[Inject(false)] Gameplay gameplay;
		[Inject(false)] TapjoyPlacements tapjoyPlacements;

		// Internal
		protected bool complete = false;
		protected bool placementLaunched = false;


		// Use this for initialization
		protected override void Awake () {
			base.Awake();
			
			positive = false;
			// These start transparent so the SlideIn calls in Start reveal them.
			sidekick.GetComponent<CanvasGroup>().alpha = 0;
			action1.GetComponent<CanvasGroup>().alpha = 0;
			action2.GetComponent<CanvasGroup>().alpha = 0;
		}
		
		protected override void Start () {
			base.Start();

			// The placement is preloaded as soon as the popup starts, ahead of any
			// StartExtendPlayPlacement call.
			RequestExtendPlayPlacement();
			
			// Setup values
			priceCounter.value = price;
			livesCounter.SetText("+" + bonusLives);

			Sequence sequence = DOTween.Sequence();
			// The sequence runs on unscaled time, so it still plays while Time.timeScale is 0.
			sequence.SetUpdate(true);
			sequence.InsertCallback(0.2f, () => {
				Animations.slide.SlideIn(sidekick, new Vector2(-50, 0), 0.9f);
			});
			sequence.InsertCallback(0.7f, () => {
				float delay = 2f;

				// Check button availability
				if (!wallet.HasEnough(price, currency)) {
					// Disable button
					action2.GetComponent<Button>().interactable = false;
					action2.GetComponentInChildren<SineFloater>().enabled = false;
					ResourceCounter resourceCounter = action2.GetComponentInChildren<ResourceCounter>();
					if (resourceCounter != null) {
						resourceCounter.counter.color = Color.red;
						resourceCounter.icon.color = new Color(1f,1f,1f,0.75f);
					}
				}
	
				// Show buttons
				Animations.slide.SlideIn(action1, new Vector2(0, -50), 0.9f);
				Animations.slide.SlideIn(action2, new Vector2(0, -50), 1.2f, Ease.OutQuint, 0, delay);
			});
		
			sequence.Play();
		}


		// Public methods

		public void RequestExtendPlayPlacement() {
			tapjoyPlacements.Preload(TapjoyPlacementType.LevelLoseExtendPlay);
		}

		// Start playing/loading tapjoy placement
		public void StartExtendPlayPlacement() {
			analytics.LastChanceChoice(LastChanceChoice.Ad);
			// The success callback routes to OnAdComplete(true) and the failure callback to
			// OnAdComplete(false).
			tapjoyPlacements.Show(TapjoyPlacementType.LevelLoseExtendPlay, () => OnAdComplete(true), () => OnAdComplete(false), true);
		}

		// Buy inside app
		public void Buy() {
			// Analytics is logged before the completion guard, so a tap after completion is still
			// reported.
			analytics.LastChanceChoice(LastChanceChoice.Buy);
			if (complete) {
				return;
			}
			complete = true;

			// Give reward
			gameplay.LastChance(bonusLives, popFrom);

			// Debit
			Delay.DelayCallTo(() => {
				positive = wallet.Debit(price, currency, new Wallet.UpdateReason("level_last_chance"));
				visibility.Hide();
			}, 0.4f, transform);
		}

		// RV complete
		protected void OnAdComplete (bool watched) {
			if (complete) {
				return;
			}
			complete = true;
			Debug.Log("WinChancePopup :: OnAdComplete");

			// Give reward
			if (watched) {
				// An unwatched video grants nothing but still hides the popup, with positive left
				// false.
				gameplay.LastChance(bonusLives, popFrom);
			}

			Delay.DelayCallTo(() => {
				positive = watched;
				visibility.Hide();
			}, 0.4f, transform);
		}
		
		// Cancel
		public void Cancel () {
			analytics.LastChanceChoice(LastChanceChoice.Cancel);
			if (complete) {
				return;
			}
			positive = false;
			Complete();
		}
		
		/// <summary>
		/// Closing counts as a cancel and is logged as one.
		/// </summary>
		public override void Close () {
			Cancel();
		}

		protected void Complete () {
			if (complete) {
				return;
			}
			complete = true;
			visibility.Hide();
		}
		
		protected override void OnHideComplete () {
			if (onComplete != null) {
				onComplete(this);
			}
			base.OnHideComplete();
		}

	}
}
