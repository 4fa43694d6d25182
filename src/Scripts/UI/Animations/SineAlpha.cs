/*
 * On Start, loops the object's alpha between from and to with a sine ease, back and forth, through
 * the shared fade helper, after an optional delay.
 */
using UnityEngine;
using DG.Tweening;

namespace UI
{
	public class SineAlpha : MonoBehaviour
	{
		public float delay;

		[Range(0.1f,10)]
		public float time = 1.3f;
		[Range(0,1)]
		public float from = 0.6f;
		[Range(0,1)]
		public float to = 1f;
		
		void Start () {
			Animate();
		}
		
		public void Animate() {
			Animations.fade.FadeIn(GetComponent<RectTransform>(), time, Ease.InOutSine, to, from )
				.SetLoops(-1, LoopType.Yoyo)
				.SetUpdate(true)
				.SetDelay(delay);
		}
	}
}
