/*
 * Enables the button only while the reward is available, refreshed on each time update and once
 * the manager loads. A click collects the reward, logs it and opens a video popup given this
 * component. The popup calls OnVideoPopupEnd, which doubles the collected reward on success and
 * raises onComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
// Hub button to collect the daily reward, then offer to double it with a video
public class DailyReward : MonoBehaviour {
    public Button button;
    public Text amount;

    [Header("Events")]
    public UnityEvent onComplete = new UnityEvent();

    [Inject(false)] DailyRewardManager manager;
    [Inject(false)] TimeManager timeManager;
    [Inject(false)] Scenes scenes;
    [Inject(false)] GameAnalytics analytics;

    DailyRewardManager.Reward reward;

    void Awake() {
        button.onClick.AddListener(OnClick);
    }

    void Start() {
        Injector.Inject(this);
        timeManager.onUpdate.AddListener(UpdateState);
        manager.WhenLoaded(UpdateState);
    }

    void OnDestroy() {
        if ( timeManager != null ) timeManager.onUpdate.RemoveListener(UpdateState);
    }

    void UpdateState() {
        bool available = manager.IsAvailable();
        button.interactable = available;
        amount.text = available ? manager.GetReward().amount.ToString() : string.Empty;
    }

    void OnClick() {
        reward = manager.Collect();
        // A null result means nothing was collected, so no popup opens.
        if ( reward == null ) return;

        analytics.DailyRewardOpen();
        // Refreshing right after collecting disables the button and clears the amount once the
        // reward is no longer available.
        UpdateState();
        scenes.Push(DailyRewardVideoPopup.SCENE, OnPopupLoaded);
    }

    void OnPopupLoaded(SceneResult result) {
        (result.controller as DailyRewardVideoPopup).Setup(this);
    }

    /// <summary>
    /// success defaults to true, so a call with no argument doubles the reward.
    /// </summary>
    public void OnVideoPopupEnd(bool success = true) {
        if ( success ) manager.Double(reward);
        reward = null;
        onComplete.Invoke();
    }
}}
