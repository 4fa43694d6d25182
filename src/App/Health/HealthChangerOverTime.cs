/*
 * Spreads a health change evenly over time as a component on the target: Apply adds or refreshes
 * it, Update applies each frame's share ignoring armor, and LateUpdate removes it and its effect
 * object once the duration is spent.
 */
using UnityEngine;

namespace App {
  public class HealthChangerOverTime : MonoBehaviour {

    [HideInInspector]
    public static EnemyEvent onEnemyApply = new EnemyEvent();

    public Health health;
    [Tooltip ("Health change over duration")]
    public float amount = -1;
    [Tooltip ("Duration of the effect in second")]
    public float duration = 5;
    public Transform source;

    private float amountPerSecond;
    private Transform vfx;

    public void Refresh (Health health, float amount, float duration, Transform source = null, Transform vfxPrefab = null) {
      this.health = health;
      this.source = source;
      this.amount = amount;
      this.duration = duration;
      // -10 over 5 s gives -2 per second.
      amountPerSecond = amount / duration;
      if (vfxPrefab != null && vfx == null) {
        // Created once per component at the Target position and kept across refreshes.
        vfx = Instantiate(vfxPrefab, GetComponent<Target>().position, Quaternion.identity);
        vfx.SetParent(transform, true);
      }
    }

    public float GetDamageLeft () {
      // The change still to come, e.g. 2 s left at -2/s gives -4.
      return duration * amountPerSecond;
    }

    void Update () {
      float deltaTime = Time.deltaTime;
      // apply health change continuously
      duration -= deltaTime;
      if (duration < 0) {
        // Trims the last step so the total matches amount: 0.1 s left and a 0.3 s frame give a 0.1
        // s step.
        deltaTime += duration;
        duration = 0; // done
      }
      health.Modify(amountPerSecond * deltaTime, source, true);
    }

    void LateUpdate () {
      if (duration == 0)
        Destroy();
    }

    public void Destroy () {
      if (vfx != null)
        Destroy(vfx.gameObject);
      Destroy(this);
    }

    public static bool Apply (Component target, float amount, float duration, Transform source = null, Transform vfxPrefab = null) {
      if (target == null)
        return false;
      Health health = target.GetComponent<Health>();
      if (health == null)
        return false;
      HealthChangerOverTime changer = target.GetComponent<HealthChangerOverTime>();
      if (changer == null) {
        changer = target.gameObject.AddComponent<HealthChangerOverTime>();
      }
      else {
        // if already have the change applied, only override if the change applied is superior
        if (changer.GetDamageLeft() < amount) {
          // With damage, -6 left rejects a new -4, while -8 or -6 refreshes.
          return false;
        }
      }
      changer.Refresh(health, amount, duration, source, vfxPrefab);
      onEnemyApply.Invoke(target.transform, source);
      return true;
    }

  }

}
