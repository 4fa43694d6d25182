/*
 * Drives one unit slot of the loadout screen, used both for the scene's fixed slot buttons and for
 * the clones the selector grid builds from them. Set fills the slot from a unit and its state and
 * locks the slot when that state is locked; clicks reach onClick listeners only while the slot is
 * selectable. SetSelected and ShowFrom animate the box fade and the icon scale. iconPosition is
 * recorded shortly after Start and read by the scene and the selector when icons fly between
 * slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using I2.Loc;
using LorvaTor;
using LorvaTor.UI;

namespace UI
{
  public class LoadoutButton : MonoBehaviour
  {
    #region Private Fields
    private float deselectedIconScale = 0.9f;
    private float selectedIconScale = 1.2f;
    /// <summary>
    /// With this at 1, the box ends at full opacity whether or not the slot is selected.
    /// </summary>
    private float deselectedBoxAlpha = 1f;
    #endregion

    #region Public Fields
    public bool interactable;
    public PointerListener pointerListener;

    public Image icon;
    public Image box;
    public Image lockIcon;

    public TooltipArea tooltip;

    [ReadOnly]
    public App.UnitType data;
    public App.UnitType.UnitState state;
    [ReadOnly]
    public App.TowerType tower;
    [ReadOnly]
    public App.HeroType hero;
    [ReadOnly]
    public int index = -1;

    [ReadOnly]
    public bool isSelected;
    [ReadOnly]
    public bool isSelectable = true;
    [ReadOnly]
    public bool hasSelections = true;
    [ReadOnly]
    public bool isNew;

    /// <summary>
    /// World position of the icon, filled by Start after a delay and overwritten by
    /// Selector.MoveIcon the first time this slot opens the selector.
    /// </summary>
    [NonSerialized]
    public Vector3 iconPosition;
    [NonSerialized]
    public RectTransform rectTransform;
    #endregion

    #region Events
    [Header("Events")]
    public Event onClick = new Event();
    public class Event : UnityEvent<LoadoutButton> { }
    #endregion

    #region Unity Methods
    void Awake()
    {
      rectTransform = GetComponent<RectTransform>();

      pointerListener.onClick.AddListener(OnClick);

      lockIcon.gameObject.SetActive(false);
    }

    void Start()
    {
      // Recorded 0.2 s later rather than at once, so the stored position is the one the icon holds
      // at that moment.
      Animations.DelayCallTo(() =>
      {
        iconPosition = icon.transform.position;
      }, 0.2f, transform);
    }
    #endregion

    #region Call Backs
    void OnClick()
    {
      if(!isSelectable)
      {
        return;
      }

      onClick.Invoke(this);
    }

    public void Set(App.UnitType unitType, App.UnitType.UnitState state)
    {
      data = unitType;
      this.state = state;

      icon.sprite = unitType.iconLarge;

      // The new flag is kept on the button before it is cleared on the given state.
      isNew = state.isNew;
      state.isNew = false;

      if(state.IsLocked())
      {
        SetSelectable(false);
      }

      if(unitType is App.TowerType)
      {
        tower = unitType as App.TowerType;
      }
      else
      {
        hero = unitType as App.HeroType;
      }
    }
    #endregion

    #region Public Methods
    public void SetSelectable(bool selectable)
    {
      isSelectable = selectable;
      icon.GetComponent<ColorTweaks>().enabled = !selectable;
      ShowLock(!selectable);
    }

    public void SetDisabled(bool disabled = true)
    {
      GetComponent<Button>().interactable = !disabled;
      enabled = !disabled;

      icon.gameObject.SetActive(false);

      var tweaks = box.GetComponent<ColorTweaks>();
      if(tweaks != null)  tweaks.enabled = true;

      ShowLock(disabled);
    }

    void ShowLock(bool show = true)
    {
      lockIcon.gameObject.SetActive(show);

      // This runs whether the lock is being shown or hidden, and a description that is already
      // set, such as a mission lock, is kept.
      if(tooltip.description.IsNullOrEmpty())
      {
        SetErrorTooltip("loadout_locked_slot");
      }
    }

    public void SetErrorTooltip(string description)
    {
      tooltip.description = description;

      // The toggle listener is added only on the first call, so OnTooltipError is never registered
      // twice and later calls only replace the description.
      if(tooltip.enabled) return;

      tooltip.enabled = true;
      tooltip.onToggle.AddListener(OnTooltipError);
    }

    void OnTooltipError(TooltipArea area)
    {
      if(area.isVisible)
      {
        // Error feedback lands on the lock when it is visible, and on the unit icon otherwise.
        var target = lockIcon.gameObject.activeSelf ? lockIcon : icon;
        Animations.feedback.Error(target.transform);
      }
    }

    /// <summary>
    /// Selected slots scale to 1.2 and others to 0.9.
    /// </summary>
    float GetIconScale() => isSelected ? selectedIconScale : deselectedIconScale;

    public void SetSelected(bool selected)
    {
      isSelected = selected;

      if(isSelected)
      {
        Animations.feedback.Bloop(box.transform);
      }

      var alpha = isSelected ? 1f : deselectedBoxAlpha;
      box.DOKill();
      box.DOFade(alpha, 1f).SetEase(Ease.OutQuint);

      icon.transform.DOScale(GetIconScale(), 0.3f).SetEase(Ease.OutBack);
    }

    public void InitForSelector(
      App.UnitType itemData, App.UnitType.UnitState state, LoadoutButton from)
    {
      Set(itemData, state);

      isSelected = itemData == from.data;
      box.SetAlpha(isSelected ? 1f : deselectedBoxAlpha);

      // The icon starts invisible, and ShowFrom reveals it after a delay that depends on its
      // distance from the opening slot.
      icon.SetAlpha(0f);
      Animations.DelayCallTo(() =>
      {
        ShowFrom(from.transform);
      }, 0.01f, transform);
    }

    void ShowFrom(Transform origin)
    {
      var distance = Vector3.Distance(transform.position, origin.position);

      // The delay grows with distance at 2000 units per second: a clone 400 units from the slot
      // waits 0.2 s, so clones further out pop in later.
      var time = distance / 2000;

      icon.transform.DOKill();
      icon.transform.localScale = Vector3.zero;
      icon.transform.DOScale(GetIconScale(),0.3f)
      .SetEase(Ease.OutBack)
      .SetDelay(time);

      Animations.fade.FadeIn(icon, 0.3f, Ease.OutQuint)
      .SetDelay(time);
    }

    void SetBoxColor(bool enabled)
    {
    }
    #endregion
  }
}
