/*
 * Runs one play session. On Start it pushes the level scene. When the level has loaded, it
 * collects the foundations and camera, takes difficulty values from a mission or the chosen
 * difficulty, sets lives, resources and waves, counts the enemies, spawns heroes and subscribes to
 * wave events. Waves start one frame later. While the state is PLAY, Update records play time and
 * ends the game on no life or no enemies left. Every change to resources goes through
 * UpdateResources, which keeps totals in data.result and raises onResourcesUpdate; building,
 * upgrading and selling check prices there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App {

  /// <summary>
  /// The concrete UnityEvent subclasses let Unity serialize these events and show them in the
  /// inspector.
  /// </summary>
  public class GameplayEvent : UnityEvent<Gameplay> { }

  /// <summary>
  /// The arguments are current resources, resources before, the change and the source transform,
  /// all as UpdateResources sends them.
  /// </summary>
  public class ResourcesEvent : UnityEvent<float, float, float, Transform> { }

  public class TowerTypeEvent : UnityEvent<TowerType> { }

  public class Gameplay : BaseScene
  {
    /// <summary>
    /// The state starts at LOADING, becomes PLAY once the level has loaded, and switches between
    /// PLAY and PAUSE through Pause and Resume.
    /// </summary>
    public enum GameplayState {
      LOADING,
      PLAY,
      PAUSE,
      END
    }

    [Header ("Gameplay")]
    public WaveSpawner waveSpawner;
    public Hud hud;
    [Tooltip ("Part of what was paid for a tower that selling it gives back")]
    public float sellRatio = 0.6f;

    [ReadOnly] public GameplayState state = GameplayState.LOADING;
    [ReadOnly] public int life;
    /// <summary>
    /// LastChance clears this flag, so a session grants one last chance.
    /// </summary>
    [ReadOnly] public bool hasOneLastChance = true;

    [HideInInspector] public GameplaySpeed speed;
    [HideInInspector] public Level currentLevel;
    [HideInInspector] public DifficultyParameters difficultyParameters;
    /// <summary>
    /// Sorted by name once the level loads, so InitFoundations can match towers to foundations by
    /// index.
    /// </summary>
    [HideInInspector] public TowerFoundation[] foundations = new TowerFoundation[0];
    [HideInInspector] public Hero[] heroes = new Hero[0];
    [HideInInspector] public GameCamera gameCamera;

    [Header ("Events")]
    public GameplayEvent onEnd = new GameplayEvent();
    public GameplayEvent onEndComplete = new GameplayEvent();
    public GameplayEvent onChangeSpeed = new GameplayEvent();
    public ResourcesEvent onResourcesUpdate = new ResourcesEvent();
    public HealthEvent onEnemyDeath = new HealthEvent();
    public TowerTypeEvent onBuildTower = new TowerTypeEvent();
    public TowerTypeEvent onSellTower = new TowerTypeEvent();
    public TowerTypeEvent onUpgradeTowerLevel = new TowerTypeEvent();

    [Inject (false)] [HideInInspector] public Loadout loadout;
    [Inject (false)] [HideInInspector] public Workshop workshop;
    [Inject (false)] private MissionManager missions;
    [Inject (false)] private GameAnalytics analytics;

    /// <summary>
    /// Only UpdateResources changes this field, which keeps the totals in data.result consistent
    /// with it.
    /// </summary>
    private int currentResources;
    /// <summary>
    /// Holds the speed scale from the moment of pausing, so Resume and LastChance can restore it.
    /// </summary>
    private float resumeScale = 1;
    /// <summary>
    /// Counts down by one when an enemy dies and by one when an enemy reaches the end of its lane.
    /// </summary>
    private int enemiesLeft;

    public GameData data {
      get {
        return gameData;
      }
    }

    /// <summary>
    /// The setter turns an absolute value into a change. Setting 50 while holding 120 calls
    /// UpdateResources(-70), which adds 70 to resourcesSpent.
    /// </summary>
    public int resources {
      get {
        return currentResources;
      }
      set {
        UpdateResources(value - currentResources);
      }
    }

    protected override void Awake () {
      base.Awake();
      hasOperations = true;
      speed = GetComponent<GameplaySpeed>();
      // Registers this object with the injector for other components; OnDestroy removes the
      // binding.
      Injector.Bind<Gameplay>(this);
    }

    protected override void Start () {
      base.Start();
      currentLevel = data.level;
      // OnLevelLoaded runs when the pushed level scene is ready.
      scenes.Push(currentLevel.scene, OnLevelLoaded, persistence: false);
    }

    protected override void OnDestroy () {
      Injector.Unbind<Gameplay>();
      base.OnDestroy();
    }

    /// <summary>
    /// Unscaled time keeps the recorded duration in real seconds whatever the game speed is. Time
    /// spent above normal speed is also added to speedUpDuration.
    /// </summary>
    void Update () {
      if (state != GameplayState.PLAY)
        return;
      data.result.duration += Time.unscaledDeltaTime;
      if (Time.timeScale > 1)
        data.result.speedUpDuration += Time.unscaledDeltaTime;
      // Life is checked first, so a frame with no life and no enemies left counts as a loss.
      if (life <= 0)
        GetComponent<GameplayEnd>().Init(false);
      else if (enemiesLeft <= 0)
        GetComponent<GameplayEnd>().Init(true);
    }

    void OnLevelLoaded (SceneResult level) {
      foundations = FindObjectsOfType<TowerFoundation>();
      // Ordinal comparison gives a fixed order by raw characters, so "F10" sorts before "F2".
      Array.Sort(foundations, (a, b) => string.CompareOrdinal(a.name, b.name));
      gameCamera = FindObjectOfType<GameCamera>();
      data.result = new GameResult();
      data.result.mission = missions.CurrentMission;
      // In the mission path, InitGameplayMission must leave difficultyParameters set, since the
      // next lines read it.
      if (missions.CurrentMission != null)
        new InitGameplayMission().Execute();
      else
        difficultyParameters = currentLevel.difficulties[(int) data.difficulty];
      life = difficultyParameters.life;
      data.result.livesTotal = data.result.livesLeft = life;
      // Starting resources go through UpdateResources, so they are counted in resourcesTotal.
      UpdateResources(difficultyParameters.resources);
      waveSpawner.stream = difficultyParameters.waves;
      // The mission start runs after lives, resources and waves are set.
      if (missions.CurrentMission != null)
        new StartGameplayMission().Execute();
      data.result.wavesTotal = waveSpawner.Count();
      enemiesLeft = CountEnemies();
      SpawnHeroes();
      waveSpawner.onWaveStart.AddListener(OnWaveStart);
      waveSpawner.onWaveSpawn.AddListener(OnWaveSpawn);
      waveSpawner.onEarlyWave.AddListener(OnEarlyWave);
      hud.gameObject.SetActive(true);
      state = GameplayState.PLAY;
      analytics.LevelBegin(data, loadout);
      CompleteOperations();
      StartCoroutine(StartWaves());
    }

    // the HUD starts listening to the waves first
    IEnumerator StartWaves () {
      // Waiting one frame lets the HUD subscribe to the wave events before the spawner starts.
      yield return null;
      waveSpawner.Init();
    }

    void OnWaveStart (Wave wave) {
      data.result.waves = waveSpawner.waveIndex;
    }

    void OnWaveSpawn (Transform[] group) {
      foreach (Transform unit in group) {
        // Each spawned enemy reports its death and its arrival at the lane's end back to this
        // class.
        unit.GetComponent<Health>().onDeath.AddListener(OnEnemyDeath);
        unit.GetComponent<LaneFollower>().onEnd.AddListener(OnEnemyReachEnd);
      }
    }

    int CountEnemies () {
      int count = 0;
      foreach (Wave wave in waveSpawner.stream.waves)
        foreach (WaveSpawn spawn in wave.spawns)
          count += spawn.units.Length;
      // Enemies in the whole stream, times the loop count. Two waves of 3 and 5 units looped twice
      // give 16.
      return count * waveSpawner.loop;
    }

    void OnEarlyWave (int bonus, Transform from) {
      // A call while the wave index is 0 is not counted as early.
      if (waveSpawner.waveIndex > 0)
        data.result.wavesCalledEarly++;
      if (bonus > 0)
        UpdateResources(bonus, from);
    }

    void OnEnemyDeath (Health health, Transform from) {
      enemiesLeft--;
      data.result.killCount++;
      // A kill credits the killer's unit type only when the source resolves to one.
      UnitType killer = from != null ? UnitHelper.GetUnitType(from) : null;
      if (killer != null) {
        int kills;
        // TryGetValue leaves kills at 0 for a type with no kills yet.
        data.result.unitKills.TryGetValue(killer, out kills);
        data.result.unitKills[killer] = kills + 1;
      }
      onEnemyDeath.Invoke(health, from);
    }

    void OnEnemyReachEnd (LaneFollower enemy) {
      enemiesLeft--;
      // Each enemy that gets through costs one life, and life never goes below 0.
      life = Mathf.Max(0, life - 1);
      data.result.livesLeft = life;
    }

    public void UpdateResources (int change, Transform from = null) {
      int before = currentResources;
      currentResources += change;
      // A positive change adds to resourcesTotal. A negative one adds its size to resourcesSpent,
      // so -30 adds 30, and zero changes neither.
      if (change > 0)
        data.result.resourcesTotal += change;
      else
        data.result.resourcesSpent -= change;
      onResourcesUpdate.Invoke(currentResources, before, change, from);
    }

    public void PickupResource (ResourcePickup pickup) {
      UpdateResources(pickup.amount, pickup.transform);
      Destroy(pickup.gameObject);
    }

    public void Pause () {
      if (state != GameplayState.PLAY)
        return;
      state = GameplayState.PAUSE;
      // The current scale is saved before speed drops to zero.
      resumeScale = speed.scale;
      speed.Set(0, 0);
    }

    public void ShowPause () {
      if (state == GameplayState.PLAY)
        scenes.Push(UI.Pause.SCENE);
    }

    public void Resume () {
      if (state != GameplayState.PAUSE)
        return;
      state = GameplayState.PLAY;
      speed.Set(resumeScale, 0);
    }

    /// <summary>
    /// LastChance adds the bonus lives and sets PLAY whatever the previous state was.
    /// </summary>
    public void LastChance (int bonusLives, Transform from) {
      hasOneLastChance = false;
      life += bonusLives;
      data.result.livesLeft = life;
      state = GameplayState.PLAY;
      speed.Set(resumeScale);
    }

    /// <summary>
    /// Removes the level scene and then this gameplay scene.
    /// </summary>
    public void Destroy () {
      scenes.Remove(currentLevel.scene);
      scenes.Remove(sceneName);
    }

    // prebuilt towers, one per foundation in order (null: none)
    public void InitFoundations (List<TowerType> towers) {
      // The loop stops at the shorter of the two lists. A null entry or an occupied foundation is
      // skipped.
      for (int i = 0; i < towers.Count && i < foundations.Length; i++)
        if (towers[i] != null && foundations[i].tower == null)
          SetTowerBonuses(foundations[i].SpawnTower(towers[i]));
    }

    // each hero guards the end of a lane
    void SpawnHeroes () {
      List<HeroType> types = loadout.heroes.GetList();
      Lane[] lanes = FindObjectsOfType<Lane>();
      // Without lanes no heroes spawn, which also prevents a modulo by zero. Otherwise heroes
      // share lanes in turn: three heroes on two lanes take lanes 0, 1, 0.
      heroes = new Hero[lanes.Length > 0 ? types.Count : 0];
      for (int i = 0; i < heroes.Length; i++) {
        LaneNode end = lanes[i % lanes.Length].input;
        // Walks the node chain to its last node, where the hero is posted.
        while (end.next != null)
          end = end.next;
        heroes[i] = Instantiate(types[i].prefab).GetComponent<Hero>();
        // The hero joins the lane end's root and keeps its world position.
        heroes[i].transform.SetParent(end.transform.root, true);
        heroes[i].Teleport(end.transform.position);
        UpgradableBonus bonus = heroes[i].GetComponent<UpgradableBonus>();
        // Upgrades run from the current bonus level up to the workshop's bonus: level 0 with a
        // bonus of 2 upgrades twice.
        if (bonus != null)
          for (int b = bonus.level; b < workshop.GetBonus(types[i]); b++)
            bonus.UpgradeBonus();
      }
    }

    public bool SpawnTower (TowerFoundation foundation, TowerType type) {
      // An occupied foundation is refused unless it only holds a preview, which the new tower
      // replaces.
      if (foundation.tower != null && !foundation.isPreview)
        return false;
      if (resources < type.price) {
        // A tower the player cannot afford also removes the preview.
        foundation.CancelPreview();
        return false;
      }
      UpdateResources(-type.price, foundation.transform);
      SetTowerBonuses(foundation.SpawnTower(type));
      onBuildTower.Invoke(type);
      analytics.UnitBuild(type);
      return true;
    }

    public void SetTowerBonuses (Tower tower) {
      UpgradableBonus bonus = tower.GetComponent<UpgradableBonus>();
      if (bonus == null)
        return;
      for (int i = bonus.level; i < workshop.GetBonus(tower.type); i++)
        bonus.UpgradeBonus();
    }

    public bool UpgradeTowerLevel (TowerFoundation foundation) {
      Tower tower = foundation.tower;
      // Upgrading needs a real tower that allows it and is still below the difficulty's level cap;
      // a preview never upgrades.
      if (tower == null || foundation.isPreview || !tower.CanUpgradeLevel() || tower.level >= difficultyParameters.maxTowerLevel)
        return false;
      // The price is charged only after it has been checked against resources.
      int price = GetLevelUpgradePrice(tower);
      if (resources < price)
        return false;
      UpdateResources(-price, foundation.transform);
      foundation.UpgradeTowerLevel();
      onUpgradeTowerLevel.Invoke(tower.type);
      analytics.UnitUpgradeLevel(tower.type, tower.level);
      return true;
    }

    public bool SellTower (TowerFoundation foundation) {
      // The foundation gives back the removed tower, or null when it had none.
      Tower tower = foundation.SellTower();
      if (tower == null)
        return false;
      UpdateResources(GetSellPrice(tower), foundation.transform);
      onSellTower.Invoke(tower.type);
      analytics.UnitSell(tower.type);
      return true;
    }

    public int GetLevelUpgradePrice (Tower tower) {
      // The upgrader is picked by the current level, so a level 0 tower pays
      // levelUpgraders[0].cost.
      return tower.type.levelUpgraders[tower.level].cost;
    }

    public int GetSellPrice (Tower tower) {
      int paid = tower.type.price;
      for (int i = 0; i < tower.level; i++)
        paid += tower.type.levelUpgraders[i].cost;
      // The refund is a share of everything paid. A price of 100 plus upgrades costing 50 and 80
      // at level 2 makes 230, and 230 × 0.6 = 138.
      return Mathf.RoundToInt(paid * sellRatio);
    }

  }

}
