/*
 * Sends the hub to a configured section when an assigned Button or PointerListener is clicked.
 * When that section is a Shop, it also scrolls the shop to the chosen sub-area. Listeners are
 * attached in Start and detached in OnDestroy. The Hub reference is injected, and if it was not
 * yet available it is requested again at click time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI{
public class GoToSection : MonoBehaviour {
	public enum ShopSection { None, Soft, Hard, Pack}

	[Header("Parameters")]
	public int hubSectionIndex;
    public ShopSection shopSection;

    [Header("Triggers")]
    public Button buttonTrigger;
    public PointerListener pointerTrigger;

	[Inject(false)] Hub hub;

	void Start() {
		Injector.Inject(this);
        if ( buttonTrigger != null ) buttonTrigger.onClick.AddListener(OnAction);
        if ( pointerTrigger != null ) pointerTrigger.onClick.AddListener(OnAction);
	}

	void OnDestroy() {
        if ( buttonTrigger != null ) buttonTrigger.onClick.RemoveListener(OnAction);
        if ( pointerTrigger != null ) pointerTrigger.onClick.RemoveListener(OnAction);
	}

    void OnAction() {
        if ( hub == null) Injector.Inject(this);
        if ( hub == null) return;

        HubSection section = hub.GetSectionByIndex(hubSectionIndex);
        if ( section is Shop ) {
            float delay = 0f;
            // Only a real section change adds the 0.4 second delay, so the scroll waits until the
            // page switch has started. When the shop is already current, the callback runs at
            // delay 0.
            if ( hub.currentSection != section ) delay = 0.4f;
            DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
            seq.InsertCallback(delay, () => {
                Shop shop = section as Shop;
                // ShopSection.None matches no case, so the shop is switched to without any scroll.
                switch ( shopSection ) {
                    case ShopSection.Pack: shop.ScrollTo(shop.packs); break;
                    case ShopSection.Soft: shop.ScrollTo(shop.soft); break;
                    case ShopSection.Hard: shop.ScrollTo(shop.hard); break;
                }
            });
        }


        // This runs after the scroll is scheduled. If the hub is locked, SetCurrentSection returns
        // early, but the scheduled shop scroll still fires.
        hub.SetCurrentSection(section);
    }
}}
