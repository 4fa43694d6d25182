/*
 * UpdateState caches the daily mission on each time update and once missions load, and hides the
 * button when there is none. A click hands the cached mission to the popup. Accepting starts it,
 * sets its level and pushes Loadout.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
// Hub button showing today's mission: its popup, then the Loadout for the mission's level
public class DailyMission : MonoBehaviour {
    public Button button;
    public Localize title;

    [Inject(false)] MissionManager missions;
    [Inject(false)] TimeManager timeManager;
    [Inject(false)] Scenes scenes;
    [Inject(false)] GameData gameData;

    MissionAsset mission;

    /// <summary>
    /// The listener is added in Awake, before injection happens in Start. OnClick ignores clicks
    /// while no mission is cached.
    /// </summary>
    void Awake() {
        button.onClick.AddListener(OnClick);
    }

    void Start() {
        Injector.Inject(this);
        timeManager.onUpdate.AddListener(UpdateState);
        missions.WhenLoaded(UpdateState);
    }

    void OnDestroy() {
        // The null check covers the case where injection in Start never ran.
        if ( timeManager != null ) timeManager.onUpdate.RemoveListener(UpdateState);
    }

    void UpdateState() {
        mission = missions.GetDailyMission();
        button.gameObject.SetActive(mission != null);
        if ( mission != null ) title.SetTerm(mission.Properties.MissionTitle);
    }

    void OnClick() {
        if ( mission == null ) return;
        scenes.Push(MissionPopup.SCENE, OnPopupLoaded);
    }

    void OnPopupLoaded(SceneResult result) {
        (result.controller as MissionPopup).SetMission(mission, OnAccept);
    }

    void OnAccept(MissionAsset accepted) {
        missions.StartMission(accepted);
        gameData.level = accepted.Properties.MissionLevel;
        scenes.Push(LoadoutScene.SCENE);
    }
}}
