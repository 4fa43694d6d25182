/*
 * Builds a scrolling list of achievement rows from an AchievementGroup and handles collecting
 * their rewards. Start injects services, then LoadAchievements skips null and hidden entries,
 * creates one row per achievement from the prefab, measures the row height, and destroys the
 * prefab, so AddItems works only before that point. Rows report clicks to Collect, which allows
 * one collection at a time through collectingItem and frees it in EndCollect. Rows also pass
 * changes in their collectable count through onNotificationAdd. ScrollToNextCollectable moves
 * through the rows that have something to collect and tweens the scroll view to each in turn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.Achievements;
using DG.Tweening;
using UnityEngine.Events;
using System;

namespace UI
{

	public class AchievementList : MonoBehaviour, IBeginDragHandler
	{

		#region Inspector API

		public RectTransform container;
		public ScrollRect scroller;
		public AchievementListItem itemPrefab;

		[Header("Layout")]
		public float paddingBottom = 30;

		#endregion

		#region API

		public AchievementGroup achievementData;

		/// <summary>
		/// Only the achievements that get a row, in row order; its count drives Resize and the
		/// scroll maths.
		/// </summary>
		protected List<Achievement> dataItems = new List<Achievement>();

		/// <summary>
		/// Row height plus layout spacing. It stays 0 when the container has no
		/// VerticalLayoutGroup, and Resize then leaves the content size alone.
		/// </summary>
		private float elementSize;

		public NotificationEvent onNotificationAdd = new NotificationEvent();

		#endregion

		#region VFX

		[Header("VFX")]
		public VfxRenderer vfxRenderer;
		public Vfx currencyVfx;
		public RectTransform calloutContainer;

		#endregion

		#region Injected references

		[Inject(false)]
		private AchievementManager achievementManager;

		[Inject(false)]
		private App.Wallet wallet;

		[Inject(false)]
		private App.PackManager packs;

		[Inject(false)]
		private App.GameRewards rewards;

		[Inject(false)]
		private Scenes scenes;

		#endregion

		/// <summary>
		/// Non-null while a reward is being collected; Collect refuses other rows until EndCollect
		/// clears it.
		/// </summary>
		AchievementListItem collectingItem = null;
		Tweener scrollTween;

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{

			Injector.Inject(this);

			LoadAchievements();
		}

		// Update is called once per frame
		void Update()
		{
			// Runs each frame, e.g. 10 rows of height 100 with spacing 10 plus padding 30 give a
			// content height of 1130.
			Resize();
		}

		protected void LoadAchievements()
		{
			int itemIndex = 0;
			foreach (Achievement achievement in achievementData.achievements)
			{
				if (achievement == null || achievement.hidden)
				{
					continue;
				}

				dataItems.Add(achievement);
				itemIndex++;
			}

			// If every entry was skipped, AddItems logs an error and creates no rows.
			AddItems(dataItems);

			VerticalLayoutGroup layout = container.GetComponent<VerticalLayoutGroup>();
			if (layout != null)
			{
				elementSize = itemPrefab.GetComponent<LayoutElement>().minHeight + layout.spacing;
			}

			Resize();

			Destroy(itemPrefab.gameObject);
			itemPrefab = null;
		}

		#region Standard CMS Implementation

		public void AddItems(List<Achievement> items)
		{
			if (items == null || items.Count == 0)
			{
				Debug.LogError("No buttons for " + gameObject.name);
				return;
			}

			AchievementListItem item;
			int l = items.Count;
			for (int i = 0; i < l; i++)
			{
				item = AddItem(itemPrefab, items[i]);
				// Replaces the container child count set in AddItem with the row's position in
				// dataItems.
				item.index = i;
			}
		}

		protected virtual AchievementListItem AddItem(AchievementListItem prefab, Achievement data)
		{
			GameObject go = (GameObject)GameObject.Instantiate(prefab.gameObject);
			AchievementListItem item = go.GetComponent<AchievementListItem>();
			item.transform.SetParent(container, false);
			item.achievement = data;
			item.index = container.childCount;
			return AddItem(item);
		}

		protected virtual AchievementListItem AddItem(AchievementListItem item)
		{
			item.onClick.AddListener(OnItemClick);
			item.onNotificationAdd.AddListener(NotificationAdd);

			item.Init();
			return item;
		}

		#endregion

		#region Item actions

		protected void OnItemClick(AchievementListItem item)
		{
			Collect(item);
		}

		#endregion

		#region Collect Rewards


		/// <summary>
		/// For a pack reward, a full pack store pushes a popup and ends the collection without
		/// granting anything. Otherwise a callout flies from the collect icon, and the reward is
		/// granted and EndCollect runs when the callout completes. For other resources, the reward
		/// is granted at once, the hub counter animates if a hub is loaded, and EndCollect runs
		/// after one second. In both paths that reach the end, the footer slide and fade animations
		/// play.
		/// </summary>
		protected virtual void Collect(AchievementListItem item)
		{

			if (item == null)
			{
				Debug.LogWarning("No reward for " + item.achievement);
				return;
			}

			if (collectingItem != null)
			{
				Debug.LogWarning("Already collecting " + item.achievement);
				return;
			}

			collectingItem = item;
			// Disabled for the whole collection; FooterCollect enables it again when the row shows
			// a collect footer.
			collectingItem.collectButton.interactable = false;


			if (item.output == App.Store.Resource.pack)
			{
				
				if (packs != null && packs.IsFull())
				{
					scenes.Push("GoToPackPopup", (r) =>
					{
						GoToPackPopup popup = r.controller as GoToPackPopup;
						popup.Set(popup.achievement, () => { Hub.main.SetCurrentSection(Packs.SECTION_INDEX); });
					});
					EndCollect();
					return;
				}
				else
				{
					Image icon = item.progressFooters.collectIcon;
					icon.transform.DOKill();
					PackCallout back = PackCallout.Spawn(item.outputPack, item.value, -1, icon.transform, Hub.main.packCalloutPrefab, Hub.main.calloutContainer);
					back.onComplete.AddListener(delegate () { rewards.Collect(item.reward, item.achievement, item.rewardStep, item.progressFooters.collectIcon); EndCollect(); });
				}
			}
			else
			{
				Hub hub = Hub.main;
				if (hub == null)
				{
					Debug.LogWarning("Resource FX only when hub is loaded");
				}

				if (hub != null)
				{
					hub.resources.Lock(item.output, true);
				}

				rewards.Collect(item.reward, item.achievement, item.rewardStep, item.progressFooters.collectIcon);

				Transform actualTransform = item.progressFooters.collectIcon.transform;

				if (hub != null)
				{
					// The wallet balance is read after rewards.Collect has run.
					hub.resources.Animate(item.output, item.value, (int)wallet.Get(item.output), actualTransform);
				}

				Animations.feedback.Bloop(item.progressFooters.collectIcon.transform, 0.25f, 1.1f);

				vfxRenderer.ShowIn(item.progressFooters.collectIcon.transform, this.currencyVfx);
				Delay.DelayCallTo(EndCollect, 1.0f, base.transform);

			}

			Animations.slide.SlideIn(item.progressFooters.inProgress, Vector2.left * 150, 1f, Ease.OutQuint, 1.4f, 1f);

			Animations.fade.FadeOut(item.progressFooters.collect, 0.3f, Ease.InQuint, 0).SetDelay(0.7f);
			Animations.fade.FadeIn(item.progressFooters.completed, 2.5f, Ease.OutQuint, 1f, 0).SetDelay(1.8f);
		}

		void EndCollect()
		{
			if (collectingItem == null)
			{
				return;
			}

			// Re-evaluates the row, which may move it to the completed footer or to the next step
			// waiting to be collected.
			collectingItem.RefreshContent(collectingItem.achievement);
			collectingItem = null;
		}

		#endregion

		protected virtual void Resize()
		{
			// A threshold above zero skips the resize while no row height has been measured.
			if (elementSize > 5)
			{
				RectTransform rect = scroller.content;
				rect.sizeDelta = new Vector2(rect.sizeDelta.x, dataItems.Count * elementSize + paddingBottom);
			}
		}

		public void NotificationAdd(int amount)
		{
			onNotificationAdd.Invoke(amount);
		}

		public class NotificationEvent : UnityEvent<int> { }

		int lastCollectableIndex = -1;

		public bool ScrollToNextCollectable()
		{
			float scrollTargetValue = 0;

			int collectableIndex = GetNextCollectableIndex();
			if(collectableIndex > dataItems.Count || collectableIndex < 0)
			{
				return false;
			}

			// A verticalNormalizedPosition of 1 is the top, so row i maps to 1 - i/(count-1). With
			// 5 rows, index 2 gives 0.5; with a single row the divisor is clamped to 1, giving 1.
			scrollTargetValue = 1 - (collectableIndex / Mathf.Max(1f, dataItems.Count - 1f));

			scrollTween = DOTween.To(()=> scroller.verticalNormalizedPosition, x=> scroller.verticalNormalizedPosition = x, scrollTargetValue, 1).SetEase(Ease.InOutCubic);

			return true;
		}

		/// <summary>
		/// The search starts just after lastCollectableIndex and wraps, so repeated calls cycle
		/// through the collectable rows. With 4 rows and a last index of 2, it checks 3, 0, 1, 2. A
		/// stepped achievement counts if any reached step is uncollected; any other kind must be
		/// complete and uncollected. With no match, or an empty list, it returns -1 and keeps the
		/// last index.
		/// </summary>
		public int GetNextCollectableIndex()
		{
			int i = 0;
			int l = dataItems.Count;
			for (i = 0; i < l; i++)
			{
				int index = (i + 1 + lastCollectableIndex) % l;
				if (dataItems[index] is AchievementSteps)
				{
					AchievementSteps achievement = dataItems[index] as AchievementSteps;
					for (int j = 0; j < achievement.steps.Count; j++)
					{
						if (!achievement.steps[j].state.collected && achievement.steps[j].at <= achievement.Progress)
						{
							return lastCollectableIndex = index;
						}
					}
				}
				else if (!dataItems[index].state.collected && dataItems[index].IsComplete())
				{
					return lastCollectableIndex = index;
				}
			}

			return -1;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// A user drag stops the programmatic scroll so the two don't fight.
			scrollTween.Kill();
		}

	}

}
