using UnityEngine;

namespace UI
{
  // A componente to spawn FX from anywhere
  [ExecuteInEditMode]
  public class VfxSpawner : MonoBehaviour
  {
    public System.Action onFxDisposed;
    // Spawn from start (forcing delay!)
    public bool spawnOnStart;
    // Does it remove older ones? also reset origin option
    public bool removeOnSpawn = true;

    // if Duration > 0, the effect will disappear when time expires
    // deduced from removeIn
    public float duration;

    public GameObject current;

    [HideInInspector()]
    public bool isActive;

    public Vfx vfx;

    protected float removeIn;

    void Start()
    {
      if (spawnOnStart)
      {
        Spawn();
      }
    }

    void Update()
    {
      if (isActive)
      {
        // Catches effects destroyed or deactivated elsewhere, such as by their own lifetime, and
        // reports them through Disposed.
        if (current == null || !current.activeInHierarchy)
        {
          Disposed();
        }
      }

      // Controlled removal from duration
      if (removeIn > 0 && current != null)
      {
        // Scaled time, so the countdown pauses while Time.timeScale is 0. Only positive durations
        // count down.
        removeIn -= Time.deltaTime;
        if (removeIn <= 0)
        {
          Destroy(current);
          Disposed();
        }
      }
    }

    protected void Disposed()
    {
      current = null;
      isActive = false;

      if (onFxDisposed != null)
      {
        // The callback stays set after firing. Only the next Spawn replaces it.
        onFxDisposed();
      }
    }

    public void Remove()
    {
      if (current == null)
      {
        return;
      }

      // An inactive effect is not destroyed, only forgotten.
      if (current.activeInHierarchy)
      {
        Destroy(current);
      }

      Disposed();
    }

    public void Spawn(Vfx vfx = null, System.Action onFxDisposed = null)
    {
      if (vfx == null)
      {
        vfx = this.vfx;
      }

      // remove from start
      if (removeOnSpawn)
      {
        // Remove runs before the callback is replaced, so the previous caller is told its effect
        // went away.
        Remove();
      }

      this.onFxDisposed = onFxDisposed;

      if (vfx.prefab == null && vfx.mobilePrefab == null)
      {
        // Only logs and carries on. SpawnInto then returns null and isActive stays false.
        Debug.LogError("No VFX prefab on " + gameObject.name);
      }

      current = vfx.SpawnInto(transform);

      isActive = current != null;
      removeIn = duration;
    }
  }
}
