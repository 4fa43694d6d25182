/*
 * Maps a raw value onto a slider through a piecewise-linear model of keys, each pairing a value
 * with a slider position from 0 to 1. SetValue applies a value at once, while SetAnimatedValue
 * tweens the stored value and reapplies it on every tween update; both first stop any earlier
 * tween. ApplyValue runs Evaluate, then squeezes the result into the range from cheatPercentage to
 * 1.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlexibleSlider : MonoBehaviour
{
  public float cheatPercentage;
  public Slider slider;
  public Key[] keys;
  private Keyframe[] model;
  private float value;
  private bool invalid;
  private Tweener animateTween;

  [Serializable]
  public class Key
  {
    public float value;
    [Tooltip("From 0 to 1")]
    public float position;

    public Key(float val, float pos)
    {
      value = val;
      position = pos;
    }
  }

  private void Awake()
  {
    if (slider == null)
    {
      invalid = true;
    }
  }

  public void SetValue(float value)
  {
    if (invalid)
      return;
    animateTween.Kill();
    this.value = value;
    ApplyValue();
  }

  public Tweener SetAnimatedValue(float value, float time = 0.4f, Ease ease = Ease.OutQuad)
  {
    if (invalid)
      return null;
    animateTween.Kill();
    animateTween = DOTween.To(() => this.value, x => this.value = x, value, time)
                .SetEase(ease)
                .OnUpdate(ApplyValue)
    ;
    return animateTween;
  }

  private void ApplyValue()
  {
    var ratio = Evaluate(value);
    // Lifts any positive ratio so the bar never shows less than cheatPercentage: with 0.2 and a
    // ratio of 0.5, the slider gets 0.8 * 0.5 + 0.2 = 0.6.
    var current = (1f - cheatPercentage) * ratio + cheatPercentage;

    if (ratio <= 0f)
        current = 0f;

    slider.value = current;
  }


  /**
   * Model defined over key points
   * From: 0 0.5 0.6 0.75 1.0
   * To: 0 0.3 0.4 0.5  1.0
  **/
  public void SetModel(Key[] modelValues)
  {
    if (modelValues.Length < 2) {
      Debug.LogWarning("Distribution model must have AT LEAST 2 values (start & end).");
      invalid = true;
    } else {
      invalid = false;
    }
    keys = modelValues;
  }

  private float Evaluate(float value)
  {
    if (invalid)
      return 0f;

    var from = keys[0];
    var to = keys[keys.Length - 1];
    // Keys must be in ascending value order. The walk keeps the last key at or below value as from
    // and the first key above it as to. Past the last key, or below the first, both ends are the
    // same key, so range is 0 and that key's position is returned.
    for (int i = 0; i < keys.Length; i ++) {
      if (keys[i].value > value) {
        to = keys[i];
        break;
      } else {
        from = keys[i];
      }
    }

    var range = to.value - from.value;
    var ratio = range != 0f ? (value - from.value) / range : 0f;

    var diff = to.position - from.position;
    return Mathf.Clamp(from.position + (diff * ratio), 0f, 1f);
  }
}
