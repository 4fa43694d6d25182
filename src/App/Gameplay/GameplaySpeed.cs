/*
 * Drives the global Time.timeScale through an eased Tween that Update steps with unscaled time,
 * which keeps running when the scale is 0.
 */
using LorvaTor;
using UnityEngine;

namespace App {
  [RequireComponent (typeof (Gameplay))]
  public class GameplaySpeed : MonoBehaviour
  {
    private Tween tween;

    void OnDestroy () {
      Time.timeScale = 1;
    }

    void Update () {
      if (tween != null && !tween.IsComplete()) {
        float scale = tween.Update(Time.unscaledDeltaTime);
        // 0.05 or less snaps to 0.
        Time.timeScale = scale <= 0.05 ? 0 : scale;
      }
    }

    public float scale {
      get {
        return tween != null ? tween.end : Time.timeScale;
      }
      set {
        Set(value, 0.5f);
      }
    }

    public Tween Set (float scale, float time = 0.5f) {
      scale = Mathf.Max(0, scale);
      // Zero or negative time applies the scale at once and returns null rather than a tween.
      if (time <= 0) {
        Time.timeScale = scale;
        tween = null;
        return tween;
      }
      if (tween == null)
        tween = new Tween();
      tween.Reset(Time.timeScale, scale, time).SetEase(Easing.SineInOut);
      GetComponent<Gameplay>().onChangeSpeed.Invoke(GetComponent<Gameplay>());
      return tween;
    }

  }

}
