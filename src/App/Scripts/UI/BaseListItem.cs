/*
 * A list row or settings row that shows an image, a localized title and one footer chosen by a
 * status. Awake hides every footer child and the counter. Start fills in the content, shows the
 * footer for defaultStatus and hooks the optional button to onClick. SetFooter swaps the visible
 * footer and moves the listener to the new footer's button, whose clicks raise onAction. Notify
 * reports changes of the notifying flag as +1 or -1 through onNotificationAdd, which BaseList
 * forwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using DG.Tweening;
using I2.Loc;

namespace UI
{
  // Base class to display 
  //  1) an item from a group list, example a title and a image
  //  2) an item settings, example a sound volume slider 
  [ExecuteInEditMode]
  public class BaseListItem : MonoBehaviour
  {
    [System.Serializable]
    public class ItemEvent : UnityEngine.Events.UnityEvent<BaseListItem> { }

    public class NotificationEvent : UnityEngine.Events.UnityEvent<int> { }

    // Data object attached
    [System.Serializable]
    public class Data
    {
      public string id;
      public string locale;
      public Sprite image;
      public Object data;

      public Data(string id, string locale, Sprite icon, Object data)
      {
        this.id = id;
        this.locale = locale;
        this.image = icon;
        this.data = data;
      }
    }

    [System.Serializable]
    public class Footers
    {
      public RectTransform normal;
      public RectTransform buy;
      public RectTransform waiting;
      public RectTransform ready;
    }

    /// <summary>
    /// The values skip 1. NORMAL, NOT_AVAILABLE and any value not matched in SetFooter show the
    /// normal footer.
    /// </summary>
    public enum Status
    {
      NORMAL = 0,
      BUY = 2,
      WAITING = 3,
      READY = 4,
      NOT_AVAILABLE = 99,
    }

    public Status defaultStatus;

    [Header("Data")]
    public Data data;

    [Tooltip("When set, it will set the 'title' Localize term")]
    public string locale;

    [HideInInspector()]
    public int index;

    [HideInInspector()]
    public bool isActive;

    [HideInInspector()]
    public Status status;

    [Header("List item Components")]
    public Localize title;
    public ResourceCounter counter;

    public Image image;
    public Button button;

    [Header("Footer")]
    [Tooltip("The footer container")]
    public Transform footer;

    [Tooltip("The footers list")]
    public Footers footers;

    [HideInInspector()]
    public RectTransform currentFooter;

    // Item click event optional
    public ItemEvent onAction = new ItemEvent();

    [Tooltip("When the WHOLE ITEM is clicked, only works when BaseListItem.button is set")]
    public ItemEvent onClick = new ItemEvent();

    public NotificationEvent onNotificationAdd = new NotificationEvent();

    // keep state
    protected bool notifying;

    // Public interface

    public virtual void Init()
    {
      // will be called after being bound in BaseList.AddItem()
      // list item might or might be initialized
    }

    protected virtual void Awake()
    {
      // Hide all footers by default
      for (int i = 0, len = footer.childCount; i < len; i++)
      {
        footer.GetChild(i).gameObject.SetActive(false);
      }

      // hide counters by default

      if (counter != null)
      {
        counter.gameObject.SetActive(false);
      }
    }

    protected virtual void Start()
    {
      UpdateContent();
      UpdateStatus();

      // internal button action, like a itemPrefab with background button or any other button
      if (button != null)
      {
        button.onClick.AddListener(OnButtonClick);
      }
    }

    protected virtual void OnButtonClick()
    {
      // only called if button is set
      onClick.Invoke(this);
    }

    protected virtual void Update()
    {

    }

    public virtual void UpdateContent()
    {
      // data must be set, because it is read without a check; image and title are each optional.
      if (image != null && data.image != null)
      {
        image.sprite = data.image;
      }

      // A non-empty data.locale replaces the inspector locale, and an empty one keeps it.
      if (!string.IsNullOrEmpty(data.locale))
      {
        locale = data.locale;
      }

      // set title from locale when set
      if (title != null && !string.IsNullOrEmpty(locale) && title.Term != locale)
      {
        title.SetTerm(locale);
      }
    }

    public virtual void UpdateStatus()
    {
      // This always uses defaultStatus, so a subclass that tracks another state must override it
      // or call SetFooter itself.
      Status from = defaultStatus;
      SetFooter(from);
    }

    protected virtual RectTransform SetFooter(Status status)
    {
      if (currentFooter != null)
      {
        currentFooter.gameObject.SetActive(false);
        if (currentFooter.GetComponent<Button>() != null)
        {
          // This clears every listener on the old footer's button, so repeated SetFooter calls do
          // not stack OnFooterClick.
          currentFooter.GetComponent<Button>().onClick.RemoveAllListeners();
        }
      }

      this.status = status;

      switch (status)
      {
        case Status.BUY:
          currentFooter = footers.buy;
          break;
        case Status.WAITING:
          currentFooter = footers.waiting;
          break;
        case Status.READY:
          currentFooter = footers.ready;
          break;
        default:
          currentFooter = footers.normal;
          break;
      }

      // footers must hold a RectTransform for the chosen status, because the field is used without
      // a check.
      currentFooter.gameObject.SetActive(true);

      if (currentFooter.GetComponent<Button>() != null)
      {
        currentFooter.GetComponent<Button>().onClick.AddListener(OnFooterClick);
      }

      return currentFooter;
    }

    protected virtual void OnFooterClick()
    {
      onAction.Invoke(this);
    }

    public void Notify(bool state)
    {
      // cannot notify false
      if (!gameObject.activeSelf && state)
      {
        return;
      }

      // Only transitions are reported: calling Notify(true) twice sends +1 once, and a later
      // Notify(false) sends -1.
      if (notifying != state)
      {
        if (state)
        {
          onNotificationAdd.Invoke(1);
        }
        else
        {
          onNotificationAdd.Invoke(-1);
        }

        notifying = state;
      }
    }
  }
}
