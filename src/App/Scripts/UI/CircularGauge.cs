/*
 * A radial fill gauge with an optional overlay for the full state. Fill stores a clamped value but
 * an unclamped target, then either jumps the bar to the target or lets Update ease toward it.
 * UpdateFullState fades barFull in when the value reaches exactly 1 and out otherwise. After
 * fading out, barFull is hidden unless the value has returned to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class CircularGauge : BaseWidgetItem
  {
    public bool animated;
    public Image bar;
    public Image barFull;

    // Controlled value for display
    protected float value;
    protected float fill;
    protected float fillTarget;
    protected bool fullIsVisible;

    // Simple control getter/setter
    public float Value
    {
      get
      {
        return value;
      }
      set
      {
        Fill(value);
      }
    }

    void Start()
    {
      if (barFull != null)
      {
        fullIsVisible = barFull.gameObject.activeSelf;
      }

      Fill(value, true);
    }

    void Update()
    {
      if (animated && fillTarget != fill)
      {
        // Each frame closes a fraction of the remaining gap. At 60 fps that is 7/60, about 0.117,
        // so easing from 0 to 1 reaches about 0.117 on the first frame.
        fill += (fillTarget - fill) * Time.deltaTime * 7;

        // Make sure it reaches it after a while
        if (Mathf.Abs(fillTarget - fill) < 0.1f)
        {
          fill = fillTarget;
        }

        bar.fillAmount = fill;

        if (barFull != null)
        {
          barFull.fillAmount = fill;
        }
      }
    }

    protected virtual void OnRecycle()
    {
      bar.DOKill(true);

      if (barFull != null)
      {
        barFull.DOKill(true);
      }
    }

    public void Fill(float value, bool instant = false)
    {
      this.value = Mathf.Clamp(value, 0, 1);
      fillTarget = value;

      if (instant || !animated)
      {
        bar.fillAmount = fill = fillTarget;
      }

      UpdateFullState(instant);
    }

    protected void UpdateFullState(bool instant = false)
    {
      if (barFull != null)
      {
        // This uses the current fill, not the target, so barFull matches bar at this moment.
        barFull.fillAmount = fill;

        // fade in/out
        float time = instant ? 0 : 0.5f;

        if (value == 1)
        {
          barFull.gameObject.SetActive(true);

          if (!fullIsVisible)
          {
            Animations.fade.FadeIn(barFull, time, Ease.OutQuint);
          }

          fullIsVisible = true;
        }
        else
        {
          if (fullIsVisible)
          {
            Animations.fade.FadeOut(barFull, time, Ease.InQuint)
            .OnComplete(OnFullFadeOut);
          }

          fullIsVisible = false;
        }
      }
    }

    protected void OnFullFadeOut()
    {
      // This ignores a fade-out that completes after the value has returned to 1.
      if (value >= 1)
      {
        return;
      }

      barFull.gameObject.SetActive(false);
    }
  }
}
