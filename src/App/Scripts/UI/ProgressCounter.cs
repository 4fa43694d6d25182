/*
 * A counter that shows value and total as formatted text and fills a slider to value over total.
 * UpdateDisplay writes the text and sets the slider directly, unless a slider tween is still
 * running. AnimateTo tweens the slider to the target fraction on unscaled time alongside the base
 * counter animation, and clears the tween reference when it completes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class ProgressCounter : BaseCounter
  {
    public Slider slider;

    [Tooltip("Will use counter text value when empty, refer to 'system.string.format' on MSDN. IE: '{0}<color=#8cf239>/{1}</color>'")]
    public string counterFormat;

    protected int total = 1;

    public Tweener sliderTween = null;

    public int Total
    {
      get { return total; }
      set
      {
        if (value == this.total)
          return;
          
        this.total = value;
        UpdateDisplay(this.value);
      }
    }

    public void Set(int value, int total)
    {
      this.total = total;
      this.value = value;
    }

    protected override void Awake()
    {
      if (string.IsNullOrEmpty(counterFormat) && counter != null)
        counterFormat = counter.text;

      // Falls back to "{0}/{1}" when no format exists or it lacks the value placeholder, so value
      // 3 of 10 prints "3/10".
      if (string.IsNullOrEmpty(counterFormat) || counterFormat.IndexOf("{0}") == -1)
      {
        Debug.LogWarning("Setting default counterFormat for " + gameObject.name);
        counterFormat = "{0}/{1}";
      }

      base.Awake();
      round = true;
      slider.interactable = false;
      slider.minValue = 0f;
      slider.maxValue = 1f;
      value = 0f;
    }

    protected override void UpdateDisplay(float to)
    {
      displayed = to;
      var intTo = Mathf.RoundToInt(to);
      SetText(string.Format(counterFormat, intTo, total));

      if (sliderTween == null)
        slider.value = value / total;
    }

    public override LorvaTor.Tween AnimateTo(float to, float time = 1f, Ease ease = Ease.OutSine)
    {
      // The slider target is a fraction of total: animating to 30 with a total of 120 gives 0.25.
      var sliderTo = to / total;
      if (sliderTween != null)
        sliderTween.Kill();

      sliderTween = DOTween.To(() => slider.value, x => slider.value = x, sliderTo, time)
                   .SetEase(ease)
                   .SetUpdate(true)
                   .OnComplete(OnSliderTweenComplete)
                   ;

      return base.AnimateTo(to, time, ease);
    }

    private void OnSliderTweenComplete()
    {
      sliderTween = null;
    }
  }
}
