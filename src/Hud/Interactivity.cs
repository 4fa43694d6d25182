/*
 * Routes touches while enabled. A foundation in the touched object's parents opens the tower menu
 * if that foundation is enabled, and a disabled one swallows the touch. A hero opens its menu
 * after closing the circle menu. Anything else teleports the visible hero to the touched position,
 * then closes both menus. Start creates one overlay per foundation.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
	// Touches on the level: a foundation opens the tower menu, a hero its menu, the ground moves the chosen hero
	public class Interactivity : MonoBehaviour
	{
		public TowerMenu towerMenu;
		public HeroMenu heroMenu;
		public TowerFoundationOverlay overlayPrefab;

		[ReadOnly]
		public bool isEnabled = true;

		[Inject(false)]
		Gameplay gameplay;

		void Start()
		{
			Injector.Inject(this);
			foreach (TowerFoundation foundation in gameplay.foundations)
			{
				var overlay = Instantiate(overlayPrefab);
				overlay.transform.SetParent(transform, false);
				overlay.foundation = foundation;
			}
		}

		public void Enable(bool value)
		{
			isEnabled = value;
		}

		public void Touch(Transform touched)
		{
			if (!isEnabled)
			{
				return;
			}

			// Foundations are checked before heroes, so a hero under a foundation opens the tower
			// menu.
			var foundation = touched.GetComponentInParent<TowerFoundation>();
			if (foundation != null)
			{
				if (foundation.enabled)
				{
					heroMenu.Hide();
					towerMenu.Show(foundation);
				}
				return;
			}

			if (touched.GetComponentInParent<Hero>() != null)
			{
				TouchHero(touched);
				return;
			}

			if (heroMenu.isVisible)
			{
				// Teleport runs before HideMenus because Hide clears the menu's hero.
				heroMenu.Teleport(touched.position);
			}
			HideMenus();
		}

		public void TouchHero(Transform touched)
		{
			if (towerMenu.circleMenu.isVisible)
			{
				towerMenu.circleMenu.Hide();
			}
			heroMenu.Show(touched.GetComponentInParent<Hero>());
		}

		void HideMenus()
		{
			if (towerMenu.circleMenu.isVisible)
			{
				towerMenu.circleMenu.Hide();
			}
			heroMenu.Hide();
		}
	}
}
