/*
 * Drives one achievement row. It works out a star level from 0 to 3 from progress, picks one of
 * three footers (ready to collect, in progress, completed), and fills in the title, description
 * and reward display. Init refreshes once and subscribes RefreshContent to the achievement's
 * onChange; OnDestroy removes that subscription. RefreshContent updates the level first, because
 * the footer and description code read level.level and currentFooter. SetFooterTo swaps the
 * visible footer, attaches the collect button only while the collect footer shows, and raises +1
 * or -1 through onNotificationAdd when the row enters or leaves the collect state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.UI;
using DG.Tweening;
using System;

namespace UI
{
	[ExecuteInEditMode]
	public class AchievementListItem : MonoBehaviour
	{

		[ReadOnly]
		public int index;

		/// <summary>
		/// Null until the first SetFooterTo; it is compared by reference with the three footer
		/// transforms.
		/// </summary>
		[HideInInspector]
		public RectTransform currentFooter;

		#region API

		[Header("Achievement")]
		public Achievement achievement;

		public Level level;

		#endregion

		#region VFX

		[Header("Vfx")]
		[ReadOnly]
		public App.Store.Resource output;
		[ReadOnly]
		public App.Pack outputPack;

		#endregion

		#region Gameobject reference

		[Header("Display")]

		public Localize titleHolder;
		public Localize descriptionHolder;
		public RectTransform levelHolder;
		public Image iconHolder;
		public Image iconOverlayHolder;
		public Footers progressFooters;
		public Button collectButton;

		[System.Serializable]
		public class Footers
		{
			[Header("Icons")]
			public App.ResourceIcons resourceIcons;

			[Header("Ready To Collect")]
			public RectTransform collect;
			public Text collectAmount;
			public Image collectIcon;

			[Header("In Progress")]
			public RectTransform inProgress;
			public Text inProgressAmount;
			public Image inProgressIcon;
			public ProgressCounter inProgressCounter;

			[Header("Completed")]
			public RectTransform completed;
		}

		#endregion

		#region Level/Step definition

		[System.Serializable]
		public class Level
		{
			[ReadOnly]
			public int level;

			[Header("Icons")]
			public Sprite icon_StarOn;
			public Sprite icon_StarOff;
		}

		#endregion

		[Header("Rewards")]
		[ReadOnly]
		public int value = 10;

		[ReadOnly]
		public App.GameReward reward;

		/// <summary>
		/// FooterCollect sets this to the step being collected, and FooterInProgress sets it to the
		/// next unreached step.
		/// </summary>
		[ReadOnly]
		public AchievementSteps.Step rewardStep;

		#region Actions

		public ItemEvent onAction = new ItemEvent();

		#endregion

		[Tooltip("When the 'Collect' button is clicked")]
		public ItemEvent onClick = new ItemEvent();
		public NotificationEvent onNotificationAdd = new NotificationEvent();

		#region Process

		public void Awake()
		{
			// All footers start hidden; SetFooterTo turns on exactly one.
			progressFooters.collect.gameObject.SetActive(false);
			progressFooters.completed.gameObject.SetActive(false);
			progressFooters.inProgress.gameObject.SetActive(false);
		}

		public void Init()
		{
			RefreshContent(achievement);
			achievement.onChange.AddListener(RefreshContent);

			if (achievement.icon != null)
			{
				iconHolder.sprite = achievement.icon;
			}

			if (achievement.iconOverlay != null)
			{
				iconOverlayHolder.enabled = true;
				iconOverlayHolder.sprite = achievement.iconOverlay;
			}
			else
			{
				iconOverlayHolder.enabled = false;
			}

		}

		void OnDestroy()
		{
			if (achievement != null)
			{
				achievement.onChange.RemoveListener(RefreshContent);
			}
		}

		public void RefreshContent(Achievement theAchievement)
		{

			ResfreshLevel();

			RefreshFooter();
			RefreshDescription();
		}

		public void RefreshDescription()
		{
			// The same term id serves the title, and with "_desc" appended, the description.
			string id = App.Localization.GetAchievement(achievement);

			titleHolder.GetComponent<Localize>().SetTerm(id);
			descriptionHolder.GetComponent<Localize>().SetTerm(id + "_desc");

			Text desc = descriptionHolder.GetComponent<Text>();
			// The value is filled in only when the localized description has a {0} placeholder.
			if (desc == null || !desc.text.Contains("{0}"))
			{
				return;
			}

			string description = string.Empty;
			int currentLevel = level.level;

			// While waiting for collection, the level already counts the reached step, so one is
			// subtracted to describe that step; level 2 with the collect footer describes as level
			// 1.
			if (currentFooter == progressFooters.collect)
			{
				currentLevel--;
			}

			switch (achievement.descriptionFillingType)
			{
				case Achievement.DescriptionFilling.NextAmountToReach:

					float nextProgress = 0f;
					if (achievement is AchievementSteps)
					{
						AchievementSteps steppedAchievement = achievement as AchievementSteps;
						// With steps at 10, 25 and 50: level 0 shows 10, level 1 shows 25 - 10 =
						// 15, and level 2 or more clamps to index 2 and shows 50 - 25 = 25.
						int lvl = Mathf.Clamp(currentLevel, 0, Mathf.Min(2, steppedAchievement.steps.Count - 1));
						if (lvl > 0)
						{
							nextProgress = steppedAchievement.steps[lvl].at - steppedAchievement.steps[lvl - 1].at;
						}
						else
						{
							nextProgress = steppedAchievement.steps[lvl].at;
						}
					}
					else
					{
						nextProgress = achievement.total;
					}

					description = "" + nextProgress;
					break;
				case Achievement.DescriptionFilling.EasyMediumHard:
					// A level of 0 or below reads easy, 1 reads normal, and 2 or more reads hard.
					description = App.Localization.Localize("difficulty_easy");
					if (currentLevel == 1)
					{
						description = App.Localization.Localize("difficulty_normal");
					}
					else if (currentLevel >= 2)
					{
						description = App.Localization.Localize("difficulty_hard");
					}
					break;
				default:
					break;
			}

			desc.text = string.Format(desc.text, description);
		}

		/// <summary>
		/// Counts how many of the first three step thresholds progress has reached; progress 30
		/// with steps at 10, 25 and 50 gives level 2. An achievement without steps goes straight
		/// from 0 to 3 once its progress reaches 1.
		/// </summary>
		public void ResfreshLevel()
		{
			level.level = 0;

			if (achievement is AchievementSteps)
			{
				AchievementSteps steppedAchievement = achievement as AchievementSteps;
				float progress = achievement.state.progress;
				if (steppedAchievement.steps.Count > 3)
				{
					Debug.LogError("An Achievement should not contain more than 3 steps.");
				}
				for (int i = 0; i < 3 && i < steppedAchievement.steps.Count; i++)
				{
					if (progress >= steppedAchievement.steps[i].at)
					{
						level.level++;
					}
				}
			}
			else if (achievement.state.progress >= 1)
			{
				level.level = 3;
			}

			if (levelHolder == null)
			{
				return;
			}

			// levelHolder must have at least three children, one star slot each.
			for (int i = 0; i < 3; i++)
			{
				Image starSlot = levelHolder.GetChild(i).GetComponent<Image>();
				if (starSlot != null)
				{
					if (i < level.level)
					{
						starSlot.sprite = level.icon_StarOn;
					}
					else
					{
						starSlot.sprite = level.icon_StarOff;
					}
				}
			}
		}

		/// <summary>
		/// Any reached step whose reward is still uncollected wins and shows the collect footer.
		/// Otherwise, three or all steps reached shows completed, and anything else shows in
		/// progress. An achievement without steps shows collect or completed once complete,
		/// depending on its collected flag.
		/// </summary>
		public void RefreshFooter()
		{

			if(achievement is AchievementSteps)
			{
				AchievementSteps stepAchievement = achievement as AchievementSteps;
				for(int i = 0; i < level.level; i++)
				{
					if(!stepAchievement.steps[i].state.collected && stepAchievement.steps[i].reward != null)
					{
						SetFooterTo(progressFooters.collect);
						return;
					}
				}

				if(level.level >= 3 || level.level >= stepAchievement.steps.Count)
				{
					SetFooterTo(progressFooters.completed);
					return;
				}

			}else if (achievement.IsComplete())
			{
				if (achievement.state.collected)
				{
					SetFooterTo(progressFooters.completed);
				}
				else
				{
					SetFooterTo(progressFooters.collect);
				}
				return;
			}

			SetFooterTo(progressFooters.inProgress);
		}

		/// <summary>
		/// Moving from collect to collect replays the slide with no count change; leaving collect
		/// reports -1 and entering it reports +1. The click listener is removed before it is added
		/// again, so re-showing the collect footer never doubles it.
		/// </summary>
		protected virtual void SetFooterTo(RectTransform footer)
		{
			RectTransform from = currentFooter;
			if (currentFooter != null)
			{
				currentFooter.gameObject.SetActive(false);
				if (currentFooter == progressFooters.collect)
				{
					collectButton.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
				}
			}
			currentFooter = footer;
			currentFooter.gameObject.SetActive(true);

			if (footer == progressFooters.collect)
			{
				FooterCollect();
			}
			else if (footer == progressFooters.inProgress)
			{
				FooterInProgress();
			}

			if (currentFooter == progressFooters.collect)
			{
				collectButton.GetComponent<Button>().onClick.AddListener(OnButtonClick);
			}

			if (from == progressFooters.collect)
			{
				if (currentFooter == progressFooters.collect)
				{
					Animations.slide.SlideIn(progressFooters.collect, Vector2.left * 150, 1.5f, Ease.OutQuint, 0.4f, 1f);
				}
				else
				{
					onNotificationAdd.Invoke(-1);
				}
			}
			else if (currentFooter == progressFooters.collect)
			{
				onNotificationAdd.Invoke(1);
			}

		}

		protected virtual void FooterInProgress()
		{

			if (level.level >= 3)
			{
				Debug.LogError("An achievemement (" + achievement.name + ") was asigned a 'InProgressFooter' while it is level " + level.level + ". It should not happen.");
				return;
			}

			currentFooter = progressFooters.inProgress;

			App.GameReward nextReward = null;

			if (achievement is AchievementSteps)
			{
				AchievementSteps steppedAchievement = achievement as AchievementSteps;
				// Indexes the next unreached step, which exists because RefreshFooter picks the
				// completed footer once every step is reached.
				rewardStep = steppedAchievement.steps[level.level];
				nextReward = rewardStep.reward as App.GameReward;
			}
			else
			{
				nextReward = achievement.reward as App.GameReward;
			}

			if (nextReward != null)
			{
				progressFooters.inProgressAmount.text = nextReward.value + "X";

				switch (nextReward.category)
				{
					case App.GameReward.Categories.soft:
						progressFooters.inProgressIcon.sprite = progressFooters.resourceIcons.soft;
						break;
					case App.GameReward.Categories.hard:
						progressFooters.inProgressIcon.sprite = progressFooters.resourceIcons.hard;
						break;
					case App.GameReward.Categories.pack:
						progressFooters.inProgressIcon.sprite = nextReward.pack.icon;
						break;
					default:
						break;
				}
			}
			else
			{
				progressFooters.inProgressAmount.text = "error_no_reward";
				progressFooters.inProgressIcon.sprite = null;
			}
			int total = 0;
			int min = 0;
			float current = 0;
			if (achievement is AchievementSteps)
			{
				AchievementSteps.Step step = ((AchievementSteps)achievement).steps[level.level];
				total = (int)step.at;
				if(level.level > 0)
				{
					min = (int)((AchievementSteps)achievement).steps[level.level-1].at;
				}
			}
			else
			{
				total = (int)achievement.total;
			}

			current = achievement.Progress;

			// The counter covers only the current step: with steps at 10, 25 and 50, level 1 and
			// progress 18, Total is 15 and the value is 8.
			progressFooters.inProgressCounter.Total = (total-min);
			progressFooters.inProgressCounter.SetValue(current - (min));

			currentFooter = progressFooters.inProgress;
		}

		protected virtual void FooterCollect()
		{

			currentFooter = progressFooters.collect;
			currentFooter.GetComponent<CanvasGroup>().alpha = 1f;

			Animations.fade.FadeIn(progressFooters.collect, 0.3f, Ease.OutQuint, 1f, 0f);

			reward = null;
			rewardStep = null;

			if (achievement is AchievementSteps)
			{
				AchievementSteps steppedAchievement = achievement as AchievementSteps;
				for (int i = 0; i < level.level; i++)
				{
					// Uses the same test as RefreshFooter, so this picks the first reached step
					// that still has an uncollected reward.
					if (!steppedAchievement.steps[i].state.collected && steppedAchievement.steps[i].reward != null)
					{
						rewardStep = steppedAchievement.steps[i];
						reward = rewardStep.reward as App.GameReward;
						break;
					}
				}
			}
			else
			{
				reward = achievement.reward as App.GameReward;
			}

			if (reward != null)
			{
				progressFooters.collectAmount.text = reward.value + "x";
				this.value = (int)reward.value;
				switch (reward.category)
				{
					case App.GameReward.Categories.soft:
						progressFooters.collectIcon.sprite = progressFooters.resourceIcons.soft;
						output = App.Store.Resource.soft;
						outputPack = null;
						break;
					case App.GameReward.Categories.hard:
						progressFooters.collectIcon.sprite = progressFooters.resourceIcons.hard;
						output = App.Store.Resource.hard;
						outputPack = null;
						break;
					case App.GameReward.Categories.pack:
						progressFooters.collectIcon.sprite = reward.pack.icon;
						output = App.Store.Resource.pack;
						outputPack = reward.pack;
						break;
					default:
						break;
				}
			}

			// Enables the button again after AchievementList.Collect disabled it.
			collectButton.interactable = true;

		}

		protected virtual void OnButtonClick()
		{
			onClick.Invoke(this);
		}

		#endregion

		[Serializable]
		public class ItemEvent : UnityEvent<AchievementListItem> { }

		public class NotificationEvent : UnityEvent<int> { }
	}
}
