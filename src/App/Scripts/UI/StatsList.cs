/*
 * Fills a list of StatsListItem rows from a list of stats, reusing rows from earlier calls and
 * instantiating more from itemPrefab when needed. A null entry becomes a separator row whose
 * height is itemSeparationSizeRatio times the prefab's minimum height. Rows beyond the list are
 * deactivated.
 */
using System.Collections.Generic;
using App;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class StatsList : MonoBehaviour
  {
    public Localize title;
    [HideInInspector]
    public List<StatsListItem> items = new List<StatsListItem>();
    public GameObject itemPrefab;
    public List<Stat> statList;
    float standardItemHeight;
    public float itemSeparationSizeRatio = 0.5f;

    private void Awake()
    {
      standardItemHeight = itemPrefab.GetComponent<LayoutElement>().minHeight;
    }

    /// <summary>
    /// Updates the stats to display.
    /// </summary>
    /// <returns>The number of non-separating stats in the list to calculate total minimum height.</returns>
    /// <param name="displayedStats">Displayed stats.</param>
    public float UpdateStats(List<Stat> displayedStats)
    {
      statList = displayedStats;
      // Counted in standard row heights: with the default ratio of 0.5, three stats and one null
      // return 3.5.
      var numberOfNonSeparatingStats = 0f;

      for (int i = 0; i < displayedStats.Count; i++)
      {
        var isStatNull = false;
        if (displayedStats[i] == null)
        {
          isStatNull = true;
        }
        // Rows are only added, never destroyed, so the pool grows to the longest list shown.
        if (i >= items.Count)
        {
          var instance = GameObject.Instantiate(itemPrefab);
          instance.transform.SetParent(transform, false);
          instance.SetActive(true);
          var item = instance.GetComponent<StatsListItem>();
          items.Add(item);
        }

        var listItem = items[i];
        listItem.UpdateInfo(displayedStats[i]);
        listItem.gameObject.SetActive(true);
        if (!isStatNull)
        {
          listItem.GetComponent<LayoutElement>().minHeight = standardItemHeight;
          listItem.gameObject.name = itemPrefab.name + "(Clone)" + i;
          numberOfNonSeparatingStats += 1f;
        }
        else
        {
          listItem.GetComponent<LayoutElement>().minHeight = standardItemHeight * itemSeparationSizeRatio;
          listItem.gameObject.name = "Null" + i;
          numberOfNonSeparatingStats += itemSeparationSizeRatio;
        }
      }

      //Disable extra child items
      if (displayedStats.Count < items.Count)
      {
        for (int i = displayedStats.Count; i < items.Count; i++)
        {
          items[i].gameObject.SetActive(false);
        }
      }

      //Disable the prefab of the child item
      itemPrefab.SetActive(false);
      // The template is hidden after the loop; each clone was activated when it was created, so
      // clones stay visible.
      return numberOfNonSeparatingStats;
    }
  }
}
