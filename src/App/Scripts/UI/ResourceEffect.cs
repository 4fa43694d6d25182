/*
 * Flies a burst of resource icons from one transform to another. Spawn instantiates the prefab
 * under a container, the source's parent by default, and calls Animate. Animate thins large
 * counts, creates one staggered ResourceEffectItem per icon and records when the first lands and
 * the last ends. Each item reports to OnItemComplete, which raises onFirstLanded for index 0 and
 * onItemComplete for every item, then raises onComplete and destroys this object when the last
 * index arrives. Floating items wait for EndFloat, or their own timer, before moving.
 */
using System;
using System.Collections.Generic;
using App;
using LorvaTor;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace UI
{
  public class ResourceEffect : MonoBehaviour
  {
    public class ItemEvent : UnityEngine.Events.UnityEvent<ResourceEffectItem> {}
    
    public ResourceIcons icons;
    public Image itemPrefab;
    List<ResourceEffectItem> items;

    public float firstLandTime;
    public float totalTime;
    
    [Header("Events")]
    public ItemEvent onItemComplete = new ItemEvent();
    public ItemEvent onFirstLanded = new ItemEvent();
    public UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();
    
    public static ResourceEffect Spawn(Store.Resource resource, int count, Transform from, Transform to, ResourceEffect prefab, Transform container = null, bool fromWorld = false, float floatingTime = 0f, float radius = -1)
    {
      if (container == null)
        container = from.parent;
      
      var instance = Object.Instantiate(prefab.gameObject).GetComponent<ResourceEffect>();
      instance.transform.SetParent(container.transform, false);
      instance.Animate(container, count, from, to, resource, fromWorld, floatingTime, radius);
      return instance;
    }

    void Awake()
    {
      itemPrefab.gameObject.SetActive(false);
    }

    public void Animate(Transform container, int count, Transform from, Transform to, Store.Resource resource, bool fromWorld = false, float floatingTime = 0f, float radius = -1)
    {
      // Fix for when trying to spawn thousands of game objects
      if (count > 100)
      {
        // Example: 300 becomes 30, 80 becomes 16 and 45 becomes 15; counts above 700 still reach
        // the cap of 70 below.
        count = count / 10;
      } else if (count > 50)
      {
        count = count / 5;
      } else if (count > 20) 
      {
        count = count / 3;
      }

      count = Mathf.Min(count, 70);
      
      items = new List<ResourceEffectItem>();

      float delay;
      float lastEndTime;
      for (int i = 0; i < count; i++)
      {
        var item = CreateItem(container, resource);
        item.index = i;
        item.fromWorld = fromWorld;
        item.floatingTime = floatingTime;
        item.from = from;
        item.to = to;
        // A negative radius keeps the item's own default randomRadius as the base.
        item.randomRadius = RandomRadius(count, radius >= 0 ? radius : item.randomRadius);
        items.Add(item);
        item.onComplete += OnItemComplete;

        // Stagger effects delay
        delay = i * 0.04f;
        
        // Larger bursts stagger more tightly: 0.04 s per item, 0.03 above 30 items, 0.02 above 50.
        if (count > 30)
          delay = i * 0.03f;
        if (count > 50)
          delay = i * 0.02f;
        
        item.Animate(delay);
        
        // For floating items AnimateTo has not run yet, so totalMovingTime is still 0 and these
        // times cover only the delay.
        lastEndTime = delay + item.totalMovingTime;
        
        if (i == 0)
          firstLandTime = lastEndTime;
        
        if (i == count - 1)
          totalTime = lastEndTime;
      }
    }

    private void OnItemComplete(ResourceEffectItem item)
    {
      if (item.index == 0)
        onFirstLanded.Invoke(item);
      
      onItemComplete.Invoke(item);
      
      // Completion keys on the last index reporting, not on a count of reports.
      if (item.index == items.Count - 1)
        Complete();
    }

    private void Complete()
    {
      onComplete.Invoke();
      Destroy(gameObject);
    }

    public float RandomRadius(int count, float baseRadius, float perAmount = 20f)
    {
      // Spread grows with count up to baseRadius: with a base of 80, 5 items give 80 * 0.25 = 20,
      // 20 or more give 80, and a single item gives none.
      var value = Mathf.Clamp(baseRadius * (count / perAmount), 0f, baseRadius);
      
      if (count <= 1)
        value = 0;
      
      return value;
    }

    public void EndFloat(Transform newContainer = null)
    {
      foreach (var item in items)
      {
        if (newContainer != null)
          item.transform.SetParent(newContainer);
        item.FloatComplete();
      }
    }

    public void MoveTo(Transform container)
    {
      transform.SetParent(container);
      
      if (items == null)
        return;
      
      foreach (var item in items) {
        if (!item.gameObject.activeSelf)
          continue;
        item.transform.SetParent(container);
      }
    }

    private ResourceEffectItem CreateItem(Transform into, Store.Resource resource)
    {
      var instance = Instantiate(itemPrefab.gameObject);
      instance.transform.SetParent(into, false);
      var item = instance.AddComponent<ResourceEffectItem>();

      var icon = icons.GetIcon(resource);
      if (icon != null)
        item.GetComponent<Image>().sprite = icon;
      instance.SetActive(true);
      
      return item;
    }
  }
}
