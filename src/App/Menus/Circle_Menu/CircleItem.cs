/*

Ce script sert à créer et afficher les items qui apparaissent quand on appuye sur un endroit où on peut installer quelque chose comme une tour ou autre.
Les items sont une 'image' venant du GamePlay et on peu leur attribuer un prix, on peut aussi les selectionner puis les confirmer avec une seonde pression sur celui-ci.
Le prix, chaque fois que l'enemie donne quelque chose, on vérifie si il nous reste assez d'or pour acheter l'item en question.
*/
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App {

  /// <summary>
  /// One button of the circle menu. With mustConfirm, the first click selects the item and a second
  /// click confirms it.
  /// </summary>
  public class CircleItem : MonoBehaviour {

    // Image 
    public Image icon;
    public Image box;
    public Button button;
    public ButtonEffects buttonEffects;
    [Header ("Price")]
    [ReadOnly]
    public int price;
    public ResourceCounter priceCounter;

    [Header ("Confirm UX")]
    [ReadOnly]
    public bool isConfirming;
    [ReadOnly]
    [Tooltip ("Confirmed, should not trigger select or confirm anymore")]
    public bool confirmed;
    [Tooltip ("Checkbox icon")]
    public Image check;

    [ReadOnly]
    public bool isEmpty;

    public bool sells = true; // selling an item gives resources instead of costing some
    public bool affordable = true;
    [Tooltip ("Item must be confirmed? Otherwise a single click will trigger confirmation")]
    public bool mustConfirm = true;

    [Header ("Events")]
    public ItemEvent onConfirm = new ItemEvent();
    public ItemEvent onSelect = new ItemEvent();

    [Inject (false)] private Gameplay gameplay;
    [Inject (false)] private Hud hud;

    private bool isStarted = false;


    void Awake () {
	    check.gameObject.SetActive(false);
      priceCounter.gameObject.SetActive(false);
      affordable = true;
      isConfirming = false;
    }

    void Start () {
      Injector.Inject(this);
      gameplay.onResourcesUpdate.AddListener(UpdateResources);
      // Runs an initial affordability check against the current resources.
      UpdateResources(gameplay.resources, -1, -1);
      // Set after the first check, so the saturation change made during Start is near instant.
      isStarted = true;
      button.onClick.AddListener(OnClick);
    }

    void OnDestroy () {
      Clear();
    }

    public void Clear () {
      // Also called by CircleMenu.Hide, so hidden items stop reacting to resource changes.
      if (gameplay != null)
        gameplay.onResourcesUpdate.RemoveListener(UpdateResources); // added to global event, remove when destroy
    }

    void OnClick () {
      // Items disabled by a menu lock, or already confirmed, ignore clicks.
      if (!enabled || confirmed)
        return;
      // An unaffordable click gives error feedback only. It never selects or confirms.
      if (!affordable) {
        buttonEffects.Error();
        hud.resources.ShakeResources(0.2f);
        hud.callout.Show(TextCallout.Type.missing_resources, transform);
        return;
      }
      // selection
      if (mustConfirm) {
        if (isConfirming) {
          // second click: confirm
          Confirm();
        } else {
          // first click: select 
          SetConfirm(true);
          onSelect.Invoke(this);
        }
      } else {
        Confirm();
      }
    }

    void Confirm () {
      // Nothing here resets confirmed, so the item stays inert afterwards.
      confirmed = true;
      onConfirm.Invoke(this);
      buttonEffects.Ok();
    }

    public void Deselect () {
      SetConfirm(false);
    }

    public void SetConfirm (bool confirm) {
      // Skips a repeat of the current state, so the swap animation does not replay.
      if (confirm == isConfirming)
        return;
      isConfirming = confirm;
      // Awake hides the check, so it must be active before it can be swapped in or out.
      check.gameObject.SetActive(true);
      Image show = isConfirming ? check : icon;
      Image hide = isConfirming ? icon : check;
      Animations.pop.PopSwap(show.transform, hide.transform, 0.23f, 1, Ease.OutQuint);
    }

    /// <summary>
    /// sells defaults to false here, so a call without it overrides the field's initial true.
    /// </summary>
    public void SetPrice (int price, bool sells = false) {
      this.price = price;
      this.sells = sells;
      // A price of 0 or below hides the counter.
      priceCounter.gameObject.SetActive(price > 0);
      priceCounter.value = price;
    }

    void UpdateResources (float value, float before, float change, Transform from = null) {
      // Free items and items that sell are never greyed out by resources.
      if (price <= 0 || sells)
        return;
      // Example: price 100 with 99 resources makes the item unaffordable.
      SetAffordable(price <= gameplay.resources);
    }

    public void SetAffordable (bool value) {
      if (affordable == value)
        return;
      affordable = value;
      ColorTweaks colorTweaks = ColorTweaks.CheckIn(icon);
      float duration = 0.5f;
      if (!isStarted)
        duration = 0.01f;
      float satTarget = affordable ? 1 : 0;
      ColorAnimations.DoSaturation(colorTweaks, satTarget, duration).SetEase(Ease.OutQuint);
      priceCounter.SetDisabledColor(!affordable);
    }

    /// <summary>
    /// Leaves affordable untouched. Only the saturation and the button's interactable state change.
    /// </summary>
    public void SetDisabled (bool disabled = true) {
      ColorTweaks colorTweaks = ColorTweaks.CheckIn(icon);
      colorTweaks.SetSaturation(disabled ? 0 : 1);
      button.interactable = !disabled;
    }

    /// <summary>
    /// A placeholder slot with no icon, a half transparent box and a button that cannot be clicked.
    /// </summary>
    public void SetEmpty () {
      isEmpty = true;
      icon.gameObject.SetActive(false);
      box.SetAlpha(0.5f);
      button.interactable = false;
    }

    [System.Serializable]
    public class ItemEvent : UnityEvent<CircleItem> {}

  }

}
