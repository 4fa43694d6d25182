/*
 * Drives one difficulty toggle. It keeps the label hidden until the toggle is selected. It shows a
 * lock for difficulties GameData reports as locked, and otherwise lights one star child per earned
 * star. Switching the toggle on plays a short punch on the icon and raises onSelect with this
 * button, which is how the selector learns the choice.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using App;
using I2.Loc;
using DG.Tweening;
using LorvaTor.Injection;

namespace UI
{
	[RequireComponent(typeof(Toggle))]
	public class DifficultyButton : MonoBehaviour
	{
		public Toggle toggle;
		public Transform icon;
		public GameObject label;
		public Level.Difficulty difficulty;

		public GameObject lockIcon;
		public Transform stars;
		public Sprite starOn;

		[Inject(false)]
		private GameData gameData;

		[Header("Events")]
		public Event onSelect = new Event();

		public class Event : UnityEvent<DifficultyButton>
		{
		}

		private void Awake ()
		{
			label.GetComponent<CanvasRenderer> ().SetAlpha(0);
			toggle.onValueChanged.AddListener (OnToggleChange);
			SetActive (false);
		}

		private void Start ()
		{
			Injector.Inject (this);

			if (!gameData.level.isDifficultyUnlocked (difficulty)) {
				toggle.interactable = false;
				lockIcon.SetActive (true);
				stars.gameObject.SetActive (false);
			} else {
				// This local shadows the stars field, so the loop uses this.stars for the star
				// container; with 2 earned stars and three children, the first two get starOn.
				int stars = gameData.level.GetParameters (difficulty).stars;
				int currentStar = 1;
				foreach (Transform starTransform in this.stars) {
					if (stars >= currentStar)
					{
						starTransform.GetComponent<Image>().sprite = starOn;
					}
					currentStar++;
				}
			}
		}

		private void OnToggleChange (bool active)
		{
			if (active) {
				// DOComplete finishes any running tween first, so repeated selections don't stack
				// punches.
				icon.DOComplete ();
				icon.DOPunchPosition (Vector3.up * 7, 0.3f, 10);
				label.GetComponent<CanvasRenderer> ().SetAlpha(1);
			} else {
				icon.DOComplete ();
				label.GetComponent<CanvasRenderer> ().SetAlpha(0);
			}

			if (active) {
				onSelect.Invoke (this);
			}
		}
		
		public void SetActive (bool active)
		{
			if (active == toggle.isOn)
				return;
			
			toggle.isOn = active;
		}
	}
}
