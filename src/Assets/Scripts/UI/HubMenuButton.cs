/*
 * A single hub menu entry that shows an icon and a localized title and raises onSelect on pointer
 * click. It animates into and out of an active state. A notification badge shows a count and
 * pulses in a loop while the count is positive. Because it runs in edit mode, Awake also applies
 * the icon and title term in the editor. The title is hidden in Start and only appears when
 * Activate plays its pop-in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using I2.Loc;
using DG.Tweening;
using LorvaTor;

namespace UI {
[ExecuteInEditMode]
public class HubMenuButton : MonoBehaviour, IPointerClickHandler {
	[System.Serializable]
	public class SelectEvent : UnityEvent<HubMenuButton> { }

    [ReadOnly]
    public int index = -1;
    /// <summary>
    /// Clicks whose pointerId is above this value are ignored. With 0, only touch id 0 and Unity's
    /// negative mouse ids pass.
    /// </summary>
    public int ignorePointersAbove;
	public Sprite iconSprite;
	public string locale;

	public Image icon;
	public Localize title;
    public RectTransform titleTransform;
    public Vfx activeEffect;

    [Header("Notification")]
    public GameObject notifyGameObject;
    public Text notifyText;
    /// <summary>
    /// Prevents a second pulse loop from starting while one is already running.
    /// </summary>
    bool isAnimating;

    [HideInInspector]
	public bool isActive;

    public SelectEvent onSelect = new SelectEvent();

    void Awake() {
        SetNotification(0);
    	UpdateContent();
    }

    void Start() {
        titleTransform.gameObject.SetActive(false);
    }

    void Update() {
    	
    }

    void UpdateContent() {
        if ( iconSprite != null ) icon.sprite = iconSprite;

        // The term is only set when it differs, so Awake does not reapply an unchanged term.
        if ( ! string.IsNullOrEmpty(locale) && title.Term != locale ) {
        	title.SetTerm(locale);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
    	if ( eventData.pointerId > ignorePointersAbove) return; 
    	onSelect.Invoke(this);
    }

    public void Activate() {
        // The isActive checks make Activate and Deactivate idempotent, so repeated selections do
        // not restart the tweens.
        if ( isActive ) return;
        isActive = true;
        icon.rectTransform.DOScale(1.3F, 0.3F).SetEase(Ease.OutBack);
        titleTransform.gameObject.SetActive(true);

        Animations.pop.PopFadeIn(titleTransform, 0.4F, 0.9F, 1.0F, Ease.OutQuint, 1F);
    }

    public void Deactivate() {
        if ( ! isActive ) return;
        isActive = false;

        icon.rectTransform.DOScale(1F, 0.3F).SetEase(Ease.OutQuint);
        Animations
            .pop
            .PopFadeOut(titleTransform, 0.2f, 0.9f, Ease.OutQuint, 0f);
    }

    public void SetNotification(int count) {
        if ( notifyGameObject == null ) return;

        if ( count > 0 ) {
            notifyText.text = string.Empty +count;
            notifyGameObject.SetActive(true);

            if ( ! isAnimating ) NotificationAutoAnim();
        }else {
            notifyGameObject.SetActive(false);

            if ( isAnimating ) NotificationStopAnim();
        }
    }

    void NotificationAutoAnim() {
        // The random 1.35 to 1.65 second delay keeps badges on different buttons from pulsing in
        // step.
        float delay = Random.Range(1.35F, 1.65F);
        float effectDuration = 0.15F;

        // The badge scales up over 0.15 seconds after the delay, then back down over the next 0.15
        // seconds. Completing the down tween starts the next cycle, so each cycle lasts about the
        // delay plus 0.3 seconds.
        notifyGameObject.transform.DOScale(1.3F, effectDuration).SetEase(Ease.InOutQuad)
            .SetDelay(delay);
        
        notifyGameObject.transform.DOScale(1F, effectDuration).SetEase(Ease.InOutQuad)
            .SetDelay(delay + effectDuration)
            .OnComplete(NotificationAutoAnim);

        isAnimating = true;
    }

    void NotificationStopAnim() {
        // Killing the pending tweens ends the loop, and the scale reset keeps the badge from
        // freezing mid-pulse.
        notifyGameObject.transform.DOKill();
        notifyGameObject.transform.localScale = Vector3.one * 1;
        isAnimating = false;
    }
}}
