/*
 * Runs the pre-level loadout screen. Once the workshop has loaded, it fills the tower and hero
 * slot buttons from the stored loadout, counts the unlocked units, and wires each slot's click to
 * the selector. A confirmed selector choice returns through OnSelectorConfirmed, and SelectUnit
 * writes it into the slots, swapping units when the choice already sits in another slot. Slot
 * contents are written back to the loadout on StartLevel and on Close, and the difficulty picker
 * keeps the level info panel current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using System;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;

namespace UI
{

  public class LoadoutScene : BasePopupScene
  {
    #region Public Fields
    public const string SCENE = "Loadout";

    [Header("Components")]
    public Selector selector;
    public global::I2.Loc.Localize title;
    public global::I2.Loc.Localize description;
    public LevelInfo info;
    public DifficultySelector difficulty;

    [Header("Data")]
    public TowerList towersData;
    public HeroList heroesData;

    [Header("Buttons")]
    public Transform towerButtons;
    public Transform heroButtons;
    public Button playButton;

    [Header("Params")]
    [ReadOnly]
    public bool imposedTowers;
    [ReadOnly]
    public bool imposedHeroes;

    [Inject(false)]
    App.Loadout loadout;
    [Inject(false)]
    App.MissionManager missions;
    [Inject(false)]
    App.Workshop workshop;

    #endregion

    #region Private Fields
    List<LoadoutButton> towers = new List<LoadoutButton>();
    List<LoadoutButton> heroes = new List<LoadoutButton>();

    int totalSelectableTowers;
    int totalSelectableHeroes;
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
      // The selector is activated before base setup so that its own Awake runs now; its Start
      // deactivates it again.
      selector.gameObject.SetActive(true);
      base.Awake();
    }

    protected override void Start()
    {
      base.Start();

      info.SetLevel(gameData.level);

      // Load needs workshop data, so it waits for the workshop's load event when that data is not
      // ready yet.
      if(workshop.isLoaded)
      {
        Load();
      }
      else
      {
        workshop.onLoad.AddListener(Load);
      }

      selector.onConfirmSelect.AddListener(OnSelectorConfirmed);
    }
    #endregion


    #region Call Backs
    void OnSelectorConfirmed(Selector selector, LoadoutButton selection)
    {
      var unitData = selection.data;
      var targetButton = selector.target;

      SelectUnit(unitData, targetButton);
    }
    #endregion

    #region Methods
    void Load()
    {
      workshop.UpdateStates();
      if(loadout.IsTemporary())  { loadout.Revert(); }

      loadout.towers.Fill(null);
      loadout.heroes.Fill(null);

      // Mission setup runs before the buttons are built, so whatever it changes on this scene is
      // in place when InitButton reads the imposed flags.
      if(missions.CurrentMission != null)
      {
        new App.InitMissionLoadout().Execute(this);
      }

      // The unlocked counts are taken before any button is built, because InitButton uses them to
      // decide whether slots are clickable.
      foreach (var tower in workshop.towers.list)
      {
        if(!tower.state.IsLocked())
        {
          totalSelectableTowers++;
        }
      }

      foreach (var hero in workshop.heroes.list)
      {
        if(!hero.state.IsLocked())
        {
          totalSelectableHeroes++;
        }
      }

      int n = towerButtons.childCount;
      for (int i = 0; i < n; i++)
      {
        LoadoutButton button = towerButtons.GetChild(i).GetComponent<LoadoutButton>();
        // Slot i takes loadout entry i, so the loadout must hold at least as many entries as there
        // are slot children.
        InitButton(button, loadout.towers[i], typeof(App.TowerType));
        towers.Add(button);
      }

      n = heroButtons.childCount;
      for (int i = 0; i < n; i++)
      {
        LoadoutButton button = heroButtons.GetChild(i).GetComponent<LoadoutButton>();
        InitButton(button, loadout.heroes[i], typeof(App.HeroType));
        heroes.Add(button);
      }

      if(!difficulty.isFixed)
      {
        difficulty.SetStartDifficulty(gameData.level);
        difficulty.onChange.AddListener(OnDifficultyChange);
        // Called once by hand so the info panel matches the starting difficulty before any change
        // event fires.
        OnDifficultyChange(difficulty.GetDifficulty());
      }
    }

    void OnDifficultyChange(App.Level.Difficulty difficulty)
    {
      // The numeric value of the difficulty enum indexes the level's difficulty array directly.
      App.DifficultyParameters difficultyParameters = gameData.level.difficulties[(int)difficulty];

      info.UpdateInfos(difficultyParameters);
    }

    void InitButton(LoadoutButton button, App.UnitType unitType, Type type)
    {
      int totalSelectable;
      if(type == typeof(App.TowerType))
      {
        totalSelectable = totalSelectableTowers;
        if(imposedTowers) button.SetErrorTooltip("loadout_locked_mission");
      }
      else
      {
        totalSelectable = totalSelectableHeroes;
        if(imposedHeroes) button.SetErrorTooltip("loadout_locked_mission");
      }

      if(unitType == null)
      {
        button.SetDisabled();
      }
      else
      {
        var state = workshop.UpdateState(unitType);
        if(loadout.forceAvailable)  state = state.GetUnlocked();
        button.Set(unitType, state);

        // When no unit of this kind is unlocked, the slot never opens the selector; unless a
        // tooltip is already set, it shows the locked-slot tooltip instead.
        if(totalSelectable > 0)
        {
          button.onClick.AddListener(OnButtonClick);
        }
        else if(button.tooltip.description.IsNullOrEmpty())
        {
          button.SetErrorTooltip("loadout_locked_slot");
        }
      }
    }

    void OnButtonClick(LoadoutButton button)
    {
      var result = false;
      if(button.tower != null)
      {
        if(imposedTowers) return;
        result = selector.Show(towersData.list, button);
      }
      else
      {
        if(imposedHeroes) return;
        result = selector.Show(heroesData.list, button);
      }
      // Show fails when no listed unit is unlocked, and the slot's icon then plays the error
      // feedback.
      if(!result)
      {
        Animations.feedback.Error(button.icon.transform);
      }
    }

    void SelectUnit(App.UnitType unitType, LoadoutButton targetButton)
    {
      Transform parent = unitType is App.TowerType ? towerButtons : heroButtons;

      int n = parent.childCount;
      for (int i = 0; i < n; i++)
      {
        LoadoutButton button = parent.GetChild(i).GetComponent<LoadoutButton>();
        // Example: with slots A, B, C, D, the first slot as target and C chosen, the third slot
        // takes A and its state and the target takes C, giving C, B, A, D.
        if(button == targetButton || button.data != unitType) continue;

        button.Set(targetButton.data, targetButton.state);

        var p = button.icon.transform.position;
        button.icon.transform.position = targetButton.iconPosition;
        button.icon.transform.DOMove(p, 0.3f)
        .SetEase(Ease.InOutBack)
        .SetDelay(0.05f);
      }

      targetButton.Set(unitType, unitType.state);
    }

    protected override void OnShowComplete()
    {
      base.OnShowComplete();
      // The hub scene is switched off only after the show animation ends, and OnHide switches it
      // back on.
      scenes.SetActive("Hub", false, false);
    }

    protected override void OnHide()
    {
      scenes.SetActive("Hub", true, false);
    }

    public void StartLevel()
    {
      gameData.difficulty = difficulty.GetDifficulty();
      gameData.lastDifficulty = gameData.difficulty;
      SaveLoadout();
      scenes.Change("Gameplay", null, "Loading");
    }

    public override void Close()
    {
      // Leaving without playing drops the active mission before the loadout is saved.
      if(missions != null && missions.CurrentMission != null)
      {
        missions.ClearMission();
      }

      SaveLoadout();
      visibility.Hide();
    }

    void SaveLoadout()
    {
      // Four tower slots and two hero slots are written, so the button lists must hold at least
      // that many; each slot stores its button's tower or hero field.
      int n = 4;
      for (int i = 0; i < n; i++)
      {
        loadout.towers.Set(i, towers[i].tower);
      }

      n = 2;
      for (int i = 0; i < n; i++)
      {
        loadout.heroes.Set(i, heroes[i].hero);
      }

      // A temporary loadout still has its slots written but is not persisted.
      if(!loadout.IsTemporary())
      {
        loadout.Save();
      }
    }

    public override void Escape()
    {
      // Escape first closes an open selector, which confirms its current selection, and only
      // leaves the scene when no selector is open.
      if(selector.isVisible)
      {
        selector.Close();
      }
      else 
      {
        base.Escape();
      }
    }
    #endregion
  }
}
