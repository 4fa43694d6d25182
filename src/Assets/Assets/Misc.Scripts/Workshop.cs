/*
 * Drives the workshop screen where towers and heroes are upgraded. WorkshopList waits for the
 * injected Workshop to finish loading, then builds one item per tower or hero and, on click,
 * pushes the WorkshopPopup scene and hands it the clicked unit. Each WorkshopListItem redraws
 * itself from Workshop.UpdateState whenever a bonus is upgraded or an item changes, switching
 * between locked, maxed, in-progress and ready looks. WorkshopPopup replays the unit's earned
 * bonuses on a hidden prefab copy, debits soft currency on upgrade and, if the debit fails, closes
 * and then opens a shop popup. WorkshopScene steps through upgradeable units on double tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace App {
	[Serializable] public class WorkshopState {
		[SerializeField] public Dictionary<string, int> items = new Dictionary<string, int>();
		[SerializeField] public Dictionary<string, int> bonuses = new Dictionary<string, int>();
	}

	[Serializable] public class BonusCost {
		public int items = 0;
		public int soft = 0;
	}
}

namespace UI {
	using UnityEngine.UI;
	using LorvaTor;
	using LorvaTor.Injection;
	using LorvaTor.UI;
	using App;
	using DG.Tweening;
	using Sound;

/***** List *****/
	public class WorkshopList : BaseList {
		public enum ListType { towers, heroes }
		
		[Header("Workshop Data")]
		public ListType type;

		[Header("Workshop")]
		public I2.Loc.Localize title;
		[Inject(false)] Workshop workshop;
		/// <summary>
		/// Keeps the clicked item between OnItemClick and the later OnPopupLoaded callback, since
		/// the scene push does not carry it.
		/// </summary>
		WorkshopListItem popupItem = null;

		protected override void Start () {
			base.Start();
			// When the workshop has not finished loading, Load is deferred to the onLoad event.
			if(workshop.isLoaded) {
				Load();
			} else {
				workshop.onLoad.AddListener(Load);
			}
		}

		/// <summary>
		/// itemPrefab is activated before AddItems, then destroyed and set to null afterwards, so
		/// Load can run only once per list.
		/// </summary>
		void Load() {
			itemPrefab.gameObject.SetActive(true);
			if(type == ListType.heroes) {
				LoadHeroes();
				title.SetTerm("heroes");
			} else {
				LoadTowers();
				title.SetTerm("towers");
			}
			DestroyObject(itemPrefab.gameObject);
			itemPrefab = null;
		}

		/// <summary>
		/// Each tower becomes one item with its id, localized name and large icon, and the UnitType
		/// itself as data, which GetItem compares by reference and OnPopupLoaded casts back.
		/// </summary>
		protected void LoadTowers() {
			List<BaseListItem.Data> items = new List<BaseListItem.Data>();
			int i = 0;
			foreach(var data in workshop.towers.list) {
				items.Add(
					new BaseListItem.Data(
						data.id, // id
						Localization.GetUnit(data), // text
						data.iconLarge, // image
						data // data
					)
				);
				i++;
			}
			AddItems(items);
		}

		/// <summary>
		/// Same as LoadTowers, but over workshop.heroes.
		/// </summary>
		protected void LoadHeroes() {
			List<BaseListItem.Data> items = new List<BaseListItem.Data>();
			int i = 0;
			foreach(var data in workshop.heroes.list) {
				items.Add(
					new BaseListItem.Data(
						data.id, // id
						Localization.GetUnit(data), // text
						data.iconLarge, // image
						data // data
					)
				);
				i++;
			}
			AddItems(items);
		}

		protected override void OnItemAction(BaseListItem item) {
			
		}

		protected override void OnItemClick(BaseListItem item) {
			popupItem = item as WorkshopListItem;
			scenes.Push("WorkshopPopup", OnPopupLoaded);
		}

		/// <summary>
		/// Runs once the popup scene is loaded; the stored item's data is cast back to UnitType and
		/// the item's transform is passed as the origin.
		/// </summary>
		protected void OnPopupLoaded(SceneResult result) {
			WorkshopPopup screen = result.controller as WorkshopPopup;
			screen.ShowUnit(popupItem.data.data as UnitType, popupItem.transform);
		}
 
		/// <summary>
		/// Scans the container's direct children, skipping any without a WorkshopListItem, and
		/// returns null when no child holds this unit.
		/// </summary>
		public WorkshopListItem GetItem(UnitType unitType) {
			for(var i = 0; i < container.childCount; i++) {
				var item = container.GetChild(i).GetComponent<WorkshopListItem>();
				if(item == null)
					continue;
				if(item.data.data == unitType)
					return item;
			}
			return null;
		}
	}

/***** List Item *****/
	[ExecuteInEditMode]
	public class WorkshopListItem : BaseListItem {
		[Inject(false)] Workshop workshop;
		[Inject(false)] Wallet wallet;

		[Header("Workshop list item components")]
		public Text level;
		public ProgressCounter progress;
		public GameObject star;
		public RectTransform arrow;
		public GameObject shine;
		public Image shineImg;
		public GameObject rays;
		public GameObject lockIcon;
		public GameObject CheckIcon;
		public Sprite maxStarSprite;
		public ColorTweaks colors;

		public I2.Loc.Localize label;

		Tweener alphaTween;

		/// <summary>
		/// Items without unit data skip injection and subscription, leaving workshop null, which is
		/// what OnDestroy checks before unsubscribing; Inject runs before UpdateData because it
		/// needs workshop.
		/// </summary>
		protected override void Start () {
			if(data.data == null) {
				return;
			}
			Injector.Inject(this);
			base.Start();
			UpdateData(null);
			workshop.onBonusUpgraded.AddListener(UpdateData);
			workshop.onItemUpdated.AddListener(UpdateData);
		}

		void OnDestroy() {
			if(workshop == null)
				return;
			workshop.onBonusUpgraded.RemoveListener(UpdateData);
			workshop.onItemUpdated.RemoveListener(UpdateData);
		}


		// UnitType is an optional param so that this can be passed as event
		// otherwise we will need a wrapper to subscribe and unsubscribe from the event
		void UpdateData(UnitType unit) {
			// The event's unit argument is ignored: every item refreshes from its own stored
			// UnitType on any bonus or item change.
			var type = data.data as UnitType;
			// update the state with the latest data
			var state = workshop.UpdateState(type);
			level.text = state.GetDisplayLevel();

			// Branch order matters: locked wins over maxed, and Notify(true) and the ready
			// animations are reached only when the unit is unlocked, not maxed and CanUpgrade is
			// true.
			if(state.IsLocked()) {
				SetLocked();
				Notify(false);
			} else if(state.max < 0){ // maxed out already
				SetMaxed();
				Notify(false);
			} else { // is still upgradeable
				SetUnlocked();
				star.SetActive(true);
				if(state.CanUpgrade()) { // bar is full
					Notify(true);
					SetBarFull();
				} else {
					Notify(false);
					KillTweens();
				}
				// The bar is set only in the upgradeable branch; the locked and maxed looks hide
				// it instead.
				progress.Set(state.count, state.max);
			}
		}

		/// <summary>
		/// Starts the looping ready animations; when a tween already runs on rays or shine it is
		/// rewound and replayed rather than stacking a second loop. The shine move is killed and
		/// recreated, while the fade is reused through alphaTween.
		/// </summary>
		void SetBarFull () {
			SetFooter(Status.READY);
			arrow.gameObject.SetActive(true);
			var floater = arrow.GetComponent<SineFloater>();
			floater.Rewind();
			floater.Play();
			rays.SetActive(true);
			// activate gleem icon
			if(!DOTween.IsTweening(rays.transform)) {
				// One full turn every 4 seconds with linear ease and endless loops (-1), so the
				// rays spin at a constant rate.
				rays.transform.DOLocalRotate(new Vector3(0, 0, -360), 4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
			} else {
				rays.transform.DORewind();
				rays.transform.DOPlay();
			}
			shine.SetActive(true);
			
			if(!DOTween.IsTweening(shine.transform)) {
				// The shine slides to local x 80 while its image fades to alpha 0, both over 1.6 s
				// after a 0.9 s delay, looping forever.
				shine.transform.DOLocalMoveX(80, 1.6f).SetEase(Ease.OutQuint).SetLoops(-1).SetDelay(0.9f);
				alphaTween = DOTween.ToAlpha(()=>shineImg.color, x=>shineImg.color = x, 0f, 1.6f).SetEase(Ease.OutExpo).SetLoops(-1).SetDelay(0.9f);
			} else {
				shine.transform.DORewind();
				shine.transform.DOKill();
				shine.transform.DOLocalMoveX(80, 1.6f).SetEase(Ease.OutQuint).SetLoops(-1).SetDelay(0.9f);
				alphaTween.Rewind();
				alphaTween.Play();
			}
		}

		/// <summary>
		/// Enabling colors applies the ColorTweaks effect to locked items; SetUnlocked disables it
		/// again.
		/// </summary>
		void SetLocked() {
			SetFooter(Status.NORMAL);
			star.SetActive(false);
			arrow.gameObject.SetActive(false);
			rays.SetActive(false);
			colors.enabled = true;
			progress.gameObject.SetActive(false);
			lockIcon.SetActive(true);
			label.gameObject.SetActive(true);
			label.SetTerm("requirement_pack");
		}

		void SetUnlocked() {
			SetFooter(Status.NORMAL);
			label.gameObject.SetActive(false);
			arrow.gameObject.SetActive(false);
			lockIcon.SetActive(false);
			colors.enabled = false;
			progress.gameObject.SetActive(true);
			// The star pops in with a bounce only when it was hidden, such as right after leaving
			// the locked look; later refreshes leave it alone.
			if(!star.activeSelf) {
				star.SetActive(true);
				star.transform.localScale = new Vector3(0,0);
				star.transform.DOScale(1, 0.4f).SetEase(Ease.OutBounce);
			}
		}

		/// <summary>
		/// None of the other Set methods restore the star sprite or hide CheckIcon.
		/// </summary>
		void SetMaxed() {
			SetFooter(Status.NORMAL);
			arrow.gameObject.SetActive(false);
			progress.gameObject.SetActive(false);
			rays.SetActive(false);
			KillTweens();
			star.GetComponent<Image>().sprite = maxStarSprite;
			lockIcon.SetActive(false);
			CheckIcon.SetActive(true);

			label.gameObject.GetComponent<Text>().color = ColorUtils.hexToColor("0x8cf239");
			label.SetTerm("workshop_maxed");
			label.gameObject.SetActive(true);
		}

		/// <summary>
		/// Rewinding before killing returns rays, shine and the shine's alpha to their start values
		/// before hiding; alphaTween is null until SetBarFull has run.
		/// </summary>
		void KillTweens() {
			arrow.gameObject.SetActive(false);
			rays.transform.DORewind();
			rays.transform.DOKill();
			rays.gameObject.SetActive(false);
			shine.transform.DORewind();
			shine.transform.DOKill();
			shine.gameObject.SetActive(false);
			if(alphaTween != null) {
				alphaTween.Rewind();
				alphaTween.Kill();
			}
		}
	}

/***** Popup *****/
	public class WorkshopPopup : BasePopupScene {
		public const string SCENE = "WorkshopPopup";

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void OnRuntimeInitialized() {
			if(SceneManager.GetActiveScene().name == SCENE) {
				SceneManager.LoadScene("Workshop", LoadSceneMode.Single);
			}
		}

		[Inject(false)] Workshop workshop;
		[Inject(false)] Wallet wallet;
		[Inject(false)] GameSound gameSound;

		[Header("Workshop")]
		public UnitType currentUnit;

		[Header("General Layout")]
		public ProgressCounter progress;
		public CanvasGroup upgrade;
		public Text upgradeValue;
		public Text nextUpgradeValue;
		public GameObject upgradeButton;
		public ColorTweaks bgShader;
		public GameObject lockHolder;
		public GameObject maxedHolder;

		[Header("Unit Layout")]
		public Image image;
		public HelpArea unitHelpArea;
		public I2.Loc.Localize title;
		public I2.Loc.Localize description;
		public StatsBox stats;
		public Text stars;

		[Header("Audio")]
		public AudioClip clipUpgrade;
		public float clipUpgradeDelay = 0.3f;

		[Header("UpgradeOverlay")]
		public UpgradeOverlay upgradeOverlay;

		/// <summary>
		/// Soft-currency price set by UpdateProgress; Upgrade does nothing while it is zero or
		/// below.
		/// </summary>
		int upgradeCost;
		/// <summary>
		/// Set when the debit fails, so OnHideComplete opens the shop popup after the close
		/// animation.
		/// </summary>
		bool notEnoughCash = false;
		static Action<SceneResult> vw;

		/// <summary>
		/// showOnStart is turned off after base.Awake so the popup stays hidden until ShowUnit
		/// fills it and calls visibility.Show.
		/// </summary>
		protected override void Awake() {
			currentUnit = null;
			background.SetColor(PopupBackground.BGColor.blue);
			base.Awake();
			visibility.showOnStart = false;
		}

		Transform unitInstance;


		protected override void Start () {
			base.Start();
		}

		/// <summary>
		/// Instantiates the unit prefab off screen and replays each earned bonus on it through
		/// UpgradeUnit, so the stats box reads the instance at its current level; for a bonus of 2,
		/// UpgradeBonus runs twice and the stars text shows 3.
		/// </summary>
		public void ShowUnit(UnitType data, Transform from = null) {
			currentUnit = data;
			image.sprite = data.iconLarge;
			unitInstance = Instantiate(currentUnit.prefab);
			unitInstance.SetParent(transform);
			unitInstance.position = new Vector3(-1000, -1000); // hide it away from sight
			var current = workshop.GetBonus(currentUnit);
			// disable this for upgrades
			if(currentUnit is HeroType)
				unitInstance.GetComponent<Hero>().enabled = false;
			string name = Localization.GetUnit(currentUnit);
			string desc = Localization.GetUnitDesc(currentUnit);
			title.SetTerm(name);
			description.SetTerm(desc);
			if(unitHelpArea != null) {
				unitHelpArea.title = name;
				unitHelpArea.description = desc;
			}
			if(stars != null) {
				stars.text = ""+(workshop.GetBonus(currentUnit)+1);
			}
			for(var i = 0; i < current; i++) {
				UpgradeUnit();
			}
			visibility.Show();
			stats.Show(unitInstance, data);
			UpdateProgress();
		}

		/// <summary>
		/// On a successful debit the next bonus is unlocked, the overlay plays, and the upgrade
		/// panel fades out and stops taking input until the overlay's callback reruns
		/// UpdateProgress; on failure the popup closes and then routes to the shop.
		/// </summary>
		public void Upgrade() {
			if(upgradeCost <= 0) return;
			var success = wallet.Debit(
				upgradeCost,
				Store.Currency.soft,
				new Wallet.UpdateReason("unit_upgrade", currentUnit.id)
			);
			if(success) {
				// The sound waits clipUpgradeDelay through Delay; Audio's own delay parameter
				// stays 0 here.
				Delay.DelayCallTo(()=>{
					Audio(clipUpgrade);
				}, clipUpgradeDelay, transform);
				workshop.UnlockNextBonus(currentUnit, -1);
				AnimateUpgrade();
				var floater = upgradeButton.GetComponent<SineFloater>();
				if(floater != null) {
					floater.Rewind();
					floater.DOKill();
				}
				var cg = upgrade.GetComponent<CanvasGroup>();
				upgrade.interactable = false;
				cg.DOKill();
				cg.DOFade(0, 0.5f);
			} else {
				notEnoughCash = true;
				Close();
			}
		}

		void UpgradeUnit() {
			var sb = unitInstance.GetComponent<UpgradableBonus>();
			sb.UpgradeBonus();
		}

		/// <summary>
		/// total is the collected item count and count the items needed for the next bonus,
		/// negative once maxed. With total 5 and count 8 the bar shows 5/8 and the next price; with
		/// total 8 the upgrade price shows, in red when it exceeds wallet.soft.
		/// </summary>
		void UpdateProgress() {
			var total = workshop.GetItem(currentUnit);
			var count = workshop.GetBonusItemCost(currentUnit);
			// locked
			if(workshop.GetBonus(currentUnit) == 0 && total == 0) {
				SetLocked();
				return;
			}

			// Checked after the locked case, so a unit with bonus 0 and no items shows locked
			// whatever count is.
			if(count < 0) {
				SetMaxed();
				return;
			}

			var upgradable = total >= count;
			SetUpgradableState(upgradable);
			SetInProgress(!upgradable);
			upgradeCost = workshop.GetBonusSoftCost(currentUnit);
			if(upgradable) {
				var costString = upgradeCost+"";
				if(upgradeCost > wallet.soft)
					costString = "<color=#FF0000FF>"+upgradeCost+"</color>";
				upgradeValue.text = costString;
				stats.PreviewUpgrade();
			} else {
				if(nextUpgradeValue != null) {
					nextUpgradeValue.text = ""+upgradeCost;
				}
				progress.Set(total, count);
			}
		}

		/// <summary>
		/// Stats and progress refresh only when the overlay reports completion, so new values
		/// appear after the animation.
		/// </summary>
		void AnimateUpgrade() {
			upgradeOverlay.Init(currentUnit, ()=>{
				stats.UpdateStats();
				UpdateProgress();
			});
		}

		/// <summary>
		/// The panel is activated before fading in but never deactivated on fade out; input and
		/// raycasts switch at once so a fading panel cannot be clicked.
		/// </summary>
		void SetInProgress(bool state) {
			var pg = progress.GetComponent<CanvasGroup>();
			if(state) {
				pg.gameObject.SetActive(true);
			}
			pg.DOFade(state?1:0, 0.5f);
			pg.interactable = state;
			pg.blocksRaycasts = state;
		}

		void SetUpgradableState(bool state) {
			if(state) {
				upgrade.gameObject.SetActive(true);
			}
			upgrade.DOFade(state?1:0, 0.5f);
			upgrade.interactable = state;

			var floater = upgradeButton.GetComponent<SineFloater>();
			if(floater != null && state) {
				floater.Animate();
			}
			upgrade.blocksRaycasts = state;
		}

		/// <summary>
		/// Alpha is zeroed first so the holder always fades in from transparent.
		/// </summary>
		void SetMaxed() {
			var cg = maxedHolder.GetComponent<CanvasGroup>();
			cg.alpha = 0;

			cg.DOFade(1, 0.5f);
			maxedHolder.SetActive(true);
			progress.gameObject.SetActive(false);
		}

		void SetLocked() {
			var cg = lockHolder.GetComponent<CanvasGroup>();
			cg.alpha = 0;
			
			cg.DOFade(1, 0.5f);
			var colors = image.GetComponent<ColorTweaks>();
			colors.enabled = true;
			lockHolder.SetActive(true);
			progress.gameObject.SetActive(false);
		}

		public void Close() {
			visibility.Hide();
		}

		/// <summary>
		/// The shop popup is pushed only after the hide finishes, before the base handling runs.
		/// </summary>
		protected override void OnHideComplete() {
			if(notEnoughCash) {
				scenes.Push("GoToShopPopup", result=>{
					var goto_popup = result.controller as GoToShopPopup;
					goto_popup.SetCurrency(Store.Currency.soft);
				});
			}
			base.OnHideComplete();
		}

		/// <summary>
		/// Does nothing without a sound service or clip; a positive delay schedules playback on
		/// this transform through Delay.
		/// </summary>
		void Audio(AudioClip clip, float volume = 1, float delay = 0) {
			if(gameSound == null)
				return;
			if(clip == null)
				return;
			if(delay > 0)
				Delay.DelayCallTo(()=>{gameSound.PlayUI(clip, volume);}, delay, transform);
			else
				gameSound.PlayUI(clip, volume);
		}
	}

/***** Scene *****/
	public class WorkshopScene : HubSection {
		public const string SCENE = "Workshop";

		[Header("Workshop")]
		public WorkshopList towers;
		public WorkshopList heroes;
		public ScrollAnimator scrollAnim;

		/// <summary>
		/// Filled in Start with heroes first, then towers; this order is the cycle order of
		/// GetNextUpgradable.
		/// </summary>
		[NonSerialized] public List<UnitType> units = new List<UnitType>();
		[NonSerialized] public bool cycleUpgradablesOnDoubleTap = true;
		[Inject(false)] Workshop workshop;

		protected override void Awake () {
			base.Awake();
			if(heroes != null)
				heroes.onNotificationAdd.AddListener(NotificationAdd);
			if(towers != null)
				towers.onNotificationAdd.AddListener(NotificationAdd);
		}
		
		protected override void Start () {
			base.Start();
			foreach(var hero in workshop.heroes.list) {
				units.Add(hero);
			}
			foreach(var tower in workshop.towers.list) {
				units.Add(tower);
			}
		}

		/// <summary>
		/// Each show restarts the cycle and subscribes; Hide removes the same listeners, so Show
		/// and Hide must stay paired to avoid duplicate handlers.
		/// </summary>
		public override void Show ()
		{
			base.Show ();
			ResetNext();
			workshop.onBonusUpgraded.AddListener(OnBonus);
			scrollAnim.onUserScroll.AddListener(OnUserScrolled);
		}
		public override void Hide() {
			base.Hide();
			workshop.onBonusUpgraded.RemoveListener(OnBonus);
			scrollAnim.onUserScroll.RemoveListener(OnUserScrolled);
		}

		void OnBonus(UnitType unit) {
			ResetNext();
		}

		/// <summary>
		/// Scrolling while scrollAnim.isActive leaves the cycle position untouched.
		/// </summary>
		void OnUserScrolled() {
			if(scrollAnim.isActive)
				return;
			ResetNext();
		}

		/// <summary>
		/// Last unit returned by GetNextUpgradable; null means the search starts from the first
		/// unit.
		/// </summary>
		UnitType lastScrolledTo = null;

		public override void OnDoubleTap() {
			base.OnDoubleTap();
			if(cycleUpgradablesOnDoubleTap) {
				ScrollToNextUpgradeable();
			}
		}

		public WorkshopListItem ScrollToNextUpgradeable() {
			WorkshopListItem item = GetNextUpgradable();
			if(item != null) {
				ScrollTo(item, 0.5f, Ease.OutQuint);
			}
			return item;
		}

		/// <summary>
		/// Returns the first upgradeable unit after lastScrolledTo in units, wrapping to the first
		/// upgradeable one overall. With units at indexes 1 and 4 upgradeable and lastScrolledTo at
		/// 4, nothing after index 4 qualifies, so it wraps to 1. With none upgradeable,
		/// GetItem(null) gives null.
		/// </summary>
		public WorkshopListItem GetNextUpgradable() {
			UnitType firstUpgradable = null;
			int lastIndex = lastScrolledTo != null ? units.IndexOf(lastScrolledTo) : -1;
			int i = 0;
			foreach(var unit in units) {
				workshop.UpdateState(unit);
				if(unit.state.CanUpgrade()) {
					if(firstUpgradable == null)
						firstUpgradable = unit;

					if(i > lastIndex) {
						lastScrolledTo = unit;
						return GetItem(unit);
					}
				}
				i++;
			}

			lastScrolledTo = firstUpgradable;
			return GetItem(firstUpgradable);
		}

		void ResetNext() {
			lastScrolledTo = null;
		}

		/// <summary>
		/// Dispatches by unit kind to the matching list; any other type gives null.
		/// </summary>
		public WorkshopListItem GetItem(UnitType unitType) {
			if(unitType is TowerType)
				return towers.GetItem(unitType);
			if(unitType is HeroType)
				return heroes.GetItem(unitType);
			return null;
		}

		/// <summary>
		/// The item's image bounces after a 0.3 s delay while the scroll runs; time and ease apply
		/// only to the scroll.
		/// </summary>
		public void ScrollTo(WorkshopListItem item, float time = 0.6f, Ease ease = Ease.InOutQuint) {
			var t = Animations.feedback.Bloop(item.image.transform, 0.25f, 1.1f).SetDelay(0.3f);
			scrollAnim.ScrollTo(item.GetComponent<RectTransform>(), time, ease);
		}
	}
}
