/*
 * Coordinates the hub scene: a snapping horizontal pager of sections together with a menu. Menu
 * selections and page changes both funnel into SetCurrentSection, which hides the old section,
 * reports analytics, snaps the pager, selects the menu button and shows the new section. The hub
 * locks itself in Start and only wires menu and pager listeners in OnAllSectionsLoaded, which
 * HubLoader calls when it unlocks. While the instance lives, it is exposed through the static main
 * field and an injector binding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI {
public class Hub : BaseScene {
    public const string SCENE = "Hub";
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; sections and HubStars read it to reach the menu and
	/// section events.
	/// </summary>
	public static Hub main;
    public class HubEvent : UnityEvent<HubSection> { }

    [Header("Hub")]
    public HubSectionTitle titlePrefab;
    public HubSectionTitle title;

    public HubMenu menu;
    public MainResources resources;
    public DailyReward dailyRewards;
    public DailyMission dailyMission;
    public Transform container;
    public ScrollController scrollController;
    public ScrollRectSnap scrollSnap;
    public HubGestures gestures;
    public HubHelp help;
    public RectTransform calloutContainer;
    public PackCallout   packCalloutPrefab;
    public Camera hubCamera;
    public UnityEngine.UI.Image interactivityLock;

    [HideInInspector]
    public HubSection currentSection;

    [Header("Audio")]
    public AudioClip music;

    /// <summary>
    /// Becomes true once in OnAllSectionsLoaded. WhenAllSectionLoaded uses it to choose between
    /// calling back at once and queueing.
    /// </summary>
    private bool allSectionLoaded;

    [Inject(false)] Sound.GameSound gameSound;
    [Inject(false)] App.GameAnalytics analytics;

    [Header("Events")]
    public UnityEvent onAllSectionsLoaded = new UnityEvent();
    public HubEvent onSectionChange = new HubEvent();
    public HubEvent onSectionChangeComplete = new HubEvent();

    [System.NonSerialized] public bool isLocked;

    List<string> overlayScenes = new List<string>();
    /// <summary>
    /// When true, SetInteractable keeps gestures off and the lock image on, whatever the lock state
    /// is.
    /// </summary>
    bool hasOverlayScenes;

    protected override void Awake() {
        base.Awake();
        main = this;
        calloutContainer.Clear();
        if ( title != null ) Destroy(title.gameObject);
        title = null;

        if ( hubCamera != null ) Camera.SetupCurrent(hubCamera);
    }

    protected override void Start() {
        base.Start();
        Injector.Bind<Hub>(this);

        // Music is only restarted when a different clip is loaded, so a track that is already
        // playing carries on.
        if ( gameSound.musicSource.clip != music ) gameSound.PlayMusic(music, gameSound.musicClipsVolume);
        // The hub stays locked until HubLoader calls Lock(false) after every section has loaded.
        Lock();
    }

    void OnDestroy() {
        main = null;
        Injector.Unbind<Hub>();
        analytics.HubSectionClose(currentSection);
        base.OnDestroy();
    }

    public override void Escape() {
        scenes.Change("Title");
    }

    public void OnAllSectionsLoaded() {
        CompleteOperations();

        menu.onButtonSelected.AddListener(OnButtonSelected);

        scrollSnap.OnChange.AddListener(OnPageChange);
        scrollSnap.OnStop.AddListener(OnPageChangeStop);

        // Running the page-change handler for the snapper's current index makes that page the
        // current section at startup, before any scroll event arrives.
        OnPageChange(scrollSnap.currentIndex);

        allSectionLoaded = true;
        onAllSectionsLoaded.Invoke();

        // Once done, no need to keep a strong reference to these
        onAllSectionsLoaded.RemoveAllListeners();
    }

    /// <summary>
    /// Callbacks registered after loading run immediately. Earlier ones are queued and then
    /// released in one go, because the event is cleared after it fires.
    /// </summary>
    public void WhenAllSectionLoaded(UnityAction callback) {
        if ( allSectionLoaded ) callback();
        else onAllSectionsLoaded.AddListener(callback);
    }

    void OnButtonSelected(HubMenuButton button) {
        // SetCurrentSection calls menu.Select, which fires onButtonSelected again for the same
        // button. This index check stops that echo from recursing.
        if ( currentSection == null || currentSection.index != button.index ) SetCurrentSection(button.index);
    }

	void OnPageChange(int index) {
		SetCurrentSection(index);
	}

    void OnPageChangeStop() {
        if ( currentSection != null ) currentSection.ShowComplete();
        onSectionChangeComplete.Invoke(currentSection);
    }

    public void Lock(bool locked = true) {
        // A repeated Lock() returns early, but Lock(false) always reapplies interactivity.
        if ( isLocked && locked ) return;

        isLocked = locked;
        SetInteractable(!locked);
    }

    void SetInteractable(bool interactable) {
        // Disable if it's on a popup
        if ( hasOverlayScenes ) interactable = false;

        gestures.enabled = interactable;
        interactivityLock.gameObject.SetActive(!interactable);
    }

    public void ShowSettings() {
        scenes.Push("Settings", persistence:false);
    }

    public void SetCurrentSection(int index) {
        SetCurrentSection(GetSectionByIndex(index));
    }

    public void SetCurrentSection(HubSection section) {
        if ( isLocked ) {
            Debug.LogWarning("Hub is locked");
            // Re-selecting the current button puts the menu highlight back on the section that
            // stays current.
            if ( currentSection != null ) menu.Select(currentSection.index);
            return;
        }

        if ( section == null ) return;

        // Passing the current section still resyncs scroll, snap and menu and fires
        // onSectionChange, but it skips Hide, Show and analytics.
        bool change = section != currentSection;

        if ( currentSection != null && change ) currentSection.Hide();
        // The close is reported for the previous section, which is null on the very first call.
        if ( change ) analytics.HubSectionClose(currentSection);

        currentSection = section;

        if ( change ) analytics.HubSectionOpen(currentSection);

        scrollController.vertical = section.verticalScroll;
        scrollController.SetHorizontal();

		// The guard avoids a second snap when the change itself came from the snapper through
		// OnPageChange.
		if  ( scrollSnap.currentIndex != currentSection.index ) {
            scrollSnap.SnapTo(currentSection.index);
        }

        menu.Select(section.index);

        if ( change ) currentSection.Show();

        help.Hide();

        onSectionChange.Invoke(currentSection);
	}

    public HubSection GetSectionByIndex (int index) {
        // The index is a child position in the container. A HubSectionContainer child yields its
        // loaded section, which is null until loading finishes; otherwise the HubSection on the
        // child itself is returned. GetChild fails for an out-of-range index.
        Transform sectionObj = container.GetChild(index);

        HubSectionContainer sectionContainer = sectionObj.GetComponent<HubSectionContainer>();
        if ( sectionContainer != null ) return sectionContainer.section;

        HubSection hubSection = sectionObj.GetComponent<HubSection>();
        return hubSection;
    }
}}
