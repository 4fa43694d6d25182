/*
 * Follows the selected hero on screen and, while visible, lets Interactivity teleport it. Show
 * stores the hero, activates the menu, places it at once and shows the hero's unit info; Hide does
 * nothing when already hidden. Teleport moves the hero and counts the teleport in the game result.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	// Shown over the touched hero: the next touch on the ground teleports it there
	public class HeroMenu : MonoBehaviour
	{
		[ReadOnly]
		public Hero hero;
		[ReadOnly]
		public bool isVisible;

		[Header("Events")]
		public UnityEvent onShow = new UnityEvent();
		public UnityEvent onTeleport = new UnityEvent();

		[Inject(false)]
		Gameplay gameplay;

		[Inject(false)]
		Hud hud;

		void Awake()
		{
			// Injected in Awake so Show works even if called before Start.
			Injector.Inject(this);
		}

		void Start()
		{
			// Hidden at start unless Show has already made it visible.
			gameObject.SetActive(isVisible);
		}

		void Update()
		{
			transform.position = Camera.main.WorldToScreenPoint(hero.transform.position);
		}

		public void Show(Hero hero)
		{
			this.hero = hero;
			isVisible = true;
			gameObject.SetActive(true);
			// Placed at once so it never shows a frame at its old position.
			Update();
			hud.unitInfo.Show(hero.transform);
			onShow.Invoke();
		}

		public void Hide()
		{
			if (!isVisible)
			{
				return;
			}
			isVisible = false;
			hero = null;
			gameObject.SetActive(false);
			hud.unitInfo.Hide();
		}

		public void Teleport(Vector3 position)
		{
			hero.Teleport(position);
			gameplay.data.result.teleport++;
			onTeleport.Invoke();
		}
	}
}
