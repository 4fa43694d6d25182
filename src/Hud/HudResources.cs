/*
 * Shows the level's resources: the counter starts at the current value and animates over
 * counterTime to each value reported by onResourcesUpdate. ShakeResources punches the counter
 * sideways.
 */
using DG.Tweening;
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App
{
	// The level's resources counter
	public class HudResources : MonoBehaviour
	{
		public BaseCounter resources;
		public float counterTime = 0.4f;

		[Inject(false)]
		Gameplay gameplay;

		void Start()
		{
			Injector.Inject(this);
			resources.value = gameplay.resources;
			gameplay.onResourcesUpdate.AddListener(UpdateResources);
		}

		void OnDestroy()
		{
			// gameplay is null when destroyed before Start injected it.
			if (gameplay != null)
			{
				gameplay.onResourcesUpdate.RemoveListener(UpdateResources);
			}
		}

		void UpdateResources(float value, float before, float change, Transform from)
		{
			resources.AnimateTo(value, counterTime);
		}

		public void ShakeResources(float time)
		{
			// Completing earlier tweens first makes each shake start from the resting position.
			resources.transform.DOKill(true);
			resources.transform.DOPunchPosition(new Vector3(10, 0, 0), time).SetUpdate(true);
		}
	}
}
