/*
 * Shows the stats of a unit instance as a list of reused rows and can preview its next workshop
 * upgrade. UpdateStats first raises the instance's bonus level to the workshop's, then fills one
 * row per stat, and a null entry gives a hidden separator row. PreviewUpgrade builds an inactive
 * copy of the type's prefab one bonus level ahead, writes its values into the visible rows as
 * previews and returns the copy. The copy lives until the next Show, UpdateStats or
 * PreviewUpgrade.
 */
using System.Collections.Generic;
using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace UI
{
    public class StatsBox : MonoBehaviour
    {
        #region Member Fields

        [Inject(false)] private Workshop workshop;

        public RectTransform container;
        public StatsBoxItem itemPrefab;
        [Tooltip("Stats to show in this order (a null entry separates groups); empty shows every stat with a type")]
        public List<StatType> order = new List<StatType>();

        [ReadOnly]
        public Transform unitInstance;
        [ReadOnly]
        public UnitType type;

        private List<StatsBoxItem> items = new List<StatsBoxItem>();
        private Transform preview;

        #endregion

        #region Unity

        private void Awake()
        {
            Injector.Inject(this);
            itemPrefab.gameObject.SetActive(false);
        }

        #endregion

        #region Public

        /// <summary>
        /// Must run before UpdateStats or PreviewUpgrade, because both read unitInstance and type.
        /// </summary>
        public void Show(Transform unitInstance, UnitType type)
        {
            this.unitInstance = unitInstance;
            this.type = type;
            ClearPreview();
            UpdateStats();
        }

        public void UpdateStats()
        {
            ClearPreview();
            var bonus = unitInstance.GetComponent<UpgradableBonus>();
            if (bonus != null)
            {
                // Applies the missing workshop levels one at a time: at level 2 with a workshop
                // bonus of 4, bonuses 2 and 3 are applied. A lower workshop value applies nothing,
                // so the level never goes down.
                for (int i = bonus.level; i < workshop.GetBonus(type); i++)
                {
                    bonus.UpgradeBonus();
                }
            }

            var stats = GetStats(unitInstance);
            for (int i = 0; i < stats.Count; i++)
            {
                // A row is created only when there are more stats than rows, and rows are never
                // destroyed; the rows left over are hidden below.
                if (i >= items.Count)
                {
                    var item = Instantiate(itemPrefab.gameObject).GetComponent<StatsBoxItem>();
                    item.transform.SetParent(container, false);
                    items.Add(item);
                }
                items[i].gameObject.SetActive(stats[i] != null);
                if (stats[i] != null)
                {
                    items[i].UpdateInfo(stats[i]);
                }
            }
            for (int i = stats.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
        }

        public Transform PreviewUpgrade()
        {
            ClearPreview();
            var bonus = unitInstance.GetComponent<UpgradableBonus>();
            if (bonus == null || bonus.level >= bonus.bonuses.Length)
            {
                return null;
            }

            preview = Instantiate(type.prefab);
            preview.SetParent(transform);
            preview.gameObject.SetActive(false);
            var previewBonus = preview.GetComponent<UpgradableBonus>();
            // The copy starts at level 0, so bonus.level + 1 upgrades put it one level past the
            // instance: an instance at level 2 gives a preview at level 3.
            for (int i = 0; i <= bonus.level; i++)
            {
                previewBonus.UpgradeBonus();
            }

            foreach (var item in items)
            {
                if (!item.gameObject.activeSelf)
                {
                    continue;
                }
                var stat = Stat.GetStat(preview, item.stat.type);
                if (stat != null)
                {
                    item.SetPreview(stat.value);
                }
            }
            return preview;
        }

        #endregion

        #region Local

        private List<Stat> GetStats(Transform unit)
        {
            var stats = Stat.GetStats(unit, true);
            if (order.Count > 0)
            {
                stats = Stat.ListManipulation.CleanList(stats, order);
            }
            return stats;
        }

        private void ClearPreview()
        {
            if (preview != null)
            {
                Destroy(preview.gameObject);
            }
            preview = null;
        }

        #endregion
    }
}
