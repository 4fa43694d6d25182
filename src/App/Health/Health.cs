/*
 * Tracks hit points with armor-reduced damage and healing capped at maximum, raises onChange on
 * each applied change and onDeath on reaching 0, then destroys its GameObject. Start takes the
 * serialized health value as both current and maximum.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace App {
  public class HealthEvent : UnityEvent<Health, Transform> { }

  public class Health : MonoBehaviour {

    [ReadOnly]
    public float maximum;
    [ReadOnly]
    public bool dead;

    public bool damagable = true;
    public Stat health = new Stat(20);
    public Stat armor = new Stat(0);

    [Header ("Events")]
    public HealthEvent onDeath = new HealthEvent();
    public HealthEvent onChange = new HealthEvent();

    void Start () {
      ResetTo(health.value);
    }

    public bool Modify (float amount, Transform from, bool ignoreArmor = false) {
      if (dead || (amount == 0) || !damagable)
        return false;
      if (amount < 0 && !ignoreArmor) {
        // For example, -5 with armor 2 becomes -3, while -1 becomes 0 and is not applied.
        amount = Mathf.Min(0, amount + armor.value); // armor reduces damage
        if (amount == 0)
          return false;        // no damage
      }
      // The cap is the larger of maximum and the current value: 18 + 5 with maximum 20 gives 20,
      // and a value already above maximum is not trimmed.
      health.value = Mathf.Clamp(health.value + amount, 0, Mathf.Max(maximum, health.value));
      onChange.Invoke(this, from);
      // onChange has already fired, so listeners see the 0 before onDeath.
      if (health.value == 0)
        Die(from);
      return true;
    }

    public bool Damage (float amount, Transform from, bool ignoreArmor = false) {
      return Modify(-amount, from, ignoreArmor);
    }

    public bool Heal (float amount, Transform from) {
      return Modify(amount, from, true);
    }

    public void Die (Transform from = null) {
      dead = true;
      onDeath.Invoke(this, from);
      Destroy();
    }

    public virtual void Reset () {
      ResetTo(maximum);
    }

    public virtual void ResetTo (float value) {
      maximum = value;
      health.value = value;
      damagable = true;
    }

    public virtual void SetMax (float value) {
      maximum = value;
    }

    void Destroy () {
      Destroy(gameObject);
    }

    public float Value {
      get {
        return health.value;
      }
    }

    public float Progress {
      get {
        return health.value / maximum;
      }
    }

    /// <summary>
    /// False when the target has no Health or the change is not applied.
    /// </summary>
    public static bool Modify (Component target, float amount, Transform from, bool ignoreArmor = false) {
      if (target == null)
        return false;
      Health health = target.GetComponent<Health>();
      if (health == null)
        return false;
      return health.Modify(amount, from, ignoreArmor);
    }

  }

}
