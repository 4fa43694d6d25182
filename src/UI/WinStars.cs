/*
 * Reveals total of its star images, capped at the array length, one every interval seconds on
 * unscaled time; each star pops in and plays starSound.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using LorvaTor.Injection;

namespace UI {
	public class WinStars : MonoBehaviour {

		[Header("Components")]
		public Image[] stars = new Image[0];

		[Header("Animation")]
		public float interval = 0.4f;
		public float duration = 0.5f;
		public AudioClip starSound;

		[HideInInspector] public int total;

		[Inject(false)] Sound.GameSound gameSound;

		void Awake () {
			foreach (Image star in stars) {
				star.gameObject.SetActive(false);
			}
		}

		public float GetTotalTime () {
			// 3 stars with interval 0.4 and duration 0.5 give 3 × 0.4 + 0.5 = 1.7 s.
			return Mathf.Min(total, stars.Length) * interval + duration;
		}

		// Lights the won stars one after the other
		public void Animate () {
			Injector.Inject(this);
			Sequence sequence = DOTween.Sequence();
			sequence.SetUpdate(true);
			for (int i = 0; i < total && i < stars.Length; i++) {
				Image star = stars[i];
				// star is a local declared inside the loop, so each callback reveals its own
				// image, not the last one.
				sequence.InsertCallback(i * interval, () => {
					star.gameObject.SetActive(true);
					Animations.pop.PopIn(star.transform, duration, 1, 0);
					gameSound.PlayUI(starSound);
				});
			}
			sequence.Play();
		}
	}
}
