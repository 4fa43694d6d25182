/*
 * Base for lists whose rows are BaseListItem components under container. If itemPrefab sits inside
 * the container as a sample, Start moves it under this object and hides it so it no longer counts
 * as a row. Rows come from AddItems, which clones the prefab for each data entry, or from
 * AddStaticItems for children already present. Both paths end in AddItem(item), which wires the
 * row's events to the overridable handlers and calls Init. Row notification changes are relayed
 * through onNotificationAdd.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
  // Base class to manage a group of items as a list
  public class BaseList : MonoBehaviour
  {
    public class NotificationEvent : UnityEngine.Events.UnityEvent<int> { }

    public NotificationEvent onNotificationAdd = new NotificationEvent();

    public RectTransform container;
    public BaseListItem itemPrefab;

    [LorvaTor.Injection.Inject(false)]
    protected LorvaTor.Scenes scenes;


    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
      LorvaTor.Injection.Injector.Inject(this);

      // Cloned sample
      if (itemPrefab != null && itemPrefab.transform.parent == container.transform)
      {
        itemPrefab.transform.SetParent(transform);
        itemPrefab.gameObject.SetActive(false);
      }
    }

    // Add all children that are BaseListItems
    protected virtual void AddStaticItems()
    {
      BaseListItem childItem;
      for (int i = 0, len = container.childCount; i < len; i++)
      {
        childItem = container.GetChild(i).GetComponent<BaseListItem>();
        if (childItem == null)
        {
          continue;
        }
        // The index is the child position, so children without a BaseListItem leave gaps: for
        // children A, a plain object and B, the indices are 0 and 2.
        childItem.index = i;
        AddItem(childItem);
      }
    }

    public void AddItems(List<BaseListItem.Data> items)
    {
      if (items == null || items.Count == 0)
      {
        Debug.LogError("No buttons for " + gameObject.name);
        return;
      }

      BaseListItem newItem;
      for (int i = 0, len = items.Count; i < len; i++)
      {
        newItem = AddItem(itemPrefab, items[i]);
        // This replaces the index that AddItem set from childCount with the position in items,
        // which differs when the container already holds children.
        newItem.index = i;
      }
    }

    protected virtual BaseListItem AddItem(BaseListItem prefab, BaseListItem.Data data)
    {
      // create the clone from the same prefab
      BaseListItem item = Instantiate(prefab.gameObject).GetComponent<BaseListItem>();
      item.transform.SetParent(container, false);
      item.gameObject.SetActive(true);

      // set data
      item.data = data;
      // childCount is read after the clone is parented, so the first clone in an empty container
      // gets 1 here.
      item.index = container.childCount;

      return AddItem(item);
    }

    protected virtual BaseListItem AddItem(BaseListItem item)
    {
      // Bind item events
      item.onAction.AddListener(OnItemAction);
      item.onClick.AddListener(OnItemClick);
      item.onNotificationAdd.AddListener(NotificationAdd);

      // Init it properly
      item.Init();

      return item;
    }

    protected virtual void OnItemAction(BaseListItem item)
    {

    }

    protected virtual void OnItemClick(BaseListItem item)
    {

    }

    // New notification available
    public void NotificationAdd(int amount)
    {
      // The amount is +1 or -1 for each item, as sent by BaseListItem.Notify.
      onNotificationAdd.Invoke(amount);
    }
  }
}
