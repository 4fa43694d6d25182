/*
 * One flying icon. Animate shows it with a fade and pop at a randomised start, then either tweens
 * it to the target at once or marks it floating. A floating item bobs in place once its fade
 * starts, and FloatComplete sends it on; its own timer calls this when floatingTime is positive,
 * otherwise it is called from outside. AnimateTo moves x and y separately with InBack easing,
 * shrinks the icon out near the end and rotates it, all on unscaled time. When the y move ends,
 * onComplete runs and the object is destroyed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class ResourceEffectItem : MonoBehaviour
  {
    public Image image;
    public int index;
    public bool fromWorld;
    public Transform from;
    public Transform to;
    public float floatingTime;
    public float totalMovingTime;
    public bool isFloating;
    public float randomRadius = 80f;

    public Tweener tweenScale;
    public Tweener tweenFade;
    public Tweener tweenX;
    public Tweener tweenY;
    public Tweener tweenEndFade;
    public Tweener tweenRotate;

    public Action<ResourceEffectItem> onComplete;

    private RectTransform rectTransform;

    void Awake()
    {
      image = GetComponent<Image>();
      rectTransform = GetComponent<RectTransform>();
      // Stays hidden until the delayed fade starts, so staggered items do not appear early at
      // their start point.
      image.enabled = false;
    }

    private Vector3 StartPosition()
    {
      // With fromWorld, the source is projected to the screen by the main camera; otherwise its
      // position is used as is before the random sphere offset.
      var start = fromWorld ? Camera.main.WorldToScreenPoint(from.position) : from.position;

      if (randomRadius > 0)
        start += UnityEngine.Random.insideUnitSphere * randomRadius;

      return start;
    }

    private Vector3 EndPosition()
    {
      if (to == null)
        return Vector3.zero;
      return to.position;
    }

    private Vector3 RandomRotation()
    {
      return new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f));
    }

    public void Animate(float delay)
    {
      Show(from, delay);

      // A floatingTime of -1 floats until FloatComplete is called from outside; any other value of
      // zero or below flies straight away.
      if (floatingTime > 0 || floatingTime == -1)
      {
        isFloating = true;
        if (floatingTime > 0)
        {
          Animations.DelayCallTo(FloatComplete, floatingTime, transform);
        }
      }
      else
      {
        isFloating = false;
        AnimateTo(EndPosition(), delay);
      }
    }

    private void Show(Transform from, float delay)
    {
      rectTransform.Rotate(RandomRotation());
      transform.position = StartPosition();

      var time = 0.4f;
      tweenFade = Animations.fade.FadeIn(image, time, Ease.OutQuint, 1f, 0f).SetDelay(delay).OnStart(ShowStart)
                             .OnComplete(ShowComplete);
      tweenScale = Animations.pop.PopIn(transform, time, 1, 0f).SetDelay(delay);
    }

    void ShowStart()
    {
      image.enabled = true;

      if (isFloating)
        Float();
    }

    void ShowComplete()
    {
    }

    void AnimateTo(Vector3 to, float delay)
    {
      var time = 0.8f;
      // Movement starts timeToCatch after the show delay, so totalMovingTime, 1.0 s, is measured
      // from that delay.
      var timeToCatch = 0.2f;

      if (tweenX != null)
        tweenX.Kill();
      if (tweenY != null)
        tweenY.Kill();

      tweenX = transform.DOMoveX(to.x, time)
                        .SetDelay(delay + timeToCatch)
                        .SetEase(Ease.InBack)
                        .SetUpdate(true)
                        ;

      tweenY = transform.DOMoveY(to.y, time)
                        .SetDelay(delay + timeToCatch)
                        .SetEase(Ease.InBack)
                        .SetUpdate(true)
                        .OnComplete(OnMoveComplete)
                        ;

      // The 0.2 s shrink starts 0.2 s before the move ends, so both finish together.
      tweenEndFade = transform.DOScale(0f, 0.2f)
                              .SetDelay(delay + timeToCatch + time - 0.2f)
                              .SetEase(Ease.InBack)
                              .SetUpdate(true)
                              ;

      tweenRotate = transform.DORotate(RandomRotation(), time)
                             .SetUpdate(true)
                             .SetDelay(delay + timeToCatch)
                             .SetEase(Ease.InOutQuint)
                             ;

      totalMovingTime = time + timeToCatch;
    }

    void OnMoveComplete()
    {
      if (onComplete != null)
        onComplete(this);
      Destroy(gameObject);
    }

    void Float()
    {
      var pos = rectTransform.anchoredPosition;
      var range = new Vector2(3, 2);

      // The yoyo loops run until AnimateTo kills tweenX and tweenY: x drifts by up to 10 units
      // over 3 s, and y dips 5 units over 2 s.
      tweenX = rectTransform.DOAnchorPosX(pos.x + UnityEngine.Random.Range(-10, 10), range.x)
                    .SetEase(Ease.InOutSine)
                    .SetLoops(-1, LoopType.Yoyo)
                    ;
      tweenY = rectTransform.DOAnchorPosY(pos.y - 5, range.y)
                    .SetEase(Ease.InOutSine)
                    .SetLoops(-1, LoopType.Yoyo)
                    ;

      tweenX.SetUpdate(true).SetDelay(UnityEngine.Random.value * 0.1f);
      tweenY.SetUpdate(true).SetDelay(UnityEngine.Random.value * 0.2f);
    }

    public void FloatComplete()
    {
      // Restaggers departure by index at 0.04 s each, so item 5 leaves 0.2 s after item 0.
      var delay = index * 0.04f;
      AnimateTo(EndPosition(), delay);
    }
  }
}
