/*
 * Shows a localized message that fades in with its outline, drifts up, then fades out and
 * deactivates itself. Its tweens use unscaled time, so they play even when the time scale is 0.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using UnityEngine.UI;
using UI;

namespace App {
  public class TextCallout : MonoBehaviour
  {
    public enum Type {
      missing_resources = 0,
      tower_unsellable = 50,
      implement = 100
    }

    public Localize text;

    private RectTransform rectTransform;
    private Vector3 startPosition = Vector3.zero;

    void Awake () {
      rectTransform = GetComponent<RectTransform>();
      gameObject.SetActive(false);
    }

    void Start () {
      
    }

    public void Show (TextCallout.Type type, Transform from = null, bool fromPosition = false) {
      // The term comes from the enum name, e.g. callout_missing_resources; the numeric values play
      // no part.
      Show("callout_" + type.ToString(), from, fromPosition);
    }

    public void Show (string locale, Transform from = null, bool fromPosition = false) {
      gameObject.SetActive(true);
      text.SetTerm(locale);
      var outline = GetComponent<Outline>();
      // Killing running tweens and resetting alpha makes a repeated call restart the animation
      // instead of stacking on it.
      rectTransform.DOKill();
      outline.DOKill();
      GetComponent<CanvasGroup>().DOKill();
      GetComponent<CanvasGroup>().alpha = 0;
      outline.effectColor = outline.effectColor.ColorAlpha(0);
      // animate
      Animations.fade
        .FadeIn(GetComponent<CanvasGroup>(), 1.2f, Ease.OutQuint)
        .SetUpdate(true)
        .SetDelay(0.15f)
        .OnStart(() => {
          outline.DOFade(1, 0.9f).SetEase(Ease.InOutSine).SetUpdate(true);
        })
        .OnComplete(() => {
          GetComponent<CanvasGroup>().DOFade(0, 1).SetEase(Ease.InQuint).SetUpdate(true)
          .SetDelay(0)
          .OnStart(() => {
            outline.DOFade(0, 0.8f).SetEase(Ease.InOutSine).SetUpdate(true);
          })
          .OnComplete(() => {
            rectTransform.DOKill();
            gameObject.SetActive(false);
          });
        });
      if (fromPosition) {
        // from is required here; the callout starts 30 above its x and y and ends 50 above after
        // the drift.
        transform.position = new Vector3(from.position.x, from.position.y, 0);
        rectTransform.anchoredPosition += new Vector2(0, 30);
      }
      else {
        // Zero marks an uncached position; the first call stores it, and each call starts 20 below
        // and drifts back to it.
        if (startPosition == Vector3.zero)
          startPosition = transform.position;
        transform.position = startPosition;
        rectTransform.anchoredPosition += new Vector2(0, -20);
      }
      rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 20, 5, false).SetEase(Ease.OutQuint).SetUpdate(true);
    }

  }

}
