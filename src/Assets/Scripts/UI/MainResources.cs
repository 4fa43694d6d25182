/*
 * Keeps the soft and hard counters in step with the wallet, animating to each new amount unless
 * the counter is locked. Animate locks a counter while a resource effect flies to it. When the
 * first item lands, it unlocks the counter and counts up to the final amount over the rest of the
 * effect's time.
 */
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
[RequireComponent(typeof(CanvasGroup))]
public class MainResources : MonoBehaviour {
    [Header("Counters")]
    public ResourceCounter soft;
    public ResourceCounter hard;

    [Header("Effect")]
    public ResourceEffect effectPrefab;
    public float counterTime = 0.6f;

    [Inject(false)] App.Wallet wallet;

    void Start() {
        Injector.Inject(this);
        wallet.onChange.AddListener(UpdateCounters);
        if ( wallet.isLoaded ) {
            soft.SetValue(wallet.soft);
            hard.SetValue(wallet.hard);
        }
    }

    void OnDestroy() {
        if ( wallet != null ) wallet.onChange.RemoveListener(UpdateCounters);
    }

    // Counters follow the wallet unless locked
    void UpdateCounters() {
        UpdateCounter(App.Store.Resource.soft);
        UpdateCounter(App.Store.Resource.hard);
    }

    void UpdateCounter(App.Store.Resource resource) {
        ResourceCounter counter = GetCounter(resource);
        float value = wallet.Get(resource);
        // Locked counters skip wallet updates; Lock(false) calls this method again to catch them
        // up.
        if ( counter.IsLocked() || counter.value == value ) return;
        counter.AnimateTo(value, counterTime);
        counter.SetValue(value);
    }

    public ResourceCounter GetCounter(App.Store.Resource resource) {
        // Any resource other than hard maps to the soft counter.
        return resource == App.Store.Resource.hard ? hard : soft;
    }

    public void Lock(App.Store.Resource resource, bool locked = true) {
        ResourceCounter counter = GetCounter(resource);
        counter.Lock(locked);
        if ( !locked ) UpdateCounter(resource);
    }

    public void LockAll(bool locked) {
        Lock(App.Store.Resource.soft, locked);
        Lock(App.Store.Resource.hard, locked);
    }

    // Fly the amount to its counter, which counts up to 'after' as it lands
    public ResourceEffect Animate(App.Store.Resource resource, int amount, int after, Transform from, Transform overlay = null) {
        ResourceCounter counter = GetCounter(resource);
        counter.Lock(true);

        ResourceEffect effect = ResourceEffect.Spawn(resource, amount, from, counter.transform, effectPrefab, overlay);
        effect.onFirstLanded.AddListener(item => {
            // Unlocking here does not call UpdateCounter, so the counter goes to 'after' rather
            // than to the wallet's value.
            counter.Lock(false);
            // Counts over the time left after the first landing; for example, a total of 1.2 s
            // with the first landing at 0.4 s gives 0.8 s.
            counter.AnimateTo(after, effect.totalTime - effect.firstLandTime);
            counter.SetValue(after);
        });
        return effect;
    }
}}
