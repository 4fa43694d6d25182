/*
 * Shows the level-select star count in the hub. It fades in while the LevelSelect section is
 * current and fades out otherwise. It starts invisible, waits for all sections to load, then reads
 * the level select section and updates on its onStarSet event, optionally as value over total.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;
using DG.Tweening;

namespace UI {
public class HubStars : MonoBehaviour {
    public Text text;
    public CanvasGroup group;
    public bool displayTotal;

    LevelSelect levelSelect;
    Tweener animTween;

    int totalStars;

    void Awake() {
        group.alpha = 0;
    }
    
    void Start() {
        Injector.Inject(this);
        // Hub.main is set in Hub's Awake, which runs before this Start.
        Hub.main.WhenAllSectionLoaded(Init);
        Hub.main.onSectionChange.AddListener(OnSectionChange);
    }

    void Init() {
        // The section index comes from casting the App.Section value.
        levelSelect = Hub.main.GetSectionByIndex((int)App.Section.LevelSelect) as LevelSelect;
        
        OnSectionChange(Hub.main.currentSection);

        totalStars = levelSelect.GetTotalStars();
        levelSelect.onStarSet.AddListener(SetValue);
        if ( levelSelect.starSet ) SetValue(levelSelect.GetCurrentStars());
    }

    void OnSectionChange(HubSection section) {
        if ( section is LevelSelect ) Show();
        else Hide();
    }

    void Show() {
        // Killing the running fade keeps quick section switches from having two fades fight over
        // alpha.
        if ( animTween != null ) animTween.Kill();
        animTween = group.DOFade(1, 0.5F);
    }

    void Hide() {
        if ( animTween != null ) animTween.Kill();
        animTween = group.DOFade(0, 0.5F);
    }

    void SetValue(int value) {
        Animations.feedback.Bloop(transform, 0.25F, 1.1F, 1f, true);
        // With value 12 and total 30, this shows a coloured 12 followed by /30.
        if ( displayTotal ) text.text = "<color=#8CF239FF>"+value+"</color>/"+totalStars;
        else text.text = value.ToString();
    }
}}
