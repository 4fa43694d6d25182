/*
 * Lists the stats of a selected unit, one item from itemPrefab per stat, and can overlay the
 * values its next tower level would have. Show clears everything, gathers the unit's stats,
 * reshapes them with order when it is non-empty, and creates items for non-null stats. items and
 * stats stay parallel by index, so PreviewUpgrade can look up the same stat types on a hidden
 * upgraded copy. Clear destroys the items and the copy.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;
using App;

namespace UI
{
	public class GameplayStatsBox : MonoBehaviour
	{
		public GameplayStatsBoxItem itemPrefab;
		[Tooltip("Stats to show in this order (a null entry separates groups); empty shows every stat with a type")]
		public List<StatType> order = new List<StatType>();

		[ReadOnly]
		public Transform unitInstance;
		[ReadOnly]
		public int displayedCount;

		[Inject(false)]
		protected Gameplay gameplay;

		List<GameplayStatsBoxItem> items = new List<GameplayStatsBoxItem>();
		/// <summary>
		/// Same index as items: stats[i] is the stat shown by items[i].
		/// </summary>
		List<Stat> stats = new List<Stat>();
		Transform preview;

		void Start()
		{
			Injector.Inject(this);
		}

		public void Show(Transform unit)
		{
			Clear();
			unitInstance = unit;

			var list = Stat.GetStats(unit, true);
			if (order.Count > 0)
			{
				list = Stat.ListManipulation.CleanList(list, order);
			}

			foreach (var stat in list)
			{
				// Null entries from order make no item.
				if (stat == null)
				{
					continue;
				}
				var item = Instantiate(itemPrefab);
				item.transform.SetParent(transform, false);
				// Activated because a copy of an inactive prefab is inactive too.
				item.gameObject.SetActive(true);
				item.UpdateInfo(stat);
				items.Add(item);
				stats.Add(stat);
			}
			displayedCount = items.Count;
		}

		/**
		 * Shows the gain of the tower's next level on each stat
		 * @return an inactive copy of the tower at its next level, null if it has none
		 */
		public Transform PreviewUpgrade()
		{
			// Any earlier copy is destroyed first, so at most one exists.
			ClearPreview();
			var tower = unitInstance == null ? null : unitInstance.GetComponent<Tower>();
			if (tower == null || !tower.CanUpgradeLevel())
			{
				return null;
			}

			preview = Instantiate(tower.type.prefab);
			// Kept inactive so its Start and Update never run.
			preview.gameObject.SetActive(false);
			preview.SetParent(transform, false);

			var previewTower = preview.GetComponent<Tower>();
			// Bonuses are applied before levelling so the previewed values include them.
			gameplay.SetTowerBonuses(previewTower);
			// Levels the copy until it is above the real tower, e.g. real tower at 2: the copy
			// stops once its level reaches 3.
			while (previewTower.level <= tower.level)
			{
				previewTower.UpgradeLevel();
			}

			for (int i = 0; i < items.Count; i++)
			{
				// Matched by type, so each item gets the value of its own stat; with no match the
				// item is left as it is.
				var stat = Stat.GetStat(preview, stats[i].type);
				if (stat != null)
				{
					items[i].AddPreview(stat.value);
				}
			}
			return preview;
		}

		public void Clear()
		{
			ClearPreview();
			foreach (var item in items)
			{
				Destroy(item.gameObject);
			}
			items.Clear();
			stats.Clear();
			unitInstance = null;
			displayedCount = 0;
		}

		void ClearPreview()
		{
			if (preview != null)
			{
				Destroy(preview.gameObject);
			}
			preview = null;
		}
	}
}
