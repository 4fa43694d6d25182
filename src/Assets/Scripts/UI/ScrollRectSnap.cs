/*
 * Pages a ScrollRect's content one child per page by tweening its x position to -index ×
 * pageWidth. SnapTo clamps the index to the child range, raises onScrollStart and replaces any
 * running tween. It raises OnChange only when the page changes. OnStop fires when the tween ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;

namespace UI {
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoBehaviour {
    [Serializable]
    public class IndexEvent : UnityEvent<int> { }

    [Tooltip("Width of a page: the content moves by it")]
    public float pageWidth = 1000F;
    public float snapTime = 0.35F;

    [ReadOnly]
    public int currentIndex;

    [NonSerialized]
    public Vector2 direction;

    [Header("Events")]
    public IndexEvent OnChange = new IndexEvent();
    public UnityEvent OnStop = new UnityEvent();
    public UnityEvent onScrollStart = new UnityEvent();

    ScrollRect scrollRect;
    Tweener snapTween;

    void Awake() {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Start() {
        // Places the content at once with no tween; for example, index 2 with width 1000 gives x =
        // -2000.
        scrollRect.content.anchoredPosition = new Vector2(-currentIndex * pageWidth, scrollRect.content.anchoredPosition.y);
    }

    public void Next() {
        SnapTo(currentIndex + 1);
    }

    public void Previous() {
        SnapTo(currentIndex - 1);
    }

    public void SnapTo(int index) {
        index = Mathf.Clamp(index, 0, scrollRect.content.childCount - 1);
        // On the same page with no tween running, nothing happens. If a tween is running, it
        // restarts toward the same page.
        if ( index == currentIndex && snapTween == null ) return;

        direction = new Vector2(index > currentIndex ? 1 : -1, 0);
        onScrollStart.Invoke();

        if ( snapTween != null ) snapTween.Kill();
        snapTween = scrollRect.content.DOAnchorPosX(-index * pageWidth, snapTime)
            .SetEase(Ease.OutQuint)
            .OnComplete(OnSnapComplete);

        if ( index != currentIndex ) {
            currentIndex = index;
            OnChange.Invoke(index);
        }
    }

    void OnSnapComplete() {
        snapTween = null;
        direction = Vector2.zero;
        OnStop.Invoke();
    }
}}
