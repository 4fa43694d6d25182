using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	// A part of the level the player can touch: a foundation, a hero or the ground
	public class Touchable : MonoBehaviour, IPointerClickHandler
	{
		[Inject(true)]
		Hud hud;

		public void OnPointerClick(PointerEventData eventData)
		{
			Injector.Inject(this);
			if (hud != null)
			{
				hud.interactivity.Touch(transform);
			}
		}
	}
}
