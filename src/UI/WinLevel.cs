/*
 * Shows the level result screen. Start reads gameData.result to pick the title term and build the
 * reward, then runs an unscaled-time sequence: the header pops in, the counters slide and count,
 * the stars animate, and then the reward appears, followed by either the open-pack or the continue
 * button and finally the rays. Continue walks a chain of optional steps: outro, double-pack popup,
 * then rating. Each step that opens a scene returns true and arranges for Continue to run again
 * later, and each step clears its own flag so it runs only once. When no step remains, Hide resets
 * time scale and changes to the hub.
 */
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;
using I2.Loc;
using App;
using Sound;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
	public class WinLevel : BasePopupScene {
		public const string SCENE = "WinLevel";

		// Inspector reference

		[Header("Components")]
		public RectTransform header;
		public MainResources mainResources;
		public Image crownImage;
		public Localize title;
		public ResourceCounter resources, lives;
		public WinStars stars;
		public GameObject starsHolder;
		public WinReward winReward;
		public CanvasGroup rays;
		public CanvasGroup continueButton;
		public CanvasGroup openPackButton;

		[Header("Audio")]
		public AudioClip winMusic;
		public AudioClip failMusic;

		[Header("Other")]
		public Level finalLevel;
		public Level firstLevel;
		public Level trainingLevel;

		[Inject(false)] Sound.GameSound gameSound;
		[Inject(false)] PackManager packManager;
		[Inject(false)] TapjoyPlacements tapjoyPlacements;
		[Inject(false)] TapjoyIntegration tapjoyIntegration;
		[Inject(false)] OnlineConfigManager onlineConfigManager;

		WinReward.Reward reward;
		bool hasOpenedPack;
		bool watchOutro;
		bool showDoublePack = true;
		bool showRating = true;

		//////////

		protected override void Awake () {
			base.Awake();
			
			// Counters and both buttons start hidden and unclickable; Start reveals the counters
			// and SetButton enables one button.
			lives.GetComponent<CanvasGroup>().alpha = 0;
			resources.GetComponent<CanvasGroup>().alpha = 0;
			mainResources.GetComponent<CanvasGroup>().alpha = 0;

			continueButton.alpha = 0;
			continueButton.interactable = false;
			continueButton.blocksRaycasts = false;
			openPackButton.alpha = 0;
			openPackButton.interactable = false;
			openPackButton.blocksRaycasts = false;
		}

		protected override void Start () {
			base.Start();

			// Check outro availability
			if (gameData.level == finalLevel && finalLevel.difficulties[0].state.pastStars <= 0) {
				watchOutro = true;
			}

			// Last result data
			GameResult result = gameData.result;

			////

			// Update title
			reward = null;
			// A mission level gives its mission reward only on a win, while a normal level gives
			// result.pack whether or not it was won.
			if (result.mission != null) {
				title.SetTerm(result.won ? "win_win_mission" : "win_fail_mission");
				if (result.won) {
					reward = new WinReward.Reward(result.missionReward);
				} else {
					reward = null;
				}
			} else {
				title.SetTerm(result.won ? "win_win" : "win_fail");
				if (result.pack != null) {
					reward = new WinReward.Reward(result.pack);
				} else {
					reward = null;
				}
				if (result.openNow) {
					winReward.SetPackSlotsFull();
				}
			}
			// openNow is copied onto the reward because OpenPack and the button choice read it
			// from there.
			if (reward != null) {
				reward.openNow = result.openNow;
				if (reward.openNow) {
					winReward.SetInstantOpen();
				}
			}
			winReward.Init(reward);

			// Update stars visibility
			if (starsHolder != null) {
				starsHolder.SetActive(result.won);
			}

			// Update animations
			if (rays != null) {
				rays.alpha = 0;
			}

			// Animate
			Sequence sequence = DOTween.Sequence();
			sequence.SetUpdate(true);

			if (crownImage != null) {
				crownImage.gameObject.SetActive(result.won);
			}

			// Header
			sequence.Append(Animations.pop.PopFadeIn(header, 0.8f, 0.8f, 1f, ease:Ease.OutBack));
			// From() makes the header travel from y -350 to its current anchored position.
			sequence.Insert(0.6f, header.DOAnchorPosY(-350, 1.5f, false).From().SetEase(Ease.InOutQuint).SetUpdate(true));
			sequence.InsertCallback(1.3f, () => {
				Animations.slide.SlideIn(lives.GetComponent<RectTransform>(), new Vector2(0, -100), 0.9f);
				Animations.slide.SlideIn(resources.GetComponent<RectTransform>(), new Vector2(0, -100), 1.2f);
				lives.AnimateTo(result.livesLeft, 1, Ease.OutSine).SetDelay(0.2f);
				resources.AnimateTo(result.killCount, 1, Ease.OutSine).SetDelay(0.4f);
			});

			// Stars
			stars.total = result.stars;
			// For example, if GetTotalTime returns 2, starsTime is 2*0.65+1.5 = 2.8, so the reward
			// and buttons appear at 3.3s and the rays at 4.3s.
			float starsTime = stars.GetTotalTime() * 0.65f + 1.5f;
			sequence.InsertCallback(1.8f, stars.Animate);

			// Reward
			sequence.InsertCallback(starsTime+0.5f, winReward.Animate);

			// Buttons
			sequence.InsertCallback(starsTime+0.5f, () => {
				// The open-pack button is shown only when the reward opens now and has a pack;
				// otherwise continue is shown.
				if (reward != null && reward.openNow && reward.pack != null) {
					SetButton(openPackButton);
				} else {
					SetButton(continueButton);
				}
			});
			
			// Effects
			sequence.InsertCallback(starsTime+1.5f, () => {
				if (rays != null) {
					rays.transform.SetParent(background.transform);
					FadeRays(true);
				}
			});
			
			sequence.Play();
			
			// Audio
			gameSound.PlayMusic(result.won ? this.winMusic : this.failMusic);

			// Engagements
			if (gameData.level == firstLevel) {
				tapjoyIntegration.CompleteEngagementFirstLevel();
			}

			// Preload RV placements
			tapjoyPlacements.Preload(TapjoyPlacementType.LevelWinFreePack);
		}

		void FadeRays(bool state) {
			if (rays == null) {
				return;
			}
			rays.DOFade(state ? 1 : 0, 1.25f);
		}

		void HideWinReward() {
			FadeRays(false);
			winReward.Hide();
		}

		/// <summary>
		/// Enables and fades in the given button and disables and fades out whichever of the two
		/// others it is not.
		/// </summary>
		void SetButton(CanvasGroup button) {
			button.interactable = true;
			button.blocksRaycasts = true;
			button.DOFade(1, 1).SetEase(Ease.InOutQuint).SetUpdate(true);
			if (openPackButton != button) {
				openPackButton.interactable = false;
				openPackButton.blocksRaycasts = false;
				openPackButton.DOFade(0, 1).SetEase(Ease.InOutQuint).SetUpdate(true);
			}
			if (continueButton != button) {
				continueButton.interactable = false;
				continueButton.blocksRaycasts = false;
				continueButton.DOFade(0, 1).SetEase(Ease.InOutQuint).SetUpdate(true);
			}
		}

		protected override void OnShow () {
			base.OnShow();
			if (gameData.result.won) {
				tapjoyPlacements.Preload(TapjoyPlacementType.LevelCompletedInterstitial);
			}
		}

		// Button : Open pack
		public void OpenPack () {
			// hasOpenedPack stops a second tap from giving the pack twice.
			if (reward.openNow && reward.pack != null && !hasOpenedPack) {

				// Lock resources
				if (mainResources != null) {
					mainResources.LockAll(true);
				}

				// Give pack
				PackItem packItem = packManager.GiveAndOpen(reward.pack, 1, gameData.result.missionReward);
				hasOpenedPack = true;

				// Open pack
				scenes.Push(PackPopup.SCENE, sceneResult => {
					mainResources.GetComponent<CanvasGroup>().DOFade(1, 1);
					PackPopup controller = sceneResult.controller as PackPopup;
					controller.SetPack(packItem, winReward.packImage, false);
					winReward.HideReward();
					controller.visibility.onHideComplete += HideWinReward;
					SetButton(continueButton);
				});
			}
		}

		// Button : Continue
		public void Continue () {
			// Disabling the button first makes Escape ignore further presses while a chained step
			// is running.
			continueButton.interactable = false;

			if (ShowOutro()) {
				return;
			}
			if (ShowDoublePack()) {
				return;
			}
			
			if (ShowRating()) {
				return;
			}
			
			Hide();
		}

		public override void Escape () {
			if (continueButton.interactable) {
				Continue();
			}
		}

		private bool ShowOutro() {
			if (!watchOutro) {
				return false;
			}
			StoryPlayer.Show(scenes, StoryType.OUTRO, () => {
				// The flag is cleared before re-entering Continue so the next pass moves on to the
				// double-pack step.
				watchOutro = false;
				Continue();
			});
			return true;
		}

		private bool ShowRating() {
			if (!gameData.result.won || !showRating) {
				return false;
			}
			// The flag is cleared before the call, so the rating step is not attempted again when
			// Continue re-enters.
			showRating = false;
			return onlineConfigManager.ShowRatingPopup(scenes, Continue);
		}

		private bool ShowDoublePack() {
			// Only a won level with a pack reward qualifies, and only once per screen.
			if (!showDoublePack || !gameData.result.won || reward == null || reward.pack == null) {
				return false;
			}

			// Check that it's not the training level
			if (gameData.level == trainingLevel) {
				return false;
			}
			
			showDoublePack = false;
			scenes.Push(WinDoublePackPopup.SCENE, sceneResult => {
				WinDoublePackPopup popup = sceneResult.controller as WinDoublePackPopup;
				popup.packIcon.sprite = reward.pack.icon;
				popup.onVideoWatched.AddListener(() => {
					// Once the video is watched, Continue is detached from the popup's hide so
					// that DoublePack decides when to continue.
					popup.visibility.onHide -= Continue;
					DoublePack(popup);
				});
				popup.visibility.onHide += Continue;
			});
			return true;
		}

		void DoublePack(WinDoublePackPopup popup) {

			// Listeners
			Delay.DelayCallTo(popup.Close, 3f, transform);

			// Give pack
			Pack addPack = Instantiate(reward.pack);
			addPack.fillerFactor = 0.5f;
			PackItem packItem = packManager.GiveAndOpen(addPack, 1);

			// Open pack
			scenes.Push(PackPopup.SCENE, packScene => {
				mainResources.GetComponent<CanvasGroup>().DOFade(1, 1);
				PackPopup controller = packScene.controller as PackPopup;
				controller.SetPack(packItem, popup.packIcon, false);
				controller.visibility.onHideComplete += () => {
					// Continue resumes 1s after the pack popup finishes hiding.
					Delay.DelayCallTo(Continue, 1f, transform);
				};
			});
		}

		void Hide () {
			if (visibility != null) {
				visibility.Hide();
			}
			// Time scale is reset to 1 before the change to Hub, which goes through the Loading
			// scene.
			Time.timeScale = 1;
			scenes.Change(Hub.SCENE, null, Loading.SCENE);
		}

		protected override void OnHideComplete () {
			base.OnHideComplete();
		}
	}
}
