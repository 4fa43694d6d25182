/*
 * On Start, creates endless back-and-forth tweens that pulse the element's scale and bob its
 * anchored position, unaffected by Time.timeScale. The tweens are kept in a list, so disabling the
 * object pauses them, enabling resumes them and Rewind sends each back to its start.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
	public class SineFloater : MonoBehaviour
	{
		protected List<Tweener> tweens = new List<Tweener>();

		public float delay;

		#region Position
		[Header("Position")]
		public bool position = true;
		public float time = 2.5f;
		public Vector2 positionOffset = new Vector2(0,3);
		#endregion

		#region Scale
		[Header("Scale")]
		public bool scale = true;        
		[Range(0.1f,10)]
		public float scaleTime = 1.3f;
		public float scaleFrom = 0.95f;
		public float scaleTo = 1.3f;
		#endregion
		
		void Start () {
			Animate();
		}

		public void Rewind(){
			foreach (var tween in tweens) {
				tween.Rewind();
			}
		}
		public void Play(){
			foreach (var tween in tweens) {
				tween.Play();
			}
		}

		void OnEnable() {
			// OnEnable runs before Start, so on first enable the list is still empty and nothing
			// plays here.
			Play();
		}
		void OnDisable() {
			foreach (var tween in tweens) {
				tween.Pause();
			}
		}
		
		public virtual void Animate() {
			// The pulse is relative to the x scale at start: at scale 1 with scaleFrom 0.95 it
			// swings between 1 and 0.95.
			var scale = transform.localScale.x;
			var target = GetComponent<RectTransform>();

			if(this.scale) {
				tweens.Add( target.DOScale( scale*scaleFrom, scaleTime ).SetEase( Ease.InOutSine ).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).SetDelay(delay) );
			}
			if(position) {
				// The random extra delay of up to 0.5 s puts floaters with the same settings out
				// of step.
				tweens.Add( target.DOAnchorPos( target.anchoredPosition + positionOffset, time ).SetEase( Ease.InOutSine ).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).SetDelay( delay + Random.value * 0.5f ) );
			}
		}
	
	}
}
