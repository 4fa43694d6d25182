/*
 * Shows a mission reward as either a pack icon or a currency icon with an "Nx" amount.
 */
using UnityEngine;
using UnityEngine.UI;

using App;

namespace UI {
	public class WinMissionReward : MonoBehaviour {

		public Image softImage;
		public Image hardImage;
		public Image packImage;
		public Text value;

		public void SetReward (GameReward reward) {
			// Every element is hidden first, so a null reward or any category not handled here
			// leaves nothing shown.
			softImage.gameObject.SetActive(false);
			hardImage.gameObject.SetActive(false);
			packImage.gameObject.SetActive(false);
			value.gameObject.SetActive(false);

			if (reward == null) return;

			switch (reward.category) {
				case GameReward.Categories.pack:
					packImage.sprite = reward.pack.icon;
					packImage.gameObject.SetActive(true);

					// If the pack image is still inactive in the hierarchy, its direct parent is
					// activated; parents further up are not changed.
					if (!packImage.gameObject.activeInHierarchy) {
						packImage.transform.parent.gameObject.SetActive(true);
					}
					break;
				case GameReward.Categories.soft:
				case GameReward.Categories.hard:
					if (reward.category == GameReward.Categories.hard) {
						hardImage.gameObject.SetActive(true);
					}
					if (reward.category == GameReward.Categories.soft) {
						softImage.gameObject.SetActive(true);
					}
					value.gameObject.SetActive(true);
					// For example, a value of 3 is shown as "3x".
					value.text = reward.value + "x";
					break;
			}
		}
	}
}
