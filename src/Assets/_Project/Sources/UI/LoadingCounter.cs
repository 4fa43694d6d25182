/*
 * Shows load progress as a percentage and as a fill image that climbs from yFrom to yTo while
 * sliding back and forth between xFrom and xTo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace UI {
	public class LoadingCounter : BaseCounter
	{
		[Header("Vertical climb")]
		public float yFrom = 0;
		public float yTo;

		[Header("Horizontal slide")]
		public float xFrom = 0;
		public float xTo;
		public float slideSpeed;

		[Header("Fill")]
		public Image fill;
		private Tweener yTweener;

		public class ProgressEvent : UnityEvent
		{

		}

		protected override void Awake ()
		{
			base.Awake ();
			displayed = 0;
			fill.rectTransform.localPosition = new Vector2 (xFrom, yFrom);
			
			// Each yoyo leg lasts 1/(slideSpeed*2) seconds, so slideSpeed 1 gives half-second
			// legs.
			fill.rectTransform.DOLocalMoveX (xTo, 1.0f / (slideSpeed * 2)).SetEase (Ease.InOutSine).SetLoops (99999, LoopType.Yoyo);
		}

		protected override void UpdateDisplay (float to)
		{
			displayed = to;
			SetText (round ? Mathf.RoundToInt (to * 100).ToString () : (to * 100).ToString ());
			UpdateFill (to);
		}

		private void UpdateFill (float to)
		{
			// Progress maps linearly to height: yFrom 0, yTo 200 and progress 0.25 give 50;
			// killing the previous tween keeps a single climb running.
			float pos = (yTo - yFrom) * to + yFrom;

			if (yTweener != null)
				yTweener.Kill ();
			
			yTweener = fill.rectTransform.DOLocalMoveY (pos, 0.3f);
		}

		public override void SetText (string text)
		{
			counter.text = text + "%";
		}
	}
}
