/*
 * Keeps one DifficultyButton on at a time and reports changes through onChange. A button's
 * onSelect routes into SetDifficulty unless the selector is fixed, and SetDifficulty switches the
 * matching button on and the others off. SetFixed locks the value and hides the panel, and every
 * later change request is then ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using App;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using System.Collections.Generic;

namespace UI
{
	[RequireComponent(typeof(ToggleGroup))]
	public class DifficultySelector : MonoBehaviour
	{
		[ReadOnly]
		public Level.Difficulty current;
		[ReadOnly]
		public bool isFixed;

		/// <summary>
		/// Indexed by the difficulty's enum value, so the list order has to match the order of
		/// Level.Difficulty.
		/// </summary>
		public List<DifficultyButton> buttons = new List<DifficultyButton>();
		private DifficultyButton currentButton;
		[Header("Events")]
		public DifficultyEvent onChange = new DifficultyEvent();

		public class DifficultyEvent : UnityEvent<Level.Difficulty>
		{
		}

		private void Start ()
		{
			LorvaTor.Injection.Injector.Inject (this);

			foreach (var item in buttons) {
				item.onSelect.AddListener (OnButtonSelect);
			}
		}

		public void SetFixed (Level.Difficulty difficulty)
		{
			isFixed = true;
			current = difficulty;
			
			GetComponent<CanvasGroup>().alpha = 0;
		}

		private void OnButtonSelect (DifficultyButton button)
		{
			if (isFixed)
				return;
			
			SetDifficulty (button.difficulty);
		}

		public void SetStartDifficulty(Level level)
		{
			if (level.isDifficultyUnlocked(Level.Difficulty.hard))
			{
				SetDifficulty(Level.Difficulty.hard);
			}
			else if (level.isDifficultyUnlocked(Level.Difficulty.normal))
			{
				SetDifficulty(Level.Difficulty.normal);
			}
			else
			{
				SetDifficulty(Level.Difficulty.easy);
			}
		}

		/// <summary>
		/// Reads the toggle group rather than current, matching active toggles by GameObject name;
		/// no active toggle or any other name gives easy.
		/// </summary>
		public Level.Difficulty GetDifficulty ()
		{
			var toggleGroup = GetComponent<ToggleGroup>();
			foreach (var item in toggleGroup.ActiveToggles ()) {
				if (item.isOn) {
					if (item.gameObject.name == "Normal") {
						return Level.Difficulty.normal;
					}
					if (item.gameObject.name == "Hard") {
						return Level.Difficulty.hard;
					}
				}
			}

			return Level.Difficulty.easy;
		}

		public void SetDifficulty (Level.Difficulty difficulty)
		{
			if (isFixed) {
				Debug.LogWarning ("Difficulty is fixed!");
				return;
			}
			
			currentButton = buttons [(int)difficulty];

			foreach (var item in buttons) {
				item.SetActive (item == currentButton);
			}

			// A button switched on above can raise onSelect and re-enter here with the same value;
			// comparing against current, written only afterwards, keeps onChange from firing
			// twice.
			if (current!=difficulty) {
				onChange.Invoke (difficulty);
			}

			current = difficulty;
		}
	}
}
