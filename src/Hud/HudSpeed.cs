/*
 * Switches the level between scale 1 and fastScale, only during play; the fast indicator follows
 * the actual scale each frame, so changes made elsewhere also show.
 */
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	// The button switching the level between normal and fast speed
	public class HudSpeed : MonoBehaviour
	{
		public Button button;
		[Tooltip("Shown while the level runs fast")]
		public GameObject fast;
		public float fastScale = 2;

		[Inject(false)]
		Gameplay gameplay;

		void Start()
		{
			Injector.Inject(this);
			button.onClick.AddListener(Toggle);
		}

		void Update()
		{
			fast.SetActive(gameplay.speed.scale > 1);
		}

		public void Toggle()
		{
			if (gameplay.state != Gameplay.GameplayState.PLAY)
			{
				return;
			}
			// Any scale above 1 goes back to 1, otherwise fastScale: 2 becomes 1, 1 becomes 2.
			gameplay.speed.scale = gameplay.speed.scale > 1 ? 1 : fastScale;
		}

		public void SetEnabled(bool enabled)
		{
			button.interactable = enabled;
		}
	}
}
