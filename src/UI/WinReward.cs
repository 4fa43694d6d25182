/*
 * Shows what a won level gives: a pack icon when the reward has a pack, otherwise the GameReward's
 * currency through WinMissionReward. Init picks what to show, Animate fades and pops the content
 * in, and Hide fades it out.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using App;

namespace UI {
	public class WinReward : MonoBehaviour {

		// What the level or the mission gives: a pack, or currency
		public class Reward {
			public GameReward gameReward;
			public Pack pack;
			public bool openNow { get; set; }

			public Reward (GameReward gameReward) {
				this.gameReward = gameReward;
				pack = gameReward.pack;
			}

			/// <summary>
			/// Leaves gameReward null, so this reward shows only its pack.
			/// </summary>
			public Reward (Pack pack) {
				this.pack = pack;
			}
		}

		[Header("Components")]
		public CanvasGroup content;
		public Image packImage;
		public WinMissionReward currency;
		public GameObject slotsFull;
		public GameObject instantOpen;

		Reward reward;

		void Awake () {
			content.alpha = 0;
			slotsFull.SetActive(false);
			instantOpen.SetActive(false);
		}

		public void SetPackSlotsFull () {
			slotsFull.SetActive(true);
		}

		public void SetInstantOpen () {
			instantOpen.SetActive(true);
		}

		public void Init (Reward reward) {
			this.reward = reward;
			// A null reward hides the content and passes null to currency, and Animate then does
			// nothing.
			content.gameObject.SetActive(reward != null);
			packImage.gameObject.SetActive(reward != null && reward.pack != null);
			if (packImage.gameObject.activeSelf) {
				packImage.sprite = reward.pack.icon;
			}
			currency.SetReward(reward != null && reward.pack == null ? reward.gameReward : null);
		}

		public void Animate () {
			if (reward == null) {
				return;
			}
			content.DOFade(1, 0.5f).SetUpdate(true);
			Animations.pop.PopIn(content.transform, 0.6f, 1, 0.6f);
		}

		// The whole reward goes
		public void Hide () {
			content.DOFade(0, 0.5f).SetUpdate(true);
		}

		// The pack went into the pack popup
		public void HideReward () {
			packImage.gameObject.SetActive(false);
		}
	}
}
