/*
 * Base class for a hub page. Hub calls Show when the page becomes current and Hide when it leaves.
 * In between, the section listens to menu selections and treats another selection of its own
 * button as a double tap, since the menu fires again for an already active button. Notification
 * counts accumulate here and are pushed to the menu button at the section's index.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
public class HubSection : MonoBehaviour {
    [Header("Hub Section")]
    [ReadOnly]
    public string id;

    [ReadOnly]
	public int index;

    [ReadOnly]
    public int notifications;

    [Tooltip("DO NOT SET TO AUTO-DETECT")]
    public PopupBackground.BGColor bgColor;

    [Header("Components")]
    public RectTransform container;
    public UnityEngine.UI.ScrollRect verticalScroll;

    [ReadOnly]
    public bool doNotCull;

	[Inject(false)] protected Scenes scenes;
	[Inject(false)] protected App.GameData gameData;

    [Header("Layout")]
    public float paddingBottom = 30F;

    [System.NonSerialized]
    [Header("Events")]
    public UnityEvent onShowComplete = new UnityEvent();

    protected virtual void Awake() {

    }

    protected virtual void Start() {
    	Injector.Inject(this);
    }

    /// <summary>
    /// Each Show must be followed by a Hide to remove this listener. Hub only calls them on real
    /// section changes, so the calls stay paired.
    /// </summary>
    public virtual void Show() {
        if ( Hub.main != null ) Hub.main.menu.onButtonSelected.AddListener(OnMenuButtonSelected);
    }

    public virtual void ShowComplete() {
        onShowComplete.Invoke();
    }

    void OnMenuButtonSelected(HubMenuButton button) {
        // The selection that opens this section is handled before Show subscribes, so only a later
        // tap on the same button counts as a double tap.
        if ( button.index == index ) OnDoubleTap();
    }

    public virtual void Hide() {
        if ( Hub.main != null ) Hub.main.menu.onButtonSelected.RemoveListener(OnMenuButtonSelected);
    }

    public virtual void OnDoubleTap() {
        
    }

    public void NotificationAdd(int amount) {
        notifications += amount;

        // disable notifications while loading
        if ( id != string.Empty ) DisplayNotifications();
    }

    public void DisplayNotifications() {
        if ( Hub.main == null ) return;
        Hub.main.menu.SetNotification(index, notifications);
    }
}}
