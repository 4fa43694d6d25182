/*
 * Keeps a rank badge over a tower foundation, placing it each frame at the screen point 4 units
 * above the foundation, and keeps the object active only while the badge icon is enabled. An
 * upgrade animates the new badge in after a short delay, hiding any shown badge first; a sale
 * slides the badge out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace App
{
	public class TowerFoundationOverlay : MonoBehaviour
	{
		public Image rankIcon;
		public Sprite[] rankSprites;

		[System.NonSerialized]
		public TowerFoundation foundation;

		Vector3 worldPosition;

		void Start()
		{
			worldPosition = foundation.transform.position;

			foundation.onUpgradeTower.AddListener(OnTowerUpgrade);
			foundation.onSellTower.AddListener(OnTowerSell);

			rankIcon.enabled = false;

			CheckVisibility();
		}

		void OnDestroy()
		{
			AnimationHelper.ClearAnchor(rankIcon.rectTransform);
		}

		void Update()
		{
			transform.position = Camera.main.WorldToScreenPoint(new Vector3(worldPosition.x, worldPosition.y + 4, worldPosition.z));
		}

		void OnTowerSell()
		{
			HideRank();
		}

		void OnTowerUpgrade()
		{
			ShowRank();
		}

		void CheckVisibility()
		{
			var visible = false;
			if (rankIcon.enabled)
			{
				visible = true;
			}

			// Inactive objects get no Update, so the position is set once before activation to
			// avoid a frame at a stale place.
			if (visible && !gameObject.activeSelf)
			{
				Update();
			}
			gameObject.SetActive(visible);
		}

		void ShowRank()
		{
			float delay = 0.3f;

			if (rankIcon.enabled)
			{
				// The longer delay lets the 0.35 s hide finish, which disables the icon, before
				// AnimateRank enables it again.
				delay = 0.4f;
				HideRank();
			}

			Animations.DelayCallTo(AnimateRank, delay, foundation.transform);
		}

		void AnimateRank()
		{
			// The tower may be gone by the time the delay fires.
			if (foundation.tower == null)
			{
				return;
			}

			rankIcon.enabled = true;
			CheckVisibility();
			AnimationHelper.ResetAnchor(rankIcon.rectTransform);

			// The tower level indexes rankSprites directly, so the array needs an entry for every
			// reachable level.
			rankIcon.sprite = rankSprites[foundation.tower.level];

			rankIcon.rectTransform.DOKill();

			Animations.slide.SlideIn(rankIcon.rectTransform, new Vector2(0, 20), 0.8f, Ease.OutBack, 0, 1);

			rankIcon.transform.localScale = Vector3.one * 0.7f;

			rankIcon.transform.DOScale(1, 0.9f).SetEase(Ease.OutElastic);
		}

		/**
		 * @return true if the rankIcon is visible now
		 */
		bool HideRank()
		{
			if (rankIcon.enabled == false)
			{
				return false;
			}

			Animations.slide.SlideOut(rankIcon.rectTransform, new Vector2(0, -20), 0.35f, Ease.InQuint, 0, 0);

			rankIcon.transform.DOScale(0, 0.35f).SetEase(Ease.InBack).OnComplete(OnRankHidden);

			return true;
		}

		void OnRankHidden()
		{
			rankIcon.enabled = false;
			CheckVisibility();
		}
	}
}
