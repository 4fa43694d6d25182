/*
 * Registers itself with Injector in Awake and unbinds on destroy, so components injecting Hud in
 * their Start find it. Each frame it copies gameplay.life into the lives counter; EndVignette
 * fades in a win or lose tint at the end of a level.
 */
using DG.Tweening;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	// The level's on-screen controls and counters
	public class Hud : MonoBehaviour
	{
		public HudResources resources;
		public BaseCounter lives;
		public WaveIndicators waveIndicators;
		public TextCallout callout;
		public HudSpeed speed;
		public UnitInfo unitInfo;
		public CircleMenu circleMenu;
		public Interactivity interactivity;
		public HeroMenu heroMenu;

		[Header("End")]
		public Image vignette;
		public Color winColor = new Color(1, 1, 1, 0.6f);
		public Color loseColor = new Color(0.5f, 0, 0, 0.6f);

		[Inject(false)]
		Gameplay gameplay;

		void Awake()
		{
			Injector.Bind<Hud>(this);
		}

		void Start()
		{
			Injector.Inject(this);
			vignette.gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			Injector.Unbind<Hud>();
		}

		void Update()
		{
			lives.value = gameplay.life;
		}

		public Tweener EndVignette(bool won, float duration)
		{
			Color color = won ? winColor : loseColor;
			vignette.gameObject.SetActive(true);
			vignette.color = new Color(color.r, color.g, color.b, 0);
			// Starts at zero alpha and fades to the color's own alpha, e.g. 0.6; SetUpdate(true)
			// runs the tween independently of Time.timeScale.
			return vignette.DOFade(color.a, duration).SetUpdate(true);
		}
	}
}
