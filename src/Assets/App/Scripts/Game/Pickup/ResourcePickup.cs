using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	// Resources lying in the level until the player picks them up
	public class ResourcePickup : MonoBehaviour, IPointerClickHandler
	{
		public int amount;

		[Inject(false)]
		Gameplay gameplay;

		void Start()
		{
			Injector.Inject(this);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			gameplay.PickupResource(this);
		}
	}
}
