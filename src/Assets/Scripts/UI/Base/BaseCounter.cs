/*
 * A numeric Text counter that either shows a value at once or eases the shown number toward it.
 * Setting value stores current; while a tween runs, it restarts the tween toward the new value,
 * otherwise it writes the text directly. Update drives the tween with unscaled time. UpdateDisplay
 * rounds when asked and writes the text only when the shown number changes. Lock freezes both
 * value and AnimateTo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using DG.Tweening;

namespace UI
{
  public class BaseCounter : MonoBehaviour
  {
    [HideInInspector]
    public CounterEvent onAnimationComplete = new CounterEvent();

    // References
    public Text counter;
    public Color counterDisabledColor = new Color(337, 9, 95);
    private Color counterColor;

    // values
    public bool round = true;
    public LorvaTor.Tween tween = new LorvaTor.Tween();

    [ReadOnly]
    public bool isTweening = false;
    protected float current = 0;
    protected float displayed = 0;
    protected bool locked = false;

    // Custom event to trigger when animation is complete on display
    [System.Serializable]
    public class CounterEvent : UnityEvent<BaseCounter> { }

    public float value
    {
      get { return current; }
      set
      {
        if (locked)
        {
          return;
        }

        current = value;

        if (isTweening)
        {
          // The new tween lasts at least 0.2 s, so with 0.1 s remaining it still runs for 0.2 s.
          AnimateTo(value, Mathf.Max(0.2f, tween.Remaining()), Ease.OutSine);
        }
        else
        {
          UpdateDisplay(current);
        }
      }
    }

    protected virtual void Awake()
    {
      isTweening = false;

      if (counter != null)
      {
        counterColor = counter.color;
      }

      Redraw();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
      if (isTweening)
      {
        tween.Update(Time.unscaledDeltaTime);
        UpdateDisplay(tween.value);
      }
    }

    protected virtual void UpdateDisplay(float to)
    {
      if (round)
      {
        // Mathf.RoundToInt rounds .5 to the even number, so 2.5 shows as 2 and 3.5 as 4.
        to = Mathf.RoundToInt(to);
      }

      if (displayed == to)
      {
        return;
      }

      displayed = to;
      SetText(displayed + "");
    }

    public virtual void Redraw()
    {
      // -1 forces a write, because UpdateDisplay skips values equal to displayed.
      displayed = -1;
      UpdateDisplay(current);
    }

    public virtual void SetValue(float value)
    {
      this.value = value;
    }

    public virtual void SetValue(int value)
    {
      this.value = value;
    }

    public virtual void SetText(string text)
    {
      if (counter == null)
      {
        Debug.LogError("Missing text on " + gameObject.name);
      }

      counter.text = text;
    }

    public Tweener SetDisabledColor(bool disabled, float time = 0.4f)
    {
      counter.DOKill();
      return counter.DOColor(disabled ? counterDisabledColor : counterColor, time).SetEase(Ease.OutQuint);
    }

    public virtual LorvaTor.Tween AnimateTo(float to, float time = 1f, Ease ease = Ease.OutSine)
    {
      // Instant animation
      if (locked)
      {
        return null;
      }

      // A time of zero or less assigns value instead of tweening and raises onAnimationComplete at
      // once.
      if (time <= 0)
      {
        value = to;
        OnTweenComplete();
        return null;
      }

      isTweening = true;
      // The tween starts from displayed rather than current, so the animation begins at the number
      // on screen.
      tween.Reset(displayed, to, time);
      tween.SetEase(ease);
      tween.OnComplete(OnTweenComplete);

      return tween;
    }

    protected virtual void OnTweenComplete()
    {
      isTweening = false;
      onAnimationComplete.Invoke(this);
    }

    public void Lock(bool locked = true)
    {
      this.locked = locked;
    }

    public bool IsLocked()
    {
      return this.locked;
    }
  }
}
