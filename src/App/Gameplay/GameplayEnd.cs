/*
 * Runs the end of a level alongside Gameplay: Init freezes play and fills the GameResult, then
 * offers the last-chance popup or starts the end screen. That path is a chain of delayed
 * callbacks: pickup collection and vignette, rewards, a camera screenshot, then the WinLevel scene
 * showing that screenshot as a frozen backdrop before Gameplay is destroyed. Init uses the
 * gameplay reference that Start assigns, so it must run after Start.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using Sound;
using UI;
using UnityEngine;

namespace App {

  [RequireComponent (typeof (Gameplay))]
  public class GameplayEnd : MonoBehaviour
  {
    public static float endDelay = 2;
    public static float endDelayWithResources = 2.7f;

    [Inject (false)] private LevelManager levelManager;
    [Inject (false)] private Scenes scenes;
    [Inject (false)] private GameSound gameSound;
    [Inject (false)] private PackManager packs;
    [Inject (false)] private Wallet wallet;
    [Inject (false)] private Hud hud;
    [Inject (false)] private MissionManager missions;
    [Inject (false)] private GameAnalytics analytics;
    [Inject (false)] private GameRewards rewards;

    private Gameplay gameplay;
    private GameResult result;
    private WinChancePopup lastChance;

    void Start () {
      gameplay = GetComponent<Gameplay>();
      enabled = false;
    }

    public void Init (bool won) {
      // Once the state is END, further calls are ignored, so the result and screens are produced
      // once.
      if (gameplay.state == Gameplay.GameplayState.END) {
        Debug.LogWarning("Already ending gameplay");
        return;
      }
      Injector.Inject(this);
      enabled = true;
      gameplay.Pause();
      gameplay.state = Gameplay.GameplayState.END;
      gameplay.onEnd.Invoke(gameplay);
      // Snapping to 1 first makes the 2-second ease to a stop always start from normal speed.
      gameplay.speed.Set(1, 0);
      gameplay.speed.Set(0, 2).SetEase(Easing.SineInOut);
      gameplay.state = Gameplay.GameplayState.END;
      result = gameplay.data.result;
      result.won = won;
      result.stars = 0;
      // Cast before dividing to get a fraction: 3 early waves out of 12 give 0.25.
      result.wavesEarlyPercent = (float) result.wavesCalledEarly / result.wavesTotal;
      if (won) {
        SetStars();
        ShowEndScreen();
      }
      else if (gameplay.hasOneLastChance) {
        ShowLastChance();
      }
      else {
        ShowEndScreen();
      }
    }

    void SetReward () {
      if (missions.CurrentMission != null) {
        if (result.won) {
          result.missionReward = missions.CompleteMission();
          if (result.missionReward.pack != null)
            result.openNow = true;
          else
            rewards.Give(result.mission, (GameReward) null);
        }
        else {
          missions.ClearMission();
        }
      }
      else {
        // Checked before giving, as the give may itself fill the last slot.
        bool wasFull = packs.IsFull();
        result.pack = rewards.Give(result, gameplay);
        // no free slot left: the pack is opened right away
        if (wasFull && result.pack != null) {
          result.pack = rewards.allSlotsFullPack;
          result.openNow = true;
        }
      }
    }

    void SetStars () {
      result.stars = GetNumberOfStars(gameplay.life, result.livesTotal);
      DifficultyParameters parameters = gameplay.difficultyParameters;
      // Saved only on improvement, and never for mission runs.
      if (result.stars > parameters.stars && missions.CurrentMission == null) {
        parameters.stars = result.stars;
        levelManager.Save();
      }
    }

    /// <summary>
    /// With maxLife 20: 20 gives 3, 11 to 19 give 2 (integer half is 10), 1 to 10 give 1, 0 gives
    /// 0.
    /// </summary>
    int GetNumberOfStars (int life, int maxLife) {
      if (life == maxLife)
        return 3;
      if (life > maxLife / 2)
        return 2;
      if (life > 0)
        return 1;
      return 0;
    }

    void ShowLastChance () {
      scenes.Push("WinChancePopup", (SceneResult sceneResult) => {
        lastChance = sceneResult.controller as WinChancePopup;
        lastChance.onComplete += OnChancePopupComplete;
      });
    }

    void OnChancePopupComplete (WinChancePopup popup) {
      // Accepting marks the chance used and shows no end screen from here; declining ends as a
      // normal loss.
      if (popup.positive) {
        gameplay.data.result.lastChanceUsed = true;
        lastChance = null;
      }
      else {
        ShowEndScreen();
      }
    }

    void ShowEndScreen () {
      Animations.DelayCallTo(OnShowEndScreen, 0.5f, transform);
    }

    void OnShowEndScreen () {
      bool hasResources = false;
      foreach (ResourcePickup pickup in FindObjectsOfType<ResourcePickup>()) {
        hasResources = true;
        gameplay.PickupResource(pickup);
      }
      float delay = hasResources ? endDelayWithResources : endDelay;
      // The vignette waits half the delay and runs for the other half, so with 2.7 s it ends at
      // 2.7 s, together with the callback below.
      hud.EndVignette(result.won, delay * 0.5f).SetDelay(delay * 0.5f);
      Animations.DelayCallTo(EndScreenDelayComplete, delay, transform);
    }

    void EndScreenDelayComplete () {
      gameplay.onEndComplete.Invoke(gameplay);
      SetReward();
      gameplay.gameCamera.GetComponent<Screenshot>().Take(OnScreenshotComplete);
      gameplay.speed.Set(0.1f, 0.5f);
      gameSound.StopMusic();
    }

    void OnScreenshotComplete (Texture2D screenshot) {
      scenes.Push("WinLevel", (SceneResult sceneResult) => {
        WinLevel winLevel = sceneResult.controller as WinLevel;
        winLevel.background.SetFreezeFrame(screenshot, OnEndScreenshotDisplayed);
      });
    }

    void OnEndScreenshotDisplayed () {
      analytics.LevelEnd(gameplay.data, "LevelEnd");
      // Time scale is reset to 1 at once before Gameplay is destroyed, so later scenes don't
      // inherit the stop.
      gameplay.speed.Set(1, 0);
      gameplay.Destroy();
    }

  }

}
