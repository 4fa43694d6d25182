/*
 * Shows a time in seconds as text, rounded up to whole seconds, and optionally as a slider tied to
 * the fraction of totalTime left. When countDown is on, Update subtracts unscaled time and invokes
 * onComplete once time reaches zero. SetState binds a TimerState, and Sync copies its remaining
 * and total times in. SetCountdown swaps in a new completion listener, removing the one it added
 * before.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
  public class TimerView : MonoBehaviour
  {
    [Header("Timer")]
    public Text text;

    [Tooltip("Time in seconds")]
    public float time;
    [Tooltip("Total time (optional)")]
    public float totalTime;
    [Tooltip("Total time progress")]
    public float currentProgress;

    [Tooltip("Time automatically ticks towards zero")]
    public bool countDown;

    [Header("Slider")]
    public Slider slider;
    public bool inverseSlider;

    [Header("Events")]
    public UnityEngine.Events.UnityEvent onComplete;

    protected int displayedTime = -1;
    protected TimerState state;
    protected UnityEngine.Events.UnityAction completeCall;
    
    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
      if (countDown && time > 0)
      {
        time -= Time.unscaledDeltaTime;
        SetTime(time);
        if (time <= 0)
        {
          time = 0;
          onComplete.Invoke();
        }
      }
    }

    public void SetState(TimerState state)
    {
      this.state = state;
      if (state != null)
        Sync();
    }

    public Tweener AnimateFill(float time = 0.6f)
    {
      state = null;
      return DOTween.To(() => this.time, SetTime, 0f, time);
    }

    public void Sync()
    {
      if (state == null)
        return;

      if (state.remaining > 0)
        SetCountdown(state.remaining, state.total);
      else
      {
        totalTime = state.total;
        SetTime(0f);
      }
    }

    public void SetCountdown(float seconds, float totalTime, UnityEngine.Events.UnityAction onComplete = null)
    {
      this.totalTime = totalTime;
      SetTime(seconds);
      countDown = true;

      this.onComplete.RemoveListener(completeCall);
      completeCall = onComplete;
      if (onComplete != null)
        this.onComplete.AddListener(onComplete);
    }

    public void SetTime(float seconds)
    {
      time = seconds;
      var intSeconds = Mathf.CeilToInt(seconds);
      // Text is rebuilt only when the whole-second value changes: 9.3 and 9.01 both round up to 10
      // and share one rebuild.
      if (intSeconds != displayedTime)
      {
        displayedTime = intSeconds;
        text.text = TimeUtils.Format(intSeconds, "{0:D1}h {1:D2}m", "{0:D1}:{1:D2}");
      }

      currentProgress = totalTime > 0 ? time / totalTime : 0;
      if (slider != null)
      {
        // currentProgress is the fraction left: with 30 of 120 seconds left it is 0.25, so the
        // slider shows 0.75 unless inverseSlider is set.
        slider.value = inverseSlider ? currentProgress : 1f - currentProgress;
      }
    }
  }
}
