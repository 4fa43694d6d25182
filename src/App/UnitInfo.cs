/*
 * Shows a panel with a unit's icon and stats. The panel slides in and out through a Visibility
 * component: Start hands it ShowTransition and HideTransition, and those transitions report back
 * through ShowComplete and HideComplete. unitInstance picks the hide path. Show for a new unit
 * keeps it set, so hiding completes at once and the panel reloads, while Hide clears it so the
 * panel slides out and clears its stats. ShowUpgrade and HideUpgrade only move the panel relative
 * to the anchor saved in Start.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Injection;
using UI;

namespace App
{
	[RequireComponent(typeof(Visibility))]
	public class UnitInfo : MonoBehaviour
	{
		public Image icon;
		public Image bg;
		public UnitStats stats;

		[ReadOnly]
		public Transform unitInstance;
		[ReadOnly]
		public UnitType type;
		public Transform upgradePreview;

		private RectTransform rectTransform;
		private Visibility visibility;

		/// <summary>
		/// Resting anchored position captured in Start; the show, raise and lower tweens are all
		/// placed relative to it.
		/// </summary>
		Vector2 anchor;
		Vector2 slideOffset = new Vector2(0, -30);

		void Start()
		{
			rectTransform = GetComponent<RectTransform>();
			anchor = rectTransform.anchoredPosition;

			visibility = GetComponent<Visibility>();
			visibility.SetTransitions(ShowTransition, HideTransition);
		}

		void OnDestroy()
		{
			AnimationHelper.ClearAnchor(rectTransform);
			upgradePreview = null;
		}

		public void Show(Transform unit)
		{
			// The same unit again skips reloading stats and only asks Visibility to show.
			if (unitInstance == unit)
			{
				visibility.Show();
				return;
			}

			unitInstance = unit;
			visibility.HideAndShow();

			HideTooltip();
		}

		/**
		 * Force immediate hide
		 */
		public void Hide()
		{
			// Cleared before hiding so HideTransition takes the slide-out path instead of
			// completing at once.
			unitInstance = null;
			visibility.Hide();
			visibility.onHideComplete = null;
			HideTooltip();
		}

		void HideTooltip()
		{
			if (TooltipArea.current != null)
			{
				TooltipArea.current.Hide();
			}
		}

		public Transform ShowUpgrade()
		{
			// Kills running tweens so the raise does not fight a show or lower tween, then lifts
			// the panel 30 units above its anchor.
			rectTransform.DOKill();
			rectTransform.DOAnchorPos(anchor + new Vector2(0, 30), 0.3f).SetEase(Ease.OutBack);

			upgradePreview = stats.PreviewUpgrade();

			return upgradePreview;
		}

		public void HideUpgrade()
		{
			if (visibility == null || !visibility.isVisible)
			{
				return;
			}
			rectTransform.DOKill();
			rectTransform.DOAnchorPos(anchor, 0.3f).SetEase(Ease.InOutQuint);
		}

		public void UpgradeConfirmed()
		{
			Hide();
		}

		void ShowTransition(Action onComplete)
		{
			rectTransform.DOKill();
			rectTransform.DOAnchorPos(anchor, 0.1f).SetEase(Ease.OutQuint);

			type = UnitHelper.GetUnitType(unitInstance);
			icon.sprite = type.icon;

			stats.Show(unitInstance);

			// animating background size based on stats


			var layout = stats.GetComponent<GridLayoutGroup>();
			// Example: 4 stats with cell width 100 and spacing 10 give 4 * 110 - 10 = 430, so the
			// background width becomes 430 + 160 = 590.
			var statsSize = stats.displayedCount * (layout.cellSize.x + layout.spacing.x) - layout.spacing.x; // substract last spacing


			var paddingLR = 80f; // padding left+right in the background image
			var width = statsSize + paddingLR * 2;
			bg.rectTransform.sizeDelta = new Vector2(width, bg.rectTransform.sizeDelta.y);

			AnimationHelper.ResetAnchor(rectTransform);
			Animations.slide.SlideIn(rectTransform, slideOffset, 0.6f, Ease.OutQuint, 0, 1)
				.OnComplete(() =>
				{
					visibility.ShowComplete();
				});
		}

		void HideTransition(Action onComplete)
		{
			// if unit instance is not null
			// it means we have been requested to show some unit
			// so let's not hide visibility yet (stats are not cleared)
			// because we might still need to tween to the desired location
			if (unitInstance != null)
			{
				visibility.HideComplete();
				return;
			}

			Animations.slide.SlideOut(rectTransform, slideOffset, 0.3f, Ease.InCubic, 0, 0)
				.OnComplete(() =>
				{
					stats.Clear();
					visibility.HideComplete();
				});
		}
	}
}
