/*
 * A radial menu that sits at the screen point of a world Transform: Show anchors it and lays its
 * CircleItems out on a circle, Update keeps it over the target, and Hide fades it out and
 * deactivates it. It keeps at most one item selected, and Lock freezes it on one item until
 * UnLock.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.UI;
using System.Collections.Generic;
using Sound;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App {
  public class CircleMenu : MonoBehaviour {

    public float radius = 50;
    public CircleItem circleItemPrefab;
    [ReadOnly]
    public List<CircleItem> items = new List<CircleItem>();
    [ReadOnly]
    public bool isVisible;
    [ReadOnly]
    public bool isLocked;
    [ReadOnly]
    public CircleItem currentItem;

    [Header ("Audio")]
    public AudioClip towerMenuPopSound;

    [Header ("Events")]
    public UnityEvent onShow = new UnityEvent();
    public UnityEvent onHide = new UnityEvent();
    public UnityEvent onClear = new UnityEvent();

    [Inject (false)] private GameSound gameSound;

    private Transform target; // item on which the circle is anchored
    private bool isHiding; // transitionning to invisibility

    void Awake () {
      transform.position = Vector3.zero;
      isVisible = false;
    }

    void Start () {
      Injector.Inject(this);
      // Starts inactive; Show turns it on.
      gameObject.SetActive(false);
    }

    void Update () {
      UpdatePosition();
    }

    void UpdatePosition () {
      if (target == null)
        return;
      transform.position = Camera.main.WorldToScreenPoint(target.position);
    }

    public void Show (Transform target) {
      this.target = target;
      gameObject.SetActive(true);
      isVisible = true;
      isHiding = false;
      // Items are laid out only here, so ones added after Show keep their prefab position until
      // the next Show.
      SetItemsPosition();
      Animations.pop.PopFadeIn(transform, 0.2f, 0.6f, 1, Ease.OutBack, 1);
      UpdatePosition();
      gameSound.Play(towerMenuPopSound, gameObject);
      onShow.Invoke();
    }

    public void Hide () {
      if (isLocked)
        return;
      isVisible = false;
      // Items drop their resource listener but stay until Clear destroys them.
      foreach (CircleItem item in items)
        item.Clear();
      // Only the first Hide starts a fade, so repeated calls don't stack fades.
      if (!isHiding)
        Animations.pop.PopFadeOut(transform, 0.2f, 0.6f, Ease.InQuint)
          .OnComplete(OnHideComplete);
      isHiding = true;
      onHide.Invoke();
    }

    void OnHideComplete () {
      isHiding = false;
      gameObject.SetActive(false);
    }

    public void Clear () {
      foreach (CircleItem item in items) {
        Destroy(item.gameObject);
      }
      items.Clear();
      target = null;
      onClear.Invoke();
    }

    public CircleItem AddItem (Sprite icon, UnityAction<CircleItem> onConfirm = null, UnityAction<CircleItem> onSelect = null) {
      CircleItem item = GameObject.Instantiate<CircleItem>(circleItemPrefab);
      item.transform.SetParent(transform, false);
      // A null icon makes a non-clickable empty slot that is not tracked for selection.
      if (icon == null) {
        item.SetEmpty();
      } else {
        // select
        item.icon.sprite = icon;
        item.onSelect.AddListener(OnItemClick);
      }
      if (onSelect != null)
        item.onSelect.AddListener(onSelect);
      if (onConfirm != null)
        item.onConfirm.AddListener(onConfirm);
      items.Add(item);
      return item;
    }

    public void InvertItemPrice (CircleItem item) {
      // item must have been already added
      RectTransform rect = item.priceCounter.GetComponent<RectTransform>();
      // Flips the price label's vertical offset, e.g. y -40 becomes 40; a second call undoes it.
      rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y * -1);
    }

    void OnItemClick (CircleItem item) {
      // Deselecting the previous item keeps at most one item in its confirming state.
      if (currentItem != null && currentItem != item)
        currentItem.Deselect();
      currentItem = item;
    }

    void SetItemsPosition () {
      int index = 0;
      foreach (CircleItem item in items) {
        // Cercle de 360° divisé par le nombre d'item.
        item.transform.localPosition = GetItemPosition(index ++, items.Count);
      }
    }

    Vector3 GetItemPosition (int index, int total) {
      // Angles are degrees counter-clockwise from the right with y up, so a lone item sits
      // straight below.
      if (total == 1) {
        return GetPositionFromAngle(-90);
      }
      // 2 tours
      if (total == 2) {
        // Two items go above and below.
        switch (index) {
          case 0:
            return GetPositionFromAngle(90);
          case 1:
            return GetPositionFromAngle(-90);
        }
      }
      // 4 tours
      if (total == 4) {
        // Four items take the diagonals, clockwise from upper left.
        switch (index) {
          case 0:
            return GetPositionFromAngle(135);
          case 1:
            return GetPositionFromAngle(45);
          case 2:
            return GetPositionFromAngle(-45);
          case 3:
            return GetPositionFromAngle(-135);
        }
      }
      // Other counts start at the top and step by 360/total in whole degrees: 3 items land at 90,
      // 210 and 330; 7 step 51, leaving a 54 degree last gap.
      return GetPositionFromAngle(90 + (360/total) * index);
    }

    Vector3 GetPositionFromAngle (float angle) {
      angle = angle * (Mathf.PI / 180);
      // Radius 50 at 90 degrees gives about (0, 50).
      return new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
    }

    public void Lock (CircleItem forItem) {
      isLocked = true;
      foreach (CircleItem item in items) {
        if (item == forItem)
          continue;
        // CircleItem.OnClick returns while disabled, so only forItem still responds.
        item.enabled = false;
      }
    }

    public void UnLock () {
      isLocked = false;
      foreach (CircleItem item in items) {
        item.enabled = true;
      }
    }

  }

}
