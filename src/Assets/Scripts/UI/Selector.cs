/*
 * Shows a grid of candidate units for one loadout slot and reports the confirmed choice. Show
 * rebuilds the grid from clones of the slot button, preselects the slot's current unit and flies
 * the slot's icon into the grid. Select previews the picked unit by spawning its prefab with the
 * workshop upgrades applied. Clicking the selected item again, the background, or Close confirms
 * through onConfirmSelect after Hide has sent the slot icon back to the position cached for that
 * slot.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;

namespace UI
{

  public class Selector : MonoBehaviour
  {
    #region Private Fields
    /// <summary>
    /// Original icon position of each slot that has opened the selector, cached on first use so
    /// that MoveIconBack returns the icon there. It is shared by all instances, rebuilt in Awake
    /// and dropped in OnDestroy.
    /// </summary>
    private static Dictionary<LoadoutButton, Vector3> iconsReturnPositions;
    #endregion

    #region Public Fields
    public Image bg;
    public GridLayoutGroup grid;
    public Localize title;
    public Text levelText;
    public Image resourceIcon;
    public Text resourceValue;
    public StatsBox stats;
    public PopupWindow window;

    [ReadOnly]
    public bool isVisible;

    [ReadOnly]
    public LoadoutButton target;
    [ReadOnly]
    public LoadoutButton selected;

    [Inject(false)]
    App.Workshop workshop;
    #endregion

    #region Private Fields
    float bgAlpha;
    bool isShowing;
    Transform unitInstance;
    #endregion

    #region Events
    [Header("Events")]
    public ItemEvent onSelect = new ItemEvent();
    public ItemEvent onConfirmSelect = new ItemEvent();

    [Serializable]
    public class ItemEvent : UnityEvent<Selector, LoadoutButton> { }

    [Serializable]
    public class Event : UnityEvent<Selector> { }
    #endregion

    #region Unity Methods
    void Awake()
    {
      iconsReturnPositions = new Dictionary<LoadoutButton, Vector3>();
      grid.transform.Clear();
      bgAlpha = bg.color.a;
      bg.GetComponent<PointerListener>().onClick.AddListener(OnBgClick);
    }

    void Start()
    {
      // The workshop is injected here, so Show and Select depend on Start having run.
      Injector.Inject(this);

      gameObject.SetActive(false);
      isVisible = false;
    }

    void OnDestroy()
    {
      iconsReturnPositions = null;
    }
    #endregion

    #region Methods
    void Confirm(LoadoutButton button)
    {
      Hide();
      // The event carries this selector, whose target still names the opening slot when the
      // listener reads it.
      onConfirmSelect.Invoke(this, button);
    }

    void Select(LoadoutButton button)
    {
      if(selected != null && selected != button)
      {
        selected.SetSelected(false);
      }

      selected = button;
      selected.SetSelected(true);

      if(unitInstance != null)
      {
        Destroy(unitInstance.gameObject);
      }

      var data = button.data;
      unitInstance = Instantiate(data.prefab);
      unitInstance.SetParent(transform);

      // The workshop bonus drives both the label and the preview: a bonus of 2 shows level 3 and
      // applies UpgradeBonus twice to the fresh instance.
      int upgradeLevel = workshop.GetBonus(data);
      levelText.text = (upgradeLevel + 1).ToString();

      var bonus = unitInstance.GetComponent<App.UpgradableBonus>();
      for (int i = 0; i < upgradeLevel; i++)
      {
        bonus.UpgradeBonus();
      }

      stats.Show(unitInstance, data);

      title.SetTerm(App.Localization.GetUnit(data), null);

      // Only towers have a price, so the resource label and icon are hidden for heroes.
      var cost = data is App.TowerType;
      if(cost)  resourceValue.text = (data as App.TowerType).price.ToString();
      resourceValue.gameObject.SetActive(cost);
      resourceIcon.gameObject.SetActive(cost);

      onSelect.Invoke(this, selected);
    }

    public void Close()
    {
      OnBgClick();
    }

    void OnBgClick()
    {
      // Clicks are ignored while the selector is hidden and during the first 0.3 s of showing,
      // until OnShowComplete runs.
      if(isShowing || !isVisible) return;
      Confirm(selected);
    }

    public bool Show(List<App.TowerType> towers, LoadoutButton fromButton)
    {
      grid.transform.Clear();

      target = fromButton;
      int totalSelectables = 0;
      foreach (var tower in towers)
      {
        workshop.UpdateState(tower);
        if(!tower.state.IsLocked())
        {
          totalSelectables++;
        }
        // Locked units are still added to the grid; only unlocked ones count toward the selectable
        // total.
        AddItem(tower, tower.state, fromButton);
      }

      grid.cellSize = new Vector2(90f, 90f);

      return Show(totalSelectables);
    }

    public bool Show(List<App.HeroType> heroes, LoadoutButton fromButton)
    {
      grid.transform.Clear();

      target = fromButton;
      int totalSelectables = 0;
      foreach (var hero in heroes)
      {
        workshop.UpdateState(hero);
        if(!hero.state.IsLocked())
        {
          totalSelectables++;
        }
        AddItem(hero, hero.state, fromButton);
      }

      grid.cellSize = new Vector2(120f, 120f);

      return Show(totalSelectables);
    }

    bool Show(int totalSelectables)
    {
      if(totalSelectables <= 0)
      {
        Debug.LogWarning("Not enough possible selections");
        return false;
      }
      // When the selector is already visible, the grid has still been rebuilt, but the fade and
      // icon flight are not replayed.
      if(isVisible) return true;

      isVisible = true;
      isShowing = true;

      gameObject.SetActive(true);

      DOTween.Kill(bg, false);
      bg.SetAlpha(0f);
      bg.DOFade(bgAlpha, 3f).SetEase(Ease.OutQuint);

      Animations.DelayCallTo(MoveIcon, 0.01f, transform);

      Animations.DelayCallTo(OnShowComplete, 0.3f, transform);

      Animations.DelayCallTo(() =>
      {
      }, 0.2f, transform);
      return true;
    }

    void OnShowComplete() { isShowing = false; }

    void MoveIcon()
    {
      if(!iconsReturnPositions.ContainsKey(target))
      {
        // This is cached only on the first open for each slot, and it is also written to the
        // slot's iconPosition, which SelectUnit uses as the start point of a swap.
        iconsReturnPositions[target] = target.iconPosition = target.icon.transform.position;
      }

      target.icon.transform.DOKill();
      // The slot icon flies to the preselected item's icon and fades out in half the flight time.
      target.icon.transform.DOMove(selected.icon.transform.position, 0.3f)
      .SetEase(Ease.Linear)
      .OnComplete(MoveIconComplete);

      target.icon.DOKill();
      target.icon.DOFade(0f, 0.15f).SetEase(Ease.OutSine);
    }

    void MoveIconComplete()
    {
    }

    void MoveIconBack(float delay)
    {
      target.icon.SetAlpha(1f);
      target.icon.transform.DOKill();
      target.icon.transform.position = selected.icon.transform.position;
      target.icon.transform.DOMove(iconsReturnPositions[target], 0.25f)
      .SetEase(Ease.OutBack, 0.7f)
      .SetDelay(delay);
    }

    public void Hide()
    {
      if(!isVisible) return;
      isVisible = false;

      MoveIconBack(0.05f);

      DOTween.Kill(bg, false);

      // With zero duration, the fade completes on the next tween update, which then deactivates
      // the selector.
      bg.DOFade(0f, 0f)
      .SetEase(Ease.OutQuint)
      .OnComplete(OnHideComplete);

      grid.transform.Clear();
    }

    void OnHideComplete()
    {
      grid.transform.Clear();
      gameObject.SetActive(false);
    }

    public LoadoutButton AddItem(
      App.UnitType itemData, App.UnitType.UnitState state, LoadoutButton from)
    {
      LoadoutButton item = Instantiate(from.gameObject).GetComponent<LoadoutButton>();
      item.gameObject.name = itemData.name;
      item.transform.SetParent(grid.transform, false);
      // The index is read after parenting, so indices start at 1 and the first clone gets 1.
      item.index = grid.transform.childCount;
      item.InitForSelector(itemData, state, from);

      item.onClick.AddListener(OnButtonClick);

      // The clone that matches the slot's current unit becomes the preselection, which Show's icon
      // flight then targets.
      if(item.data == from.data)
      {
        selected = item;
        Select(item);
      }

      return item;
    }

    void OnButtonClick(LoadoutButton button)
    {
      // A second click on the selected item confirms it; a click on any other item only selects
      // that item.
      if(selected == button)
      {
        Confirm(button);
      }
      else
      {
        Select(button);
      }
    }

    #endregion
  }
}
